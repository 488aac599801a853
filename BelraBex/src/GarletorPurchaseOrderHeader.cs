/*
 * Holds one purchase order header as plain fields behind pass-through properties and writes it to
 * SdlPurchaseOrderHeader, while the static methods read, check and rename orders by their order
 * number. Save chooses between an UPDATE and an INSERT and builds its SQL text with most values
 * written in as text, passing dates, money amounts and the storage area as parameters. The static
 * lookups read the purchase order header, its detail lines, the goods-received header and
 * SdAccounts, and fill PurchaseOrdersStruct, PurchaseOrderInfo or POSupplierDetails from columns
 * read by position. Each method opens its own handler from DatabaseHandler.GetDatabaseHandler and
 * disposes it before returning, so no connection state is shared between calls. Error handling
 * differs by method: some log and return a default, some log and rethrow a wrapped exception, and
 * GetOrderCaptureDate and CountSupplierRef do not catch at all.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using SBase;
using DatabaseHandlers;
using System.Data.Common;
using DatabaseHandlers.DatabaseInterface;
using System.Data.SqlTypes;
using System.Globalization;

using static BelraBex.Enums;
using static BelraBex.Structs;

namespace BelraBex
{
    //------------------------------------------------------------------------
    public class GarletorPurchaseOrderHeader
    {
        //------------------------------------------------------------------------
        private string mOrderNumber;
        //------------------------------------------------------------------------
        private string mInternalOrderNumber;
        //------------------------------------------------------------------------
        private DateTime mCaptureDateTime;
        //------------------------------------------------------------------------
        private DateTime mDeliveryDateTime;
        //------------------------------------------------------------------------
        private double mTaxPercentage;
        //------------------------------------------------------------------------
        private decimal mDiscountAmount;
        //------------------------------------------------------------------------
        private bool mDiscountInclTax;
        //------------------------------------------------------------------------
        private decimal mDeliveryCost;
        //------------------------------------------------------------------------
        private bool mDeliveryCostInclTax;
        //------------------------------------------------------------------------
        private int mSupplierID;
        //------------------------------------------------------------------------
        private string mVenueAccountName;
        //------------------------------------------------------------------------
        private int mUserID;
        //------------------------------------------------------------------------
        private int mCompletedIndicator;
        //------------------------------------------------------------------------
        private decimal mTotalAmount;
        //------------------------------------------------------------------------
        private decimal mTotalTax;
        //------------------------------------------------------------------------
        private int mSupplierContactID;
        //------------------------------------------------------------------------
        private string mSupplierContacTelNo;
        //------------------------------------------------------------------------
        private string mSupplierContacCellNo;
        //------------------------------------------------------------------------
        private int mStorageAreaID;
        //------------------------------------------------------------------------
        private decimal mTotalOrderAmount;
        //------------------------------------------------------------------------
        public String OrderNumber
        {
            // Save compares this value with the old number passed to it, so it must hold the
            // intended number before Save is called.
            get { return mOrderNumber; }
            set { mOrderNumber = value; }
        }

        //------------------------------------------------------------------------
        public String InternalOrderNumber
        {
            get { return mInternalOrderNumber; }
            set { mInternalOrderNumber = value; }
        }

        //------------------------------------------------------------------------
        public DateTime CaptureDateTime
        {
            get { return mCaptureDateTime; }
            set { mCaptureDateTime = value; }
        }

        //------------------------------------------------------------------------
        public DateTime DeliveryDateTime
        {
            get { return mDeliveryDateTime; }
            set { mDeliveryDateTime = value; }
        }

        //------------------------------------------------------------------------
        public double TaxPercentage
        {
            // Held as a double, unlike the decimal money fields, and written into the SQL text
            // with the invariant culture, so 15.5 becomes "15.5" whatever the machine's regional
            // settings are.
            get { return mTaxPercentage; }
            set { mTaxPercentage = value; }
        }

        //------------------------------------------------------------------------
        public decimal DiscountAmount
        {
            get { return mDiscountAmount; }
            set { mDiscountAmount = value; }
        }

        //------------------------------------------------------------------------
        public bool DiscountInclTax
        {
            get { return mDiscountInclTax; }
            set { mDiscountInclTax = value; }
        }

        //------------------------------------------------------------------------
        public decimal DeliveryCost
        {
            get { return mDeliveryCost; }
            set { mDeliveryCost = value; }
        }

        //------------------------------------------------------------------------
        public bool DeliveryCostInclTax
        {
            get { return mDeliveryCostInclTax; }
            set { mDeliveryCostInclTax = value; }
        }

        //------------------------------------------------------------------------
        public int SupplierID
        {
            get { return mSupplierID; }
            set { mSupplierID = value; }
        }

        //------------------------------------------------------------------------
        public String VenueAccountName
        {
            get { return mVenueAccountName; }
            set { mVenueAccountName = value; }
        }

        //------------------------------------------------------------------------
        public int UserID
        {
            get { return mUserID; }
            set { mUserID = value; }
        }

        //------------------------------------------------------------------------
        public int CompletedIndicator
        {
            // Stored as a plain int; GetPurchaseOrderList compares the saved value against
            // PurchaseOrderIndicator members, and a value matching none of its handled members is
            // listed as NotCompleted.
            get { return mCompletedIndicator; }
            set { mCompletedIndicator = value; }
        }

        //------------------------------------------------------------------------
        public decimal TotalAmount
        {
            get { return mTotalAmount; }
            set { mTotalAmount = value; }
        }

        //------------------------------------------------------------------------
        public decimal TotalTax
        {
            get { return mTotalTax; }
            set { mTotalTax = value; }
        }

        //------------------------------------------------------------------------
        public String SupplierContacTelNo
        {
            get { return mSupplierContacTelNo; }
            set { mSupplierContacTelNo = value; }
        }

        //------------------------------------------------------------------------
        public String SupplierContacCellNo
        {
            get { return mSupplierContacCellNo; }
            set { mSupplierContacCellNo = value; }
        }

        //------------------------------------------------------------------------
        public Int32 SupplierContactID
        {
            get { return mSupplierContactID; }
            set { mSupplierContactID = value; }
        }

        //------------------------------------------------------------------------
        public int StorageAreaID
        {
            get { return mStorageAreaID; }
            set { mStorageAreaID = value; }
        }

        //------------------------------------------------------------------------
        public decimal TotalOrderAmount
        {
            // Saved through the @TotalOrderAmount parameter as DbType.Currency; when the list
            // reads a NULL in this column it shows zero.
            get { return mTotalOrderAmount; }
            set { mTotalOrderAmount = value; }
        }

        //------------------------------------------------------------------------
        public bool Save(String pOldOrderNumber)
        {
            // Starts empty, and one of the two branches below always replaces it, so the command
            // never runs with empty text.
            String sql = "";
            // The row is updated only when a row with the old order number exists and the order
            // number is unchanged. In every other case, including a renamed order, a new row is
            // inserted. Renaming an existing order goes through UpdateSupplierRef instead.
            if ((Utils.CountRows("SdlPurchaseOrderHeader", "WHERE OrderNumber=" + Utils.SQLString(pOldOrderNumber)) > 0) && pOldOrderNumber == mOrderNumber)
            {
                // Text columns pass through Utils.SQLString, three of them with a second argument
                // of true, and Booleans through DatabaseHandler.SQLBoolean; integers are written
                // as their digits. OrderNumber is set to its own value because this branch runs
                // only when it equals the old number. StorageAreaID is written in as text here,
                // while the INSERT uses the @StorageAreaID parameter. The INSERT also takes a
                // value from SdlSequence.GetNextValue while its text is built, so that value is
                // drawn before the command runs.
                sql = "UPDATE SdlPurchaseOrderHeader SET " 
                        + "OrderNumber=" + Utils.SQLString(mOrderNumber)
                        + " ,InternalOrderNumber=" + Utils.SQLString(mInternalOrderNumber)
                        + " ,CaptureDateTime=@CaptureDateTime"
                        + " ,DeliveryDateTime=@DeliveryDateTime"
                        + " ,TaxPercent=" + mTaxPercentage.ToString(CultureInfo.InvariantCulture)
                        + " ,DiscountAmount=@DiscountAmount"
                        + " ,DiscountInclTax=" + DatabaseHandler.SQLBoolean(mDiscountInclTax)
                        + " ,DeliveryCost=@DeliveryCost"
                        + " ,DeliveryCostInclTax=" + DatabaseHandler.SQLBoolean(mDeliveryCostInclTax)
                        + " ,VenueAccountName=" + Utils.SQLString(mVenueAccountName, true)
                        + " ,SupplierID=" + mSupplierID.ToString()
                        + " ,SupplierContactID=" + mSupplierContactID.ToString()
                        + " ,SupplierContacTelNo=" + Utils.SQLString(mSupplierContacTelNo, true)
                        + " ,SupplierContacCellNo=" + Utils.SQLString(mSupplierContacCellNo, true)
                        + " ,UserID=" + mUserID.ToString()
                        + " ,CompletedIndicator=" + mCompletedIndicator.ToString()
                        + " ,TotalAmount=@TotalAmount"
                        + " ,TotalTax=@TotalTax"
                        + " ,StorageAreaID=" + mStorageAreaID.ToString()
                        + " ,TotalOrderAmount=@TotalOrderAmount"
                        + " WHERE OrderNumber=" + Utils.SQLString(pOldOrderNumber);
            }
            else
            {
                // The INSERT names no columns, so its values must follow the table's column order
                // exactly. A column added or moved in the table shifts every value after it.
                sql = "INSERT INTO SdlPurchaseOrderHeader VALUES (" + Utils.SQLString(mOrderNumber) + "," + Utils.SQLString(mInternalOrderNumber) + ","
                    + "@CaptureDateTime," + "@DeliveryDateTime," + mTaxPercentage.ToString(CultureInfo.InvariantCulture) + "," + "@DiscountAmount," + DatabaseHandler.SQLBoolean(mDiscountInclTax) + "," + "@DeliveryCost," + DatabaseHandler.SQLBoolean(mDeliveryCostInclTax) + "," 
                    + Utils.SQLString(mVenueAccountName, true) + "," + mSupplierID.ToString() + "," + mSupplierContactID.ToString() + "," + Utils.SQLString(mSupplierContacTelNo, true) + "," + Utils.SQLString(mSupplierContacCellNo, true) + ","
                    + mUserID.ToString() + "," + mCompletedIndicator.ToString() + "," + "@TotalAmount," + "@TotalTax," + "@StorageAreaID," 
                    + SdlSequence.GetNextValue("SdlPurchaseOrderHeader").ToString() + "," + "@TotalOrderAmount" + ")";
            }

            // Both the command and the disposal of the handler happen inside this try, so a
            // failure in either is logged and rethrown by the catch below.
            try
            {
                Boolean success = false;
                // Each Save call gets its own handler; the using block disposes it before the
                // result is returned.
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(sql);
                    // Every parameter is added for both statements. The UPDATE does not use all of
                    // them, but the INSERT needs all eight.
                    db.AddParameter("@CaptureDateTime", DbType.DateTime, mCaptureDateTime, ParameterDirection.Input);
                    // Dates go in as DbType.DateTime parameters, so no date format has to be
                    // chosen when building the statement text.
                    db.AddParameter("@DeliveryDateTime", DbType.DateTime, mDeliveryDateTime, ParameterDirection.Input);
                    // Money amounts are passed as DbType.Currency parameters holding the decimal
                    // values, instead of being formatted into the text as the tax percentage is.
                    db.AddParameter("@DiscountAmount", DbType.Currency, mDiscountAmount, ParameterDirection.Input);
                    db.AddParameter("@DeliveryCost", DbType.Currency, mDeliveryCost, ParameterDirection.Input);
                    db.AddParameter("@TotalAmount", DbType.Currency, mTotalAmount, ParameterDirection.Input);
                    db.AddParameter("@TotalTax", DbType.Currency, mTotalTax, ParameterDirection.Input);
                    db.AddParameter("@StorageAreaID", DbType.Int32, mStorageAreaID, ParameterDirection.Input);
                    db.AddParameter("@TotalOrderAmount", DbType.Currency, mTotalOrderAmount, ParameterDirection.Input);

                    // Success means at least one row changed. An UPDATE whose WHERE matches no row
                    // returns false and does not throw.
                    success = db.ExecuteNonQuery() > 0;
                }

                // Read only after the using block has closed, so the handler is already disposed
                // when the caller gets the result.
                return success;
            }
            catch (Exception exc)
            {
                // The original exception is logged here and also kept as the inner exception of
                // the one thrown next.
                Utils.WriteLog(exc, Utils.LogType.Errors);
                // The error is logged first and then rethrown wrapped, so callers must handle the
                // exception; they do not get false.
                throw new Exception("Could not save PO Header", exc);
            }
        }

        /// <summary>
        /// Returns true when at least one purchase order header already has the given value as its
        /// InternalOrderNumber; the value is compared against that column only, not against
        /// OrderNumber. With a stored internal number "A1", passing "A1" gives true and "A2" gives
        /// false.
        /// </summary>
        public static bool IsInternalRefDupplicate(string pOrderNumber)
        {
            bool duplicate = false;
            try
            {
                // Any lookup error is logged and the reference is reported as not a duplicate.
                duplicate = ((Utils.CountRows("SdlPurchaseOrderHeader", "WHERE InternalOrderNumber=" + Utils.SQLString(pOrderNumber))) > 0);
            }
            catch (Exception exc)
            {
                Utils.WriteLog(exc, Utils.LogType.Errors);
            }
            // False comes back both when no row matches and when CountRows throws, so the two
            // cases cannot be told apart.
            return duplicate;

        }

        /// <summary>
        /// Replaces pOrderNumber with pNewOrderNumber in the header table and in the detail table.
        /// Nothing here checks that the new number is free; CountSupplierRef reports whether a
        /// number is already in use in the header or goods-received tables.
        /// </summary>
        public static bool UpdateSupplierRef(String pOrderNumber, String pNewOrderNumber)
        {
            // The template is filled in once per table, so the header and its detail lines receive
            // the same old and new numbers.
            string tempSql = "UPDATE {0} SET OrderNumber=" + Utils.SQLString(pNewOrderNumber) + " WHERE OrderNumber=" + Utils.SQLString(pOrderNumber);

            // The statements are collected first and then run in list order through one handler.
            List<String> sqlStatements = new List<string>();
            // The header is updated before the detail lines. The two statements run one after the
            // other with no transaction in this method, so if the second one throws, the header
            // keeps the new number.
            sqlStatements.Add(string.Format(tempSql, "SdlPurchaseOrderHeader"));
            sqlStatements.Add(string.Format(tempSql, "SdlPurchaseOrderDetail"));

            try
            {
                using (IDatabase dbHandler = DatabaseHandler.GetDatabaseHandler())
                {
                    // Both statements share the handler; each gets its own CreateCommand call
                    // before it runs.
                    foreach (String sql in sqlStatements)
                    {
                        dbHandler.CreateCommand(sql);
                        // The affected-row count is ignored, so a statement that matches nothing,
                        // such as an order with no detail lines, does not stop the loop.
                        dbHandler.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception exc)
            {
                Utils.WriteLog(exc, Utils.LogType.Errors);
                // The logged exception is kept as the inner exception, so callers can still
                // inspect the database error.
                throw new Exception("Could not Update PurchaseOrder OrderNumber", exc);
            }
            // Returns true only when both statements ran without an exception; a statement that
            // matched no rows still counts. On an exception the method rethrows instead of
            // returning false.
            return true;
        }

        /// <summary>
        /// Lists orders for one supplier, or for all when pSupplierID is zero or less: only
        /// cancelled orders when pCancelled is true, otherwise every order whose indicator is not
        /// Cancelled. The header is left-joined to its detail lines, so an order with three lines
        /// arrives as three rows and only the first is kept, while an order with no lines still
        /// appears once.
        /// </summary>
        public static List<PurchaseOrdersStruct> GetPurchaseOrderList(int pSupplierID, Boolean pCancelled)
        {
            // Holds one entry per distinct order number, in the order the rows arrive.
            List<PurchaseOrdersStruct> voucherList = new List<PurchaseOrdersStruct>();

            try
            {
                String sql = "";
                // Column positions read below: 0 order number, 1 capture date, 2 supplier name
                // from SdAccounts through a subquery, 3 internal number, 4 total amount, 5 the
                // header's UserID or the detail line's CancelledEmployeeID, 6 completed indicator,
                // 7 total order amount. The Cancelled indicator is written into the text as its
                // integer value, and the reader depends on these positions.
                sql = "SELECT head.OrderNumber,head.CaptureDateTime,"
                    + "(SELECT Name FROM SdAccounts WHERE SdAccounts.AccountID = head.SupplierID),"
                    + "head.InternalOrderNumber,head.TotalAmount"
                    + (!pCancelled ? ",head.UserID" : ",detail.CancelledEmployeeID") + "," + "head.CompletedIndicator,head.TotalOrderAmount "
                    + "FROM SdlPurchaseOrderHeader AS head "
                    + "LEFT JOIN SdlPurchaseOrderDetail AS detail ON head.OrderNumber=detail.OrderNumber WHERE head.CompletedIndicator" + (pCancelled ? "=" : "!=") + "" + ((Int32)PurchaseOrderIndicator.Cancelled) + "";

                // A supplier ID of zero or less means all suppliers. The parameter is added in
                // either case.
                if (pSupplierID > 0)
                {
                    sql = sql + "AND head.SupplierID=@SupplierID";
                }

                // Newest delivery date comes first, so for a repeated order the row kept is
                // whichever of its joined rows the database returns first.
                sql += " ORDER BY head.DeliveryDateTime DESC";

                using (IDatabase dbHandler = DatabaseHandler.GetDatabaseHandler())
                {
                    dbHandler.CreateCommand(sql);
                    // Always bound as Int32 with the value passed in, including zero or a negative
                    // number.
                    dbHandler.AddParameter("@SupplierID", DbType.Int32, pSupplierID, ParameterDirection.Input);

                    using (DbDataReader dataReader = dbHandler.ExecuteReader())
                    {
                        while (dataReader.Read())
                        {
                            Boolean isInThere = false;
                            // The order number in column 0 is the key compared against each
                            // Reference already collected.
                            string strOrderNumber = dbHandler.SQLGetString(dataReader, 0);

                            // A linear scan over the orders already collected. The work grows with
                            // the square of the row count, e.g. 1,000 joined rows take up to about
                            // 500,000 comparisons.
                            for (int i = 0; i <= voucherList.Count - 1; i++)
                            {
                                // Reference is compared through ToString against the string read
                                // from column 0, so the match is exact and case-sensitive.
                                if (voucherList[i].Reference.ToString() == strOrderNumber)
                                {
                                    isInThere = true;
                                    break;
                                }
                            }

                            if (!isInThere)
                            {
                                // Built only for the first row of each order; later joined rows of
                                // the same order add nothing.
                                PurchaseOrdersStruct poStruct = new PurchaseOrdersStruct();
                                poStruct.Reference = strOrderNumber;
                                poStruct.CaptureDate = dbHandler.SQLGetDateTime(dataReader, 1);
                                poStruct.InternalReference = dbHandler.SQLGetString(dataReader, 3);
                                // Column 2 is the supplier's account name; it is read after column
                                // 3 here, which works because columns are addressed by index.
                                poStruct.SupplierName = dbHandler.SQLGetString(dataReader, 2);
                                poStruct.Amount = dbHandler.SQLGetDecimal(dataReader, 4);
                                // For a cancelled list column 5 holds the cancelling employee ID
                                // from the first joined detail row kept;
                                // GarletorCache.UserDisplayName turns the ID into the name shown.
                                poStruct.Employee = GarletorCache.UserDisplayName(dbHandler.SQLGetId(dataReader, 5));
                                // Read as an integer and mapped to the enum by the switch below.
                                int tempStatus = dbHandler.SQLGetId(dataReader, 6);
                                // Any stored value other than Cancelled, Completed or
                                // PartialDelivery is shown as NotCompleted.
                                switch (tempStatus)
                                {
                                    case (int)PurchaseOrderIndicator.Cancelled:
                                        poStruct.OrderIndicator = PurchaseOrderIndicator.Cancelled;
                                        break;
                                    case (int)PurchaseOrderIndicator.Completed:
                                        poStruct.OrderIndicator = PurchaseOrderIndicator.Completed;
                                        break;
                                    case (int)PurchaseOrderIndicator.PartialDelivery:
                                        poStruct.OrderIndicator = PurchaseOrderIndicator.PartialDelivery;
                                        break;
                                    default:
                                        poStruct.OrderIndicator = PurchaseOrderIndicator.NotCompleted;
                                        break;
                                }
                                // A NULL order total is shown as zero rather than read as a
                                // decimal.
                                if (dataReader.IsDBNull(7))
                                {
                                    poStruct.TotalOrderAmount = decimal.Zero;
                                }
                                else
                                {
                                    poStruct.TotalOrderAmount = dbHandler.SQLGetDecimal(dataReader, 7);
                                }

                                // Added once per order, so the list keeps the
                                // newest-delivery-first order from the query.
                                voucherList.Add(poStruct);
                            }

                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // On an error the orders read so far are still returned, so a partial list looks
                // the same as a complete one.
                Utils.WriteLog(exc, Utils.LogType.Errors);
            }
            // Always returns a list, empty when nothing matches or when the first read fails,
            // never null.
            return voucherList;
        }

        /// <summary>
        /// Builds a PurchaseOrderInfo from the goods-received header of pOrderNo: tax rate,
        /// discount, supplier, venue account, receiving user, delivery cost, storage area and
        /// supplier contact. Only the first matching row is read. SupplierRef and InternalRef are
        /// not set here.
        /// </summary>
        public static PurchaseOrderInfo GetGRVPurchaseOrderInfo(String pOrderNo)
        {
            // When no goods-received header matches, or the read fails, a default
            // PurchaseOrderInfo is returned with no sign of which case occurred.
            PurchaseOrderInfo poInfo = new PurchaseOrderInfo();
            try
            {
                // Column positions 0 to 11 are read by index below. Several column names differ
                // from the purchase order header's, such as InvoiceTaxPerc, DiscountIncTax and
                // VenueAccountNumber.
                String sql = "SELECT InvoiceTaxPerc,"
                    + "DiscountAmount,"
                    + "SupplierID," 
                    + "VenueAccountNumber,"
                    + "ReceivingUserID,"
                    + "DiscountIncTax,"
                    + "DeliveryCost,"
                    + "DeliveryCostInclTax,"
                    + "StorageAreaID,"
                    + "SupplierContactID,"
                    + "SupplierContactTelNo,"
                    + "SupplierContactCellNo "
                    + "FROM SdlGoodsReceivedHeader WHERE OrderNumber=" + Utils.SQLString(pOrderNo);
                using (IDatabase dbHandler = DatabaseHandler.GetDatabaseHandler())
                {
                    dbHandler.CreateCommand(sql);
                    using (DbDataReader dataReader = dbHandler.ExecuteReader())
                    {
                        if (dataReader.Read())
                        {
                            // The tax rate is passed on as text with two decimals, e.g. 15 becomes
                            // "15.00".
                            poInfo.TaxPercentage = dbHandler.SQLGetDecimal(dataReader, 0).ToString("0.00");
                            // Column 1 is the discount amount; the Boolean at column 5 records
                            // whether that amount includes tax.
                            poInfo.SupplierDiscount = dbHandler.SQLGetDecimal(dataReader, 1);

                            poInfo.DiscountInclusiveTax = dbHandler.SQLGetBoolean(dataReader, 5);
                            // Column 6 is the delivery cost, and column 7 records whether it
                            // includes tax.
                            poInfo.DeliveryCharges = dbHandler.SQLGetDecimal(dataReader, 6);
                            poInfo.DeliveryInclusiveTax = dbHandler.SQLGetBoolean(dataReader, 7);

                            // A venue account stored as "?" is shown as empty.
                            poInfo.VenueAccount = (dbHandler.SQLGetString(dataReader, 3) == "?") ? "" : dbHandler.SQLGetString(dataReader, 3);
                            // Column 2 is the supplier ID, read here after the venue account at
                            // column 3.
                            poInfo.SupplierID = dbHandler.SQLGetId(dataReader, 2);
                            // The goods-received record has no delivery date for the new order, so
                            // it defaults to now.
                            poInfo.DeliveryDate = DateTime.Now;

                            // The receiving user is loaded through SdlUser from the stored ID;
                            // UserID is then taken from the loaded object, not straight from the
                            // column.
                            SdlUser user = new SdlUser(dbHandler.SQLGetId(dataReader, 4));
                            poInfo.UserID = user.UserID;
                            // The first name and last name are joined with a single space.
                            poInfo.Employee = user.Firstname + " " + user.Lastname;

                            // The storage area and supplier contact ID are taken as stored,
                            // without loading the contact record.
                            poInfo.StorageAreaID = dbHandler.SQLGetId(dataReader, 8);
                            poInfo.SupplierContactID = dbHandler.SQLGetId(dataReader, 9);
                            // The telephone and cell numbers are taken as stored, with no fallback
                            // to the contact's current numbers, unlike
                            // GetExistingPurchaseOrderInfo.
                            poInfo.ContactTel = dbHandler.SQLGetString(dataReader, 10);
                            poInfo.ContactCell = dbHandler.SQLGetString(dataReader, 11);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Utils.WriteLog(exc, Utils.LogType.Errors);
            }
            // Returned in every case, filled only when a row was read before any error.
            return poInfo;
        }

        /// <summary>
        /// Loads an existing purchase order header into a PurchaseOrderInfo, either to edit it or,
        /// when pCopyOrder is true, as the basis of a new order. Only the first matching row is
        /// read; when nothing matches or the read fails, the default object is returned and the
        /// error is only logged.
        /// </summary>
        public static PurchaseOrderInfo GetExistingPurchaseOrderInfo(String pOrderNo, Boolean pCopyOrder)
        {
            PurchaseOrderInfo poInfo = new PurchaseOrderInfo();
            try
            {
                // Column positions 0 to 16 are read by index below, so the select list and the
                // reader must stay in step.
                String sql = "SELECT " 
                    + " OrderNumber "
                    + ",InternalOrderNumber "
                    + ",DeliveryDateTime "
                    + ",TaxPercent "
                    + ",DiscountAmount "
                    + ",DiscountInclTax "
                    + ",DeliveryCost "
                    + ",DeliveryCostInclTax "
                    + ",VenueAccountName "
                    + ",SupplierID "
                    + ",SupplierContactID "
                    + ",SupplierContacTelNo "
                    + ",SupplierContacCellNo "
                    + ",UserID "
                    + ",TotalAmount "
                    + ",CompletedIndicator "
                    + ",StorageAreaID "
                    + "FROM SdlPurchaseOrderHeader WHERE OrderNumber=" + Utils.SQLString(pOrderNo);
                using (IDatabase dbHandler = DatabaseHandler.GetDatabaseHandler())
                {
                    dbHandler.CreateCommand(sql);
                    using (DbDataReader dataReader = dbHandler.ExecuteReader())
                    {
                        if (dataReader.Read())
                        {
                            // When copying an order, the supplier and internal references are
                            // cleared so the copy needs new ones. All other fields are carried
                            // over.
                            poInfo.SupplierRef = pCopyOrder ? "" : dbHandler.SQLGetString(dataReader, 0);
                            poInfo.InternalRef = pCopyOrder ? "" : dbHandler.SQLGetString(dataReader, 1);
                            // The stored delivery date is kept, including for a copy, unlike the
                            // goods-received lookup, which uses the current time.
                            poInfo.DeliveryDate = dbHandler.SQLGetDateTime(dataReader, 2);
                            // Formatted with two decimals as in GetGRVPurchaseOrderInfo, so a rate
                            // of 15 becomes "15.00".
                            poInfo.TaxPercentage = dbHandler.SQLGetDecimal(dataReader, 3).ToString("0.00");

                            poInfo.SupplierDiscount = dbHandler.SQLGetDecimal(dataReader, 4);
                            poInfo.DiscountInclusiveTax = dbHandler.SQLGetBoolean(dataReader, 5);
                            poInfo.DeliveryCharges = dbHandler.SQLGetDecimal(dataReader, 6);
                            poInfo.DeliveryInclusiveTax = dbHandler.SQLGetBoolean(dataReader, 7);

                            // The venue account is taken as stored; the mapping of "?" to empty
                            // used by the goods-received lookup is not applied here.
                            poInfo.VenueAccount = dbHandler.SQLGetString(dataReader, 8);
                            poInfo.SupplierID = dbHandler.SQLGetId(dataReader, 9);

                            // The contact record is loaded from the stored contact ID, and
                            // SupplierContactID is taken from the loaded object.
                            SdlContact supplierContactInfo = new SdlContact(dbHandler.SQLGetId(dataReader, 10));
                            poInfo.SupplierContactID = supplierContactInfo.ContactID;
                            // A blank stored number falls back to the contact's current work
                            // number. The cell number below falls back the same way.
                            poInfo.ContactTel = dbHandler.SQLGetString(dataReader, 11) == "" ? supplierContactInfo.TelNumberWork : dbHandler.SQLGetString(dataReader, 11);
                            poInfo.ContactCell = dbHandler.SQLGetString(dataReader, 12) == "" ? supplierContactInfo.TelNumberCell : dbHandler.SQLGetString(dataReader, 12);

                            // The user is the one stored on the order header; for a copy this is
                            // the original order's user, not the current one.
                            SdlUser user = new SdlUser(dbHandler.SQLGetId(dataReader, 13));
                            poInfo.UserID = user.UserID;
                            poInfo.Employee = user.Firstname + " " + user.Lastname;

                            // Columns 14 (TotalAmount) and 15 (CompletedIndicator) are selected
                            // but not read here.
                            poInfo.StorageAreaID = dbHandler.SQLGetId(dataReader, 16);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Utils.WriteLog(exc, Utils.LogType.Errors);
            }
            // Returned in every case, filled only when a row was read before any error.
            return poInfo;
        }

        /// <summary>
        /// Returns true when the reference is already used as an OrderNumber in either table.
        /// CountRows is called twice with no catch here, so a database error reaches the caller
        /// instead of becoming false.
        /// </summary>
        public static bool CountSupplierRef(String pCurrentPurchaseOrder)
        {
            // True when the reference appears in either goods-received headers or purchase order
            // headers; the two counts are added, e.g. 0 + 1 gives true.
            return ((Utils.CountRows("SdlGoodsReceivedHeader", "WHERE OrderNumber=" + Utils.SQLString(pCurrentPurchaseOrder)) + Utils.CountRows("SdlPurchaseOrderHeader", "WHERE OrderNumber=" + Utils.SQLString(pCurrentPurchaseOrder))) > 0);
        }

        /// <summary>
        /// Reads one order's capture date; if several rows match, only the first is used. The using
        /// blocks dispose the reader and handler even when the read throws.
        /// </summary>
        public static DateTime GetOrderCaptureDate(String pOrderNumber)
        {
            // Returned unchanged when no order matches. This method does not catch database
            // errors.
            DateTime capDate = DateTime.Now;

            String sql = "SELECT CaptureDateTime FROM SdlPurchaseOrderHeader WHERE OrderNumber=" + Utils.SQLString(pOrderNumber);

            using (IDatabase dbHandler = DatabaseHandler.GetDatabaseHandler())
            {
                dbHandler.CreateCommand(sql);
                using (DbDataReader dataReader = dbHandler.ExecuteReader())
                {
                    // With no matching row the value set above is kept, so an unknown order cannot
                    // be told apart from one captured at that moment.
                    if (dataReader.Read())
                    {
                        // Dates earlier than the smallest SQL Server datetime (1 January 1753) are
                        // raised to that minimum, so the result can always be written back to a
                        // datetime column.
                        capDate = dbHandler.SQLGetDateTime(dataReader, 0) < System.Data.SqlTypes.SqlDateTime.MinValue.Value ? System.Data.SqlTypes.SqlDateTime.MinValue.Value : dbHandler.SQLGetDateTime(dataReader, 0);
                    }
                }
            }
            return capDate;
        }

        /// <summary>
        /// Returns the supplier ID and supplier contact ID stored on the order header, read from
        /// the first matching row.
        /// </summary>
        public static POSupplierDetails GetPOSupplierDetails(string pOrderNumber)
        {
            // -1 in both fields means no matching order was found.
            POSupplierDetails poSupplierDetails = new POSupplierDetails() { SupplierContactID = -1, SupplierID = -1};

            try
            {
                // Column 0 is the contact ID and column 1 the supplier ID, in that order in the
                // reader below.
                string sql = "SELECT SupplierContactID, SupplierID " +
                    "FROM SdlPurchaseOrderHeader WHERE OrderNumber=" + Utils.SQLString(pOrderNumber);
                using (IDatabase dbHandler = DatabaseHandler.GetDatabaseHandler())
                {
                    dbHandler.CreateCommand(sql);

                    using (DbDataReader dataReader = dbHandler.ExecuteReader())
                    {
                        if (dataReader.Read())
                        {
                            // Both fields are overwritten only when a row is read, so -1 stays in
                            // both fields exactly when nothing matched.
                            poSupplierDetails.SupplierContactID = dbHandler.SQLGetId(dataReader, 0);
                            poSupplierDetails.SupplierID = dbHandler.SQLGetId(dataReader, 1);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Utils.WriteLog(exc, Utils.LogType.Errors);
                // Unlike the other lookups, this one rethrows after logging instead of returning
                // the default values.
                throw new Exception("Could not get purchase order supplier info", exc);
            }

            // Reached only without an exception, so the result is either the stored IDs or the -1
            // markers.
            return poSupplierDetails;
        }
    }
}
