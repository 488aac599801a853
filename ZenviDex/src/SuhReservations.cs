/*
 * Sets up a fixed-size dialog, derived from FormTemplate, that gathers options for one of several
 * reservation reports. The constructor builds every control through InitializeComponent first,
 * because loadControls and the label assignment both touch those controls. Only when SdlDB.Active
 * is true does it record the report type, map it to a caption, call loadControls, and set the
 * window title and name label. InitializeComponent also wires the Generate, Close, year and rate
 * buttons, the start and end pickers, and the form's Load event to their handlers. getDates turns
 * a chosen range into mStartDate, mEndDate, mPeriod and a per-day mDateArray, and keeps them in
 * fields on the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

using DorraVan;
using JalvaVel;
using SharedUtils;
using SdlB = JalvaVel;
using Newtonsoft.Json;

namespace ZenviDex
{
    /// <summary>
    /// Summary description for SuhReservations.
    /// </summary>
    public partial class SuhReservations : JalvaVel.FormTemplate
    {
        /// <summary>
        /// Stays -1 until a product type is chosen.
        /// </summary>
        private int mProductTypeID = -1;
        private DorraVan.ClosedXML mExcelView;
        private BelraBex.Enums.repType mRepType;
        /// <summary>
        /// Null unless the constructor's switch matched a report type. When it is null, the report
        /// name label shows no text.
        /// </summary>
        private string mRepName;
        private int mCol;
        private int mRow;
        /// <summary>
        /// Stays -1 until getDates runs. After that it holds the day count, which can be negative.
        /// </summary>
        private int mPeriod = -1;
        /// <summary>
        /// Set by getDates with the time of day kept. Only the period and mDateArray use the date
        /// part.
        /// </summary>
        private DateTime mStartDate;
        private DateTime mEndDate;
        private DateTime mCompareDate;
        /// <summary>
        /// Null until getDates runs with an end date on or after the start date. Its length is
        /// mPeriod, or 1 when mPeriod is 0. So 1 March to 4 March gives three entries, and 1 March
        /// to 1 March gives one.
        /// </summary>
        private DateTime[] mDateArray;
        /// <summary>
        /// Set to the current year when the form is created, not when a report is generated.
        /// </summary>
        private int mThreeMonthForcastYear = DateTime.Today.Year;
        private int mCancelledRow;
        private DataSet mDataSet;
        private object[] mDataRow;
        /// <summary>
        /// This is the form's AcceptButton, so pressing Enter in the dialog clicks it and runs
        /// GenerateButton_Click.
        /// </summary>
        private System.Windows.Forms.Button GenerateButton;
        private System.Windows.Forms.DateTimePicker EndDateTimePicker;
        private System.Windows.Forms.Label EndDateLabel;
        private System.Windows.Forms.Label StartDateLabel;
        private System.Windows.Forms.DateTimePicker StartDateTimePicker;

        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.GroupBox ReportNameGroupBox;
        private System.Windows.Forms.Label ReportNameLabl;
        private System.Windows.Forms.GroupBox DateGroupBox;
        /// <summary>
        /// Checked at start. It shares DateGroupBox with CancelledRadioButton, so selecting one
        /// clears the other.
        /// </summary>
        private System.Windows.Forms.RadioButton ArrivalRadioButton;
        private System.Windows.Forms.RadioButton CancelledRadioButton;
        /// <summary>
        /// Shows its own check box and starts unchecked. A date is displayed, but it is not marked
        /// as chosen until the user ticks the box.
        /// </summary>
        private System.Windows.Forms.DateTimePicker CompareDateTimePicker;
        private System.Windows.Forms.Label CompareDateLabel;
        /// <summary>
        /// Starts checked, unlike checkboxInactive and the other option check boxes.
        /// </summary>
        private System.Windows.Forms.CheckBox outOfServiceCheckbox;
        private System.Windows.Forms.CheckBox checkboxInactive;
        private System.Windows.Forms.ComboBox ProductTypeComboBox;
        private System.Windows.Forms.Label RoomTypeLabel;
        private System.Windows.Forms.ComboBox MonthsComboBox;
        private System.Windows.Forms.Label MonthsLabel;
        private System.Windows.Forms.TextBox YearTextBox;
        private System.Windows.Forms.Label YearLabel;
        private System.Windows.Forms.Button YearButton1;
        private System.Windows.Forms.Button YearButton2;
        /// <summary>
        /// Starts checked. It and PackageRateRadioButton sit directly on the form, so they form one
        /// exclusive pair, separate from the radio buttons inside the two group boxes.
        /// </summary>
        private System.Windows.Forms.RadioButton NetRoomRateRadioButton;
        private System.Windows.Forms.RadioButton PackageRateRadioButton;
        private System.Windows.Forms.CheckBox IncConfResCheckBox;
        private System.Windows.Forms.CheckBox checkBoxExclprovisional;
        private System.Windows.Forms.CheckBox CheckBoxShowAvailable;
        private CheckBox filterByArrivalCheckBox;
        /// <summary>
        /// Placed with TransactionDateButton inside ReservationByGroupBox, so the two are
        /// exclusive. TransactionDateButton is the one checked at start.
        /// </summary>
        private RadioButton ReservationDateButton;
        private RadioButton TransactionDateButton;
        private GroupBox ReservationByGroupBox;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// The report type chosen by the caller fixes the caption and which options loadControls
        /// sets up for this dialog.
        /// </summary>
        public SuhReservations(BelraBex.Enums.repType pRepType)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // With no active database the constructor stops here. mRepType and mRepName stay
            // unset, loadControls is never called and the report name label keeps its designer
            // text.
            if (!SdlDB.Active)
            {
                return;
            }
            // Assigned only after the database check, so with an inactive database this field
            // keeps the enum's zero default.
            mRepType = pRepType;
            // Each report type maps to the caption shown in the name box. A type not listed here
            // leaves mRepName null, and the label is then set to null.
            switch (mRepType)
            {
                case BelraBex.Enums.repType.Current:
                    mRepName = "Current Reservations";
                    break;
                case BelraBex.Enums.repType.Cancelled:
                    mRepName = "Cancelled Reservations";
                    break;
                case BelraBex.Enums.repType.NewB:
                    mRepName = "New Reservations";
                    break;
                case BelraBex.Enums.repType.NoShow:
                    mRepName = "No Shows";
                    break;
                case BelraBex.Enums.repType.CancelledTransaction:
                    mRepName = "Cancelled with Transaction Details";
                    break;
                case BelraBex.Enums.repType.PaxList:
                    mRepName = "Pax List";
                    break;
                case BelraBex.Enums.repType.QuoteEmails:
                    mRepName = "Quote Emails";
                    break;
                case BelraBex.Enums.repType.GroupPaxList:
                    mRepName = "Group Pax List";
                    break;
                case BelraBex.Enums.repType.Availability:
                    mRepName = "Availability by Product Type";
                    break;
                case BelraBex.Enums.repType.ProductAvailability:
                    mRepName = "Availability by Product";
                    break;
                case BelraBex.Enums.repType.PackagesByType:
                    mRepName = "Reservations by Product Type";
                    break;
                case BelraBex.Enums.repType.DoubleResCheck:
                    mRepName = "Double bookings";
                    break;
                case BelraBex.Enums.repType.IncomeAnalysisByRoom:
                    mRepName = "Income Analysis by Room";
                    break;
                case BelraBex.Enums.repType.CancelledPercentage:
                    mRepName = "Cancelled Percentage";
                    break;
                case BelraBex.Enums.repType.MealPlan:
                    mRepName = "Meal Plan";
                    break;
                case BelraBex.Enums.repType.CateringForecast:
                    mRepName = "Catering Forecast";
                    break;
                case BelraBex.Enums.repType.Quotes:
                    mRepName = "Quotes";
                    break;
                case BelraBex.Enums.repType.ReservationContact:
                    mRepName = "Reservation Contact";
                    break;
                case BelraBex.Enums.repType.RoomTypeSalesHistory:
                    mRepName = "Room Types History and Forecast";
                    break;
                case BelraBex.Enums.repType.ThreeMonthForecast:
                    mRepName = "Three Month Forecast";
                    break;
                case BelraBex.Enums.repType.GOSServiceRequest:
                    mRepName = "GOS - Service Requests";
                    break;
                case BelraBex.Enums.repType.PaymentPercentage:
                    mRepName = "Payment Percentage";
                    break;
                case BelraBex.Enums.repType.BookingCancel:
                    mRepName = "Bookings And Cancellations";
                    break;
                case BelraBex.Enums.repType.MealPlanCustomLayout1:
                    mRepName = "Meal Plan - Custom Layout 1";
                    break;

            }
            // This runs after mRepType is set, so the controls it loads can depend on the chosen
            // report type.
            loadControls();

            // The window title is the same for every report type. The specific caption goes only
            // into the report name label.
            this.Text = "Report";

            // mRepName is assigned only inside the switch above, so the label shows text only for
            // the listed types.
            ReportNameLabl.Text = mRepName;
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent here never assigns components, so it stays null and this branch
            // is skipped.
            if (disposing && components != null) {
                components.Dispose();
            }
            // Always runs, so the base class releases the form and its child controls even when
            // components is null.
            base.Dispose(disposing);
        }
        /// <summary>
        /// Records the chosen range and builds mDateArray, one entry per day, with times stripped.
        /// Days are counted from midnight to midnight, so the time of day on either value does not
        /// change the count.
        /// </summary>
        private void getDates(DateTime pStartDate, DateTime pEndDate)
        {
            // The raw values are kept with their times. Only mPeriod and mDateArray work from the
            // date part.
            mStartDate = pStartDate;
            mEndDate = pEndDate;

            // Days between the two dates. For 1 March to 4 March this is 3, and the array holds 1,
            // 2 and 3 March, so the end date is not included.
            mPeriod = (mEndDate.Date - mStartDate.Date).Days;

            // When the end date is before the start date, mPeriod is negative and mDateArray keeps
            // whatever it held before, which is null if getDates has not run yet.
            if (mPeriod >= 0)
            {
                // A same-day range gives a period of 0 and would otherwise build an empty array,
                // so that single day is stored as the only entry.
                if (mPeriod == 0)
                {
                    // Example: 5 March to 5 March, at any times, gives mPeriod 0 and this
                    // one-entry array holding 5 March.
                    mDateArray = new DateTime[1];
                    mDateArray[0] = mStartDate.Date;
                }
                else
                {
                    // The array length equals mPeriod, so index i holds the start date plus i
                    // days.
                    mDateArray = new DateTime[mPeriod];

                    // Runs mPeriod times, so the last entry is the day before mEndDate's date.
                    for (int i = 0; i < mPeriod; i++)
                    {
                        // Taking .Date after adding days keeps each entry at midnight. A start of
                        // 1 March 23:00 with i = 1 becomes 2 March 23:00 and is stored as 2 March.
                        mDateArray[i] = mStartDate.AddDays(i).Date;
                    }
                }
            }
        }
        /// <summary>
        /// Returns true for any string that is not null or empty, including one made only of
        /// spaces.
        /// </summary>
        private bool hasChild(string pChildText)
        {
            if (string.IsNullOrEmpty(pChildText)) return false;

            return true;
        }


        #region Designer Code
        #region helpers
        /// <summary>
        /// Setup the layout for the control
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhReservations));
            this.GenerateButton = new System.Windows.Forms.Button();
            this.EndDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.EndDateLabel = new System.Windows.Forms.Label();
            this.StartDateLabel = new System.Windows.Forms.Label();
            this.StartDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.CloseButton = new System.Windows.Forms.Button();
            this.ReportNameGroupBox = new System.Windows.Forms.GroupBox();
            this.ReportNameLabl = new System.Windows.Forms.Label();
            this.DateGroupBox = new System.Windows.Forms.GroupBox();
            this.CancelledRadioButton = new System.Windows.Forms.RadioButton();
            this.ArrivalRadioButton = new System.Windows.Forms.RadioButton();
            this.CompareDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.CompareDateLabel = new System.Windows.Forms.Label();
            this.outOfServiceCheckbox = new System.Windows.Forms.CheckBox();
            this.checkboxInactive = new System.Windows.Forms.CheckBox();
            this.ProductTypeComboBox = new System.Windows.Forms.ComboBox();
            this.RoomTypeLabel = new System.Windows.Forms.Label();
            this.MonthsComboBox = new System.Windows.Forms.ComboBox();
            this.MonthsLabel = new System.Windows.Forms.Label();
            this.YearTextBox = new System.Windows.Forms.TextBox();
            this.YearLabel = new System.Windows.Forms.Label();
            this.YearButton1 = new System.Windows.Forms.Button();
            this.YearButton2 = new System.Windows.Forms.Button();
            this.NetRoomRateRadioButton = new System.Windows.Forms.RadioButton();
            this.PackageRateRadioButton = new System.Windows.Forms.RadioButton();
            this.IncConfResCheckBox = new System.Windows.Forms.CheckBox();
            this.checkBoxExclprovisional = new System.Windows.Forms.CheckBox();
            this.CheckBoxShowAvailable = new System.Windows.Forms.CheckBox();
            this.filterByArrivalCheckBox = new System.Windows.Forms.CheckBox();
            this.ReservationDateButton = new System.Windows.Forms.RadioButton();
            this.TransactionDateButton = new System.Windows.Forms.RadioButton();
            this.ReservationByGroupBox = new System.Windows.Forms.GroupBox();
            this.ReportNameGroupBox.SuspendLayout();
            this.DateGroupBox.SuspendLayout();
            this.ReservationByGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // GenerateButton
            // 
            resources.ApplyResources(this.GenerateButton, "GenerateButton");
            this.GenerateButton.Name = "GenerateButton";
            this.GenerateButton.Click += new System.EventHandler(this.GenerateButton_Click);
            // 
            // EndDateTimePicker
            // 
            this.EndDateTimePicker.Checked = false;
            resources.ApplyResources(this.EndDateTimePicker, "EndDateTimePicker");
            this.EndDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.EndDateTimePicker.Name = "EndDateTimePicker";
            this.EndDateTimePicker.ValueChanged += new System.EventHandler(this.EndDateTimePicker_ValueChanged);
            // 
            // EndDateLabel
            // 
            resources.ApplyResources(this.EndDateLabel, "EndDateLabel");
            this.EndDateLabel.Name = "EndDateLabel";
            // 
            // StartDateLabel
            // 
            resources.ApplyResources(this.StartDateLabel, "StartDateLabel");
            this.StartDateLabel.Name = "StartDateLabel";
            // 
            // StartDateTimePicker
            // 
            this.StartDateTimePicker.Checked = false;
            resources.ApplyResources(this.StartDateTimePicker, "StartDateTimePicker");
            this.StartDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.StartDateTimePicker.Name = "StartDateTimePicker";
            this.StartDateTimePicker.ValueChanged += new System.EventHandler(this.StartDateTimePicker_ValueChanged);
            // 
            // CloseButton
            // 
            resources.ApplyResources(this.CloseButton, "CloseButton");
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // ReportNameGroupBox
            // 
            resources.ApplyResources(this.ReportNameGroupBox, "ReportNameGroupBox");
            this.ReportNameGroupBox.Controls.Add(this.ReportNameLabl);
            this.ReportNameGroupBox.Name = "ReportNameGroupBox";
            this.ReportNameGroupBox.TabStop = false;
            // 
            // ReportNameLabl
            // 
            resources.ApplyResources(this.ReportNameLabl, "ReportNameLabl");
            this.ReportNameLabl.Name = "ReportNameLabl";
            // 
            // DateGroupBox
            // 
            resources.ApplyResources(this.DateGroupBox, "DateGroupBox");
            this.DateGroupBox.Controls.Add(this.CancelledRadioButton);
            this.DateGroupBox.Controls.Add(this.ArrivalRadioButton);
            this.DateGroupBox.Name = "DateGroupBox";
            this.DateGroupBox.TabStop = false;
            // 
            // CancelledRadioButton
            // 
            resources.ApplyResources(this.CancelledRadioButton, "CancelledRadioButton");
            this.CancelledRadioButton.Name = "CancelledRadioButton";
            // 
            // ArrivalRadioButton
            // 
            this.ArrivalRadioButton.Checked = true;
            resources.ApplyResources(this.ArrivalRadioButton, "ArrivalRadioButton");
            this.ArrivalRadioButton.Name = "ArrivalRadioButton";
            this.ArrivalRadioButton.TabStop = true;
            // 
            // CompareDateTimePicker
            // 
            this.CompareDateTimePicker.Checked = false;
            resources.ApplyResources(this.CompareDateTimePicker, "CompareDateTimePicker");
            this.CompareDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.CompareDateTimePicker.Name = "CompareDateTimePicker";
            this.CompareDateTimePicker.ShowCheckBox = true;
            // 
            // CompareDateLabel
            // 
            resources.ApplyResources(this.CompareDateLabel, "CompareDateLabel");
            this.CompareDateLabel.Name = "CompareDateLabel";
            // 
            // outOfServiceCheckbox
            // 
            resources.ApplyResources(this.outOfServiceCheckbox, "outOfServiceCheckbox");
            this.outOfServiceCheckbox.Checked = true;
            this.outOfServiceCheckbox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.outOfServiceCheckbox.Name = "outOfServiceCheckbox";
            this.outOfServiceCheckbox.UseVisualStyleBackColor = true;
            // 
            // checkboxInactive
            // 
            resources.ApplyResources(this.checkboxInactive, "checkboxInactive");
            this.checkboxInactive.Name = "checkboxInactive";
            this.checkboxInactive.UseVisualStyleBackColor = true;
            // 
            // ProductTypeComboBox
            // 
            this.ProductTypeComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.ProductTypeComboBox, "ProductTypeComboBox");
            this.ProductTypeComboBox.Name = "ProductTypeComboBox";
            // 
            // RoomTypeLabel
            // 
            resources.ApplyResources(this.RoomTypeLabel, "RoomTypeLabel");
            this.RoomTypeLabel.Name = "RoomTypeLabel";
            // 
            // MonthsComboBox
            // 
            resources.ApplyResources(this.MonthsComboBox, "MonthsComboBox");
            this.MonthsComboBox.Name = "MonthsComboBox";
            // 
            // MonthsLabel
            // 
            resources.ApplyResources(this.MonthsLabel, "MonthsLabel");
            this.MonthsLabel.Name = "MonthsLabel";
            // 
            // YearTextBox
            // 
            resources.ApplyResources(this.YearTextBox, "YearTextBox");
            this.YearTextBox.Name = "YearTextBox";
            // 
            // YearLabel
            // 
            resources.ApplyResources(this.YearLabel, "YearLabel");
            this.YearLabel.Name = "YearLabel";
            // 
            // YearButton1
            // 
            resources.ApplyResources(this.YearButton1, "YearButton1");
            this.YearButton1.Name = "YearButton1";
            this.YearButton1.Click += new System.EventHandler(this.YearButton1_Click);
            // 
            // YearButton2
            // 
            resources.ApplyResources(this.YearButton2, "YearButton2");
            this.YearButton2.Name = "YearButton2";
            this.YearButton2.Click += new System.EventHandler(this.YearButton2_Click);
            // 
            // NetRoomRateRadioButton
            // 
            resources.ApplyResources(this.NetRoomRateRadioButton, "NetRoomRateRadioButton");
            this.NetRoomRateRadioButton.Checked = true;
            this.NetRoomRateRadioButton.Name = "NetRoomRateRadioButton";
            this.NetRoomRateRadioButton.TabStop = true;
            this.NetRoomRateRadioButton.UseVisualStyleBackColor = true;
            this.NetRoomRateRadioButton.Click += new System.EventHandler(this.OnNetRoomRateRadioButtonClick);
            // 
            // PackageRateRadioButton
            // 
            resources.ApplyResources(this.PackageRateRadioButton, "PackageRateRadioButton");
            this.PackageRateRadioButton.Name = "PackageRateRadioButton";
            this.PackageRateRadioButton.TabStop = true;
            this.PackageRateRadioButton.UseVisualStyleBackColor = true;
            this.PackageRateRadioButton.Click += new System.EventHandler(this.OnPackageRateRadioButtonClick);
            // 
            // IncConfResCheckBox
            // 
            resources.ApplyResources(this.IncConfResCheckBox, "IncConfResCheckBox");
            this.IncConfResCheckBox.Name = "IncConfResCheckBox";
            this.IncConfResCheckBox.UseVisualStyleBackColor = true;
            // 
            // checkBoxExclprovisional
            // 
            resources.ApplyResources(this.checkBoxExclprovisional, "checkBoxExclprovisional");
            this.checkBoxExclprovisional.Name = "checkBoxExclprovisional";
            this.checkBoxExclprovisional.UseVisualStyleBackColor = true;
            // 
            // CheckBoxShowAvailable
            // 
            resources.ApplyResources(this.CheckBoxShowAvailable, "CheckBoxShowAvailable");
            this.CheckBoxShowAvailable.Name = "CheckBoxShowAvailable";
            this.CheckBoxShowAvailable.UseVisualStyleBackColor = true;
            // 
            // filterByArrivalCheckBox
            // 
            resources.ApplyResources(this.filterByArrivalCheckBox, "filterByArrivalCheckBox");
            this.filterByArrivalCheckBox.Name = "filterByArrivalCheckBox";
            this.filterByArrivalCheckBox.UseVisualStyleBackColor = true;
            // 
            // ReservationDateButton
            // 
            resources.ApplyResources(this.ReservationDateButton, "ReservationDateButton");
            this.ReservationDateButton.Name = "ReservationDateButton";
            this.ReservationDateButton.UseVisualStyleBackColor = true;
            // 
            // TransactionDateButton
            // 
            resources.ApplyResources(this.TransactionDateButton, "TransactionDateButton");
            this.TransactionDateButton.Checked = true;
            this.TransactionDateButton.Name = "TransactionDateButton";
            this.TransactionDateButton.TabStop = true;
            this.TransactionDateButton.UseVisualStyleBackColor = true;
            // 
            // ReservationByGroupBox
            // 
            this.ReservationByGroupBox.Controls.Add(this.ReservationDateButton);
            this.ReservationByGroupBox.Controls.Add(this.TransactionDateButton);
            this.ReservationByGroupBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            resources.ApplyResources(this.ReservationByGroupBox, "ReservationByGroupBox");
            this.ReservationByGroupBox.Name = "ReservationByGroupBox";
            this.ReservationByGroupBox.TabStop = false;
            // 
            // SuhReservations
            // 
            this.AcceptButton = this.GenerateButton;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.ReservationByGroupBox);
            this.Controls.Add(this.filterByArrivalCheckBox);
            this.Controls.Add(this.CheckBoxShowAvailable);
            this.Controls.Add(this.checkBoxExclprovisional);
            this.Controls.Add(this.IncConfResCheckBox);
            this.Controls.Add(this.PackageRateRadioButton);
            this.Controls.Add(this.NetRoomRateRadioButton);
            this.Controls.Add(this.YearButton2);
            this.Controls.Add(this.YearButton1);
            this.Controls.Add(this.YearLabel);
            this.Controls.Add(this.YearTextBox);
            this.Controls.Add(this.MonthsLabel);
            this.Controls.Add(this.MonthsComboBox);
            this.Controls.Add(this.RoomTypeLabel);
            this.Controls.Add(this.ProductTypeComboBox);
            this.Controls.Add(this.checkboxInactive);
            this.Controls.Add(this.CompareDateTimePicker);
            this.Controls.Add(this.CompareDateLabel);
            this.Controls.Add(this.DateGroupBox);
            this.Controls.Add(this.ReportNameGroupBox);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.outOfServiceCheckbox);
            this.Controls.Add(this.EndDateTimePicker);
            this.Controls.Add(this.StartDateTimePicker);
            this.Controls.Add(this.EndDateLabel);
            this.Controls.Add(this.StartDateLabel);
            this.Controls.Add(this.GenerateButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SuhReservations";
            this.Load += new System.EventHandler(this.SuhReservations_Load);
            this.ReportNameGroupBox.ResumeLayout(false);
            this.DateGroupBox.ResumeLayout(false);
            this.ReservationByGroupBox.ResumeLayout(false);
            this.ReservationByGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion
    }
}
