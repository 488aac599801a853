/*
 * A Windows Forms dialog that asks for a start date and, optionally, an end date. The constructor
 * seeds both pickers, and the two ValueChanged handlers keep the end from falling before the
 * start. When they do correct a date, they use the active venue's departure or arrival time for
 * that day. Setting one picker from inside a handler fires the other picker's handler, but the new
 * value is never out of order, so the change stops after one round. OK copies the picker values
 * into StartDate and EndDate, while Close discards them.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using JalvaVel;

namespace SharedUtils
{
    /// <summary>
    /// The result is read from IsValid, StartDate and EndDate after the form has closed.
    /// </summary>
    public class GetDates : FormTemplate
    {
        private IContainer components;
        private DateTimePicker StartDatePicker;
        private DateTimePicker EndDatePicker;
        private Label StartDateLabel;
        private Label EndDateLabel;
        private Button CloseButton;
        private Button ButtonOK;

        /// <summary>
        /// True only after OK.
        /// </summary>
        public bool IsValid { get; set; }

        /// <summary>
        /// The constructor fills these with the pickers' first values, and OK or Close later
        /// overwrites them.
        /// </summary>
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }

        public GetDates(bool pShowEndDate, DateTime selectStart = default(DateTime), DateTime selectEnd = default(DateTime),
            bool pDisplayTime = false)
        {
            InitializeComponent();

            IsValid = false;

            // Date-only text fits in 280 pixels; the longer format with the time needs 330, which
            // is still under MaximumSize's 340.
            Width = 280;
            if (pDisplayTime)
            {
                StartDatePicker.CustomFormat = EndDatePicker.CustomFormat = "dd MMMM yyyy HH:mm:ss";
                Width = 330;
            }

            // Setting Value fires StartDatePicker_ValueChanged while EndDatePicker still holds its
            // initial value, so a late selectStart can move the end first; the next line then
            // keeps that end unless selectEnd is given.
            StartDatePicker.Value = StartDate = ((selectStart != default(DateTime)) ? selectStart : DateTime.Now);
            // With no selectEnd, EndDate takes whatever the end picker holds now, including any
            // value moved by the start handler.
            EndDatePicker.Value = EndDate = ((selectEnd != default(DateTime)) ? selectEnd : EndDatePicker.Value);

            // Hiding the end picker leaves its value live, and OK still copies it into EndDate.
            if (!pShowEndDate)
            {
                EndDateLabel.Visible = false;
                EndDatePicker.Visible = false;

                StartDateLabel.Text = "Date :";

                Height = 102;
            }
        }

        private void GenerateButton_Click(object sender, EventArgs e)
        {
            // Confirmation is read from IsValid, since OK has no DialogResult.
            IsValid = true;
            StartDate = StartDatePicker.Value;
            EndDate = EndDatePicker.Value;

            Close();
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            IsValid = false;
            // Cancel also resets both dates to now, so callers must check IsValid before reading
            // them.
            StartDate = EndDate = DateTime.Now;
            Close();
        }

        //validate dates
        private void StartDatePicker_ValueChanged(object sender, EventArgs e)
        {
            // The venue time must contain ':'. Without one, IndexOf returns -1 and Substring
            // throws, even during construction.
            int hour = Convert.ToInt32(SdlCache.ActiveVenueTimeDepart.Substring(0, SdlCache.ActiveVenueTimeDepart.IndexOf(":")));
            // The minute is the text after the colon, so "11:30" gives hour 11 and minute 30.
            int minute = Convert.ToInt32(SdlCache.ActiveVenueTimeDepart.Substring(SdlCache.ActiveVenueTimeDepart.IndexOf(":") + 1));

            // In the Conference app the CMS departure time replaces the standard one.
            if (SdlDB.CurrentApp == SdlDB.SdlApps.Conference)
            {
                hour = Convert.ToInt32(SdlCache.ActiveVenueCMSTimeDepart.Substring(0, SdlCache.ActiveVenueCMSTimeDepart.IndexOf(":")));
                minute = Convert.ToInt32(SdlCache.ActiveVenueCMSTimeDepart.Substring(SdlCache.ActiveVenueCMSTimeDepart.IndexOf(":") + 1));
            }

            if (StartDatePicker.Value > EndDatePicker.Value)
            {
                // If start is 10 Jun 15:00, end is 9 Jun and departure is 11:00, end becomes 10
                // Jun 15:00. If start is 10 Jun 09:00, end becomes 10 Jun 11:00.
                DateTime newTime = new DateTime(StartDatePicker.Value.Year, StartDatePicker.Value.Month, StartDatePicker.Value.Day, hour, minute, 0);

                // Either branch leaves end at or after start, so the end handler fired by this
                // assignment finds nothing to correct.
                if (StartDatePicker.Value > newTime)
                    EndDatePicker.Value = StartDatePicker.Value;
                else
                    EndDatePicker.Value = newTime;
            }
        }

        private void EndDatePicker_ValueChanged(object sender, EventArgs e)
        {
            // Arrival times need the same "hour:minute" form as departure times.
            int hour = Convert.ToInt32(SdlCache.ActiveVenueTimeArrive.Substring(0, SdlCache.ActiveVenueTimeArrive.IndexOf(":")));
            int minute = Convert.ToInt32(SdlCache.ActiveVenueTimeArrive.Substring(SdlCache.ActiveVenueTimeArrive.IndexOf(":") + 1));

            if (SdlDB.CurrentApp == SdlDB.SdlApps.Conference)
            {
                hour = Convert.ToInt32(SdlCache.ActiveVenueCMSTimeArrive.Substring(0, SdlCache.ActiveVenueCMSTimeArrive.IndexOf(":")));
                minute = Convert.ToInt32(SdlCache.ActiveVenueCMSTimeArrive.Substring(SdlCache.ActiveVenueCMSTimeArrive.IndexOf(":") + 1));
            }

            if (EndDatePicker.Value < StartDatePicker.Value)
            {
                // If end is 9 Jun 10:00, start is 10 Jun and arrival is 14:00, then newTime is 9
                // Jun 14:00. The end is earlier than newTime, so start becomes 9 Jun 10:00.
                DateTime newTime = new DateTime(EndDatePicker.Value.Year, EndDatePicker.Value.Month, EndDatePicker.Value.Day, hour, minute, 0);

                // Mirrors the start handler: start becomes the earlier of the end value and the
                // arrival time on the end's day.
                if (EndDatePicker.Value < newTime)
                    StartDatePicker.Value = EndDatePicker.Value;
                else
                    StartDatePicker.Value = newTime;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit dispose, not from the finalizer
            // path.
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// The ValueChanged handlers are attached here, before the constructor sets Value, which is
        /// why those later assignments already trigger date correction.
        /// </summary>
        private void InitializeComponent()
        {
            StartDatePicker = new DateTimePicker();
            EndDatePicker = new DateTimePicker();
            StartDateLabel = new Label();
            EndDateLabel = new Label();
            CloseButton = new Button();
            ButtonOK = new Button();

            SuspendLayout();

            StartDatePicker.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            StartDatePicker.CustomFormat = "dd MMMM yyyy";
            StartDatePicker.Format = DateTimePickerFormat.Custom;
            StartDatePicker.Location = new System.Drawing.Point(108, 12);
            StartDatePicker.Name = "StartDatePicker";
            StartDatePicker.Size = new System.Drawing.Size(144, 20);
            StartDatePicker.TabIndex = 4;
            StartDatePicker.ValueChanged += new EventHandler(StartDatePicker_ValueChanged);
            // 
            // EndDatePicker
            // 
            EndDatePicker.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            EndDatePicker.CustomFormat = "dd MMMM yyyy";
            EndDatePicker.Format = DateTimePickerFormat.Custom;
            EndDatePicker.Location = new System.Drawing.Point(108, 38);
            EndDatePicker.Name = "EndDatePicker";
            EndDatePicker.Size = new System.Drawing.Size(144, 20);
            EndDatePicker.TabIndex = 5;
            EndDatePicker.ValueChanged += new EventHandler(EndDatePicker_ValueChanged);
            // 
            // StartDateLabel
            // 
            StartDateLabel.Location = new System.Drawing.Point(9, 9);
            StartDateLabel.Name = "StartDateLabel";
            StartDateLabel.Size = new System.Drawing.Size(73, 23);
            StartDateLabel.TabIndex = 6;
            StartDateLabel.Text = "Start Date :";
            StartDateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // EndDateLabel
            // 
            EndDateLabel.Location = new System.Drawing.Point(9, 35);
            EndDateLabel.Name = "EndDateLabel";
            EndDateLabel.Size = new System.Drawing.Size(73, 23);
            EndDateLabel.TabIndex = 7;
            EndDateLabel.Text = "End Date :";
            EndDateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // CloseButton
            // 
            CloseButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            CloseButton.DialogResult = DialogResult.Cancel;
            CloseButton.ImeMode = ImeMode.NoControl;
            CloseButton.Location = new System.Drawing.Point(172, 64);
            CloseButton.Name = "CloseButton";
            CloseButton.Size = new System.Drawing.Size(80, 25);
            CloseButton.TabIndex = 37;
            CloseButton.Text = "Close";
            CloseButton.Click += new EventHandler(CloseButton_Click);
            // 
            // ButtonOK
            // 
            ButtonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            ButtonOK.ImeMode = ImeMode.NoControl;
            ButtonOK.Location = new System.Drawing.Point(12, 64);
            ButtonOK.Name = "ButtonOK";
            ButtonOK.Size = new System.Drawing.Size(80, 25);
            ButtonOK.TabIndex = 36;
            ButtonOK.Text = "OK";
            ButtonOK.Click += new EventHandler(GenerateButton_Click);
            // 
            // GetDates
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(274, 100);
            Controls.Add(ButtonOK);
            Controls.Add(CloseButton);
            Controls.Add(EndDateLabel);
            Controls.Add(StartDateLabel);
            Controls.Add(EndDatePicker);
            Controls.Add(StartDatePicker);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MaximumSize = new System.Drawing.Size(340, 129);
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(265, 102);
            Name = "GetDates";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Select Dates";

            ResumeLayout(false);
        }
    }
}
