#region

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;
using static BelraBex.Structs;

#endregion

namespace WelroVex
{
    /// <summary>
    /// Dialog for choosing the date range of outstanding tasks to print
    /// </summary>
    public class FennolioTasksPrint : FormTemplate   
    {
        private DateTimePicker dateTimePicker_From;
        private DateTimePicker dateTimePicker_To;
        private FennolioOkCancel   FennolioOkCancel;
        private Label             label1;
        private Label             label2;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        // ReSharper disable once InconsistentNaming
        private Container components = null;

        /// <summary>
        /// Executed when the canel button was pushed.
        /// </summary>
        private void Cancel_Clicked()
        {
            Close();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        public FennolioTasksPrint()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            FennolioOkCancel.mCancelFunc += Cancel_Clicked;
            FennolioOkCancel.Changed     =  false;
        }

        private int    mUserID;
        private string mUserSurname;
        private string mUserName;
        public FennolioTasksPrint(int userID, string userName, string userSurname)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            FennolioOkCancel.mOKFunc     += OK_Clicked;
            FennolioOkCancel.mCancelFunc += Cancel_Clicked;
            FennolioOkCancel.Changed     =  false;

            mUserID       = userID;
            mUserName     = userName;
            mUserSurname  = userSurname;
        }

        /// <summary>
        /// Validates the user's input
        /// </summary>
        /// <returns>if the user input is OK</returns>
        private bool inputOK()
        {
            return true;
        }

        private void OK_Clicked()
        {
            inputOK();
        }

        private void InitializeComponent()
        {
            dateTimePicker_From = new System.Windows.Forms.DateTimePicker();
            dateTimePicker_To = new System.Windows.Forms.DateTimePicker();
            FennolioOkCancel = new FennolioOkCancel();
            label1 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            SuspendLayout();
            // 
            // dateTimePicker_From
            // 
            dateTimePicker_From.Location = new System.Drawing.Point(45, 10);
            dateTimePicker_From.Name = "dateTimePicker_From";
            dateTimePicker_From.Size = new System.Drawing.Size(200, 20);
            dateTimePicker_From.TabIndex = 0;
            // 
            // dateTimePicker_To
            // 
            dateTimePicker_To.Location = new System.Drawing.Point(45, 45);
            dateTimePicker_To.Name = "dateTimePicker_To";
            dateTimePicker_To.Size = new System.Drawing.Size(200, 20);
            dateTimePicker_To.TabIndex = 1;
            // 
            // FennolioOkCancel
            // 
            FennolioOkCancel.Changed = false;
            FennolioOkCancel.Location = new System.Drawing.Point(75, 75);
            FennolioOkCancel.Name = "FennolioOkCancel";
            FennolioOkCancel.Size = new System.Drawing.Size(170, 25);
            FennolioOkCancel.TabIndex = 2;
            // 
            // label1
            // 
            label1.Location = new System.Drawing.Point(5, 10);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(35, 23);
            label1.TabIndex = 3;
            label1.Text = "From:";
            label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label2
            // 
            label2.Location = new System.Drawing.Point(5, 45);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(35, 23);
            label2.TabIndex = 4;
            label2.Text = "To:";
            label2.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // FennolioTasksPrint
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            ClientSize = new System.Drawing.Size(254, 108);
            Controls.Add(label2);
            Controls.Add(label1);
            Controls.Add(FennolioOkCancel);
            Controls.Add(dateTimePicker_To);
            Controls.Add(dateTimePicker_From);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MaximumSize = new System.Drawing.Size(260, 136);
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(260, 136);
            Name = "FennolioTasksPrint";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "Print Outstanding Tasks";
            ResumeLayout(false);
        }
    }
}
