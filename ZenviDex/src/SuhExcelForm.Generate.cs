/*
 * Builds spreadsheet reports from the form. The Generate click first checks the database flag and
 * asks for confirmation on slow report kinds. It then copies the date pickers and radio buttons
 * into shared fields, creates a new workbook view, applies column formatting and dispatches on
 * mReportName to a report writer. The writers share mExcelView and the mRow and mCol position, so
 * each case prints its header and description rows and then hands the current row on to the writer
 * that fills in the data. One report kind skips the workbook and passes its options to
 * SuhGraphReports, while small event handlers keep combo ids, picker enablement and list contents
 * in step with the user's choices.
 */
using DorraVan;
using System;
using System.Windows.Forms;
using JalvaVel;

namespace ZenviDex
{
    using ClosedXML = DorraVan.ClosedXML;
	public partial class SuhExcelForm : FormTemplate
	{
		/// <summary>
		/// Sets up the four-column layout of the TransByGLCode report and does nothing for any
		/// other report name. Every call goes through mExcelView, so this must run after the view
		/// has been created. Column 1 uses the "@" format, is left aligned and is 30 wide. Columns
		/// 2 to 4 use the view's currency format, are right aligned and are 14 wide. All four
		/// columns use font size 8. mCol ends at 5, which is why the TransByGLCode case resets it
		/// to 1 before writing.
		/// </summary>
		private void setFormatting()
		{
			if (mReportName == SuhExcelForm.ReportName.TransByGLCode)
			{
				// Starts at column 1; each setColWidth(mCol++, ...) below finishes one column and
				// moves on, so columns 1, 2, 3 and 4 are set in turn.
				mCol = 1;
				// Passes false here, while the TurnOver report passes true to the same call.
				mExcelView.setPageOrientation(false);
				// "@" is the text code in Excel number formats, so the first column holds its
				// entries as text rather than numbers.
				mExcelView.setColFormat(mCol, "@");
				mExcelView.setColFontSize(mCol, 8);
				mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
				// Width is the last setter for each column because its post-increment moves mCol
				// on; a setter placed after it would apply to the next column instead.
				mExcelView.setColWidth(mCol++, 30);
				// Columns 2 to 4 repeat the same four settings with the view's currency format;
				// only the alignment and width differ from column 1.
				mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
				mExcelView.setColFontSize(mCol, 8);
				mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
				mExcelView.setColWidth(mCol++, 14);
				mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
				mExcelView.setColFontSize(mCol, 8);
				mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
				mExcelView.setColWidth(mCol++, 14);
				mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
				mExcelView.setColFontSize(mCol, 8);
				mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
				mExcelView.setColWidth(mCol++, 14);
			}
		}

		/// <summary>
		/// Checks the preconditions, gathers the inputs and builds the chosen report. The database
		/// check and the confirmation prompts come first, so a refused report returns before any
		/// field is reset. initialiseGlobalVariables runs before the fields are read from the
		/// controls, so whatever it sets for them is replaced by the picker and radio-button
		/// values. Every exit after the wait cursor is set puts a cursor back, and the normal path
		/// ends by showing the workbook.
		/// </summary>
		private void GenerateButton_Click(object sender, EventArgs e)
		{
			// With SdlDB.Active false the click returns at once, before the cursor is changed, so
			// nothing needs restoring.
			if (!SdlDB.Active)
			{
				return;
			}
			// The current cursor is kept so the exits below can put it back after the wait cursor.
			Cursor cursor = base.Cursor;
			base.Cursor = Cursors.WaitCursor;
			if (this.mReportName == SuhExcelForm.ReportName.KeyStatisticsCheckBox)
			{
				// TimeSpan.Days counts only whole days. A span of 30 days and 23 hours gives 30
				// and runs without asking, while 31 days or more needs the user's Yes.
				TimeSpan timeSpan = this.mEndDate.Subtract(this.mStartDate);
				if (timeSpan.Days >= 31)
				{
					// Any answer other than Yes restores the saved cursor and abandons the click
					// before any field is reset.
					if (MessageBox.Show(this, SdlResources.getValue("strReportTime"), SdlResources.getValue("strReports"), MessageBoxButtons.YesNo) != DialogResult.Yes)
					{
						base.Cursor = cursor;
						return;
					}
				}
			}
			// The yearly key statistics report always asks first; declining sets the default
			// cursor rather than the saved one and stops.
			if (mReportName == SuhExcelForm.ReportName.KeyStatisticsYearly && MessageBox.Show(this, "This Report will take time to generate! Continue? ", "Generate", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) != DialogResult.Yes)
			{
				Cursor = Cursors.Default;
				return;
			}
			this.initialiseGlobalVariables();
			// Only the date part of the start picker is kept, so the period begins at midnight.
			this.mStartDate = this.StartDateTimePicker.Value.Date;
			// The end is stretched to the last second of the chosen day so the whole day is
			// included: an end picker set to the 10th becomes the 10th at 23:59:59.
			this.mEndDate = this.EndDateTimePicker.Value.Date.AddDays(1.0).AddSeconds(-1.0);
			// The three date-basis flags are each copied from their own radio button.
			this.mIsByEffectiveDate = this.EffectiveRadioButton.Checked;
			this.mIsByCaptureDate = this.CaptureRadioButton.Checked;
			this.mIsByBankDate = this.BankRadioButton.Checked;
			// This report kind is drawn by SuhGraphReports instead of the workbook, so it returns
			// before mExcelView is created and never reaches showExcel.
			if (mReportName == SuhExcelForm.ReportName.KeyStatisticsOption)
			{
				SuhGraphReports suhGraphReports = new SuhGraphReports(SuhGraphReports.ReportName.KeyStatisticsOption);
				// The option number comes from the last checked button in this sequence. It is 0
				// when none is checked, 1 for nationality and up to 7 for reservation type. If two
				// were checked, say BSource and UserCat, the later test wins and 6 is passed.
				int radioChecked = 0;
				if (this.NationalityRadioButton.Checked)
				{
					radioChecked = 1;
				}
				if (this.BSourceRadioButton.Checked)
				{
					radioChecked = 2;
				}
				if (this.ResPaxRadioButton.Checked)
				{
					radioChecked = 3;
				}
				if (this.BookedByRadioButton.Checked)
				{
					radioChecked = 4;
				}
				if (this.PayRespRadioButton.Checked)
				{
					radioChecked = 5;
				}
				if (this.UserCatRadioButton.Checked)
				{
					radioChecked = 6;
				}
				if (this.ResTypeRadioButton.Checked)
				{
					radioChecked = 7;
				}
				// Receives the normalised start and end dates, the option number, AccProductTypes
				// and the two include checkboxes; the saved cursor is restored straight after.
				suhGraphReports.KeyStatsOptionButtons(this.mStartDate, this.mEndDate, radioChecked, this.AccProductTypes, this.checkBoxIncludeVAT.Checked, this.checkBoxInclCompTypes.Checked);
				base.Cursor = cursor;
				return;
			}
			// A new view is made on every click and named from the report enum, so cells from an
			// earlier run are not written into this one.
			this.mExcelView = new ClosedXML(this.mReportName.ToString());
			// setFormatting works through mExcelView, so it has to follow the line above.
			this.setFormatting();
			// Most cases follow one pattern: establishment header, a title built from the label
			// text and dates, a few description rows, then the writer that fills the data from the
			// current mRow. Cases that only call a writer print no header here.
			switch (this.mReportName)
			{
			case SuhExcelForm.ReportName.InhouseDebDetailed:
				this.printEstHeaderInfo();
				this.printReportName(this.ReportNameLabl.Text.Trim() + " for " + this.mStartDate.ToString("dd/MM/yyyy"));
				// The first description is written at mRow and mRow++ moves down. The next line
				// writes with mRow++, and the extra mRow++ after it leaves one blank row, so two
				// description rows take up three rows before the data starts.
				this.mExcelView.setCellValue(this.mRow, this.mCol, "This report generates a list of all transactions where the effective date of the transactions falls on or before the user specified date and the status of the reservation is in-house.");
				this.mRow++;
				this.mExcelView.setCellValue(this.mRow++, this.mCol, "Products, levies, payments and expenses transactions are split into separate sections with totals under each section.");
				this.mRow++;
				this.getInhouseDebtorTransactions(this.mStartDate);
				break;
			case SuhExcelForm.ReportName.ResersTrailDept:
				// This report covers one day only: the end is reset to the last second of the
				// start day, and the end picker is ignored.
				this.mEndDate = this.mStartDate.AddDays(1.0).AddSeconds(-1.0);
				this.printEstHeaderInfo();
				this.printReportName(this.ReportNameLabl.Text.Trim() + " for " + this.mStartDate.ToString("dd/MM/yyyy"));
				this.mCol = 1;
				// mCol is set to 1 just before the writer so the data starts in the first column.
				this.ResersTrailDept(true);
				break;
			case SuhExcelForm.ReportName.ResersTrial:
				this.printEstHeaderInfo();
				this.printReportName(this.ReportNameLabl.Text.Trim() + " for " + this.mStartDate.ToString("dd/MM/yyyy"));
				this.mCol = 1;
				this.ResersTrail();
				break;
			case SuhExcelForm.ReportName.RevenueByProd:
				this.printEstHeaderInfo();
				this.printReportName(this.ReportNameLabl.Text.Trim() + " for " + this.mStartDate.ToString("dd/MM/yyyy"));
				this.mCol = 1;
				this.mExcelView.setCellValue(this.mRow, this.mCol, "This report generates a list of all revenue received from products, levies, payments and expenses and gives a comparison of todays date, last month today and last year today.");
				this.mRow++;
				this.mExcelView.setCellValue(this.mRow++, this.mCol, "Items are grouped by products.");
				this.mRow++;
				// true here goes with the "grouped by products" description, and false in the next
				// case goes with "grouped by product types".
				this.Revenue(true);
				break;
			case SuhExcelForm.ReportName.RevenueByProdType:
				this.printEstHeaderInfo();
				this.printReportName(this.ReportNameLabl.Text.Trim() + " for " + this.mStartDate.ToString("dd/MM/yyyy"));
				this.mCol = 1;
				this.mExcelView.setCellValue(this.mRow, this.mCol, "This report generates a list of all revenue received from products, levies, payments and expenses and gives a comparison of todays date, last month today and last year today.");
				this.mRow++;
				this.mExcelView.setCellValue(this.mRow++, this.mCol, "Items are grouped by product types.");
				this.mRow++;
				this.Revenue(false);
				break;
			case SuhExcelForm.ReportName.IncomeComparisonByProd:
				this.printEstHeaderInfo();
				this.printReportName(this.ReportNameLabl.Text.Trim() + " " + this.mStartDate.ToString("dd/MM/yyyy") + " to " + this.mEndDate.ToString("dd/MM/yyyy"));
				this.mCol = 1;
				this.mExcelView.setCellValue(this.mRow, this.mCol, "This report generates a list of all the charges, levies, expenses and payments connected to the products and are grouped together by products.");
				this.mRow++;
				this.mExcelView.setCellValue(this.mRow, this.mCol, "Statistics such as number of room reservations, number of available beds and room occupancy % are generated for the period selected.");
				this.mRow++;
				// true goes with the "grouped by products" text and false in the next case with
				// "grouped by categories"; the two monthly variants below reuse the same two
				// calls.
				this.IncomeComparison(true);
				break;
			case SuhExcelForm.ReportName.IncomeComparisonByProdType:
				this.printEstHeaderInfo();
				this.printReportName(this.ReportNameLabl.Text.Trim() + " " + this.mStartDate.ToString("dd/MM/yyyy") + " to " + this.mEndDate.ToString("dd/MM/yyyy"));
				this.mExcelView.setCellValue(this.mRow, this.mCol, "");
				this.mExcelView.setCellValue(this.mRow, this.mCol, "This report generates a list of all the charges, levies, expenses and payments connected to the products and are grouped together by categories.");
				this.mRow++;
				this.mExcelView.setCellValue(this.mRow, this.mCol, "Statistics such as number of room reservations, number of available beds and room occupancy % are generated for the period selected.");
				this.mRow++;
				this.mCol = 1;
				this.IncomeComparison(false);
				break;
			case SuhExcelForm.ReportName.IncomeComparisonByProdTypeMonthly:
				this.printEstHeaderInfo();
				this.printReportName(this.ReportNameLabl.Text.Trim() + " " + this.mStartDate.ToString("dd/MM/yyyy") + " to " + this.mEndDate.ToString("dd/MM/yyyy"));
				this.mExcelView.setCellValue(this.mRow, this.mCol, "");
				this.mExcelView.setCellValue(this.mRow, this.mCol, "This report generates a list of all the charges, levies, expenses and payments connected to the products and are grouped together by product type.");
				this.mRow++;
				this.mExcelView.setCellValue(this.mRow, this.mCol, "Statistics such as number of room reservations, number of available beds and room occupancy % are generated for the period selected.");
				this.mRow++;
				this.mCol = 1;
				this.IncomeComparison(false);
				break;
			case SuhExcelForm.ReportName.IncomeComparisonByProdMonthly:
				this.printEstHeaderInfo();
				this.printReportName(this.ReportNameLabl.Text.Trim() + " " + this.mStartDate.ToString("dd/MM/yyyy") + " to " + this.mEndDate.ToString("dd/MM/yyyy"));
				this.mExcelView.setCellValue(this.mRow, this.mCol, "");
				this.mExcelView.setCellValue(this.mRow, this.mCol, "This report generates a list of all the charges, levies, expenses and payments connected to the products and are grouped together by product type.");
				this.mRow++;
				this.mExcelView.setCellValue(this.mRow, this.mCol, "Statistics such as number of room reservations, number of available beds and room occupancy % are generated for the period selected.");
				this.mRow++;
				this.mCol = 1;
				this.IncomeComparison(true);
				break;
			case SuhExcelForm.ReportName.IncomeComparisonByProdTypeYearly:
				this.printEstHeaderInfo();
				// The title spans twelve months from the start date. A start in March reads March
				// to March of the next year, with each date formatted as the full month name and
				// the year.
				this.printReportName(string.Concat(new string[]
				{
					this.ReportNameLabl.Text.Trim(),
					" ",
					this.mStartDate.ToString("MMMM yyyy"),
					" to ",
					this.mStartDate.AddMonths(12).ToString("MMMM yyyy")
				}));
				this.mCol = 1;
				this.IncomeComparisonByTypeYearly();
				break;
			case SuhExcelForm.ReportName.ActiveOutUninvoicedTransactions:
				this.printEstHeaderInfo();
				this.printReportName(this.ReportNameLabl.Text.Trim() + " starting on and including the  " + this.mStartDate.ToString("dd/MM/yyyy"));
				// This line stamps today's date rather than mStartDate; DateTime.Today has no time
				// part, so the time prints as 00:00:00.
				this.mExcelView.setCellValue(this.mRow, this.mCol, "This report generates a list of all uninvoiced transactions on reservations that are Active-Out, starting and including on the " + DateTime.Today.ToString("dd/MM/yyyy   HH:mm:ss"));
				this.mRow++;
				this.mExcelView.setCellValue(this.mRow, this.mCol, "The transactions are listed in ascending numerical order according to their folio number. ");
				this.mRow++;
				this.mExcelView.setCellValue(this.mRow++, this.mCol, "All active-out uninvoiced charges, expenses and payments transactions are displayed on the report.");
				this.mRow++;
				this.mCol = 1;
				this.ActiveOutUninvoicedTransactions();
				break;
			case SuhExcelForm.ReportName.DepositsHeld:
				this.printEstHeaderInfo();
				// mStartDate was cut down to its date, so the time shown in this title is
				// 00:00:00.
				this.printReportName(this.ReportNameLabl.Text.Trim() + " starting and including " + this.mStartDate.ToString("dd/MM/yyyy  HH:mm:ss"));
				this.mExcelView.setCellValue(this.mRow, this.mCol, "This report generates a list of all  deposits held.");
				this.mRow++;
				this.mExcelView.setCellValue(this.mRow, this.mCol, " This is where the deposits have already been received for current or future bookings/reservations, from and including the user specified starting date.");
				this.mRow++;
				this.mExcelView.setCellValue(this.mRow, this.mCol, "The report includes who paid the deposit, the amount of the deposit as well as the payment type.");
				this.mRow++;
				this.mExcelView.setCellValue(this.mRow++, this.mCol, "Deposits are arranged in order of payment types & the effective dates.");
				this.mRow++;
				this.mCol = 1;
				this.getAllDepositsHeld();
				break;
			case SuhExcelForm.ReportName.TransByGLCode:
				this.printEstHeaderInfo();
				this.printReportName(this.ReportNameLabl.Text.Trim() + " " + this.mStartDate.ToString("dd/MM/yyyy") + " to " + this.mEndDate.ToString("dd/MM/yyyy"));
				// The reset is needed here because setFormatting left mCol at 5 after the four
				// columns; without it the description would land in column 5.
				this.mCol = 1;
				// One post-incremented description row plus the extra increment leaves a blank row
				// before getTransByGLCode writes.
				this.mExcelView.setCellValue(this.mRow++, this.mCol, "This report generates a list of all transactions grouped by their GL Code, where the effective date of the transaction falls on or between the user specified period.");
				this.mRow++;
				this.getTransByGLCode();
				break;
			case SuhExcelForm.ReportName.UninvoicedTransAll:
				this.printEstHeaderInfo();
				this.printReportName(this.ReportNameLabl.Text.Trim() + " " + this.mStartDate.ToString("dd/MM/yyyy") + " to " + this.mEndDate.ToString("dd/MM/yyyy"));
				this.mExcelView.setCellValue(this.mRow, this.mCol, "This report generates a list of all uninvoiced transactions or any transactions that havent been allocated to a company yet, where the effective date of the transaction falls between a user specified time period.");
				this.mRow++;
				this.mExcelView.setCellValue(this.mRow, this.mCol, "User is given the option to display charges, expenses or payments, if not all. Transactions recorded on a debtor account as well as reservation transactions are listed.");
				this.mRow++;
				this.mExcelView.setCellValue(this.mRow++, this.mCol, "All transactions are sorted in order of the transactions effective date.");
				this.mRow++;
				this.mCol = 1;
				this.printUninvoicedTrans();
				break;
			case SuhExcelForm.ReportName.UninvoicedTransGuest:
				this.printEstHeaderInfo();
				this.printReportName(this.ReportNameLabl.Text.Trim() + " " + this.mStartDate.ToString("dd/MM/yyyy") + " to " + this.mEndDate.ToString("dd/MM/yyyy"));
				this.mExcelView.setCellValue(this.mRow, this.mCol, "This report lists all transactions that have not been invoiced and allocated to any guests  within a selected date range.");
				this.mRow++;
				this.mExcelView.setCellValue(this.mRow, this.mCol, "The effective date must fall within the selected period.");
				this.mRow++;
				this.mExcelView.setCellValue(this.mRow, this.mCol, "Transactions recorded on a debtor account as well as reservation transactions are listed.All transactions are ordered by the effective date.");
				this.mRow++;
				this.mExcelView.setCellValue(this.mRow++, this.mCol, "User is given the option to display only charges, only payments or only expenses if not all.");
				this.mRow++;
				this.mCol = 1;
				this.printUninvoicedTrans();
				break;
			case SuhExcelForm.ReportName.UninvoicedTransAccount:
				this.printEstHeaderInfo();
				this.printReportName(this.ReportNameLabl.Text.Trim() + " " + this.mStartDate.ToString("dd/MM/yyyy") + " to " + this.mEndDate.ToString("dd/MM/yyyy"));
				if (this.mReportName == SuhExcelForm.ReportName.UninvoicedTransAccount)
				{
					this.mExcelView.setCellValue(this.mRow, this.mCol, "This report generates a list of all uninvoiced Transactions that are linked to either patron or employee accounts");
					this.mRow++;
					this.mCol = 1;
					this.printUninvoicedTrans();
				}
				break;
			case SuhExcelForm.ReportName.UninvoicedTransCompany:
				this.printEstHeaderInfo();
				this.printReportName(this.ReportNameLabl.Text.Trim() + " " + this.mStartDate.ToString("dd/MM/yyyy") + " to " + this.mEndDate.ToString("dd/MM/yyyy"));
				if (this.mReportName == SuhExcelForm.ReportName.UninvoicedTransCompany)
				{
					this.mExcelView.setCellValue(this.mRow, this.mCol, "This report lists all transactions that have not yet been invoiced and allocated to any company within a user specified time period.");
					this.mRow++;
					this.mExcelView.setCellValue(this.mRow, this.mCol, "The effective date of the transaction must fall within the user specified period.");
					this.mRow++;
					this.mExcelView.setCellValue(this.mRow, this.mCol, "Transactions recorded on a debtor account as well as reservation transactions are listed on this report.");
					this.mRow++;
					this.mExcelView.setCellValue(this.mRow++, this.mCol, "User has the option of displaying only charges, expenses, or payments.");
					this.mRow++;
					this.mCol = 1;
				}
				// When CanContinue returns false, the click restores the cursor and returns before
				// showExcel, so the header rows already written to this view are not shown.
				if (this.CanContinue())
				{
					this.printUninvoicedTrans();
				}
				else
				{
					base.Cursor = cursor;
					return;
				}
				break;
			case SuhExcelForm.ReportName.AccountDepositReceived:
				this.printEstHeaderInfo();
				// The deposit and payment cases use fixed title text instead of the form's label
				// text.
				this.printReportName("Account Deposits Received for " + this.mStartDate.ToString("dd/MM/yyyy") + " to " + this.mEndDate.ToString("dd/MM/yyyy"));
				this.mCol = 1;
				this.mExcelView.setCellValue(this.mRow++, this.mCol, "This report generates a list of all deposits that were received during the user specified time period that only apply to patron or employee accounts.");
				this.mRow++;
				this.getAccDepositsReceived();
				break;
			case SuhExcelForm.ReportName.CompanyDepositReceived:
				this.printEstHeaderInfo();
				this.printReportName("Company Deposits Received for " + this.mStartDate.ToString("dd/MM/yyyy") + " to " + this.mEndDate.ToString("dd/MM/yyyy"));
				this.mExcelView.setCellValue(this.mRow, this.mCol, "This report lists all deposit received within a selected date range.");
				this.mRow++;
				this.mExcelView.setCellValue(this.mRow, this.mCol, "The Bank date is used to determine if a transaction falls within the date range.");
				this.mRow++;
				this.mExcelView.setCellValue(this.mRow++, this.mCol, "The company that pays the account is the entity displayed on the report.");
				this.mRow++;
				this.mCol = 1;
				this.getCompDepositsReceived();
				break;
			case SuhExcelForm.ReportName.AccountDepositApplied:
				this.printEstHeaderInfo();
				this.printReportName("Account Deposits Applied for " + this.mStartDate.ToString("dd/MM/yyyy") + " to " + this.mEndDate.ToString("dd/MM/yyyy"));
				this.mCol = 1;
				this.mExcelView.setCellValue(this.mRow++, this.mCol, "This report generates a list of all deposits that were applied during the user specified time period that only apply to patron or employee accounts.");
				this.mRow++;
				this.getAccDepositsApplied();
				break;
			case SuhExcelForm.ReportName.CompanyDepositApplied:
				this.printEstHeaderInfo();
				this.printReportName("Company Deposits Applied for " + this.mStartDate.ToString("dd/MM/yyyy") + " to " + this.mEndDate.ToString("dd/MM/yyyy"));
				this.mExcelView.setCellValue(this.mRow, this.mCol, "This reports lists all deposits that must be applied during a selected period.");
				this.mRow++;
				this.mExcelView.setCellValue(this.mRow, this.mCol, "The effective date of each deposit must fall within the date range selected.");
				this.mRow++;
				this.mExcelView.setCellValue(this.mRow++, this.mCol, "The company that pays the account is the entity displayed on the report.");
				this.mRow++;
				this.mCol = 1;
				this.getCompDepositsApplied();
				break;
			case SuhExcelForm.ReportName.AccountsPaymentsReceived:
				this.printEstHeaderInfo();
				this.printReportName("Accounts Payments Received for " + this.mStartDate.ToString("dd/MM/yyyy") + " to " + this.mEndDate.ToString("dd/MM/yyyy"));
				this.mCol = 1;
				this.mExcelView.setCellValue(this.mRow, this.mCol, "");
				// The two post-incremented description rows plus one more increment leave a blank
				// row before the payment rows.
				this.mExcelView.setCellValue(this.mRow++, this.mCol, "This report generates a list of all payments received on either patron or employee acounts during the user specified time period.");
				this.mExcelView.setCellValue(this.mRow++, this.mCol, "This report generates according to Bank Date");
				this.mRow++;
				this.getAccountPayments();
				break;
			case SuhExcelForm.ReportName.CompaniesPaymentsReceived:
				this.printEstHeaderInfo();
				this.printReportName("Company Payments Received for " + this.mStartDate.ToString("dd/MM/yyyy") + " to " + this.mEndDate.ToString("dd/MM/yyyy"));
				this.mExcelView.setCellValue(this.mRow, this.mCol, "This reports lists all payments received (including deposits) within a selected date range.");
				this.mRow++;
				this.mExcelView.setCellValue(this.mRow, this.mCol, "The bank date is used to determine if the payment falls within the period selected.");
				this.mRow++;
				this.mExcelView.setCellValue(this.mRow++, this.mCol, "The report lists all transactions per payment type for companies only.");
				this.mRow++;
				this.mCol = 1;
				this.getCompaniesPayments();
				break;
			case SuhExcelForm.ReportName.MonthlyDeposits:
				// Monthly deposit reports use only the year and month of the start picker. A start
				// on the 17th gives the 1st at midnight through the last second of that month,
				// because AddMonths(1) minus one second lands on the month's final day.
				this.mStartDate = new DateTime(this.StartDateTimePicker.Value.Year, this.StartDateTimePicker.Value.Month, 1);
				this.mEndDate = this.mStartDate.AddMonths(1).AddSeconds(-1.0);
				this.MonthlyDepositDetails(true);
				break;
			case SuhExcelForm.ReportName.MonthlyDepositsNoRefunds:
				this.mStartDate = new DateTime(this.StartDateTimePicker.Value.Year, this.StartDateTimePicker.Value.Month, 1);
				this.mEndDate = this.mStartDate.AddMonths(1).AddSeconds(-1.0);
				this.MonthlyDepositDetails(false);
				break;
			// Both report names reach the same call, which takes no argument.
			case SuhExcelForm.ReportName.AccomIncomePerProduct:
			case SuhExcelForm.ReportName.AccomIncomePerProductSum:
				this.AccomIncomePerProduct();
				break;
			case SuhExcelForm.ReportName.DepartmentalSumByProd:
				// The bool here and in the DepartmentalPerDay cases follows the report names: true
				// for the product variant, false for the product-type variant.
				this.ProdPayExpTypeIncome(true);
				break;
			case SuhExcelForm.ReportName.DepartmentalSumByProdType:
				this.ProdPayExpTypeIncome(false);
				break;
			case SuhExcelForm.ReportName.DepartmentalPerDayByProduct:
				this.DepartmentalPerDay(true);
				break;
			case SuhExcelForm.ReportName.DepartmentalPerDayByProductType:
				this.DepartmentalPerDay(false);
				break;
			case SuhExcelForm.ReportName.DepartmentalPerYearByProduct:
				MessageBox.Show(SdlResources.getValue("strUnderConstruc"));
				break;
			case SuhExcelForm.ReportName.DepartmentalPerYearByProductType:
				MessageBox.Show(SdlResources.getValue("strUnderConstruc"));
				break;
			case SuhExcelForm.ReportName.KeyStatisticsCheckBox:
				this.KeyStatsCheckBoxes();
				break;
			case SuhExcelForm.ReportName.KeyStatisticsYearlyPerMonth:
				this.KeyStatsYearlyPerMonth();
				break;
			case SuhExcelForm.ReportName.KeyStatisticsYearly:
				this.KeyStatsYearly();
				break;
			case SuhExcelForm.ReportName.DepositsAppliedReceived:
				this.Deposits();
				break;
			case SuhExcelForm.ReportName.DepositsOutstanding:
				this.OutstandingDeposits();
				break;
			case SuhExcelForm.ReportName.Transactions:
				this.Transactions();
				break;
			case SuhExcelForm.ReportName.CasualSales:
				this.CasualSales();
				break;
			case SuhExcelForm.ReportName.ReversedTransactions:
				this.ReversedTransDetailed();
				break;
			case SuhExcelForm.ReportName.TurnOver:
				this.printEstHeaderInfo();
				this.printReportName(this.ReportNameLabl.Text.Trim() + " for " + this.mStartDate.ToString("dd/MM/yyyy") + " to " + this.mEndDate.ToString("dd/MM/yyyy"));
				this.mCol = 1;
				this.mExcelView.setCellValue(this.mRow, this.mCol, "This enables the establishment to view the turnover for all guests within the user defined period, either where the Arrival date or the departure date falls in between the user specified period.");
				this.mRow++;
				this.mExcelView.setCellValue(this.mRow++, this.mCol, "All other reservations and transactions will be ignored.");
				this.mRow++;
				// This orientation call comes after setFormatting, which sets no orientation for
				// this report, and before TurnOver writes its data.
				this.mExcelView.setPageOrientation(true);
				this.TurnOver();
				break;
			case SuhExcelForm.ReportName.PostedToReservations:
				// The posted-to reports write a title but no establishment header.
				this.printReportName("Posted to Reservations from " + this.mStartDate.ToString("dd/MM/yyyy") + " to " + this.mEndDate.ToString("dd/MM/yyyy"));
				this.printPostedToReservations();
				break;
			case SuhExcelForm.ReportName.PostedToAccounts:
				this.printReportName("Posted to Accounts from " + this.mStartDate.ToString("dd/MM/yyyy") + " to " + this.mEndDate.ToString("dd/MM/yyyy"));
				this.printPostedToAccounts();
				break;
			case SuhExcelForm.ReportName.Covers:
				this.Covers();
				break;
			case SuhExcelForm.ReportName.ManagementStatistics:
				this.printEstHeaderInfo();
				this.printReportName("Management Statistics for " + this.mStartDate.ToString("dd/MM/yyyy") + " to " + this.mEndDate.ToString("dd/MM/yyyy"));
				this.mExcelView.setCellValue(this.mRow, this.mCol, "This report displays all invoiced reservations, as well as any payments where the arrival or departure of the reservation date falls on or between the user specified time period.");
				this.mRow++;
				this.mCol = 1;
				this.printManagementStats();
				break;
			case SuhExcelForm.ReportName.TopTourOperators:
				// These cases print no header here and only reset mCol before their writer runs.
				this.mCol = 1;
				this.printTopTourOperators();
				break;
			case SuhExcelForm.ReportName.ActivitySchedule:
				this.mCol = 1;
				this.ActivitySchedule();
				break;
			case SuhExcelForm.ReportName.ReservationsRevenue:
				this.mCol = 1;
				this.ReservationsRevenueReport();
				break;
			case SuhExcelForm.ReportName.CRM:
				this.printEstHeaderInfo();
				this.printReportName("CRM for " + this.mStartDate.ToString("dd/MM/yyyy") + " to " + this.mEndDate.ToString("dd/MM/yyyy"));
				// After the single description row, two increments leave one blank row before the
				// contact list.
				this.mExcelView.setCellValue(this.mRow, this.mCol, "This report displays a list of contacts where the departure date falls between the user specified time period.");
				this.mRow++;
				this.mRow++;
				this.mCol = 1;
				this.CRMReport();
				break;
			case SuhExcelForm.ReportName.RetainedCredits:
				this.printEstHeaderInfo();
				this.printReportName("Retained Credits");
				this.mExcelView.setCellValue(this.mRow, this.mCol, "This report displays all unprocessed Retained Credits that can still be allocated from a Debtor (venue or company) to a reservation.");
				this.mRow++;
				this.mRow++;
				this.mCol = 1;
				this.RetainedCreditsReport();
				break;
			}
			// Reached by every case that breaks, and also by a report name with no case, which
			// shows the workbook with only the formatting applied above.
			this.mExcelView.showExcel();
			base.Cursor = cursor;
		}

		/// <summary>
		/// Enables fromDatePicker only while the monthly option is checked, and disables it
		/// whenever that button becomes unchecked.
		/// </summary>
		private void MonthlyRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			if (this.MonthlyRadioButton.Checked)
			{
				this.fromDatePicker.Enabled = true;
				return;
			}
			this.fromDatePicker.Enabled = false;
		}

		/// <summary>
		/// Records the id of the selected user, and a null selection keeps the previous id. The
		/// items must be SdlCache.ComboStruct values, or the cast throws InvalidCastException.
		/// </summary>
		private void cmbUsers_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (this.cmbUsers.SelectedItem != null)
			{
				SdlCache.ComboStruct comboStruct = (SdlCache.ComboStruct)this.cmbUsers.SelectedItem;
				this.mUserComboBoxID = comboStruct.mID;
			}
		}

		/// <summary>
		/// Follows the same pattern as the user combo and stores the id in mAccountComboBoxID.
		/// </summary>
		private void cmbAccounts_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (this.cmbAccounts.SelectedItem != null)
			{
				SdlCache.ComboStruct comboStruct = (SdlCache.ComboStruct)this.cmbAccounts.SelectedItem;
				this.mAccountComboBoxID = comboStruct.mID;
			}
		}

		/// <summary>
		/// Choosing levies forces the effective-date basis and reloads the combo with levies;
		/// unchecking the button changes nothing.
		/// </summary>
		private void radioButtonLevies_CheckedChanged(object sender, EventArgs e)
		{
			if (this.radioButtonLevies.Checked)
			{
				this.EffectiveRadioButton.Checked = true;
				this.loadLeviesInCombo();
			}
		}
		/// <summary>
		/// For the ActiveOutUninvoicedTransactions report, the form does not wait for input. The
		/// load event calls the Generate handler directly and then closes, so the report runs with
		/// the values the controls hold when the form loads. Close runs even if the handler
		/// returned early.
		/// </summary>
		private void SuhExcelForm_Load(object sender, EventArgs e)
		{
			if (mReportName == SuhExcelForm.ReportName.ActiveOutUninvoicedTransactions) {
				GenerateButton_Click(GenerateButton, EventArgs.Empty);
				Close();
			}
		}

		/// <summary>
		/// Reloads whichever list the radio buttons select, products or product types; with neither
		/// checked, nothing is reloaded.
		/// </summary>
		private void InactiveCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (this.ProductsRadioButton.Checked)
			{
				this.loadProductsInCombo();
				return;
			}
			if (this.ProdTypesRadioButton.Checked)
			{
				this.loadProductTypesInCombo();
			}
		}
	}
}
