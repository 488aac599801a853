namespace WelroVex
{
    partial class AutoCancelReservationsSetup
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelAutoCancel = new System.Windows.Forms.Panel();
            this.groupBoxReservedWords = new System.Windows.Forms.GroupBox();
            this.labelWord13 = new System.Windows.Forms.Label();
            this.labelWord12 = new System.Windows.Forms.Label();
            this.labelWord11 = new System.Windows.Forms.Label();
            this.labelWord10 = new System.Windows.Forms.Label();
            this.labelWord9 = new System.Windows.Forms.Label();
            this.labelWord8 = new System.Windows.Forms.Label();
            this.labelWord7 = new System.Windows.Forms.Label();
            this.labelWord6 = new System.Windows.Forms.Label();
            this.labelWord5 = new System.Windows.Forms.Label();
            this.labelWord4 = new System.Windows.Forms.Label();
            this.labelWord3 = new System.Windows.Forms.Label();
            this.labelWord2 = new System.Windows.Forms.Label();
            this.labelWord1 = new System.Windows.Forms.Label();
            this.checkBoxCancellationSMS = new System.Windows.Forms.CheckBox();
            this.checkBoxCancellationEmail = new System.Windows.Forms.CheckBox();
            this.textBoxCancellationNoOfDays = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.richTextBoxCancellationMessage = new System.Windows.Forms.RichTextBox();
            this.textBoxCancellationSubject = new System.Windows.Forms.TextBox();
            this.labelCanclMessage = new System.Windows.Forms.Label();
            this.labelCancellationSubject = new System.Windows.Forms.Label();
            this.labelCancellationMessage = new System.Windows.Forms.Label();
            this.checkBoxWarningSMS = new System.Windows.Forms.CheckBox();
            this.checkBoxWarningEmail = new System.Windows.Forms.CheckBox();
            this.textBoxWarningNoOfDays = new System.Windows.Forms.TextBox();
            this.labelNoOfDays = new System.Windows.Forms.Label();
            this.richTextBoxWarningMessage = new System.Windows.Forms.RichTextBox();
            this.textBoxWarningSubject = new System.Windows.Forms.TextBox();
            this.labelWarnignMessage = new System.Windows.Forms.Label();
            this.labelWarningSubject = new System.Windows.Forms.Label();
            this.labelWarningMessage = new System.Windows.Forms.Label();
            this.radioButtonFromArrivalDate = new System.Windows.Forms.RadioButton();
            this.radioButtonFromCreationDate = new System.Windows.Forms.RadioButton();
            this.checkBoxActivateAutoCancel = new System.Windows.Forms.CheckBox();
            this.panelAutoCancel.SuspendLayout();
            this.groupBoxReservedWords.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelAutoCancel
            // 
            this.panelAutoCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelAutoCancel.Controls.Add(this.groupBoxReservedWords);
            this.panelAutoCancel.Controls.Add(this.checkBoxCancellationSMS);
            this.panelAutoCancel.Controls.Add(this.checkBoxCancellationEmail);
            this.panelAutoCancel.Controls.Add(this.textBoxCancellationNoOfDays);
            this.panelAutoCancel.Controls.Add(this.label1);
            this.panelAutoCancel.Controls.Add(this.richTextBoxCancellationMessage);
            this.panelAutoCancel.Controls.Add(this.textBoxCancellationSubject);
            this.panelAutoCancel.Controls.Add(this.labelCanclMessage);
            this.panelAutoCancel.Controls.Add(this.labelCancellationSubject);
            this.panelAutoCancel.Controls.Add(this.labelCancellationMessage);
            this.panelAutoCancel.Controls.Add(this.checkBoxWarningSMS);
            this.panelAutoCancel.Controls.Add(this.checkBoxWarningEmail);
            this.panelAutoCancel.Controls.Add(this.textBoxWarningNoOfDays);
            this.panelAutoCancel.Controls.Add(this.labelNoOfDays);
            this.panelAutoCancel.Controls.Add(this.richTextBoxWarningMessage);
            this.panelAutoCancel.Controls.Add(this.textBoxWarningSubject);
            this.panelAutoCancel.Controls.Add(this.labelWarnignMessage);
            this.panelAutoCancel.Controls.Add(this.labelWarningSubject);
            this.panelAutoCancel.Controls.Add(this.labelWarningMessage);
            this.panelAutoCancel.Controls.Add(this.radioButtonFromArrivalDate);
            this.panelAutoCancel.Controls.Add(this.radioButtonFromCreationDate);
            this.panelAutoCancel.Location = new System.Drawing.Point(3, 40);
            this.panelAutoCancel.Name = "panelAutoCancel";
            this.panelAutoCancel.Size = new System.Drawing.Size(783, 513);
            this.panelAutoCancel.TabIndex = 0;
            // 
            // groupBoxReservedWords
            // 
            this.groupBoxReservedWords.Controls.Add(this.labelWord13);
            this.groupBoxReservedWords.Controls.Add(this.labelWord12);
            this.groupBoxReservedWords.Controls.Add(this.labelWord11);
            this.groupBoxReservedWords.Controls.Add(this.labelWord10);
            this.groupBoxReservedWords.Controls.Add(this.labelWord9);
            this.groupBoxReservedWords.Controls.Add(this.labelWord8);
            this.groupBoxReservedWords.Controls.Add(this.labelWord7);
            this.groupBoxReservedWords.Controls.Add(this.labelWord6);
            this.groupBoxReservedWords.Controls.Add(this.labelWord5);
            this.groupBoxReservedWords.Controls.Add(this.labelWord4);
            this.groupBoxReservedWords.Controls.Add(this.labelWord3);
            this.groupBoxReservedWords.Controls.Add(this.labelWord2);
            this.groupBoxReservedWords.Controls.Add(this.labelWord1);
            this.groupBoxReservedWords.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBoxReservedWords.Location = new System.Drawing.Point(18, 26);
            this.groupBoxReservedWords.Name = "groupBoxReservedWords";
            this.groupBoxReservedWords.Size = new System.Drawing.Size(745, 58);
            this.groupBoxReservedWords.TabIndex = 20;
            this.groupBoxReservedWords.TabStop = false;
            this.groupBoxReservedWords.Text = "Reserved Words";
            // 
            // labelWord13
            // 
            this.labelWord13.AutoSize = true;
            this.labelWord13.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelWord13.Location = new System.Drawing.Point(355, 38);
            this.labelWord13.Name = "labelWord13";
            this.labelWord13.Size = new System.Drawing.Size(86, 13);
            this.labelWord13.TabIndex = 12;
            this.labelWord13.Text = "#DepositAmount";
            // 
            // labelWord12
            // 
            this.labelWord12.AutoSize = true;
            this.labelWord12.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelWord12.Location = new System.Drawing.Point(265, 38);
            this.labelWord12.Name = "labelWord12";
            this.labelWord12.Size = new System.Drawing.Size(84, 13);
            this.labelWord12.TabIndex = 11;
            this.labelWord12.Text = "#DepartureDate";
            // 
            // labelWord11
            // 
            this.labelWord11.AutoSize = true;
            this.labelWord11.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelWord11.Location = new System.Drawing.Point(190, 38);
            this.labelWord11.Name = "labelWord11";
            this.labelWord11.Size = new System.Drawing.Size(66, 13);
            this.labelWord11.TabIndex = 10;
            this.labelWord11.Text = "#ArrivalDate";
            // 
            // labelWord10
            // 
            this.labelWord10.AutoSize = true;
            this.labelWord10.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelWord10.Location = new System.Drawing.Point(100, 38);
            this.labelWord10.Name = "labelWord10";
            this.labelWord10.Size = new System.Drawing.Size(84, 13);
            this.labelWord10.TabIndex = 9;
            this.labelWord10.Text = "#GuestSurname";
            // 
            // labelWord9
            // 
            this.labelWord9.AutoSize = true;
            this.labelWord9.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelWord9.Location = new System.Drawing.Point(7, 38);
            this.labelWord9.Name = "labelWord9";
            this.labelWord9.Size = new System.Drawing.Size(87, 13);
            this.labelWord9.TabIndex = 8;
            this.labelWord9.Text = "#GuestFirstname";
            // 
            // labelWord8
            // 
            this.labelWord8.AutoSize = true;
            this.labelWord8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelWord8.Location = new System.Drawing.Point(639, 20);
            this.labelWord8.Name = "labelWord8";
            this.labelWord8.Size = new System.Drawing.Size(36, 13);
            this.labelWord8.TabIndex = 7;
            this.labelWord8.Text = "#Folio";
            // 
            // labelWord7
            // 
            this.labelWord7.AutoSize = true;
            this.labelWord7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelWord7.Location = new System.Drawing.Point(549, 20);
            this.labelWord7.Name = "labelWord7";
            this.labelWord7.Size = new System.Drawing.Size(84, 13);
            this.labelWord7.TabIndex = 6;
            this.labelWord7.Text = "#VenueWebsite";
            // 
            // labelWord6
            // 
            this.labelWord6.AutoSize = true;
            this.labelWord6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelWord6.Location = new System.Drawing.Point(481, 20);
            this.labelWord6.Name = "labelWord6";
            this.labelWord6.Size = new System.Drawing.Size(62, 13);
            this.labelWord6.TabIndex = 5;
            this.labelWord6.Text = "#VenueFax";
            // 
            // labelWord5
            // 
            this.labelWord5.AutoSize = true;
            this.labelWord5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelWord5.Location = new System.Drawing.Point(365, 20);
            this.labelWord5.Name = "labelWord5";
            this.labelWord5.Size = new System.Drawing.Size(110, 13);
            this.labelWord5.TabIndex = 4;
            this.labelWord5.Text = "#VenueTelAfterHours";
            // 
            // labelWord4
            // 
            this.labelWord4.AutoSize = true;
            this.labelWord4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelWord4.Location = new System.Drawing.Point(299, 20);
            this.labelWord4.Name = "labelWord4";
            this.labelWord4.Size = new System.Drawing.Size(60, 13);
            this.labelWord4.TabIndex = 3;
            this.labelWord4.Text = "#VenueTel";
            // 
            // labelWord3
            // 
            this.labelWord3.AutoSize = true;
            this.labelWord3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelWord3.Location = new System.Drawing.Point(223, 20);
            this.labelWord3.Name = "labelWord3";
            this.labelWord3.Size = new System.Drawing.Size(70, 13);
            this.labelWord3.TabIndex = 2;
            this.labelWord3.Text = "#VenueEmail";
            // 
            // labelWord2
            // 
            this.labelWord2.AutoSize = true;
            this.labelWord2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelWord2.Location = new System.Drawing.Point(86, 20);
            this.labelWord2.Name = "labelWord2";
            this.labelWord2.Size = new System.Drawing.Size(131, 13);
            this.labelWord2.TabIndex = 1;
            this.labelWord2.Text = "#VenueCancellationPolicy";
            // 
            // labelWord1
            // 
            this.labelWord1.AutoSize = true;
            this.labelWord1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelWord1.Location = new System.Drawing.Point(7, 20);
            this.labelWord1.Name = "labelWord1";
            this.labelWord1.Size = new System.Drawing.Size(73, 13);
            this.labelWord1.TabIndex = 0;
            this.labelWord1.Text = "#VenueName";
            // 
            // checkBoxCancellationSMS
            // 
            this.checkBoxCancellationSMS.AutoSize = true;
            this.checkBoxCancellationSMS.Location = new System.Drawing.Point(288, 486);
            this.checkBoxCancellationSMS.Name = "checkBoxCancellationSMS";
            this.checkBoxCancellationSMS.Size = new System.Drawing.Size(49, 17);
            this.checkBoxCancellationSMS.TabIndex = 19;
            this.checkBoxCancellationSMS.Text = "SMS";
            this.checkBoxCancellationSMS.UseVisualStyleBackColor = true;
            // 
            // checkBoxCancellationEmail
            // 
            this.checkBoxCancellationEmail.AutoSize = true;
            this.checkBoxCancellationEmail.Location = new System.Drawing.Point(231, 486);
            this.checkBoxCancellationEmail.Name = "checkBoxCancellationEmail";
            this.checkBoxCancellationEmail.Size = new System.Drawing.Size(51, 17);
            this.checkBoxCancellationEmail.TabIndex = 18;
            this.checkBoxCancellationEmail.Text = "Email";
            this.checkBoxCancellationEmail.UseVisualStyleBackColor = true;
            // 
            // textBoxCancellationNoOfDays
            // 
            this.textBoxCancellationNoOfDays.Location = new System.Drawing.Point(168, 484);
            this.textBoxCancellationNoOfDays.Name = "textBoxCancellationNoOfDays";
            this.textBoxCancellationNoOfDays.Size = new System.Drawing.Size(36, 20);
            this.textBoxCancellationNoOfDays.TabIndex = 17;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(74, 487);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(87, 13);
            this.label1.TabIndex = 16;
            this.label1.Text = "Number of days :";
            // 
            // richTextBoxCancellationMessage
            // 
            this.richTextBoxCancellationMessage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.richTextBoxCancellationMessage.Location = new System.Drawing.Point(77, 350);
            this.richTextBoxCancellationMessage.Name = "richTextBoxCancellationMessage";
            this.richTextBoxCancellationMessage.Size = new System.Drawing.Size(686, 125);
            this.richTextBoxCancellationMessage.TabIndex = 15;
            this.richTextBoxCancellationMessage.Text = "";
            // 
            // textBoxCancellationSubject
            // 
            this.textBoxCancellationSubject.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxCancellationSubject.Location = new System.Drawing.Point(77, 322);
            this.textBoxCancellationSubject.Name = "textBoxCancellationSubject";
            this.textBoxCancellationSubject.Size = new System.Drawing.Size(686, 20);
            this.textBoxCancellationSubject.TabIndex = 14;
            // 
            // labelCanclMessage
            // 
            this.labelCanclMessage.AutoSize = true;
            this.labelCanclMessage.Location = new System.Drawing.Point(15, 350);
            this.labelCanclMessage.Name = "labelCanclMessage";
            this.labelCanclMessage.Size = new System.Drawing.Size(56, 13);
            this.labelCanclMessage.TabIndex = 13;
            this.labelCanclMessage.Text = "Message :";
            // 
            // labelCancellationSubject
            // 
            this.labelCancellationSubject.AutoSize = true;
            this.labelCancellationSubject.Location = new System.Drawing.Point(22, 325);
            this.labelCancellationSubject.Name = "labelCancellationSubject";
            this.labelCancellationSubject.Size = new System.Drawing.Size(49, 13);
            this.labelCancellationSubject.TabIndex = 12;
            this.labelCancellationSubject.Text = "Subject :";
            // 
            // labelCancellationMessage
            // 
            this.labelCancellationMessage.AutoSize = true;
            this.labelCancellationMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelCancellationMessage.Location = new System.Drawing.Point(15, 297);
            this.labelCancellationMessage.Name = "labelCancellationMessage";
            this.labelCancellationMessage.Size = new System.Drawing.Size(139, 13);
            this.labelCancellationMessage.TabIndex = 11;
            this.labelCancellationMessage.Text = "Cancellation Message :";
            // 
            // checkBoxWarningSMS
            // 
            this.checkBoxWarningSMS.AutoSize = true;
            this.checkBoxWarningSMS.Location = new System.Drawing.Point(288, 276);
            this.checkBoxWarningSMS.Name = "checkBoxWarningSMS";
            this.checkBoxWarningSMS.Size = new System.Drawing.Size(49, 17);
            this.checkBoxWarningSMS.TabIndex = 10;
            this.checkBoxWarningSMS.Text = "SMS";
            this.checkBoxWarningSMS.UseVisualStyleBackColor = true;
            // 
            // checkBoxWarningEmail
            // 
            this.checkBoxWarningEmail.AutoSize = true;
            this.checkBoxWarningEmail.Location = new System.Drawing.Point(231, 276);
            this.checkBoxWarningEmail.Name = "checkBoxWarningEmail";
            this.checkBoxWarningEmail.Size = new System.Drawing.Size(51, 17);
            this.checkBoxWarningEmail.TabIndex = 9;
            this.checkBoxWarningEmail.Text = "Email";
            this.checkBoxWarningEmail.UseVisualStyleBackColor = true;
            // 
            // textBoxWarningNoOfDays
            // 
            this.textBoxWarningNoOfDays.Location = new System.Drawing.Point(168, 274);
            this.textBoxWarningNoOfDays.Name = "textBoxWarningNoOfDays";
            this.textBoxWarningNoOfDays.Size = new System.Drawing.Size(36, 20);
            this.textBoxWarningNoOfDays.TabIndex = 8;
            // 
            // labelNoOfDays
            // 
            this.labelNoOfDays.AutoSize = true;
            this.labelNoOfDays.Location = new System.Drawing.Point(74, 277);
            this.labelNoOfDays.Name = "labelNoOfDays";
            this.labelNoOfDays.Size = new System.Drawing.Size(87, 13);
            this.labelNoOfDays.TabIndex = 7;
            this.labelNoOfDays.Text = "Number of days :";
            // 
            // richTextBoxWarningMessage
            // 
            this.richTextBoxWarningMessage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.richTextBoxWarningMessage.Location = new System.Drawing.Point(77, 140);
            this.richTextBoxWarningMessage.Name = "richTextBoxWarningMessage";
            this.richTextBoxWarningMessage.Size = new System.Drawing.Size(686, 125);
            this.richTextBoxWarningMessage.TabIndex = 6;
            this.richTextBoxWarningMessage.Text = "";
            // 
            // textBoxWarningSubject
            // 
            this.textBoxWarningSubject.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxWarningSubject.Location = new System.Drawing.Point(77, 112);
            this.textBoxWarningSubject.Name = "textBoxWarningSubject";
            this.textBoxWarningSubject.Size = new System.Drawing.Size(686, 20);
            this.textBoxWarningSubject.TabIndex = 5;
            // 
            // labelWarnignMessage
            // 
            this.labelWarnignMessage.AutoSize = true;
            this.labelWarnignMessage.Location = new System.Drawing.Point(15, 140);
            this.labelWarnignMessage.Name = "labelWarnignMessage";
            this.labelWarnignMessage.Size = new System.Drawing.Size(56, 13);
            this.labelWarnignMessage.TabIndex = 4;
            this.labelWarnignMessage.Text = "Message :";
            // 
            // labelWarningSubject
            // 
            this.labelWarningSubject.AutoSize = true;
            this.labelWarningSubject.Location = new System.Drawing.Point(22, 115);
            this.labelWarningSubject.Name = "labelWarningSubject";
            this.labelWarningSubject.Size = new System.Drawing.Size(49, 13);
            this.labelWarningSubject.TabIndex = 3;
            this.labelWarningSubject.Text = "Subject :";
            // 
            // labelWarningMessage
            // 
            this.labelWarningMessage.AutoSize = true;
            this.labelWarningMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelWarningMessage.Location = new System.Drawing.Point(15, 96);
            this.labelWarningMessage.Name = "labelWarningMessage";
            this.labelWarningMessage.Size = new System.Drawing.Size(116, 13);
            this.labelWarningMessage.TabIndex = 2;
            this.labelWarningMessage.Text = "Warning Message :";
            // 
            // radioButtonFromArrivalDate
            // 
            this.radioButtonFromArrivalDate.AutoSize = true;
            this.radioButtonFromArrivalDate.Location = new System.Drawing.Point(231, 3);
            this.radioButtonFromArrivalDate.Name = "radioButtonFromArrivalDate";
            this.radioButtonFromArrivalDate.Size = new System.Drawing.Size(197, 17);
            this.radioButtonFromArrivalDate.TabIndex = 1;
            this.radioButtonFromArrivalDate.TabStop = true;
            this.radioButtonFromArrivalDate.Text = "Activate from reservation arrival date";
            this.radioButtonFromArrivalDate.UseVisualStyleBackColor = true;
            // 
            // radioButtonFromCreationDate
            // 
            this.radioButtonFromCreationDate.AutoSize = true;
            this.radioButtonFromCreationDate.Location = new System.Drawing.Point(18, 3);
            this.radioButtonFromCreationDate.Name = "radioButtonFromCreationDate";
            this.radioButtonFromCreationDate.Size = new System.Drawing.Size(207, 17);
            this.radioButtonFromCreationDate.TabIndex = 0;
            this.radioButtonFromCreationDate.TabStop = true;
            this.radioButtonFromCreationDate.Text = "Activate from reservation creation date";
            this.radioButtonFromCreationDate.UseVisualStyleBackColor = true;
            // 
            // checkBoxActivateAutoCancel
            // 
            this.checkBoxActivateAutoCancel.AutoSize = true;
            this.checkBoxActivateAutoCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxActivateAutoCancel.Location = new System.Drawing.Point(27, 17);
            this.checkBoxActivateAutoCancel.Name = "checkBoxActivateAutoCancel";
            this.checkBoxActivateAutoCancel.Size = new System.Drawing.Size(146, 17);
            this.checkBoxActivateAutoCancel.TabIndex = 1;
            this.checkBoxActivateAutoCancel.Text = "Activate Auto Cancel";
            this.checkBoxActivateAutoCancel.UseVisualStyleBackColor = true;
            this.checkBoxActivateAutoCancel.CheckedChanged += new System.EventHandler(this.checkBoxActivateAutoCancel_CheckedChanged);
            // 
            // AutoCancelReservationsSetup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.checkBoxActivateAutoCancel);
            this.Controls.Add(this.panelAutoCancel);
            this.Name = "AutoCancelReservationsSetup";
            this.Size = new System.Drawing.Size(789, 556);
            this.panelAutoCancel.ResumeLayout(false);
            this.panelAutoCancel.PerformLayout();
            this.groupBoxReservedWords.ResumeLayout(false);
            this.groupBoxReservedWords.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Panel panelAutoCancel;
        private System.Windows.Forms.CheckBox checkBoxActivateAutoCancel;
        private System.Windows.Forms.CheckBox checkBoxCancellationSMS;
        private System.Windows.Forms.CheckBox checkBoxCancellationEmail;
        private System.Windows.Forms.TextBox textBoxCancellationNoOfDays;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RichTextBox richTextBoxCancellationMessage;
        private System.Windows.Forms.TextBox textBoxCancellationSubject;
        private System.Windows.Forms.Label labelCanclMessage;
        private System.Windows.Forms.Label labelCancellationSubject;
        private System.Windows.Forms.Label labelCancellationMessage;
        private System.Windows.Forms.CheckBox checkBoxWarningSMS;
        private System.Windows.Forms.CheckBox checkBoxWarningEmail;
        private System.Windows.Forms.TextBox textBoxWarningNoOfDays;
        private System.Windows.Forms.Label labelNoOfDays;
        private System.Windows.Forms.RichTextBox richTextBoxWarningMessage;
        private System.Windows.Forms.TextBox textBoxWarningSubject;
        private System.Windows.Forms.Label labelWarnignMessage;
        private System.Windows.Forms.Label labelWarningSubject;
        private System.Windows.Forms.Label labelWarningMessage;
        private System.Windows.Forms.RadioButton radioButtonFromArrivalDate;
        private System.Windows.Forms.RadioButton radioButtonFromCreationDate;
        private System.Windows.Forms.GroupBox groupBoxReservedWords;
        private System.Windows.Forms.Label labelWord5;
        private System.Windows.Forms.Label labelWord4;
        private System.Windows.Forms.Label labelWord3;
        private System.Windows.Forms.Label labelWord2;
        private System.Windows.Forms.Label labelWord1;
        private System.Windows.Forms.Label labelWord6;
        private System.Windows.Forms.Label labelWord8;
        private System.Windows.Forms.Label labelWord7;
        private System.Windows.Forms.Label labelWord13;
        private System.Windows.Forms.Label labelWord12;
        private System.Windows.Forms.Label labelWord11;
        private System.Windows.Forms.Label labelWord10;
        private System.Windows.Forms.Label labelWord9;
    }
}
