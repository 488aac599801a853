/*
 * Wraps a fingerprint scanner library in a Windows Forms control that captures images, extracts
 * and compares features, and enrolls a finger. Every capture goes through _Capture, which opens
 * the device, polls for an image while pumping UI messages, and raises CaptureStart and CaptureEnd
 * around the poll. Enroll captures three images and asks for a single template; on a -1 result it
 * captures three more and asks for a multi template, writing results into six preallocated image
 * and feature slots. The static LED and touch-sensor flags are shared by every instance and read
 * during each capture.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Forms;
using BioNetACSLib;


namespace iScannerInterface
{
	public partial class BioNetACS : System.Windows.Forms.UserControl, IBioNetACS
	{
		private System.Windows.Forms.PictureBox pbImage;
		private System.Drawing.Bitmap m_bmp;
		private byte[,,] buf;
		/// <summary>
		/// One buffer is reused by every CaptureImage call, so callers get the same array back and
		/// each later capture overwrites it.
		/// </summary>
		private byte[] image = new byte[BioNetACSDLL._GetImgSize()];
		private byte[] feat = new byte[BioNetACSDLL._GetFeatSize()];

		/// <summary>
		/// These are static, so one setting applies to every instance; _Capture reads these flags,
		/// and the check boxes below are not consulted here.
		/// </summary>
		private static bool m_ChkBox_for_LED;
		private static bool m_ChkSensor;
        public CheckBox ChkSensor;
        public CheckBox ChkBox_for_LED;

	    public static void _LEDChkBox(bool status)
	    {
		    m_ChkBox_for_LED = status;
	    }

	    public static void _SensorChkBox(bool status)
	    {
		    m_ChkSensor = status;
	    }

	    #region Methods

		// Buffer capture image.
		public byte[] CaptureImage()
		{	
			_Capture(image, 0, 0);
			return image;
		}

		/// <summary>
		/// Set by Enroll and passed to EnrollEnd: 3 images and 1 feature on single-template
		/// success, 2 and 2 on multi-template success, otherwise 0 and 0.
		/// </summary>
		private int enrollImageCount = 0;
		private int enrollFeatCount = 0;
		private int enrollResult = 0;

		public int GetEnrollImageCount()
		{
			return enrollImageCount;
		}

		public int GetEnrollFeatCount()
		{
			return enrollFeatCount;
		}

		public int GetEnrollResult()
		{
			return enrollResult;
		}

		/// <summary>
		/// Six slots each, allocated in the constructor; Enroll writes images 0–2 and, when needed,
		/// 3–5, and stores features at the slot the library reports.
		/// </summary>
		private byte[][] FingerImage = null;
		private byte[][] FingerFeat = null;

		private const int MAX_IMAGE = 6;
		private const int MAX_FEATURE = 6;

		// The method of return a fingerprint image.
		public byte[] GetImage(int index)
		{
			// index is 1-based, and the stored slot is copied into a fresh array so callers cannot
			// alter it; an index outside 1–6 throws, the message is shown, and a zero-filled array
			// is returned.
			byte[] image = new byte[BioNetACSDLL._GetImgSize()];
			try
			{
				Array.Copy(FingerImage[index-1], 0, image, 0, BioNetACSDLL._GetImgSize());
			}
			catch(Exception e)
			{
				Trace.WriteLine(e);
				
				MessageBox.Show(e.Message, "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			return image;
		}

		// The method of return a fingerprint feature.
		public byte[] GetFeat(int index)
		{
			// Same 1-based contract and failure behaviour as GetImage, for the feature slots.
			byte[] feat = new byte[BioNetACSDLL._GetFeatSize()];
			try
			{
				Array.Copy(FingerFeat[index-1], 0, feat, 0, BioNetACSDLL._GetFeatSize());
			}
			catch(Exception e)
			{
				Trace.WriteLine(e);
				
				MessageBox.Show(e.Message, "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			return feat;
		}

		public void SetSecurityLevel(int newSecurityLevel)
		{
			BioNetACSDLL._PutSecurityLevel(newSecurityLevel);
		}
				
		// The method of compare a feature to exist a feature.
		public int CompareFeature9052vs9052(byte[] pOne9052, byte[] pTwo9052)
		{
			return BioNetACSDLL._CompareFt9052vs9052(pOne9052, pTwo9052);
		}

		public byte[] ExtractFeatures(byte[] pImg)
		{
            // On a library exception the message is shown and the buffer is returned as it stands.
            byte[] retFeat = new byte[BioNetACSDLL._GetFeatSize()];
			try
			{
				BioNetACSDLL._ExtractFt(pImg, retFeat);
			}
			catch(Exception e)
			{
				Trace.WriteLine(e);

				MessageBox.Show(e.Message, "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}			
			return retFeat;
		}

		public int Enroll()
		{
			enrollImageCount = 0;
			enrollFeatCount = 0;
			enrollResult = 0;

			const int ENROLL_FEATURES = 2;		// Single & Multi features
			byte[][] tempFeatures = new byte[ENROLL_FEATURES][];
			for (int i=0; i<ENROLL_FEATURES; i++)
				tempFeatures[i] = new byte[BioNetACSDLL._GetFeatSize()];

			Fire_EnrollStart ();		// Call event function

			// Failures in these three captures are swallowed, so enrollment proceeds with whatever
			// each slot holds.
			for (int i = 0; i<3; i++)
			{
				try 
				{
					_Capture(FingerImage[i], i, 2);
				}
				catch
				{ }
			}

			enrollResult = BioNetACSDLL._Enroll_SingleTemplate(FingerImage[0], FingerImage[1], FingerImage[2],
				FingerFeat[0], FingerFeat[1], FingerFeat[2],
				tempFeatures[0]);
		     
			// -1 from the single-template step triggers three more captures and a multi-template
			// enrollment.
			if (enrollResult == -1)
			{
				// Unlike the first three captures, exceptions here reach the caller.
				for (int i=3; i<6; i++)
					_Capture(FingerImage[i], i, MAX_IMAGE-1);

				enrollResult = BioNetACSDLL._Enroll_MultiTemplate(FingerFeat[0], FingerFeat[1],FingerFeat[2],
						FingerImage[3], FingerImage[4], FingerImage[5],
						tempFeatures[0], tempFeatures[1]);

				if (enrollResult > 0)
				{
					int successIndex = 0;
					int failedIndex = 0;

					// A positive multi result packs two 1-based slots, the tens digit for
					// tempFeatures[0] and the units digit for tempFeatures[1]; for 23, features go
					// to FingerFeat[1] and FingerFeat[2].
					successIndex = enrollResult / 10;
					failedIndex = enrollResult % 10;

					enrollImageCount = 2;
					enrollFeatCount = 2;
					
					successIndex --;
					failedIndex --;

					
					Array.Copy(tempFeatures[0], 0, FingerFeat[successIndex], 0, FingerFeat[0].Length);
					Array.Copy(tempFeatures[1], 0, FingerFeat[failedIndex], 0, FingerFeat[0].Length);
				}
			}
			else if (enrollResult > 0)
			{
				// A positive single result is the 1-based feature slot, so 1 stores into
				// FingerFeat[0].
				Array.Copy(tempFeatures[0], 0, FingerFeat[enrollResult-1], 0, FingerFeat[0].Length);
				enrollImageCount = 3;
				enrollFeatCount = 1;
			}
			else
			{
				enrollImageCount = 0;  
				enrollFeatCount = 0;  
			}

			Fire_EnrollEnd (enrollImageCount, enrollFeatCount);
			return enrollResult;
		}		

		// Determine the existence of the finger.
		public bool IsFingerOnSensor()
		{
			// Returns false if the device won't open or the image call returns 0; any other
			// result, -1 included, counts as a finger. The device is closed on every path.
			bool onFinger= true;			

			if (BioNetACSDLL._OpenNetAccessDevice() == 1)
			{
				byte[] image = new byte[BioNetACSDLL._GetImgSize()];
				if (BioNetACSDLL._GetNetAccessImage(image) == 0)
				{
					onFinger = false;
				}
			}
			else
			{
				onFinger = false;
			}

			BioNetACSDLL._CloseNetAccessDevice();

			return onFinger;
		}

		private void _Capture(byte[] Image, int currentIndex, int lastIndex)
		{
            bool _do_flag = true;

            // Without a connected device no events fire and Image is left untouched.
            if (BioNetACSDLL._GetDeviceStatus() != 1)
			{
				MessageBox.Show("Failed to connect to USB scanner.", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			Fire_CaptureStart (currentIndex);

			// The inner loop polls until the image call returns -1 or a value above 1.
			while (_do_flag)
			{				
				// If the device won't open, control jumps to cleanup and CaptureEnd still fires.
				if (BioNetACSDLL._OpenNetAccessDevice() == 0)
				{
					break;
				}

				if (m_ChkSensor)
					BioNetACSDLL._ControlTOUCH(true);

				while (_do_flag)
				{
					if (m_ChkBox_for_LED)
					{
						if (!_do_flag)
							BioNetACSDLL._ControlLED(false, false, true);
						else
							BioNetACSDLL._ControlLED(false, false, false);
					}

                    // Every poll result is passed to _LoadImage, including ones that are not yet
                    // usable.
                    int _result = BioNetACSDLL._GetNetAccessImage(Image);
                    _LoadImage(Image);

					// -1 ends the capture early: LED and touch are switched off, the device is
					// closed, and the method returns without raising CaptureEnd.
					if (_result == -1)
					{
						if (m_ChkBox_for_LED)
						{
							BioNetACSDLL._ControlLED(false, false, false);
						}
                        BioNetACSDLL._ControlTOUCH(false);
						BioNetACSDLL._CloseNetAccessDevice();
						return;
					}
					else if (_result <= 1)
					{
						// 0 or 1 means no usable image yet; DoEvents keeps the UI responsive
						// between polls.
						Application.DoEvents();
					}
					else
					{
						if (m_ChkBox_for_LED)
						{
							BioNetACSDLL._ControlLED(false, true, false);
						}
                        BioNetACSDLL._ControlTOUCH(false);
						break;
					}
                        
				}
                // Leaves the outer loop so the device is opened only once per capture.
                break;
			}

            BioNetACSDLL._CloseNetAccessDevice();
            Cursor.Current = Cursors.Default;
			Fire_CaptureEnd (currentIndex, Image);
		}
		
		#endregion

        #region Internal Methods
        public void SaveImage()
        {
        }
        #endregion
		
		#region Component Designer generated code
		private System.ComponentModel.Container components = null;

		public BioNetACS() 
		{
			// Buffer sizes come from the library; the six image and feature slots must exist
			// before Enroll, which captures into them directly.
			InitializeComponent();
		
			this.SetStyle(ControlStyles.ResizeRedraw, true);
			buf = new byte[BioNetACSDLL._GetImgWidth(), BioNetACSDLL._GetImgHeight(), 3];
			// The library's algorithm is initialised here, before any capture or extraction can
			// run on this instance.
			BioNetACSDLL._AlgoInit();
		
			FingerImage = new byte[MAX_IMAGE][];
			for (int i=0; i<MAX_IMAGE; i++)
				FingerImage[i] = new byte[BioNetACSDLL._GetImgSize()];

			FingerFeat = new byte[MAX_FEATURE][];
			for (int i=0; i<MAX_FEATURE; i++)
				FingerFeat[i] = new byte[BioNetACSDLL._GetFeatSize()];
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
			// The bitmap is released whether or not disposing is true.
			if (m_bmp != null)
			{
				m_bmp.Dispose();
			}

			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
            this.pbImage = new System.Windows.Forms.PictureBox();
            this.ChkSensor = new System.Windows.Forms.CheckBox();
            this.ChkBox_for_LED = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).BeginInit();
            this.SuspendLayout();
            // 
            // pbImage
            // 
            this.pbImage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pbImage.Location = new System.Drawing.Point(0, 0);
            this.pbImage.Name = "pbImage";
            this.pbImage.Size = new System.Drawing.Size(264, 352);
            this.pbImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbImage.TabIndex = 0;
            this.pbImage.TabStop = false;
            this.pbImage.Click += new System.EventHandler(this.pbImage_Click);
            // 
            // ChkSensor
            // 
            this.ChkSensor.AutoSize = true;
            this.ChkSensor.Location = new System.Drawing.Point(3, 331);
            this.ChkSensor.Name = "ChkSensor";
            this.ChkSensor.Size = new System.Drawing.Size(115, 17);
            this.ChkSensor.TabIndex = 29;
            this.ChkSensor.Text = "Use Touch Sensor";
            this.ChkSensor.UseVisualStyleBackColor = true;
            this.ChkSensor.Visible = false;
            // 
            // ChkBox_for_LED
            // 
            this.ChkBox_for_LED.AutoSize = true;
            this.ChkBox_for_LED.Checked = true;
            this.ChkBox_for_LED.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ChkBox_for_LED.Location = new System.Drawing.Point(3, 307);
            this.ChkBox_for_LED.Name = "ChkBox_for_LED";
            this.ChkBox_for_LED.Size = new System.Drawing.Size(74, 17);
            this.ChkBox_for_LED.TabIndex = 28;
            this.ChkBox_for_LED.Text = "Use LEDs";
            this.ChkBox_for_LED.UseVisualStyleBackColor = true;
            this.ChkBox_for_LED.Visible = false;
            // 
            // BioNetACS
            // 
            this.Controls.Add(this.ChkSensor);
            this.Controls.Add(this.ChkBox_for_LED);
            this.Controls.Add(this.pbImage);
            this.Name = "BioNetACS";
            this.Size = new System.Drawing.Size(264, 352);
            this.Load += new System.EventHandler(this.BioNetACS_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion Component Designer generated code
		#region EVENTS AND CALLBACK FUNCTIONS

		/// <summary>
		/// Raised by the Fire_ methods below, which call a handler only when one is subscribed.
		/// </summary>
		public event Event_CaptureStart CaptureStart;
		public event Event_EnrollStart EnrollStart;
		public event Event_EnrollEnd EnrollEnd;
		public event Event_CaptureEnd CaptureEnd;


		public void Fire_CaptureStart(int beginIndex)
		{
			if(CaptureStart !=null)
			{
				CaptureStart(beginIndex);
			}
		}


		public void Fire_EnrollStart()
		{
			if(EnrollStart!=null)
			{
				EnrollStart();
			}
		}

		public void Fire_EnrollEnd(int captureImageCount, int resultFeatureCount)
		{
			if(EnrollEnd !=null)
			{
				EnrollEnd(captureImageCount, resultFeatureCount);
			}
		}

		public void Fire_CaptureEnd(int index, byte[] tmpImage)
		{
			if(CaptureEnd != null)
			{
				CaptureEnd(index, tmpImage);
			}
		}

		#endregion

		private void BioNetACS_Load(object sender, System.EventArgs e)
		{
			// Passes a zero-filled buffer of the library's image size to _LoadImage when the
			// control loads.
			this._LoadImage(new byte[BioNetACSDLL._GetImgSize()]);
		}

		private void pbImage_Click(object sender, System.EventArgs e)
		{

		}
	}
}
