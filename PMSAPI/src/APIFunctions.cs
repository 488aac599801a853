/*
 * Supplies data to and records sales from a point-of-sale link. It builds tagged, comma-separated
 * lists of guests, accounts and payment types, and parses semicolon- or comma-delimited
 * transaction strings into structs. It then posts each transaction as cash, against a reservation
 * folio or against an account. The many save* wrappers pick a parser and flags, then funnel into
 * saveTran, which checks the receipt for duplicates, resolves product, tax, user and target, and
 * calls SaveInterface1. The instance reuses mRes and mTran across calls and caches receipt lookups
 * in two lists for its lifetime. reversePOSBatch cancels every uncancelled transaction on a
 * receipt unless one is invoiced.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using JalvaVel;
using BelraBex;
using System.Data.SqlClient;
using Structs = BelraBex.Structs;

namespace PMSAPI
{
    using JalvaVel.LordaliaWCF;
    public class APIFunctions
    {
        #region Enums
        #endregion

        #region Structures

        /// <summary>
        /// Filled by getOldTranDetails and posted by addGuestTransaction or addAccountTransaction;
        /// Date and Time come from the local clock, not from the incoming string.
        /// </summary>
        public struct OldTranStruct
        {
            public string Reference;
            public string Date;
            public string Time;
            public string Receipt;
            public string TermNo;
            public decimal ExclVAT;
            public decimal VAT;
            public int Split;
            public decimal Tip;
        }

        /// <summary>
        /// Filled by getNewTranDetails, getNewExpTranDetails or getPayDetails; depending on the
        /// parser, Product holds a product code, an expense type name or a numeric payment type ID,
        /// and saveTran reads it accordingly.
        /// </summary>
        public struct NewTranStruct
        {
            public string GstRef;
            public string AccRef;
            public string Date;
            public string Time;
            public string Receipt;
            public string TermNo;
            public decimal ExclVAT;
            public decimal VAT;
            public int Split;
            public string WaiterName;
            public string Product;
        }
        #endregion

        #region Fields

        /// <summary>
        /// Shared reservation buffer; LoadReservation3 refills it by ref in addGuestTransaction and
        /// saveTran, so after a call it holds the last folio loaded.
        /// </summary>
        SdhReservation mRes;
        /// <summary>
        /// Shared transaction buffer; the add* methods reinitialise it and saveTran replaces it
        /// with a freshly loaded transaction before setting fields.
        /// </summary>
        SdhTransaction mTran;
        PosInfo mPosInfo;
        /// <summary>
        /// Resolved once when the instance is created; its InterfaceUserID is the fallback user for
        /// every posting.
        /// </summary>
        SdlVenueInfo mActiveVenue = SdlDB.DBServer.GetActiveVenue();

        /// <summary>
        /// Receipts found already posted (uncancelled, any date); filled only by receiptExist and
        /// never cleared here, so such a receipt is skipped by saveTran for the rest of the
        /// instance's life.
        /// </summary>
        public List<string> mReceiptExist = new List<string>();
        /// <summary>
        /// Receipts already queried, so each receipt is looked up in the database at most once per
        /// instance and later calls rely on the cached answer.
        /// </summary>
        public List<string> mReceiptChecked = new List<string>();
        #endregion

        #region Events

        /// <summary>
        /// Raised through doException with a message string; the event is static, so subscribers
        /// hear failures from every instance.
        /// </summary>
        public delegate void delOnException(string exMsg);
        public static event delOnException evOnException;

        #endregion

        #region Initialise

        /// <summary>
        /// Loads an empty reservation and income transaction as working buffers, and POS settings
        /// whose ProductID drives the tax lookup in the add*Transaction methods.
        /// </summary>
        public APIFunctions()
        {
            mRes = SdlDB.DBServer.LoadReservation();
            mTran = SdlDB.DBServer.LoadTransaction(Enums.TransactionTypes.Income);
            mPosInfo = new PosInfo();
            mPosInfo.LoadAll();
        }

        
        #endregion

        #region Methods
        /// <summary>
        /// Returns "&lt;GST&gt;" plus six fields per reservation (display name, reservation ID,
        /// group reservation ID, last name, a fixed 0.00, status description), ending in
        /// "&lt;EOF&gt;"; with no rows the result is "&lt;GST&gt;&lt;EOF&gt;".
        /// </summary>
        public string GetGuests()
        {

            string sqlStr;
            StringBuilder sb = new StringBuilder();

            try
            {
                // When active-outs are enabled in POS for the venue both in-house guests and
                // active-outs are listed; otherwise only in-house guests.
                if (SdlCache.ActiveVenueActiveOutsInPOS)
                {
                    // Lists in-house or active-out reservations that are active, not conference
                    // rooms, not POS-blocked and not no-shows, sorted by last name; the else
                    // branch is the same query restricted to in-house.
                    sqlStr = "SELECT Name,ReservationID,Group_ReservationID,Lastname,SdlReservationStatuses.Description,GroupName " +
                             " FROM SdReservations INNER JOIN " + SdlCache.GetSharedTableName("SdContacts") + " ON SdReservations.ContactID=" + SdlCache.GetSharedTableName("SdContacts") + ".ContactID " +
                             " FULL OUTER JOIN SdlProducts ON SdlProducts.ProductID=SdReservations.ProductID " +
                             " INNER JOIN SdlReservationStatuses ON SdlReservationStatuses.ReservationStatusID=SdReservations.ReservationStatusID WHERE (SdReservations.ReservationStatusID=" + ((int)Enums.ReservationStatusConsts.InHouse).ToString() + " OR SdReservations.ReservationStatusID=" + ((int)Enums.ReservationStatusConsts.ActiveOut).ToString() + ") AND SdReservations.IsActive=" + SdlDB.SQLBoolean(true) + " AND SdReservations.IsConfRoom=" + SdlDB.SQLBoolean(false) + " AND SdReservations.POSBlock=" + SdlDB.SQLBoolean(false) + " AND SdReservations.NoShow=" + SdlDB.SQLBoolean(false) + " ORDER BY Lastname";
                }
                else
                {
                    sqlStr = "SELECT Name,ReservationID,Group_ReservationID,Lastname,SdlReservationStatuses.Description,GroupName " +
                             " FROM SdReservations INNER JOIN " + SdlCache.GetSharedTableName("SdContacts") + " ON SdReservations.ContactID=" + SdlCache.GetSharedTableName("SdContacts") + ".ContactID " +
                             " FULL OUTER JOIN SdlProducts ON SdlProducts.ProductID=SdReservations.ProductID " +
                             " INNER JOIN SdlReservationStatuses ON SdlReservationStatuses.ReservationStatusID=SdReservations.ReservationStatusID WHERE SdReservations.ReservationStatusID=" + ((int)Enums.ReservationStatusConsts.InHouse).ToString() + " AND SdReservations.IsActive=" + SdlDB.SQLBoolean(true) + " AND SdReservations.IsConfRoom=" + SdlDB.SQLBoolean(false) + " AND SdReservations.POSBlock=" + SdlDB.SQLBoolean(false) + " AND SdReservations.NoShow=" + SdlDB.SQLBoolean(false) + " ORDER BY Lastname";
                }

                DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sqlStr));
                string lName = "";

                sb.Append("<GST>");
                foreach (DataRow d in dt.Rows)
                {
                    // A row with no contact name falls back to the group name in column 5.
                    if (d[0] == System.DBNull.Value)
                    {
                        lName = getNoCommaString(d[5]).Trim() ;
                    }
                    else
                    {
                        lName = getNoCommaString(d[0]).Trim() ;
                    }
                    // Negative IDs are sent as 0, and getNoCommaString turns commas into periods
                    // so a value can never split into two fields.
                    sb.Append(lName + "," +
                    (SdlDB.SQLGetId(d[1]) < 0 ? 0 : SdlDB.SQLGetId(d[1])).ToString() + "," +
                    (SdlDB.SQLGetId(d[2]) < 0 ? 0 : SdlDB.SQLGetId(d[2])).ToString() + "," +
                    getNoCommaString(d[3]).Trim() + ",0.00," + 
                    getNoCommaString(d[4]).Trim() + ",");
                }
                // "<GST>" is five characters, so a longer builder means at least one row was
                // written and its trailing comma is dropped.
                if (sb.Length > 5)
                {
                    sb.Length = sb.Length - 1;
                }
                sb.Append("<EOF>");

                return sb.ToString();
            }
            catch (Exception ex)
            {
                // On failure the text built so far is returned without "<EOF>", after logging and
                // raising evOnException with a fixed message.
                SdlDB.WriteLog(ex, SdlDB.LogType.Pos);
                doException("Could not find guests", null);
                return sb.ToString();
            }

        }

        /// <summary>
        /// Returns "&lt;PAYMENTS&gt;" then ID,name pairs from the cache and "&lt;EOF&gt;", e.g.
        /// types 1 Cash and 2 Card give "&lt;PAYMENTS&gt;1,Cash,2,Card&lt;EOF&gt;"; a null cache
        /// gives "&lt;PAYMENTS&gt;&lt;EOF&gt;".
        /// </summary>
        public string getPaymentTypes()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<PAYMENTS>");
            if (SdlCache.Payments != null)
            {
                foreach (SdlPaymentType pt in SdlCache.Payments)
                {                    
                    sb.Append(pt.PaymentTypeID.ToString() + "," +
                        pt.Name.Trim() + ",");
                }
            }
            // "<PAYMENTS>" is ten characters, so only a non-empty list loses its trailing comma.
            if (sb.Length > 10)
            {
                sb.Length = sb.Length - 1;
            }
            sb.Append("<EOF>");
            return sb.ToString();
        }

        /// <summary>
        /// True only when every &lt;CASPAY&gt;, &lt;GSTPAY&gt; and &lt;ACCPAY&gt; block in pData names a
        /// payment type in the cache. Empty input, a missing cache or a parse error all give false; input
        /// with no blocks gives true.
        /// </summary>
        public bool paymentExist(string pData)
        {
            if (pData == null) return false;
            if (pData.Length <= 0) return false;
            if (SdlCache.Payments == null) return false;
            try
            {
                // Each tag is drained in turn, and each pass removes one block from pData so the
                // while loop moves on. For example, "<CASPAY>3,a,b,R1,T1,50.00,Ann<CASPAYEOF>"
                // yields the inner text "3,a,b,R1,T1,50.00,Ann", whose first field 3 is checked
                // against the cached payment types.
                foreach (string tag in new string[] { "CASPAY", "GSTPAY", "ACCPAY" })
                while (pData.ToUpper().Trim().Contains("<" + tag + ">"))
                {
                    var start = pData.IndexOf("<" + tag + ">");
                    var end = pData.IndexOf("<" + tag + "EOF>");

                    // The end marker is appended so Replace removes the whole block, including any
                    // identical copies elsewhere in pData.
                    var substring = pData.Substring(start, end - start) + "<" + tag + "EOF>";
                    pData = pData.Replace(substring, "");

                    substring = substring.Replace("<" + tag + ">", "");
                    substring = substring.Replace("<" + tag + "EOF>", "");
                    
                    NewTranStruct ts = getPayDetails(substring);
                    bool exists = false;
                    // getPayDetails puts field 0 into Product; a non-numeric value throws and the
                    // catch turns it into false.
                    int payType = Convert.ToInt32(ts.Product);
                    foreach (SdlPaymentType pt in SdlCache.Payments)
                    {
                        if (pt.PaymentTypeID == payType)
                        {
                            exists = true;
                            break;
                        }
                    }
                    if (!exists)
                    {
                        return false;
                    }
                }                
            }
            catch (Exception e)
            {
                // Any exception, such as a missing end tag making Substring's length negative or
                // too few fields, is logged and treated as not found.
                SdlDB.WriteLog(e, SdlDB.LogType.Pos);
                return false;
            }            
            return true;          
        }

        /// <summary>
        /// Returns "&lt;ACC&gt;" plus name, work address and city, account number and a fixed 0.00
        /// for each active, non-POS-blocked account with a number and AccountTypeID at or above
        /// Account, then "&lt;EOF&gt;".
        /// </summary>
        public string getAccounts()
        {
            StringBuilder sb = new StringBuilder();

            string sqlStr;
            int actId = -1;
            string address = "";

            SdlAccount act;
            try
            {
                sqlStr = "SELECT AccountID,Name,AccountNumber FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE AccountTypeID>=" + ((int)(Enums.AccountTypes.Account)).ToString() + " AND BlockPos=" + SdlDB.SQLBoolean(false) + " AND IsActive=" + SdlDB.SQLBoolean(true) + " AND AccountNumber IS NOT NULL ORDER BY Name";

                DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sqlStr));

                act = SdlDB.DBServer.LoadAccount(-1);
                sb.Append("<ACC>");
                foreach (DataRow d in dt.Rows)
                {
                    actId = SdlDB.SQLGetId(d[0]);
                    // Each account is loaded individually only to read its work address and city,
                    // so the cost grows with one load per listed account.
                    act = SdlDB.DBServer.LoadAccount(actId);
                    address = getNoCommaString(act.AddressWorkAddress) + " " + getNoCommaString(act.AddressWorkCity);

                    sb.Append(getNoCommaString(d[1]).Trim() + "," +
                    address.Trim() + "," +
                    getNoCommaString(d[2]).Trim() + ",0.00,");
                }
                // "<ACC>" is five characters; the check trims the trailing comma only when an
                // account was written.
                if (sb.Length > 5)
                {
                    sb.Length = sb.Length - 1;
                }
                sb.Append("<EOF>");

                return sb.ToString();
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, SdlDB.LogType.Pos);
                doException("Could not find accounts", null);
                return sb.ToString();
            }

        }

        /// <summary>
        /// Older guest-posting path. folio is set to the incoming reference before any check, so
        /// the caller receives it even when posting fails. A receipt already posted today counts as
        /// success without posting, and a non-numeric reference throws out of this method because
        /// nothing here catches it.
        /// </summary>
        public bool addGuestTransaction(OldTranStruct tranStruct, out string folio)
        {
            folio = tranStruct.Reference;
            if (dailyReceiptExist(tranStruct.Receipt))
            {
                return true;
            }
            if (SdlDB.DBServer.LoadReservation3(ref mRes, Convert.ToInt32(tranStruct.Reference)))
            {
                // For a split bill on a group member, the charge goes to the group folio, and that
                // folio is what SaveInterface receives below.
                if (mRes.GroupReservationFolio > 0 && tranStruct.Split != 0)
                {
                    tranStruct.Reference = mRes.GroupReservationFolio.ToString();
                }
                SdlDB.DBServer.InitialiseTransaction(ref mTran, Enums.TransactionTypes.Income);
                mTran.UserID = mActiveVenue.InterfaceUserID;
                mTran.DateEffective = DateTime.Now;
                mTran.Comments = tranStruct.Receipt + " - " + DateTime.Now.ToString();
                // The tip is included in the amount, so Tax1 is calculated on excl-VAT, VAT and
                // tip together.
                mTran.Amount = tranStruct.ExclVAT + tranStruct.VAT + tranStruct.Tip;
                mTran.ConfResID = mRes.ConfResID;
                mTran.POSReceipt = tranStruct.Receipt;
                // Only the first tax entry for the POS product type is used, and only when active.
                // For example, with [VAT active, Levy active] just VAT's ID, calculated tax and
                // percentage are set; with the first entry inactive, no tax is set at all.
                List<Structs.TaxInfo> taxes = SdlDB.DBServer.GetTaxInfos(SdlCache.GetProductTypeID(mPosInfo.ProductID), -1);
                if (taxes != null)
                {
                    for (int i = 0; i < taxes.Count; i++)
                    {
                        if (taxes[i].mIsActive)
                        {
                            if (i == 0)
                            {
                                if (taxes[i].mIsActive)
                                {
                                    mTran.Tax1ID = taxes[i].mTaxID;
                                    mTran.Tax1 = SdlCache.CalculateTax(mTran.Amount, taxes[i].mTaxID);
                                    mTran.Tax1Perc = taxes[i].mPercentage;
                                }
                            }
                        }
                    }
                }
                if (SdlDB.DBServer.SaveInterface(ref mTran, mRes.AgentID, Convert.ToInt32(tranStruct.Reference), mPosInfo.ProductID, -1, false))
                {
                    return true;
                }
            }
            // False when the folio's reservation cannot be loaded or the save is refused.
            return false;
        }

        /// <summary>
        /// Older account-posting path. Unlike addGuestTransaction it catches exceptions and returns
        /// false; a receipt already posted today returns true without posting.
        /// </summary>
        public bool addAccountTransaction(OldTranStruct tranStruct, out string accNum)
        {
            accNum = tranStruct.Reference.Trim();
            if (dailyReceiptExist(tranStruct.Receipt))
            {
                return true;
            }
            int accId = -1;
            bool ok = false;
            try
            {
                accId = getAccountID(accNum);
                // An unknown or inactive account number yields -1, so nothing is posted and false
                // is returned.
                if (accId > 0)
                {
                    SdlDB.DBServer.InitialiseTransaction(ref mTran, Enums.TransactionTypes.Income);
                    mTran.UserID = mActiveVenue.InterfaceUserID;
                    mTran.DateEffective = DateTime.Now;
                    mTran.Comments = tranStruct.Receipt + " - " + DateTime.Now.ToString();
                    mTran.Amount = tranStruct.ExclVAT + tranStruct.VAT + tranStruct.Tip;
                    mTran.POSReceipt = tranStruct.Receipt;
                    List<Structs.TaxInfo> taxes = SdlDB.DBServer.GetTaxInfos(SdlCache.GetProductTypeID(mPosInfo.ProductID), -1);
                    if (taxes != null)
                    {
                        for (int i = 0; i < taxes.Count; i++)
                        {
                            if (taxes[i].mIsActive)
                            {
                                if (i == 0)
                                {
                                    if (taxes[i].mIsActive)
                                    {
                                        mTran.Tax1ID = taxes[i].mTaxID;
                                        mTran.Tax1 = SdlCache.CalculateTax(mTran.Amount, taxes[i].mTaxID);
                                        mTran.Tax1Perc = taxes[i].mPercentage;
                                    }
                                }
                            }
                        }
                    }
                    // Posts to the account with -1 as the reservation argument.
                    if (SdlDB.DBServer.SaveInterface(ref mTran, accId, -1, mPosInfo.ProductID, -1, false))
                    {
                        ok = true;
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, SdlDB.LogType.Pos);
                ok = false;
            }
            return ok;
        }

        /// <summary>
        /// Matches the trimmed number exactly among active accounts and takes the first row if
        /// several match; returns -1 when none match or the query fails.
        /// </summary>
        private int getAccountID(string accNum)
        {
            int accId = -1;

            try
            {
                string sqlStr = "SELECT AccountID FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE AccountNumber=" + SdlDB.SQLString(accNum.Trim(), true) + " AND IsActive=" + SdlDB.SQLBoolean(true);
                DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sqlStr));

                if (dt.Rows.Count > 0)
                {
                    accId = SdlDB.SQLGetId(dt.Rows[0].ItemArray[0]);
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, SdlDB.LogType.Pos);
            }

            return accId;
        }

        /// <summary>
        /// Layout after splitting on ';' or ',': 0 reference, 3 receipt, 4 excl-VAT, 5 VAT, 7 tip,
        /// 8 terminal, optional 9 split; fields 1, 2 and 6 are ignored. Fewer than nine fields
        /// throws IndexOutOfRangeException, and amounts are parsed with the current culture.
        /// Example: "1042;a;b;R77;100.00;15.00;c;10.00;T1" gives Reference 1042, Receipt R77, 100,
        /// 15, tip 10, TermNo T1, Split 0.
        /// </summary>
        public OldTranStruct getOldTranDetails(string tranString)
        {
            OldTranStruct tranStruct;

            string[] values = tranString.Split(new char[] { ';', ',' });
            tranStruct.Reference = values[0].Trim();
            tranStruct.Date = DateTime.Now.ToShortDateString();
            tranStruct.Time = DateTime.Now.ToShortTimeString();
            tranStruct.Receipt = values[3].Trim();
            tranStruct.ExclVAT = Convert.ToDecimal(values[4]);
            tranStruct.VAT = Convert.ToDecimal(values[5]);
            tranStruct.Tip = Convert.ToDecimal(values[7]);
            tranStruct.TermNo = values[8].Trim();
            tranStruct.Split = 0;
            // The split field is optional; when it is absent or empty, Split stays 0.
            if (values.Length >= 10)
            {
                if (values[9].Length > 0)
                {
                    tranStruct.Split = Convert.ToInt32(values[9]);
                }
            }
            return tranStruct;
        }

        /// <summary>
        /// Needs at least eleven fields: 0 reference (copied to both GstRef and AccRef, and
        /// saveTran picks one by target), 3 receipt, 4 excl-VAT, 5 VAT, 6 terminal, 7 split
        /// (required), 8 waiter, 9 and 10 product parts.
        /// </summary>
        public NewTranStruct getNewTranDetails(string tranString)
        {
            NewTranStruct tranStruct;

            string[] values = tranString.Split(new char[] { ';', ',' });
            tranStruct.GstRef = values[0].Trim();
            tranStruct.AccRef = values[0].Trim();
            tranStruct.Date = DateTime.Now.ToShortDateString();
            tranStruct.Time = DateTime.Now.ToShortTimeString();
            tranStruct.Receipt = values[3].Trim();
            tranStruct.ExclVAT = Convert.ToDecimal(values[4]);
            tranStruct.VAT = Convert.ToDecimal(values[5]);
            tranStruct.TermNo = values[6].Trim();
            tranStruct.Split = Convert.ToInt32(values[7]);
            tranStruct.WaiterName = values[8].Trim();
            // Product parts are joined with " - ": "12" and "Massage" give "12 - Massage", "12"
            // and "" give "12", and "" with "Extra" gives " - Extra". saveTran then treats "0" as
            // the generic spa charge.
            tranStruct.Product = values[9].Trim().Length > 0 ? values[9].Trim() : "";
            tranStruct.Product += values[10].Trim().Length > 0 ? " - " + values[10].Trim() : "";
            return tranStruct;
        }

        /// <summary>
        /// Same layout as getNewTranDetails, but Product ends up as field 10 alone, which saveTran
        /// uses as the expense type name.
        /// </summary>
        public NewTranStruct getNewExpTranDetails(string tranString)
        {
            NewTranStruct tranStruct;
            tranStruct = new NewTranStruct();

            string[] values = tranString.Split(new char[] { ';', ',' });
            tranStruct.GstRef = values[0].Trim();
            tranStruct.AccRef = values[0].Trim();
            tranStruct.Date = DateTime.Now.ToShortDateString();
            tranStruct.Time = DateTime.Now.ToShortTimeString();
            tranStruct.Receipt = values[3].Trim();
            tranStruct.ExclVAT = Convert.ToDecimal(values[4]);
            tranStruct.VAT = Convert.ToDecimal(values[5]);
            tranStruct.TermNo = values[6].Trim();
            tranStruct.Split = Convert.ToInt32(values[7]);
            tranStruct.WaiterName = values[8].Trim();
            tranStruct.Product = values[9].Trim().Length > 0 ? values[9].Trim() + " - " : "";
            tranStruct.Product = values[10].Trim();            
            return tranStruct;
        }

        /// <summary>
        /// Payment layout: 0 payment type ID (into Product), 3 receipt, 4 terminal, 5 amount, 6
        /// waiter, optional 7 reference. VAT and Split are fixed at 0. Example:
        /// "2,a,b,R9,T1,80.00,Ann,1042" gives Product "2", Receipt R9, 80.00, WaiterName Ann and
        /// GstRef/AccRef 1042.
        /// </summary>
        public NewTranStruct getPayDetails(string tranString)
        {
            NewTranStruct tranStruct;

            string[] values = tranString.Split(new char[] { ';', ',' });
            tranStruct.GstRef = "";
            tranStruct.AccRef = "";
            tranStruct.Date = DateTime.Now.ToShortDateString();
            tranStruct.Time = DateTime.Now.ToShortTimeString();
            tranStruct.Receipt = values[3].Trim();
            tranStruct.ExclVAT = Convert.ToDecimal(values[5]);
            tranStruct.VAT = 0;
            tranStruct.TermNo = values[4].Trim();
            tranStruct.Split = 0;
            tranStruct.WaiterName = values[6].Trim();
            tranStruct.Product = values[0].Trim();
            // Without field 7 both references stay empty, which suits cash payments; a GST payment
            // with no reference makes Convert.ToInt32 in saveTran throw.
            if (values.Length > 7)
            {
                tranStruct.GstRef = values[7].Trim();
                tranStruct.AccRef = values[7].Trim();
            }
            return tranStruct;
        }

        /// <summary>
        /// The wrappers differ only in parser and flags: the tag picks the target (CAS cash, GST
        /// folio, ACC account), Exp wrappers use the expense parser with pIsExpense, Tip wrappers
        /// set pIsTip, Pay wrappers use getPayDetails with pIsPayment, and the rest post income.
        /// </summary>
        public bool saveGSTExpTran(string tranText, ref string errorText)
        {
            return saveTran(getNewExpTranDetails(tranText), "GST", false, false, ref errorText, true);
        }

        public bool saveACCExpTran(string tranText, ref string errorText)
        {
            return saveTran(getNewExpTranDetails(tranText), "ACC", false, false, ref errorText, true);
        }

        public bool saveCASExpTran(string tranText, ref string errorText)
        {
            return saveTran(getNewExpTranDetails(tranText), "CAS", false, false, ref errorText, true);
        }

        public bool saveGSTTipTran(string tranText, ref string errorText)
        {
            return saveTran(getNewTranDetails(tranText), "GST", true, false, ref errorText, false);
        }

        public bool saveACCTipTran(string tranText, ref string errorText)
        {
            return saveTran(getNewTranDetails(tranText), "ACC", true, false, ref errorText, false);
        }

        public bool saveGSTTran(string tranText, ref string errorText)
        {
            return saveTran(getNewTranDetails(tranText), "GST", false, false, ref errorText, false);
        }

        public bool saveACCTran(string tranText, ref string errorText)
        {
            return saveTran(getNewTranDetails(tranText), "ACC", false, false, ref errorText, false);
        }

        public bool saveCASTran(string tranText, ref string errorText)
        {
            return saveTran(getNewTranDetails(tranText), "CAS", false, false, ref errorText, false);
        }

        public bool saveCASTipTran(string tranText, ref string errorText)
        {
            return saveTran(getNewTranDetails(tranText), "CAS", true, false, ref errorText, false);
        }

        public bool saveCASPayTran(string tranText, ref string errorText)
        {
            return saveTran(getPayDetails(tranText), "CAS", false, true, ref errorText, false);
        }

        public bool saveGSTPayTran(string tranText, ref string errorText)
        {
            return saveTran(getPayDetails(tranText), "GST", false, true, ref errorText, false);
        }

        public bool saveACCPayTran(string tranText, ref string errorText)
        {
            return saveTran(getPayDetails(tranText), "ACC", false, true, ref errorText, false);
        }

        /// <summary>
        /// Central posting step. It checks the receipt, resolves a product for plain sales, loads a
        /// fresh transaction and sets user, amount and tax. It then resolves the target, then the
        /// expense or payment type, and saves only when a product, expense type or payment type was
        /// found; errorText explains a false result.
        /// </summary>
        public bool saveTran(NewTranStruct tranStruct, string pRef, bool pIsTip, bool pIsPayment, ref string errorText, bool pIsExpense)
        {
            // A receipt already posted on any date and not cancelled returns true, so a resent POS
            // transaction is acknowledged without being posted twice.
            receiptExist(tranStruct.Receipt);
            if (mReceiptExist.Contains(tranStruct.Receipt))
            {
                SdlDB.WriteLog("Receipt already exist (" + tranStruct.Receipt + ")", SdlDB.LogType.General);
                return true;
            }
            int accountId = -1;
            int reservationId = -1;
            bool isCash = false;
            int posType = -1;
            int productId = -1;
            // Only plain income resolves a product; tips, payments and expenses keep productId at
            // -1 and rely on an expense or payment type instead.
            if (!pIsTip && !pIsPayment && !pIsExpense)
            {

                if (tranStruct.Product == "0")
                {
                    //API doesn't provide an itemised structure, so needs to be a generic Spa charge
                    productId = SdlCache.GetSpaProductID("Spa Charges", ref posType);
                }
                else
                {
                    // When no POS product type is configured, productId stays -1 and the save
                    // below is skipped with "Could not save Transaction".
                    posType = SdlDB.DBServer.GetPOSProductType();
                    if (posType > 0)
                    {
                        productId = SdlCache.GetPOSProductID(tranStruct.Product);
                    }
                }
            }

            // Expenses are loaded with the Expense transaction type, the same as tips.
            mTran = SdlDB.DBServer.LoadTransaction((pIsTip | pIsExpense ? Enums.TransactionTypes.Expense : Enums.TransactionTypes.Income));
            // The waiter name is mapped to an employee; an empty or unmatched name falls back to
            // the interface user.
            int userId = !string.IsNullOrEmpty(tranStruct.WaiterName) ? SdlDB.DBServer.GetEmployeeID(tranStruct.WaiterName) : mActiveVenue.InterfaceUserID;
            if (userId <= 0)
            {
                userId = mActiveVenue.InterfaceUserID;
            }
            mTran.UserID = userId;
            mTran.DateEffective = DateTime.Now;
            // NewTranStruct has no tip field, so the amount is excl-VAT plus VAT only.
            mTran.Amount = tranStruct.ExclVAT + tranStruct.VAT;
            mTran.ConfResID = -1;
            mTran.Tax1 = 0;
            mTran.Tax1ID = -1;
            mTran.Tax1Perc = 0;
            mTran.POSReceipt = tranStruct.Receipt;
            // A zero tip or payment counts as success without posting; zero-value sales and
            // expenses carry on.
            if (pIsTip | pIsPayment)
            {
                if (mTran.Amount == 0)
                {
                    return true;
                }
            }
            else
            {
                // Tax follows the same first-entry-only rule as addGuestTransaction; for expenses
                // posType is still -1 when it is passed here.
                List<Structs.TaxInfo> taxes = SdlDB.DBServer.GetTaxInfos(posType, -1);
                if (taxes != null)
                {
                    for (int i = 0; i < taxes.Count; i++)
                    {
                        if (taxes[i].mIsActive)
                        {
                            if (i == 0)
                            {
                                if (taxes[i].mIsActive)
                                {
                                    mTran.Tax1ID = taxes[i].mTaxID;
                                    mTran.Tax1 = SdlCache.CalculateTax(mTran.Amount, taxes[i].mTaxID);
                                    mTran.Tax1Perc = taxes[i].mPercentage;
                                }
                            }
                        }
                    }
                }
            }


            // Cash postings have no account or reservation and set isCash.
            if (pRef == "CAS")
            {
                accountId = -1;
                reservationId = -1;
                isCash = true;
            }
            else if (pRef == "GST")
            {
                // A non-numeric folio throws out of saveTran, while zero, negative or unknown
                // folios return false with errorText set.
                int folioNo = Convert.ToInt32(tranStruct.GstRef);
                if (folioNo <= 0)
                {
                    errorText = "Could not find Reservation for Folio " + folioNo.ToString();
                    return false;
                }
                if (!SdlDB.DBServer.LoadReservation3(ref mRes, folioNo))
                {
                    errorText = "Could not find Reservation for Folio " + folioNo.ToString();
                    return false;
                }

                // Conference reservations also pass the agent as the account; other reservations
                // use -1.
                if (mRes.IsConference)
                {
                    accountId = mRes.AgentID;
                }
                else
                {
                    accountId = -1;
                }

                reservationId = mRes.ReservationID;
                mTran.ConfResID = mRes.ConfResID;

                // As in addGuestTransaction, a split bill on a group member is moved to the group
                // folio.
                if (mRes.GroupReservationFolio > 0 && tranStruct.Split != 0)
                {
                    reservationId = mRes.GroupReservationFolio;
                }
            }
            else if (pRef == "ACC")
            {
                // An unknown account number leaves accountId at -1, which is passed to
                // SaveInterface1 as it is.
                accountId = getAccountID(tranStruct.AccRef);
                reservationId = -1;
            }


            int expenseTypeId = -1;
            int paymentTypeId = -1;

            // Tips use the fixed POS tip expense type.
            if (pIsTip)
            {
                expenseTypeId = (int)SdlConstants.Expense_Types.POS_Tip;
            }
            else if (pIsExpense)
            {
                try
                {
                    // The expense type is looked up by the name in Product; a lookup exception or
                    // a non-positive ID stops with "Could not find Expense Type".
                    expenseTypeId = SdlCache.GetPOSExpenseTypeID(tranStruct.Product);
                }
                catch (Exception x)
                {
                    SdlDB.WriteLog(x, SdlDB.LogType.Pos);
                    expenseTypeId = -1;
                }

                if (expenseTypeId <= 0)
                {
                    errorText = "Could not find Expense Type";
                    return false;
                }
            }
            else if (pIsPayment)
            {
                try
                {
                    // A payment's Product must be a positive numeric payment type ID, otherwise
                    // "Could not find Payment Type" is returned.
                    paymentTypeId = Convert.ToInt32(tranStruct.Product);
                }
                catch (Exception x)
                {
                    SdlDB.WriteLog(x, SdlDB.LogType.Pos);
                    paymentTypeId = -1;
                }

                if (paymentTypeId <= 0)
                {
                    errorText = "Could not find Payment Type";
                    return false;
                }
                else
                {
                    // Payments are stored as negative amounts: 80.00 becomes -80.00, and an amount
                    // already negative is left as it is.
                    if (mTran.Amount > 0)
                    {
                        mTran.Amount = mTran.Amount * -1;
                    }
                }
            }


            // Saving needs a product, expense or payment type, and each of these replaces this
            // default. So a saved transaction's comment is always a type or product name, while
            // the receipt number stays in POSReceipt.
            mTran.Comments = tranStruct.Receipt + " - " + DateTime.Now.ToShortDateString();
            if (expenseTypeId > 0)
            {
                mTran.Comments = SdlCache.GetExpenseTypeName(expenseTypeId);
            }
            else if (paymentTypeId > 0)
            {
                mTran.Comments = SdlCache.GetPaymentTypeName(paymentTypeId);
            }
            else if (productId > 0)
            {
                mTran.Comments = SdlCache.GetProductName(productId);
            }

            // A tip is credited to the resolved waiter, or to the interface user when none
            // matched.
            if (pIsTip)
            {
                mTran.Tip_UserID = userId;
            }

            // userId is at least the interface user here, so this check fails only when that ID is
            // not positive.
            if (userId > 0)
            {
                if (productId > 0 || expenseTypeId > 0 || paymentTypeId > 0)
                {
                    if (SdlDB.DBServer.SaveInterface1(ref mTran, accountId, reservationId, productId, expenseTypeId, paymentTypeId, -1, isCash, userId))
                    {
                        return true;
                    }
                }
            }
            errorText = "Could not save Transaction";
            return false;
        }

        /// <summary>
        /// Records the receipt in mReceiptChecked, and also in mReceiptExist when an uncancelled
        /// transaction with that receipt exists on any date; null or empty receipts are ignored.
        /// </summary>
        private void receiptExist(string pReceipt)
        {
            if (string.IsNullOrEmpty(pReceipt)) return;
            if (mReceiptChecked.Contains(pReceipt)) return;
            mReceiptChecked.Add(pReceipt);
            if (SdlDB.DBServer.CountRows("SdTransactions", " WHERE Cancel_TransactionID IS NULL AND POSReceipt=" + SdlDB.SQLString(pReceipt, true)) > 0)
            {
                mReceiptExist.Add(pReceipt);
                return;
            }
        }

        public bool dailyReceiptExist(string pReceipt)
        {
            if (string.IsNullOrEmpty(pReceipt)) return false;
            if (SdlDB.DBServer.CountRows1("SdTransactions", DateTime.Today, " WHERE Cancel_TransactionID IS NULL AND CONVERT(DateTime, DateCreated) >= CONVERT(DateTime, @Date) AND CONVERT(DateTime, DateCreated) < DATEADD(day, 1, CONVERT(DateTime, @Date)) AND POSReceipt=" + SdlDB.SQLString(pReceipt, true), "@Date") > 0)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// All-or-nothing reversal by receipt. Every uncancelled transaction with the receipt is
        /// loaded first, and nothing is cancelled if any load fails, none is found, or any one is
        /// invoiced. Otherwise each is cancelled with a fixed reason under the active user, and
        /// true is returned after every cancel call has been made.
        /// </summary>
        public bool reversePOSBatch(string pReceipt, ref string pReason)
        {
            pReason = "";
            if (pReceipt == null)
            {
                pReason = "No receipt specified";
                return false;
            }
            if (pReceipt.Trim() == "")
            {
                pReason = "No receipt specified";
                return false;
            }

            bool ok = true;
            string sql;
            SdhTransaction tr;
            List<SdhTransaction> trans = null;
            try
            {
                sql = "SELECT TransactionID FROM SdTransactions WHERE Cancel_TransactionID IS NULL AND POSReceipt=" + SdlDB.SQLString(pReceipt.Trim(), true);
                DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));
                foreach (DataRow dr in dt.Rows)
                {
                    // A fresh transaction object per row keeps each list entry distinct.
                    tr = SdlDB.DBServer.LoadTransaction(Enums.TransactionTypes.Income);
                    if (SdlDB.DBServer.LoadTransaction1(ref tr, SdlDB.SQLGetId(dr[0])))
                    {
                        SdlCache.AddTranToTranArray(tr, ref trans);
                    }
                    else
                    {
                        ok = false;
                        pReason = "Could not load one or more transaction";
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, SdlDB.LogType.Pos);
                ok = false;
                pReason = "Could not load one or more transaction";
            }
            if (!ok)
            {
                pReason = "Could not load one or more transaction";
                return false;
            }
            // trans is only assigned by AddTranToTranArray, so it stays null when the query
            // returned no rows.
            if (trans == null || trans.Count <= 0)
            {
                pReason = "No transactions found";
                return false;
            }
            // Every transaction is checked for an invoice before any is cancelled, so an invoiced
            // one blocks the whole batch rather than leaving it half reversed.
            foreach (SdhTransaction tran in trans)
            {
                if (SdlDB.DBServer.IsInvoiced(tran.TransactionID))
                {
                    pReason = "One or more transaction is on a invoice";
                    return false;
                }
            }
            foreach (SdhTransaction tran in trans)
            {
                SdlDB.DBServer.CancelTransaction(tran, "Reversed by the POS system", SdlCache.ActiveUserID);
            }


            return true;
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Turns null or DBNull into "" and commas into periods so a value stays one field in the
        /// comma-separated lists, e.g. "Smith, J" becomes "Smith. J".
        /// </summary>
        private static string getNoCommaString(object pDBField)
        {
            string retVal;
            if (pDBField == DBNull.Value || pDBField == null)
            {
                retVal = "";
            }
            else
            {
                retVal = pDBField.ToString();
            }
            return retVal.Replace(",", ".");
        }
        #endregion

        #region Error Handling

        /// <summary>
        /// Logs the message, then raises evOnException with the exception's message when one is
        /// given, else with pMessage; both callers in this class pass null, so subscribers receive
        /// the fixed text.
        /// </summary>
        private static void doException(string pMessage, Exception pException)
        {
            SdlDB.WriteLog(pMessage, pException, SdlDB.LogType.General);
            if (pException != null)
            {
                pMessage = pException.Message;
            }
            if (evOnException != null)
            {
                evOnException(pMessage);
            }
        }

        #endregion
    }
}
