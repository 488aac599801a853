/*
 * Shows a list of bitmaps one at a time, with Previous, Next and rotate buttons. Load checks that
 * the list holds at least one non-null bitmap and shows it, or else closes the form. Next and
 * Previous move mImageIndex and call changeImage, which wraps the index and skips nulls by calling
 * the same click handler again. Rotation turns the current bitmap in place and then shows it
 * again. The bitmaps stay shared with the caller through Images.
 */
namespace WelroVex
{
	using System;
    using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Summary description for FennolioImageViewer.
	/// </summary>
	public class FennolioImageViewer : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

        private PictureBox pictureBoxActiveImage;
        private Button buttonBack;
        private Button buttonNext;
        private Button buttonRotateLeft;
        private Button buttonRotateRight;
        private Button buttonClose;

        /// <summary>
        /// Index into mImages of the bitmap being shown, starting at 0. A click handler may leave
        /// it at -1 or Count for a moment, and changeImage wraps it back into range.
        /// </summary>
        private int mImageIndex;
        /// <summary>
        /// This is the caller's list, not a copy. Rotations change its bitmaps in place, and Images
        /// returns the same list so the caller can read them back.
        /// </summary>
        private List<Bitmap> mImages;

        public List<Bitmap> Images
        {
            get { return this.mImages; }
        }

		/// <summary>
		/// The list is not checked here. A null or all-null list is handled when Load runs as the
		/// form is shown.
		/// </summary>
		public FennolioImageViewer(List<Bitmap> pImages)
		{
            this.InitializeComponent();

            this.mImages = pImages;
		}

        /// <summary>
        /// Rotation swaps width and height, so changeImage is called to resize the picture box.
        /// </summary>
        private void rotateImage(bool pClockWise)
        {
            // Rotate90FlipNone turns the bitmap clockwise and Rotate270FlipNone turns it
            // counterclockwise. Either way a 640x480 bitmap becomes 480x640.
            if (pClockWise)
            {
                this.mImages[this.mImageIndex].RotateFlip(RotateFlipType.Rotate90FlipNone);
            }
            else
            {
                this.mImages[this.mImageIndex].RotateFlip(RotateFlipType.Rotate270FlipNone);
            }

            this.changeImage();
        }

        private void buttonBack_Click(object sender, System.EventArgs e)
        {
            // Going back from index 0 gives -1, which changeImage(true) turns into the last index,
            // Count - 1.
            this.mImageIndex--;

            this.changeImage(true);
        }

        private void buttonNext_Click(object sender, System.EventArgs e)
        {
            // With [A, null, C] at index 0, Next gives 1. That entry is null, so Next is clicked
            // again and C is shown at 2.
            this.mImageIndex++;

            this.changeImage();
        }

        private void changeImage()
        {
            this.changeImage(false);
        }

        /// <summary>
        /// Wraps the index at both ends, then skips a null entry by clicking again in the same
        /// direction. The repeated clicks end only because Load first confirms there is at least
        /// one non-null image.
        /// </summary>
        private void changeImage(bool pIsBack)
        {
            // Each click moves the index by one step and the wrap happens on every call, so the
            // index is never more than one step out of range here.
            if (this.mImageIndex >= this.mImages.Count)
            {
                this.mImageIndex = 0;
            }
            else if (this.mImageIndex < 0)
            {
                this.mImageIndex = this.mImages.Count - 1;
            }

            if (this.mImages[this.mImageIndex] == null)
            {
                if (pIsBack)
                {
                    this.buttonBack_Click(this.buttonBack, EventArgs.Empty);
                }
                else
                {
                    this.buttonNext_Click(this.buttonNext, EventArgs.Empty);
                }
            }
            else
            {
                // The box takes the image's own size, and the form's AutoScroll lets larger images
                // be scrolled.
                this.pictureBoxActiveImage.Size = this.mImages[this.mImageIndex].Size;
                // After a rotation the same bitmap is assigned again, so it shows in its new
                // orientation in the resized box.
                this.pictureBoxActiveImage.Image = this.mImages[this.mImageIndex];
            }
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void buttonRotateLeft_Click(object sender, EventArgs e)
        {
            this.rotateImage(false);
        }

        private void buttonRotateRight_Click(object sender, EventArgs e)
        {
            this.rotateImage(true);
        }

        /// <summary>
        /// Closes at once when the list is null or holds only nulls. Otherwise it shows the image
        /// at index 0, or the next non-null one.
        /// </summary>
        private void FennolioImageViewer_Load(object sender, EventArgs e)
        {
            if (this.mImages == null)
            {
                // A null list closes the form from Load, so changeImage never indexes into it.
                this.Close();
            }
            else
            {
                bool lImagesExist = false;
                // The search stops at the first non-null bitmap. An empty list leaves the flag
                // false, so the form also closes.
                foreach (Bitmap image in this.mImages)
                {
                    if (image != null)
                    {
                        lImagesExist = true;
                        break;
                    }
                }

                if (!lImagesExist)
                {
                    this.Close();
                }
                else
                {
                    this.changeImage();
                }
            }

        }

        /// <summary>
        /// Wired to the Close button's Click in InitializeComponent.
        /// </summary>
        private void buttonClose_Click_1(object sender, EventArgs e)
        {
            this.Close();
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.buttonBack = new System.Windows.Forms.Button();
            this.buttonNext = new System.Windows.Forms.Button();
            this.pictureBoxActiveImage = new System.Windows.Forms.PictureBox();
            this.buttonRotateLeft = new System.Windows.Forms.Button();
            this.buttonRotateRight = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxActiveImage)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonBack
            // 
            this.buttonBack.Location = new System.Drawing.Point(22, 24);
            this.buttonBack.Name = "buttonBack";
            this.buttonBack.Size = new System.Drawing.Size(80, 25);
            this.buttonBack.TabIndex = 0;
            this.buttonBack.Text = "Previous";
            this.buttonBack.UseVisualStyleBackColor = true;
            this.buttonBack.Click += new System.EventHandler(this.buttonBack_Click);
            // 
            // buttonNext
            // 
            this.buttonNext.Location = new System.Drawing.Point(108, 24);
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.Size = new System.Drawing.Size(80, 25);
            this.buttonNext.TabIndex = 1;
            this.buttonNext.Text = "Next";
            this.buttonNext.UseVisualStyleBackColor = true;
            this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
            // 
            // pictureBoxActiveImage
            // 
            this.pictureBoxActiveImage.BackColor = System.Drawing.Color.White;
            this.pictureBoxActiveImage.Location = new System.Drawing.Point(22, 55);
            this.pictureBoxActiveImage.Name = "pictureBoxActiveImage";
            this.pictureBoxActiveImage.Size = new System.Drawing.Size(424, 307);
            this.pictureBoxActiveImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxActiveImage.TabIndex = 0;
            this.pictureBoxActiveImage.TabStop = false;
            // 
            // buttonRotateLeft
            // 
            this.buttonRotateLeft.Location = new System.Drawing.Point(194, 24);
            this.buttonRotateLeft.Name = "buttonRotateLeft";
            this.buttonRotateLeft.Size = new System.Drawing.Size(80, 25);
            this.buttonRotateLeft.TabIndex = 2;
            this.buttonRotateLeft.Text = "Rotate Left";
            this.buttonRotateLeft.UseVisualStyleBackColor = true;
            this.buttonRotateLeft.Click += new System.EventHandler(this.buttonRotateLeft_Click);
            // 
            // buttonRotateRight
            // 
            this.buttonRotateRight.Location = new System.Drawing.Point(280, 24);
            this.buttonRotateRight.Name = "buttonRotateRight";
            this.buttonRotateRight.Size = new System.Drawing.Size(80, 25);
            this.buttonRotateRight.TabIndex = 3;
            this.buttonRotateRight.Text = "Rotate Right";
            this.buttonRotateRight.UseVisualStyleBackColor = true;
            this.buttonRotateRight.Click += new System.EventHandler(this.buttonRotateRight_Click);
            // 
            // buttonClose
            // 
            this.buttonClose.Location = new System.Drawing.Point(366, 24);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(80, 25);
            this.buttonClose.TabIndex = 4;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click_1);
            // 
            // FennolioImageViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(468, 386);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.buttonRotateRight);
            this.Controls.Add(this.buttonRotateLeft);
            this.Controls.Add(this.buttonNext);
            this.Controls.Add(this.buttonBack);
            this.Controls.Add(this.pictureBoxActiveImage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(474, 410);
            this.Name = "FennolioImageViewer";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Image Viewer";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.FennolioImageViewer_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxActiveImage)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
	}
}
