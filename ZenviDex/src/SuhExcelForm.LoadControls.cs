/*
 * Sets up the report parameter form for the report chosen in mReportName. It first hides a fixed
 * set of optional controls. A switch then re-shows only the date pickers, option groups and
 * filters that report needs, resizes the form, moves controls into place, and for some reports
 * fills combo boxes or the product type list. The field mIncludeConf is set just before each
 * AccProductTypes.LoadTypes call and keeps that value afterwards. Dispose releases the designer's
 * component container and then hands off to the base form.
 */
using System;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;

namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
    public partial class SuhExcelForm : FormTemplate
    {
        /// <summary>
        /// Expects mReportName and mActiveVenue to be set before it runs. The switch has no
        /// default, so a report with no case keeps the reset state: height 250 with every control
        /// in the reset list hidden.
        /// </summary>
        private void loadControls()
        {
            // Default height for any case that does not set Height itself. Width is left as
            // designed unless a case changes it.
            this.Height = 250;
            // Only the Transactions case shows this group box, and that case overwrites this
            // height with 310.
            TransactionsGroupBox.Height = 280;
            TransactionsGroupBox.Text = "User Selection ";

            // The chained assignment sets all ten controls to false. The reset has to come before
            // the switch, because each case turns back on only the controls it needs.
            StartDateLabl.Visible = EndDateLabl.Visible = StartDateTimePicker.Visible = EndDateTimePicker.Visible =
            KeyStatsGroupBox.Visible = KeyStatsOptionGroupBox.Visible = AccProductTypes.Visible = TransactionsGroupBox.Visible = TransGroupBox.Visible =
            groupBoxFilter.Visible = false;
            // Both controls get the venue's ReservationText1 for every report. Trim is called on
            // it, so the venue and that text must be non-null here.
            UserCatCheckBox.Text = mActiveVenue.ReservationText1.Trim();
            UserCatRadioButton.Text = mActiveVenue.ReservationText1.Trim();
            switch (mReportName)
            {
                // These three reports take a single date, so only the start label and picker come
                // back.
                case ReportName.RevenueByProd:
                case ReportName.RevenueByProdType:
                case ReportName.InhouseDebDetailed:
                    StartDateLabl.Visible = StartDateTimePicker.Visible = true;
                    this.Width = 330;
                    this.Height = 190;
                    break;
                // grpDepOutstanding is not in the reset list. It is shown here and moved to (12,
                // 80), near the top of the form.
                case ReportName.DepositsOutstanding:
                        grpDepOutstanding.Visible = true;
                        grpDepOutstanding.Location = new System.Drawing.Point(12, 80);
                        this.Height = 230;
                        this.Width = 300;
                    break;
                // Only the height changes, so this report shows no date pickers or option groups.
                case ReportName.ActiveOutUninvoicedTransactions:
                    this.Height = 150;
                    break;
                // The four uninvoiced variants share a date range plus TransGroupBox.
                // TransGroupBox takes TransactionsGroupBox's top position while that box stays
                // hidden, so it fills the empty space.
                case ReportName.UninvoicedTransAll:
                case ReportName.UninvoicedTransGuest:
                case ReportName.UninvoicedTransAccount:
                case ReportName.UninvoicedTransCompany:
                    this.Height = 340;
                    this.Width = 290;
                    StartDateLabl.Visible = EndDateLabl.Visible = StartDateTimePicker.Visible = EndDateTimePicker.Visible = true;
                    TransGroupBox.Top = TransactionsGroupBox.Top;
                    TransGroupBox.Visible = true;

                    break;

                case ReportName.MonthlyDeposits:
                case ReportName.MonthlyDepositsNoRefunds:
                    this.Height = 190;
                    this.Width = 300;

                    // Format must be Custom for CustomFormat to take effect. "MMMM yyyy" shows the
                    // full month name and the year, which turns the picker into a month picker to
                    // match the "Month : " label.
                    this.StartDateTimePicker.CustomFormat = "MMMM yyyy";
                    this.StartDateTimePicker.Format = DateTimePickerFormat.Custom;
                    this.StartDateLabl.Text = "Month : ";
                    StartDateLabl.Visible = StartDateTimePicker.Visible = true;
                    break;

                // Transactions gives the tallest form (680) and is the only case that fills the
                // product, user and company combo boxes.
                case ReportName.Transactions:
                    this.Height = 680;
                    this.Width = 330;
                    loadProductsInCombo();
                    loadUserComboBox(cmbUsers);
                    loadCompanyComboBox(cmbAccounts);
                    IncludeFieldsBox.Enabled = true;

                    StartDateLabl.Visible = EndDateLabl.Visible 
                        = StartDateTimePicker.Visible =EndDateTimePicker.Visible 
                        = BankRadioButton.Visible = IncludeFieldsBox.Visible 
                        = TransactionsGroupBox.Visible = true;
                    // The new height of 310 must be set before IncludeFieldsBox.Top reads
                    // TransactionsGroupBox.Bottom below.
                    TransactionsGroupBox.Height = 310;
                    // The two other boxes take the old width plus 10 before TransactionsGroupBox
                    // itself is widened, so all three end up the same width. For example, a width
                    // of 250 makes all three 260.
                    ReportNameGroupBox.Width = TransactionsGroupBox.Width + 10;
                    IncludeFieldsBox.Width = TransactionsGroupBox.Width + 10;
                    IncludeFieldsBox.Top = TransactionsGroupBox.Bottom + 10;
                    TransactionsGroupBox.Width = TransactionsGroupBox.Width + 10;
                    // The users combo sits 71 px right of its label. The accounts combo and
                    // companies label sit 25 px below. Starting from (13, 230), that gives the
                    // users combo (84, 230), the accounts combo (84, 255) and the companies label
                    // (13, 255). cmbAccounts reads cmbUsers' new location, so this order matters.
                    lblUsers.Location = new System.Drawing.Point(13, 230);
                    cmbUsers.Location = new System.Drawing.Point(lblUsers.Location.X + 71, lblUsers.Location.Y);
                    cmbAccounts.Location = new System.Drawing.Point(cmbUsers.Location.X, cmbUsers.Location.Y + 25);
                    lblCompanies.Location = new System.Drawing.Point(lblUsers.Location.X, lblUsers.Location.Y + 25);
                    UseMainCategoryCheckBox.Visible = true;
                    break;

                // This yearly report has no date pickers. The include check box sits at 80, above
                // the product type list at 110.
                case ReportName.KeyStatisticsYearly:
                    this.AccProductTypes.Top = 110;
                    this.checkBoxInclCompTypes.Top = 80;
                    this.Height = 400;
                    this.Width = 300;
                    AccProductTypes.Visible = checkBoxInclCompTypes.Visible = true;
                    // This flag is stored in the field and also passed to LoadTypes. The key
                    // statistics, yearly comparison and activity cases pass false. The
                    // accommodation income, product comparison and GL code cases pass true.
                    mIncludeConf = false;
                    this.AccProductTypes.LoadTypes(mIncludeConf);
                    break;
                case ReportName.KeyStatisticsCheckBox:
                    this.Height = 440;
                    this.Width = 510;
                    StartDateLabl.Visible = EndDateLabl.Visible = StartDateTimePicker.Visible = EndDateTimePicker.Visible = true;
                    checkBoxInclCompTypes.Visible = checkBoxIncludeVAT.Visible = AccProductTypes.Visible = KeyStatsGroupBox.Visible = true;
                    // KeyStatsGroupBox sits at x 310, to the right of the 290-wide product list,
                    // which is why this form is 510 wide.
                    this.KeyStatsGroupBox.Location = new System.Drawing.Point(310, 150);
                    this.AccProductTypes.Width = 290;
                    mIncludeConf = false;
                    this.AccProductTypes.LoadTypes(mIncludeConf);
                    // The label includes the default tax name from SdlCache, so it follows
                    // whatever tax name that call returns.
                    this.checkBoxIncludeVAT.Text = "Show amount " + SdlCache.GetDefaultTaxName() + " inclusive";
                    break;
                // This case uses a single month picker and no end date. ResPaxRadioButton is
                // hidden inside the options group, so it cannot be chosen for this report.
                case ReportName.KeyStatisticsYearlyPerMonth:
                    this.Height = 440;
                    this.Width = 500;
                    this.StartDateTimePicker.Format = DateTimePickerFormat.Custom;
                    this.StartDateTimePicker.CustomFormat = "MMMM yyyy";
                    StartDateLabl.Visible = StartDateTimePicker.Visible = true;
                    KeyStatsOptionGroupBox.Visible = checkBoxInclCompTypes.Visible = AccProductTypes.Visible = true;
                    // The options group goes to the same point (310, 150) as the key stats group
                    // in the checkbox variant. Each case shows only one of the two groups, so they
                    // never overlap.
                    this.KeyStatsOptionGroupBox.Location = new System.Drawing.Point(310, 150);
                    this.AccProductTypes.Width = 290;
                    mIncludeConf = false;
                    this.AccProductTypes.LoadTypes(mIncludeConf);
                    this.ResPaxRadioButton.Visible = false;
                    break;
                // Same layout as the per-month case but with a full date range, and
                // ResPaxRadioButton is not hidden here.
                case ReportName.KeyStatisticsOption:
                    this.Height = 440;
                    this.Width = 500;
                    StartDateLabl.Visible = EndDateLabl.Visible = StartDateTimePicker.Visible = EndDateTimePicker.Visible = true;
                    KeyStatsOptionGroupBox.Visible = checkBoxInclCompTypes.Visible = AccProductTypes.Visible = true;
                    this.KeyStatsOptionGroupBox.Location = new System.Drawing.Point(310, 150);
                    this.AccProductTypes.Width = 290;
                    mIncludeConf = false;
                    this.AccProductTypes.LoadTypes(mIncludeConf);
                    break;
                // These cases show a date range and the product type list without the include
                // check box, and load types with the flag true.
                case ReportName.AccomIncomePerProduct:
                case ReportName.AccomIncomePerProductSum:
                    this.Height = 440;
                    this.Width = 300;
                    StartDateLabl.Visible = EndDateLabl.Visible = StartDateTimePicker.Visible = EndDateTimePicker.Visible = AccProductTypes.Visible = true;
                    mIncludeConf = true;
                    this.AccProductTypes.LoadTypes(mIncludeConf);
                    break;
                case ReportName.IncomeComparisonByProd:
                case ReportName.IncomeComparisonByProdType:
                    // The check box at y 130 sits between the date pickers and the product list at
                    // 165.
                    this.AccProductTypes.Top = 165;
                    this.Height = 470;
                    this.Width = 300;
                    checkBoxInclCompTypes.Location = new System.Drawing.Point(115, 130);
                    StartDateLabl.Visible = EndDateLabl.Visible = StartDateTimePicker.Visible = EndDateTimePicker.Visible
                        = checkBoxInclCompTypes.Visible = AccProductTypes.Visible = true;
                    mIncludeConf = true;
                    this.AccProductTypes.LoadTypes(mIncludeConf);
                    break;
                // Both pickers become month pickers and are relabelled "Start Month" and "End
                // Month", so the comparison runs over a range of months.
                case ReportName.IncomeComparisonByProdMonthly:
                case ReportName.IncomeComparisonByProdTypeMonthly:
                    this.AccProductTypes.Top = 165;
                    this.Height = 470;
                    this.Width = 300;
                    this.StartDateTimePicker.Format = DateTimePickerFormat.Custom;
                    this.StartDateTimePicker.CustomFormat = "MMMM yyyy";
                    this.StartDateLabl.Text = "Start Month";
                    StartDateLabl.Visible = StartDateTimePicker.Visible = true;
                    this.EndDateTimePicker.Format = DateTimePickerFormat.Custom;
                    this.EndDateTimePicker.CustomFormat = "MMMM yyyy";
                    this.EndDateLabl.Text = "End Month";
                    EndDateLabl.Visible = EndDateTimePicker.Visible = true;
                    checkBoxInclCompTypes.Visible = AccProductTypes.Visible = true;
                    mIncludeConf = true;
                    this.AccProductTypes.LoadTypes(mIncludeConf);
                    // The check box ends up at y 135 here, 5 px lower than in the non-monthly
                    // comparison cases.
                    checkBoxInclCompTypes.Location = new System.Drawing.Point(115, 135);
                    break;
                case ReportName.IncomeComparisonByProdTypeYearly:
                    this.checkBoxInclCompTypes.Top = 130;
                    this.AccProductTypes.Top = 155;
                    // Anchoring only to Top and Left keeps the list at a fixed size and offset, so
                    // it does not stretch when the form is resized.
                    this.AccProductTypes.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                    this.Height = 470;
                    this.Width = 300;
                    this.StartDateTimePicker.Format = DateTimePickerFormat.Custom;
                    this.StartDateTimePicker.CustomFormat = "MMMM yyyy";
                    StartDateLabl.Visible = StartDateTimePicker.Visible = checkBoxInclCompTypes.Visible = AccProductTypes.Visible = true;
                    mIncludeConf = false;
                    this.AccProductTypes.LoadTypes(mIncludeConf);
                    EndDateLabl.Visible = EndDateTimePicker.Visible = false;
                    break;
                // The include check box is hidden and also unchecked, so its checked state is
                // false for these payment and deposit reports.
                case ReportName.AccountsPaymentsReceived:
                case ReportName.CompaniesPaymentsReceived:
                case ReportName.AccountDepositReceived:
                case ReportName.CompanyDepositReceived:
                case ReportName.AccountDepositApplied:
                case ReportName.CompanyDepositApplied:
                    this.Height = 250;
                    this.Width = 300;
                    StartDateLabl.Visible = EndDateLabl.Visible = StartDateTimePicker.Visible = EndDateTimePicker.Visible = true;
                    checkBoxInclCompTypes.Visible = AccProductTypes.Visible = false;
                    checkBoxInclCompTypes.Checked = false;
                    break;
                case ReportName.TransByGLCode:
                case ReportName.TopTourOperators:
                    this.AccProductTypes.Top = 165;
                    this.Height = 470;
                    this.Width = 300;
                    checkBoxInclCompTypes.Top = 130;
                    StartDateLabl.Visible = EndDateLabl.Visible = StartDateTimePicker.Visible = EndDateTimePicker.Visible
                        = checkBoxInclCompTypes.Visible = AccProductTypes.Visible = true;
                    mIncludeConf = true;
                    this.AccProductTypes.LoadTypes(mIncludeConf);
                    // checkAll follows LoadTypes, so the list starts with every loaded type
                    // checked. The include check box starts unchecked.
                    AccProductTypes.checkAll();
                    checkBoxInclCompTypes.Checked = false;
                    break;

                // Plain date-range case. ManagementStatistics, CRM and the grouped cases further
                // down use the same size.
                case ReportName.DepartmentalSumByProd:
                    StartDateLabl.Visible = EndDateLabl.Visible = StartDateTimePicker.Visible = EndDateTimePicker.Visible = true;
                    this.Height = 210;
                    this.Width = 300;
                    break;
                case ReportName.ManagementStatistics:
                    StartDateLabl.Visible = EndDateLabl.Visible = StartDateTimePicker.Visible = EndDateTimePicker.Visible = true;
                    this.Height = 210;
                    this.Width = 300;
                    break;
                case ReportName.DepartmentalSumByProdType:
                    StartDateLabl.Visible = EndDateLabl.Visible = StartDateTimePicker.Visible = EndDateTimePicker.Visible = checkBoxShowUnderMain.Visible = true;
                    // The check box is placed 30 px above the Generate button, at the button's x
                    // position.
                    this.checkBoxShowUnderMain.Location = new System.Drawing.Point(this.GenerateButton.Location.X, this.GenerateButton.Location.Y - 30); 
                    this.Height = 230;
                    this.Width = 300;
                    break;
                case ReportName.DepartmentalPerDayByProduct:
                    // The include-inactive check box sits 25 px above the Generate button.
                    StartDateLabl.Visible = EndDateLabl.Visible = StartDateTimePicker.Visible = EndDateTimePicker.Visible = incInactiveCheckBox.Visible = true;
                    this.incInactiveCheckBox.Location = new System.Drawing.Point(this.GenerateButton.Location.X, this.GenerateButton.Location.Y - 25);
                    this.Height = 220;
                    this.Width = 300;
                    break;
                case ReportName.DepartmentalPerDayByProductType:
                    StartDateLabl.Visible = EndDateLabl.Visible = StartDateTimePicker.Visible = EndDateTimePicker.Visible = incInactiveCheckBox.Visible = checkBoxShowUnderMain.Visible = true;
                    // The two check boxes stack 20 px apart, at 45 and 25 px above the Generate
                    // button, so neither covers the other.
                    this.checkBoxShowUnderMain.Location = new System.Drawing.Point(this.GenerateButton.Location.X, this.GenerateButton.Location.Y - 45);
                    this.incInactiveCheckBox.Location = new System.Drawing.Point(this.GenerateButton.Location.X, this.GenerateButton.Location.Y - 25);
                    this.Height = 240;
                    this.Width = 300;
                    break;
                // These six reports need only a date range on a 300 by 210 form.
                case ReportName.DepartmentalPerYearByProduct:
                case ReportName.DepartmentalPerYearByProductType:
                case ReportName.DepositsAppliedReceived:
                case ReportName.CasualSales:
                case ReportName.ReversedTransactions:
                case ReportName.Covers:
                    this.Width = 300;
                    this.Height = 210;
                    StartDateLabl.Visible = EndDateLabl.Visible = StartDateTimePicker.Visible = EndDateTimePicker.Visible = true;
                    break;
                // TurnOver has the narrowest width of all the cases (255). The filter group is
                // shifted to x 110 to sit within it.
                case ReportName.TurnOver:
                        this.Height = 280;
                        this.Width = 255;
                        StartDateLabl.Visible = EndDateLabl.Visible = StartDateTimePicker.Visible = EndDateTimePicker.Visible = groupBoxFilter.Visible = true;
                        groupBoxFilter.Left = 110;
                    break;
                // Single-date reports: only the start label and picker come back, on a 300 by 180
                // form.
                case ReportName.DepositsHeld:
                case ReportName.ResersTrial:
                case ReportName.ResersTrailDept:
                    StartDateLabl.Visible = StartDateTimePicker.Visible = true;
                    this.Height = 180;        
                    this.Width = 300;
                    break;
                // UsersComboBox and UsersLabel are not in the reset list, so they are shown here
                // and then filled.
                case ReportName.PostedToReservations:
                case ReportName.PostedToAccounts:
                    this.Height = 230;
                    this.Width = 260;
                    StartDateLabl.Visible = StartDateTimePicker.Visible = UsersComboBox.Visible = UsersLabel.Visible = EndDateLabl.Visible = EndDateTimePicker.Visible = true;
                    // The users combo and its label sit 25 px below the end-date picker and label,
                    // lining up with that column.
                    this.UsersComboBox.Location = new System.Drawing.Point(this.EndDateTimePicker.Location.X, this.EndDateTimePicker.Location.Y + 25);
                    this.UsersLabel.Location = new System.Drawing.Point(this.EndDateLabl.Location.X, this.EndDateLabl.Location.Y + 25);
                    loadUserComboBox(UsersComboBox);
                    break;
                // Wide form with a date range and the 290-wide product type list, loaded with the
                // flag false.
                case ReportName.ActivitySchedule:
                case ReportName.ReservationsRevenue:
                    this.Height = 440;
                    this.Width = 500;
                    StartDateLabl.Visible = EndDateLabl.Visible = StartDateTimePicker.Visible = EndDateTimePicker.Visible = true;
                    AccProductTypes.Visible = true;
                    this.AccProductTypes.Width = 290;
                    mIncludeConf = false;
                    this.AccProductTypes.LoadTypes(mIncludeConf);
                    break;

                case ReportName.CRM:
                    StartDateLabl.Visible = EndDateLabl.Visible = StartDateTimePicker.Visible = EndDateTimePicker.Visible = true;
                    this.Height = 210;
                    this.Width = 300;
                    break;

                // No pickers are shown for this report; only the form size changes.
                case ReportName.RetainedCredits:
                    this.Height = 150;
                    this.Width = 250;
                    break;
                // These two reports have no case body, so they keep the reset layout of height 250
                // with all reset controls hidden.
                case ReportName.DayEnd:          
                case ReportName.PayPercentage:
                    break;
            }
        }

        /// <summary>
        /// components is the designer's container. It is released only when disposing is true and
        /// the container exists, while base.Dispose runs in every case.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
