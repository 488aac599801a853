namespace WelroVex
{
    partial class SuhAutomateCorrespondence
    {
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.FennolioOkCancel = new WelroVex.FennolioOkCancel();
            this.checkBoxRule1 = new System.Windows.Forms.CheckBox();
            this.checkBoxRule2 = new System.Windows.Forms.CheckBox();
            this.checkBoxRule3 = new System.Windows.Forms.CheckBox();
            this.checkBoxRule4 = new System.Windows.Forms.CheckBox();
            this.checkBoxRule5 = new System.Windows.Forms.CheckBox();
            this.checkBoxSMS5 = new System.Windows.Forms.CheckBox();
            this.checkBoxSMS4 = new System.Windows.Forms.CheckBox();
            this.checkBoxSMS3 = new System.Windows.Forms.CheckBox();
            this.checkBoxSMS2 = new System.Windows.Forms.CheckBox();
            this.checkBoxSMS1 = new System.Windows.Forms.CheckBox();
            this.checkBoxDOC5 = new System.Windows.Forms.CheckBox();
            this.checkBoxDOC4 = new System.Windows.Forms.CheckBox();
            this.checkBoxDOC3 = new System.Windows.Forms.CheckBox();
            this.checkBoxDOC2 = new System.Windows.Forms.CheckBox();
            this.checkBoxDOC1 = new System.Windows.Forms.CheckBox();
            this.buttonMessage1 = new System.Windows.Forms.Button();
            this.buttonMessage2 = new System.Windows.Forms.Button();
            this.buttonMessage3 = new System.Windows.Forms.Button();
            this.buttonMessage4 = new System.Windows.Forms.Button();
            this.buttonMessage5 = new System.Windows.Forms.Button();
            this.textBoxValue2 = new System.Windows.Forms.TextBox();
            this.textBoxValue3 = new System.Windows.Forms.TextBox();
            this.textBoxValue4 = new System.Windows.Forms.TextBox();
            this.textBoxValue5 = new System.Windows.Forms.TextBox();
            this.buttonDOC5 = new System.Windows.Forms.Button();
            this.buttonDOC4 = new System.Windows.Forms.Button();
            this.buttonDOC3 = new System.Windows.Forms.Button();
            this.buttonDOC2 = new System.Windows.Forms.Button();
            this.buttonDOC1 = new System.Windows.Forms.Button();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.buttonEmailMessage = new System.Windows.Forms.Button();
            this.buttonDOC6 = new System.Windows.Forms.Button();
            this.textBoxValue6 = new System.Windows.Forms.TextBox();
            this.buttonMessage6 = new System.Windows.Forms.Button();
            this.checkBoxDOC6 = new System.Windows.Forms.CheckBox();
            this.checkBoxSMS6 = new System.Windows.Forms.CheckBox();
            this.checkBoxRule6 = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // FennolioOkCancel
            // 
            this.FennolioOkCancel.Changed = false;
            this.FennolioOkCancel.Location = new System.Drawing.Point(361, 200);
            this.FennolioOkCancel.Name = "FennolioOkCancel";
            this.FennolioOkCancel.Size = new System.Drawing.Size(170, 25);
            this.FennolioOkCancel.TabIndex = 3;
            // 
            // checkBoxRule1
            // 
            this.checkBoxRule1.Location = new System.Drawing.Point(12, 12);
            this.checkBoxRule1.Name = "checkBoxRule1";
            this.checkBoxRule1.Size = new System.Drawing.Size(155, 31);
            this.checkBoxRule1.TabIndex = 4;
            this.checkBoxRule1.Text = "Status changes from Provisional to Confirmed";
            this.checkBoxRule1.UseVisualStyleBackColor = true;
            // 
            // checkBoxRule2
            // 
            this.checkBoxRule2.AutoSize = true;
            this.checkBoxRule2.Location = new System.Drawing.Point(12, 50);
            this.checkBoxRule2.Name = "checkBoxRule2";
            this.checkBoxRule2.Size = new System.Drawing.Size(151, 17);
            this.checkBoxRule2.TabIndex = 5;
            this.checkBoxRule2.Text = "          day(s) before arrival ";
            this.checkBoxRule2.UseVisualStyleBackColor = true;
            // 
            // checkBoxRule3
            // 
            this.checkBoxRule3.AutoSize = true;
            this.checkBoxRule3.Location = new System.Drawing.Point(12, 81);
            this.checkBoxRule3.Name = "checkBoxRule3";
            this.checkBoxRule3.Size = new System.Drawing.Size(151, 17);
            this.checkBoxRule3.TabIndex = 6;
            this.checkBoxRule3.Text = "          day(s) before arrival ";
            this.checkBoxRule3.UseVisualStyleBackColor = true;
            // 
            // checkBoxRule4
            // 
            this.checkBoxRule4.AutoSize = true;
            this.checkBoxRule4.Location = new System.Drawing.Point(12, 112);
            this.checkBoxRule4.Name = "checkBoxRule4";
            this.checkBoxRule4.Size = new System.Drawing.Size(156, 17);
            this.checkBoxRule4.TabIndex = 7;
            this.checkBoxRule4.Text = "          day(s) after departure";
            this.checkBoxRule4.UseVisualStyleBackColor = true;
            // 
            // checkBoxRule5
            // 
            this.checkBoxRule5.AutoSize = true;
            this.checkBoxRule5.Location = new System.Drawing.Point(12, 143);
            this.checkBoxRule5.Name = "checkBoxRule5";
            this.checkBoxRule5.Size = new System.Drawing.Size(156, 17);
            this.checkBoxRule5.TabIndex = 8;
            this.checkBoxRule5.Text = "          day(s) after departure";
            this.checkBoxRule5.UseVisualStyleBackColor = true;
            // 
            // checkBoxSMS5
            // 
            this.checkBoxSMS5.AutoSize = true;
            this.checkBoxSMS5.Location = new System.Drawing.Point(173, 143);
            this.checkBoxSMS5.Name = "checkBoxSMS5";
            this.checkBoxSMS5.Size = new System.Drawing.Size(77, 17);
            this.checkBoxSMS5.TabIndex = 13;
            this.checkBoxSMS5.Text = "Send SMS";
            this.checkBoxSMS5.UseVisualStyleBackColor = true;
            // 
            // checkBoxSMS4
            // 
            this.checkBoxSMS4.AutoSize = true;
            this.checkBoxSMS4.Location = new System.Drawing.Point(173, 112);
            this.checkBoxSMS4.Name = "checkBoxSMS4";
            this.checkBoxSMS4.Size = new System.Drawing.Size(77, 17);
            this.checkBoxSMS4.TabIndex = 12;
            this.checkBoxSMS4.Text = "Send SMS";
            this.checkBoxSMS4.UseVisualStyleBackColor = true;
            // 
            // checkBoxSMS3
            // 
            this.checkBoxSMS3.AutoSize = true;
            this.checkBoxSMS3.Location = new System.Drawing.Point(173, 81);
            this.checkBoxSMS3.Name = "checkBoxSMS3";
            this.checkBoxSMS3.Size = new System.Drawing.Size(77, 17);
            this.checkBoxSMS3.TabIndex = 11;
            this.checkBoxSMS3.Text = "Send SMS";
            this.checkBoxSMS3.UseVisualStyleBackColor = true;
            // 
            // checkBoxSMS2
            // 
            this.checkBoxSMS2.AutoSize = true;
            this.checkBoxSMS2.Location = new System.Drawing.Point(173, 50);
            this.checkBoxSMS2.Name = "checkBoxSMS2";
            this.checkBoxSMS2.Size = new System.Drawing.Size(77, 17);
            this.checkBoxSMS2.TabIndex = 10;
            this.checkBoxSMS2.Text = "Send SMS";
            this.checkBoxSMS2.UseVisualStyleBackColor = true;
            // 
            // checkBoxSMS1
            // 
            this.checkBoxSMS1.AutoSize = true;
            this.checkBoxSMS1.Location = new System.Drawing.Point(173, 19);
            this.checkBoxSMS1.Name = "checkBoxSMS1";
            this.checkBoxSMS1.Size = new System.Drawing.Size(77, 17);
            this.checkBoxSMS1.TabIndex = 9;
            this.checkBoxSMS1.Text = "Send SMS";
            this.checkBoxSMS1.UseVisualStyleBackColor = true;
            // 
            // checkBoxDOC5
            // 
            this.checkBoxDOC5.AutoSize = true;
            this.checkBoxDOC5.Location = new System.Drawing.Point(342, 143);
            this.checkBoxDOC5.Name = "checkBoxDOC5";
            this.checkBoxDOC5.Size = new System.Drawing.Size(103, 17);
            this.checkBoxDOC5.TabIndex = 18;
            this.checkBoxDOC5.Text = "Send Document";
            this.checkBoxDOC5.UseVisualStyleBackColor = true;
            // 
            // checkBoxDOC4
            // 
            this.checkBoxDOC4.AutoSize = true;
            this.checkBoxDOC4.Location = new System.Drawing.Point(342, 112);
            this.checkBoxDOC4.Name = "checkBoxDOC4";
            this.checkBoxDOC4.Size = new System.Drawing.Size(103, 17);
            this.checkBoxDOC4.TabIndex = 17;
            this.checkBoxDOC4.Text = "Send Document";
            this.checkBoxDOC4.UseVisualStyleBackColor = true;
            // 
            // checkBoxDOC3
            // 
            this.checkBoxDOC3.AutoSize = true;
            this.checkBoxDOC3.Location = new System.Drawing.Point(342, 81);
            this.checkBoxDOC3.Name = "checkBoxDOC3";
            this.checkBoxDOC3.Size = new System.Drawing.Size(103, 17);
            this.checkBoxDOC3.TabIndex = 16;
            this.checkBoxDOC3.Text = "Send Document";
            this.checkBoxDOC3.UseVisualStyleBackColor = true;
            // 
            // checkBoxDOC2
            // 
            this.checkBoxDOC2.AutoSize = true;
            this.checkBoxDOC2.Location = new System.Drawing.Point(342, 50);
            this.checkBoxDOC2.Name = "checkBoxDOC2";
            this.checkBoxDOC2.Size = new System.Drawing.Size(103, 17);
            this.checkBoxDOC2.TabIndex = 15;
            this.checkBoxDOC2.Text = "Send Document";
            this.checkBoxDOC2.UseVisualStyleBackColor = true;
            // 
            // checkBoxDOC1
            // 
            this.checkBoxDOC1.AutoSize = true;
            this.checkBoxDOC1.Location = new System.Drawing.Point(342, 19);
            this.checkBoxDOC1.Name = "checkBoxDOC1";
            this.checkBoxDOC1.Size = new System.Drawing.Size(103, 17);
            this.checkBoxDOC1.TabIndex = 14;
            this.checkBoxDOC1.Text = "Send Document";
            this.checkBoxDOC1.UseVisualStyleBackColor = true;
            // 
            // buttonMessage1
            // 
            this.buttonMessage1.Location = new System.Drawing.Point(256, 14);
            this.buttonMessage1.Name = "buttonMessage1";
            this.buttonMessage1.Size = new System.Drawing.Size(80, 25);
            this.buttonMessage1.TabIndex = 19;
            this.buttonMessage1.Text = "Message";
            this.buttonMessage1.UseVisualStyleBackColor = true;
            this.buttonMessage1.Click += new System.EventHandler(this.buttonMessage_Click);
            // 
            // buttonMessage2
            // 
            this.buttonMessage2.Location = new System.Drawing.Point(256, 45);
            this.buttonMessage2.Name = "buttonMessage2";
            this.buttonMessage2.Size = new System.Drawing.Size(80, 25);
            this.buttonMessage2.TabIndex = 20;
            this.buttonMessage2.Text = "Message";
            this.buttonMessage2.UseVisualStyleBackColor = true;
            this.buttonMessage2.Click += new System.EventHandler(this.buttonMessage_Click);
            // 
            // buttonMessage3
            // 
            this.buttonMessage3.Location = new System.Drawing.Point(256, 76);
            this.buttonMessage3.Name = "buttonMessage3";
            this.buttonMessage3.Size = new System.Drawing.Size(80, 25);
            this.buttonMessage3.TabIndex = 21;
            this.buttonMessage3.Text = "Message";
            this.buttonMessage3.UseVisualStyleBackColor = true;
            this.buttonMessage3.Click += new System.EventHandler(this.buttonMessage_Click);
            // 
            // buttonMessage4
            // 
            this.buttonMessage4.Location = new System.Drawing.Point(256, 107);
            this.buttonMessage4.Name = "buttonMessage4";
            this.buttonMessage4.Size = new System.Drawing.Size(80, 25);
            this.buttonMessage4.TabIndex = 22;
            this.buttonMessage4.Text = "Message";
            this.buttonMessage4.UseVisualStyleBackColor = true;
            this.buttonMessage4.Click += new System.EventHandler(this.buttonMessage_Click);
            // 
            // buttonMessage5
            // 
            this.buttonMessage5.Location = new System.Drawing.Point(256, 138);
            this.buttonMessage5.Name = "buttonMessage5";
            this.buttonMessage5.Size = new System.Drawing.Size(80, 25);
            this.buttonMessage5.TabIndex = 23;
            this.buttonMessage5.Text = "Message";
            this.buttonMessage5.UseVisualStyleBackColor = true;
            this.buttonMessage5.Click += new System.EventHandler(this.buttonMessage_Click);
            // 
            // textBoxValue2
            // 
            this.textBoxValue2.Location = new System.Drawing.Point(31, 48);
            this.textBoxValue2.Name = "textBoxValue2";
            this.textBoxValue2.Size = new System.Drawing.Size(25, 20);
            this.textBoxValue2.TabIndex = 24;
            this.textBoxValue2.Text = "1";
            // 
            // textBoxValue3
            // 
            this.textBoxValue3.Location = new System.Drawing.Point(31, 79);
            this.textBoxValue3.Name = "textBoxValue3";
            this.textBoxValue3.Size = new System.Drawing.Size(25, 20);
            this.textBoxValue3.TabIndex = 25;
            this.textBoxValue3.Text = "1";
            // 
            // textBoxValue4
            // 
            this.textBoxValue4.Location = new System.Drawing.Point(31, 110);
            this.textBoxValue4.Name = "textBoxValue4";
            this.textBoxValue4.Size = new System.Drawing.Size(25, 20);
            this.textBoxValue4.TabIndex = 26;
            this.textBoxValue4.Text = "1";
            // 
            // textBoxValue5
            // 
            this.textBoxValue5.Location = new System.Drawing.Point(31, 141);
            this.textBoxValue5.Name = "textBoxValue5";
            this.textBoxValue5.Size = new System.Drawing.Size(25, 20);
            this.textBoxValue5.TabIndex = 27;
            this.textBoxValue5.Text = "1";
            // 
            // buttonDOC5
            // 
            this.buttonDOC5.Location = new System.Drawing.Point(451, 138);
            this.buttonDOC5.Name = "buttonDOC5";
            this.buttonDOC5.Size = new System.Drawing.Size(80, 25);
            this.buttonDOC5.TabIndex = 37;
            this.buttonDOC5.Text = "Browse";
            this.buttonDOC5.UseVisualStyleBackColor = true;
            this.buttonDOC5.Click += new System.EventHandler(this.buttonDOC_Click);
            // 
            // buttonDOC4
            // 
            this.buttonDOC4.Location = new System.Drawing.Point(451, 107);
            this.buttonDOC4.Name = "buttonDOC4";
            this.buttonDOC4.Size = new System.Drawing.Size(80, 25);
            this.buttonDOC4.TabIndex = 36;
            this.buttonDOC4.Text = "Browse";
            this.buttonDOC4.UseVisualStyleBackColor = true;
            this.buttonDOC4.Click += new System.EventHandler(this.buttonDOC_Click);
            // 
            // buttonDOC3
            // 
            this.buttonDOC3.Location = new System.Drawing.Point(451, 76);
            this.buttonDOC3.Name = "buttonDOC3";
            this.buttonDOC3.Size = new System.Drawing.Size(80, 25);
            this.buttonDOC3.TabIndex = 35;
            this.buttonDOC3.Text = "Browse";
            this.buttonDOC3.UseVisualStyleBackColor = true;
            this.buttonDOC3.Click += new System.EventHandler(this.buttonDOC_Click);
            // 
            // buttonDOC2
            // 
            this.buttonDOC2.Location = new System.Drawing.Point(451, 45);
            this.buttonDOC2.Name = "buttonDOC2";
            this.buttonDOC2.Size = new System.Drawing.Size(80, 25);
            this.buttonDOC2.TabIndex = 34;
            this.buttonDOC2.Text = "Browse";
            this.buttonDOC2.UseVisualStyleBackColor = true;
            this.buttonDOC2.Click += new System.EventHandler(this.buttonDOC_Click);
            // 
            // buttonDOC1
            // 
            this.buttonDOC1.Location = new System.Drawing.Point(451, 14);
            this.buttonDOC1.Name = "buttonDOC1";
            this.buttonDOC1.Size = new System.Drawing.Size(80, 25);
            this.buttonDOC1.TabIndex = 33;
            this.buttonDOC1.Text = "Browse";
            this.buttonDOC1.UseVisualStyleBackColor = true;
            this.buttonDOC1.Click += new System.EventHandler(this.buttonDOC_Click);
            // 
            // buttonEmailMessage
            // 
            this.buttonEmailMessage.Location = new System.Drawing.Point(225, 200);
            this.buttonEmailMessage.Name = "buttonEmailMessage";
            this.buttonEmailMessage.Size = new System.Drawing.Size(130, 25);
            this.buttonEmailMessage.TabIndex = 38;
            this.buttonEmailMessage.Text = "Default Email Message";
            this.buttonEmailMessage.UseVisualStyleBackColor = true;
            this.buttonEmailMessage.Click += new System.EventHandler(this.buttonEmailMessage_Click);
            // 
            // buttonDOC6
            // 
            this.buttonDOC6.Location = new System.Drawing.Point(451, 169);
            this.buttonDOC6.Name = "buttonDOC6";
            this.buttonDOC6.Size = new System.Drawing.Size(80, 25);
            this.buttonDOC6.TabIndex = 44;
            this.buttonDOC6.Text = "Browse";
            this.buttonDOC6.UseVisualStyleBackColor = true;
            this.buttonDOC6.Click += new System.EventHandler(this.buttonDOC_Click);
            // 
            // textBoxValue6
            // 
            this.textBoxValue6.BackColor = System.Drawing.Color.LightBlue;
            this.textBoxValue6.Location = new System.Drawing.Point(31, 172);
            this.textBoxValue6.Name = "textBoxValue6";
            this.textBoxValue6.Size = new System.Drawing.Size(25, 20);
            this.textBoxValue6.TabIndex = 43;
            this.textBoxValue6.Text = "1";
            // 
            // buttonMessage6
            // 
            this.buttonMessage6.Location = new System.Drawing.Point(256, 169);
            this.buttonMessage6.Name = "buttonMessage6";
            this.buttonMessage6.Size = new System.Drawing.Size(80, 25);
            this.buttonMessage6.TabIndex = 42;
            this.buttonMessage6.Text = "Message";
            this.buttonMessage6.UseVisualStyleBackColor = true;
            this.buttonMessage6.Click += new System.EventHandler(this.buttonMessage_Click);
            // 
            // checkBoxDOC6
            // 
            this.checkBoxDOC6.AutoSize = true;
            this.checkBoxDOC6.Location = new System.Drawing.Point(342, 174);
            this.checkBoxDOC6.Name = "checkBoxDOC6";
            this.checkBoxDOC6.Size = new System.Drawing.Size(103, 17);
            this.checkBoxDOC6.TabIndex = 41;
            this.checkBoxDOC6.Text = "Send Document";
            this.checkBoxDOC6.UseVisualStyleBackColor = true;
            // 
            // checkBoxSMS6
            // 
            this.checkBoxSMS6.AutoSize = true;
            this.checkBoxSMS6.Location = new System.Drawing.Point(173, 174);
            this.checkBoxSMS6.Name = "checkBoxSMS6";
            this.checkBoxSMS6.Size = new System.Drawing.Size(77, 17);
            this.checkBoxSMS6.TabIndex = 40;
            this.checkBoxSMS6.Text = "Send SMS";
            this.checkBoxSMS6.UseVisualStyleBackColor = true;
            // 
            // checkBoxRule6
            // 
            this.checkBoxRule6.AutoSize = true;
            this.checkBoxRule6.Location = new System.Drawing.Point(12, 174);
            this.checkBoxRule6.Name = "checkBoxRule6";
            this.checkBoxRule6.Size = new System.Drawing.Size(165, 17);
            this.checkBoxRule6.TabIndex = 39;
            this.checkBoxRule6.Text = "          day(s) before departure";
            this.checkBoxRule6.UseVisualStyleBackColor = true;
            // 
            // SuhAutomateCorrespondence
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(546, 236);
            this.Controls.Add(this.buttonDOC6);
            this.Controls.Add(this.textBoxValue6);
            this.Controls.Add(this.buttonMessage6);
            this.Controls.Add(this.checkBoxDOC6);
            this.Controls.Add(this.checkBoxSMS6);
            this.Controls.Add(this.checkBoxRule6);
            this.Controls.Add(this.buttonEmailMessage);
            this.Controls.Add(this.buttonDOC5);
            this.Controls.Add(this.buttonDOC4);
            this.Controls.Add(this.buttonDOC3);
            this.Controls.Add(this.buttonDOC2);
            this.Controls.Add(this.buttonDOC1);
            this.Controls.Add(this.textBoxValue5);
            this.Controls.Add(this.textBoxValue4);
            this.Controls.Add(this.textBoxValue3);
            this.Controls.Add(this.textBoxValue2);
            this.Controls.Add(this.buttonMessage5);
            this.Controls.Add(this.buttonMessage4);
            this.Controls.Add(this.buttonMessage3);
            this.Controls.Add(this.buttonMessage2);
            this.Controls.Add(this.buttonMessage1);
            this.Controls.Add(this.checkBoxDOC5);
            this.Controls.Add(this.checkBoxDOC4);
            this.Controls.Add(this.checkBoxDOC3);
            this.Controls.Add(this.checkBoxDOC2);
            this.Controls.Add(this.checkBoxDOC1);
            this.Controls.Add(this.checkBoxSMS5);
            this.Controls.Add(this.checkBoxSMS4);
            this.Controls.Add(this.checkBoxSMS3);
            this.Controls.Add(this.checkBoxSMS2);
            this.Controls.Add(this.checkBoxSMS1);
            this.Controls.Add(this.checkBoxRule5);
            this.Controls.Add(this.checkBoxRule4);
            this.Controls.Add(this.checkBoxRule3);
            this.Controls.Add(this.checkBoxRule2);
            this.Controls.Add(this.checkBoxRule1);
            this.Controls.Add(this.FennolioOkCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(552, 265);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(552, 265);
            this.Name = "SuhAutomateCorrespondence";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Automate Correspondence";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private FennolioOkCancel FennolioOkCancel;
        private System.Windows.Forms.CheckBox checkBoxRule1;
        private System.Windows.Forms.CheckBox checkBoxRule2;
        private System.Windows.Forms.CheckBox checkBoxRule3;
        private System.Windows.Forms.CheckBox checkBoxRule4;
        private System.Windows.Forms.CheckBox checkBoxRule5;
        private System.Windows.Forms.CheckBox checkBoxSMS5;
        private System.Windows.Forms.CheckBox checkBoxSMS4;
        private System.Windows.Forms.CheckBox checkBoxSMS3;
        private System.Windows.Forms.CheckBox checkBoxSMS2;
        private System.Windows.Forms.CheckBox checkBoxSMS1;
        private System.Windows.Forms.CheckBox checkBoxDOC5;
        private System.Windows.Forms.CheckBox checkBoxDOC4;
        private System.Windows.Forms.CheckBox checkBoxDOC3;
        private System.Windows.Forms.CheckBox checkBoxDOC2;
        private System.Windows.Forms.CheckBox checkBoxDOC1;
        private System.Windows.Forms.Button buttonMessage1;
        private System.Windows.Forms.Button buttonMessage2;
        private System.Windows.Forms.Button buttonMessage3;
        private System.Windows.Forms.Button buttonMessage4;
        private System.Windows.Forms.Button buttonMessage5;
        private System.Windows.Forms.TextBox textBoxValue2;
        private System.Windows.Forms.TextBox textBoxValue3;
        private System.Windows.Forms.TextBox textBoxValue4;
        private System.Windows.Forms.TextBox textBoxValue5;
        private System.Windows.Forms.Button buttonDOC5;
        private System.Windows.Forms.Button buttonDOC4;
        private System.Windows.Forms.Button buttonDOC3;
        private System.Windows.Forms.Button buttonDOC2;
        private System.Windows.Forms.Button buttonDOC1;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.Button buttonDOC6;
        private System.Windows.Forms.TextBox textBoxValue6;
        private System.Windows.Forms.Button buttonMessage6;
        private System.Windows.Forms.CheckBox checkBoxDOC6;
        private System.Windows.Forms.CheckBox checkBoxSMS6;
        private System.Windows.Forms.CheckBox checkBoxRule6;
        private System.Windows.Forms.Button buttonEmailMessage;

    }
}
