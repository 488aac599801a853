/*
 * Builds the header row of a spreadsheet revenue report and two SQL fragments for the same report:
 * extra select-list columns and reservation-status filters. printReportHeaderCustom writes through
 * mExcelView at the shared cursor mRow/mCol. It sets each column's format, font size, alignment
 * and width, then its caption, and moves mCol right after every caption. getExtraFiledsSQLStr
 * reads the same option check boxes in the same order as the header's optional columns,
 * Nationality through ETD, so a new option needs an entry in both places at the same position.
 * getStatusWhereString turns the status check boxes, mReportName and mMyComboBoxID into AND
 * conditions on SdReservations.
 */
namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    using JalvaVel;
    using BelraBex;
    using SdlCache = JalvaVel.SdlCache;
    using DorraVan;
    using System;
    using System.Windows.Forms;

    public partial class SuhCompanies : FormTemplate
    {
        /// <summary>
        /// Writes an optional group caption row, then one header row, and leaves mRow on the row
        /// below the header with mCol back at 1. pGroupName must not be null, because Trim is
        /// called on it. The captions, and how many there are, depend on pDataType, mReportName and
        /// the option check boxes.
        /// </summary>
        private void printReportHeaderCustom(string pGroupName, dataType pDataType)
        {
            // A group name that is empty or only whitespace writes no caption row, so the header
            // goes on the current mRow.
            if (pGroupName.Trim() != "")
            {
                this.mExcelView.setRowFontBold(this.mRow);
                // The post-increment writes the caption on the current row and moves mRow on, so
                // the header lands on the next row.
                this.mExcelView.setCellValue(this.mRow++, 1, pGroupName.Trim());
            }
            // The column cursor restarts at 1 whatever earlier writes left in it, so the header
            // always starts in the first column.
            this.mCol = 1;
            this.mExcelView.setRowFontBold(this.mRow);
            // Wrap text and the row height are set before any caption is written, so long captions
            // such as "Package Total (Excl. Levies)" can break inside the narrow widths set below.
            this.mExcelView.setRowWrapText(this.mRow);
            this.mExcelView.setRowHeight(this.mRow, 0x18);
            // Each column block repeats one pattern: column-wide format, font size 8, alignment,
            // width, then the caption written with mCol++ so that the next block targets the next
            // column.
            this.mExcelView.setColFormat(this.mCol, "@");
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
            this.mExcelView.setColWidth(this.mCol, 10);
            // For data types other than dtInvoice this column, and others like it, keeps its
            // formatting but gets an empty caption. Column positions therefore do not change with
            // pDataType; for example, Company stays in column 5 either way.
            this.mExcelView.setCellValue(this.mRow, this.mCol++, (pDataType == dataType.dtInvoice) ? "Invoice" : "");
            this.mExcelView.setColFormat(this.mCol, "@");
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
            this.mExcelView.setColWidth(this.mCol, 10);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, (pDataType == dataType.dtInvoice) ? "Folio " : "");
            // Arrival and departure columns get the day/month/year date format instead of the text
            // format "@".
            this.mExcelView.setColFormat(this.mCol, "dd/MM/yyyy");
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
            this.mExcelView.setColWidth(this.mCol, 10);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, (pDataType == dataType.dtInvoice) ? "Arrival" : "");
            this.mExcelView.setColFormat(this.mCol, "dd/MM/yyyy");
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
            this.mExcelView.setColWidth(this.mCol, 10);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, (pDataType == dataType.dtInvoice) ? "Departure" : "");
            this.mExcelView.setColFormat(this.mCol, "@");
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
            this.mExcelView.setColWidth(this.mCol, 15);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Company");
            this.mExcelView.setColFormat(this.mCol, "@");
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
            this.mExcelView.setColWidth(this.mCol, 15);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Guest");
            // Only RevenueListCustom gets this column, which shifts every later column right by
            // one. Status sits in column 7 normally and in column 8 for RevenueListCustom.
            if (this.mReportName == ReportName.RevenueListCustom)
            {
                this.mExcelView.setColFormat(this.mCol, "@");
                this.mExcelView.setColFontSize(this.mCol, 8);
                this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
                this.mExcelView.setColWidth(this.mCol, 10);
                this.mExcelView.setCellValue(this.mRow, this.mCol++, "Reservation Status");
            }
            this.mExcelView.setColFormat(this.mCol, "@");
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
            this.mExcelView.setColWidth(this.mCol, 10);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Status");
            // The headcount column uses the whole-number format "0" rather than text.
            this.mExcelView.setColFormat(this.mCol, "0");
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
            this.mExcelView.setColWidth(this.mCol, 10);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Adults and Children");
            this.mExcelView.setColFormat(this.mCol, "@");
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
            this.mExcelView.setColWidth(this.mCol, 20);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, (pDataType == dataType.dtInvoice) ? "Rate / Package sold" : "");
            // Money columns take their format from mExcelView.getCurrencyFormat, so a change to
            // that format changes every currency column here at once.
            this.mExcelView.setColFormat(this.mCol, this.mExcelView.getCurrencyFormat());
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
            this.mExcelView.setColWidth(this.mCol, 20);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, (pDataType == dataType.dtInvoice) ? "Package Total (Excl. Levies)" : "");
            this.mExcelView.setColFormat(this.mCol, this.mExcelView.getCurrencyFormat());
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Right);
            this.mExcelView.setColWidth(this.mCol, 15);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Accom");
            this.mExcelView.setColFormat(this.mCol, this.mExcelView.getCurrencyFormat());
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
            this.mExcelView.setColWidth(this.mCol, 20);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, (pDataType == dataType.dtInvoice) ? "Package Extras (Excl. Levies)" : "");
            this.mExcelView.setColFormat(this.mCol, this.mExcelView.getCurrencyFormat());
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Right);
            this.mExcelView.setColWidth(this.mCol, 15);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Conference");
            this.mExcelView.setColFormat(this.mCol, this.mExcelView.getCurrencyFormat());
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Right);
            this.mExcelView.setColWidth(this.mCol, 15);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Non-Taxable Charges");
            this.mExcelView.setColFormat(this.mCol, this.mExcelView.getCurrencyFormat());
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Right);
            this.mExcelView.setColWidth(this.mCol, 15);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "All Other Charges");
            this.mExcelView.setColFormat(this.mCol, this.mExcelView.getCurrencyFormat());
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Right);
            this.mExcelView.setColWidth(this.mCol, 15);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Expenses");
            this.mExcelView.setColFormat(this.mCol, this.mExcelView.getCurrencyFormat());
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Right);
            this.mExcelView.setColWidth(this.mCol, 15);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Refunds");
            this.mExcelView.setColFormat(this.mCol, this.mExcelView.getCurrencyFormat());
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Right);
            this.mExcelView.setColWidth(this.mCol, 15);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Revenue Excl. Tax");
            this.mExcelView.setColFormat(this.mCol, this.mExcelView.getCurrencyFormat());
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Right);
            this.mExcelView.setColWidth(this.mCol, 15);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Tax");
            this.mExcelView.setColFormat(this.mCol, this.mExcelView.getCurrencyFormat());
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Right);
            this.mExcelView.setColWidth(this.mCol, 15);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Revenue Incl. Tax");
            // Exactly one column is written at this position in every case, Username for the two
            // custom revenue lists and Conference Name otherwise. The fixed part of the header is
            // therefore 21 columns, or 22 for RevenueListCustom.
            if ((this.mReportName == ReportName.RevenueListCustom) || (this.mReportName == ReportName.RevenueListCMSCustom))
            {
                this.mExcelView.setColFormat(this.mCol, "@");
                this.mExcelView.setColFontSize(this.mCol, 8);
                this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
                this.mExcelView.setColWidth(this.mCol, 15);
                this.mExcelView.setCellValue(this.mRow, this.mCol++, "Username");
            }
            else
            {
                this.mExcelView.setColFormat(this.mCol, "@");
                this.mExcelView.setColFontSize(this.mCol, 8);
                this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
                this.mExcelView.setColWidth(this.mCol, 15);
                this.mExcelView.setCellValue(this.mRow, this.mCol++, "Conference Name");
            }
            // Optional columns are appended in this fixed order, and each checked box adds one, so
            // a column's position depends on which earlier boxes are checked. For example, with
            // only Nationality and Remarks checked on a report other than RevenueListCustom,
            // Nationality is column 22 and Remarks column 23.
            if (this.NationalityCheckBox.Checked)
            {
                this.mExcelView.setColFormat(this.mCol, "@");
                this.mExcelView.setColFontSize(this.mCol, 8);
                this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
                this.mExcelView.setColWidth(this.mCol, 15);
                this.mExcelView.setCellValue(this.mRow, this.mCol++, "Nationality");
            }
            if (this.BusinessCheckBox.Checked)
            {
                this.mExcelView.setColFormat(this.mCol, "@");
                this.mExcelView.setColFontSize(this.mCol, 8);
                this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
                this.mExcelView.setColWidth(this.mCol, 15);
                this.mExcelView.setCellValue(this.mRow, this.mCol++, "Business Source");
            }
            if (this.ProvinceStateCheckBox.Checked)
            {
                this.mExcelView.setColFormat(this.mCol, "@");
                this.mExcelView.setColFontSize(this.mCol, 8);
                this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
                this.mExcelView.setColWidth(this.mCol, 15);
                this.mExcelView.setCellValue(this.mRow, this.mCol++, "Province / State");
            }
            if (this.CarRegCheckBox.Checked)
            {
                this.mExcelView.setColFormat(this.mCol, "@");
                this.mExcelView.setColFontSize(this.mCol, 8);
                this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
                this.mExcelView.setColWidth(this.mCol, 11);
                this.mExcelView.setCellValue(this.mRow, this.mCol++, "Car Registration");
            }
            if (this.BookedByCheckBox.Checked)
            {
                this.mExcelView.setColFormat(this.mCol, "@");
                this.mExcelView.setColFontSize(this.mCol, 8);
                this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
                this.mExcelView.setColWidth(this.mCol, 15);
                this.mExcelView.setCellValue(this.mRow, this.mCol++, "Booked By");
            }
            if (this.RespCheckBox.Checked)
            {
                this.mExcelView.setColFormat(this.mCol, "@");
                this.mExcelView.setColFontSize(this.mCol, 8);
                this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
                this.mExcelView.setColWidth(this.mCol, 15);
                this.mExcelView.setCellValue(this.mRow, this.mCol++, "Payment Resp.");
            }
            if (this.UserCatCheckBox.Checked)
            {
                this.mExcelView.setColFormat(this.mCol, "@");
                this.mExcelView.setColFontSize(this.mCol, 8);
                this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
                this.mExcelView.setColWidth(this.mCol, 15);
                // The caption is the active venue's ReservationText1, trimmed, so each venue shows
                // its own label; a null text would throw on Trim.
                this.mExcelView.setCellValue(this.mRow, this.mCol++, this.mActiveVenue.ReservationText1.Trim());
            }
            if (this.UserCat2CheckBox.Checked)
            {
                this.mExcelView.setColFormat(this.mCol, "@");
                this.mExcelView.setColFontSize(this.mCol, 8);
                this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
                this.mExcelView.setColWidth(this.mCol, 15);
                // The second user-category caption likewise comes from the venue's
                // ReservationText2 rather than fixed text.
                this.mExcelView.setCellValue(this.mRow, this.mCol++, this.mActiveVenue.ReservationText2.Trim());
            }
            if (this.ResTypeCheckBox.Checked)
            {
                this.mExcelView.setColFormat(this.mCol, "@");
                this.mExcelView.setColFontSize(this.mCol, 8);
                this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
                this.mExcelView.setColWidth(this.mCol, 15);
                this.mExcelView.setCellValue(this.mRow, this.mCol++, "Reser. Type");
            }
            if (this.ResStatusCheckBox.Checked)
            {
                this.mExcelView.setColFormat(this.mCol, "@");
                this.mExcelView.setColFontSize(this.mCol, 8);
                this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
                this.mExcelView.setColWidth(this.mCol, 15);
                this.mExcelView.setCellValue(this.mRow, this.mCol++, "Reser. Status");
            }
            if (this.RemarksCheckBox.Checked)
            {
                this.mExcelView.setColFormat(this.mCol, "@");
                this.mExcelView.setColFontSize(this.mCol, 8);
                this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
                this.mExcelView.setColWidth(this.mCol, 30);
                this.mExcelView.setCellValue(this.mRow, this.mCol++, "Remarks");
            }
            // Discount is the only optional column that uses the currency format and right
            // alignment.
            if (this.DiscountCheckBox.Checked)
            {
                this.mExcelView.setColFormat(this.mCol, this.mExcelView.getCurrencyFormat());
                this.mExcelView.setColFontSize(this.mCol, 8);
                this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Right);
                this.mExcelView.setColWidth(this.mCol, 15);
                this.mExcelView.setCellValue(this.mRow, this.mCol++, "Discount");
            }
            if (this.ETACheckBox.Checked)
            {
                // ETA and ETD use setColFormatText instead of passing "@" to setColFormat, and get
                // a narrower width of 8.
                this.mExcelView.setColFormatText(this.mCol);
                this.mExcelView.setColFontSize(this.mCol, 8);
                this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
                this.mExcelView.setColWidth(this.mCol, 8);
                this.mExcelView.setCellValue(this.mRow, this.mCol++, "ETA");
            }
            if (this.ETDCheckBox.Checked)
            {
                this.mExcelView.setColFormatText(this.mCol);
                this.mExcelView.setColFontSize(this.mCol, 8);
                this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
                this.mExcelView.setColWidth(this.mCol, 8);
                this.mExcelView.setCellValue(this.mRow, this.mCol++, "ETD");
            }
            // Resetting mCol and advancing mRow leaves the cursor at column 1 of the first row
            // under the header for whatever writes next.
            this.mCol = 1;
            this.mRow++;
        }

        /// <summary>
        /// Returns extra select-list expressions for the checked option boxes, or an empty string
        /// when none is checked. Each piece starts with a comma, so the result can follow an
        /// existing select list directly. With Nationality and Remarks checked, for example, it
        /// yields the country-name subquery followed by " , SdReservations.Remarks".
        /// </summary>
        private string getExtraFiledsSQLStr()
        {
            string extraFieldsSql = "";
            if (this.NationalityCheckBox.Checked)
            {
                // Nested scalar subqueries find the reservation's contact, then that contact's
                // country name. Contact and country table names go through
                // SdlCache.GetSharedTableName, while tables such as SdlReferals below are named
                // directly. If no row matches, the expression gives NULL.
                extraFieldsSql = extraFieldsSql + " , (SELECT " + SdlCache.GetSharedTableName("SlCountries") + ".Name FROM " + SdlCache.GetSharedTableName("SlCountries") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SlCountries") + ".CountryID = (SELECT " + SdlCache.GetSharedTableName("SdContacts") + ".CountryID FROM " + SdlCache.GetSharedTableName("SdContacts") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID = SdReservations.ContactID and " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID IS NOT NULL)) ";
            }
            if (this.BusinessCheckBox.Checked)
            {
                // The business source name is looked up from SdlReferals by the reservation's
                // ReferalID.
                extraFieldsSql = extraFieldsSql + " , (SELECT SdlReferals.Name FROM SdlReferals (NOLOCK) WHERE SdlReferals.ReferalID = SdReservations.ReferalID AND SdReservations.ReferalID IS NOT NULL) ";
            }
            if (this.ProvinceStateCheckBox.Checked)
            {
                // The length and null tests return NULL instead of an empty string when the
                // contact has no postal province.
                extraFieldsSql = extraFieldsSql + " , (SELECT C.AddressPostalProv FROM " + SdlCache.GetSharedTableName("SdContacts") + " C (NOLOCK) WHERE SdReservations.ContactID = C.ContactID AND LEN(C.AddressPostalProv) > 0 AND C.AddressPostalProv IS NOT NULL)";
            }
            if (this.CarRegCheckBox.Checked)
            {
                // Only the contact's first car registration, CarRegistration1, is selected.
                extraFieldsSql = extraFieldsSql + " ,(Select CarRegistration1 FROM " + SdlCache.GetSharedTableName("SdContacts") + " C (NOLOCK) WHERE C.ContactID = SdReservations.ContactID AND SdReservations.ContactID IS NOT NULL) ";
            }
            if (this.BookedByCheckBox.Checked)
            {
                // Booked By resolves the account name from Other_AccountID, while the Payment
                // Resp. subquery below uses Agent_AccountID against the same accounts table.
                extraFieldsSql = extraFieldsSql + " ,(SELECT " + SdlCache.GetSharedTableName("SdAccounts") + ".Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID = SdReservations.Other_AccountID) ";
            }
            if (this.RespCheckBox.Checked)
            {
                extraFieldsSql = extraFieldsSql + " , (SELECT " + SdlCache.GetSharedTableName("SdAccounts") + ".Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID = SdReservations.Agent_AccountID)";
            }
            if (this.UserCatCheckBox.Checked)
            {
                // The column headed by ReservationText1 reads a market category name, while the
                // one headed by ReservationText2 reads SdReservations.UserField1 directly.
                extraFieldsSql = extraFieldsSql + " ,(SELECT " + SdlCache.GetSharedTableName("SdlMarketCategories") + ".Name FROM " + SdlCache.GetSharedTableName("SdlMarketCategories") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdlMarketCategories") + ".MarketCategoryID = SdReservations.MarketCategoryID AND SdReservations.MarketCategoryID IS NOT NULL)";
            }
            if (this.UserCat2CheckBox.Checked)
            {
                extraFieldsSql = extraFieldsSql + " ,SdReservations.UserField1";
            }
            if (this.ResTypeCheckBox.Checked)
            {
                extraFieldsSql = extraFieldsSql + " , (SELECT SdlReservationTypes.Description FROM SdlReservationTypes (NOLOCK) WHERE SdlReservationTypes.ReservationTypeID = SdReservations.ReservationTypeID AND SdReservations.ReservationTypeID IS NOT NULL) ";
            }
            if (this.ResStatusCheckBox.Checked)
            {
                extraFieldsSql = extraFieldsSql + " , (SELECT SdlReservationStatuses.Description FROM SdlReservationStatuses (NOLOCK) WHERE SdlReservationStatuses.ReservationStatusID = SdReservations.ReservationStatusID AND SdReservations.ReservationStatusID IS NOT NULL ) ";
            }
            if (this.RemarksCheckBox.Checked)
            {
                extraFieldsSql = extraFieldsSql + " , SdReservations.Remarks";
            }
            if (this.DiscountCheckBox.Checked)
            {
                // Sums every transaction of the discount expense type for the reservation; the
                // type constant is cast to int and written into the SQL text. A reservation with
                // no such transactions gets NULL, because SUM over no rows gives NULL.
                extraFieldsSql = extraFieldsSql + " , (SELECT SUM (SdTransactions.Amount) FROM SdTransactions (NOLOCK) WHERE SdTransactions.ExpenseTypeID = " + ((int)ExpenseTypeConsts.Discount).ToString() + " AND SdTransactions.ReservationID = SdReservations.ReservationID)";
            }
            if (this.ETACheckBox.Checked)
            {
                // The Is24Hours flag picks the column: ETA when it is true, StartTime otherwise.
                // SdlDB.SQLBoolean(true) renders the database's literal for true.
                extraFieldsSql = extraFieldsSql + " , CASE WHEN Is24Hours=" + SdlDB.SQLBoolean(true) + " THEN ETA ELSE StartTime END";
            }
            if (this.ETDCheckBox.Checked)
            {
                // ETD follows the same rule, using ETD when Is24Hours is true and EndTime
                // otherwise.
                extraFieldsSql = extraFieldsSql + " , CASE WHEN Is24Hours=" + SdlDB.SQLBoolean(true) + " THEN ETD ELSE EndTime END";
            }
            return extraFieldsSql;
        }

        /// <summary>
        /// Builds AND conditions for an existing WHERE clause: each unchecked status box excludes
        /// its ReservationStatusID value, and an unchecked Tentative box keeps only non-tentative
        /// rows. With Provisional and Checked Out unchecked on an ordinary report, the result is "
        /// AND SdReservations.ReservationStatusID &lt;&gt; 0 AND SdReservations.ReservationStatusID
        /// &lt;&gt; 3 AND SdReservations.ReservationStatusID &lt;&gt; 5".
        /// </summary>
        private string getStatusWhereString()
        {
            string str = "";
            if (!this.ProvisionalCheckBox.Checked)
            {
                str = str + " AND SdReservations.ReservationStatusID <> " + 0.ToString();
            }
            if (!this.TentativeCheckBox.Checked)
            {
                // Tentative is tested through the IsTentative flag, not a status ID, so it filters
                // separately from the status exclusions.
                str = str + " AND (SdReservations.IsTentative = " + SdlDB.SQLBoolean(false) + ")";
            }
            if (!this.ConfirmedCheckBox.Checked)
            {
                str = str + " AND SdReservations.ReservationStatusID <> " + 1.ToString();
            }
            if (!this.InhouseCheckBox.Checked)
            {
                str = str + " AND SdReservations.ReservationStatusID <> " + 2.ToString();
            }
            // Active Out maps to status ID 4 and Checked Out to 3, so the check boxes are not in
            // ID order.
            if (!this.ActiveOutCheckBox.Checked)
            {
                str = str + " AND SdReservations.ReservationStatusID <> " + 4.ToString();
            }
            if (!this.CheckedOutCheckBox.Checked)
            {
                str = str + " AND SdReservations.ReservationStatusID <> " + 3.ToString();
            }
            // For any report other than ReservationStatuses, status ID 5 is always excluded and
            // the method returns here, so mMyComboBoxID has no effect on those reports.
            if (this.mReportName != ReportName.ReservationStatuses)
            {
                return (str + " AND SdReservations.ReservationStatusID <> " + 5.ToString());
            }
            // On the ReservationStatuses report, status 5 rows are kept by default. When
            // mMyComboBoxID is 5, rows are limited to status 5 alone, and this condition combines
            // with any exclusions added above.
            if (this.mMyComboBoxID == 5)
            {
                str = str + " AND SdReservations.ReservationStatusID = " + 5.ToString();
            }
            return str;
        }
    }
}
