/*
 * Exchanges data with a remote reservation server over a TCP client: it reads in-house guests,
 * accounts and account balances, posts a POS table's transactions as one tagged batch, and
 * reverses such a batch. The constructor builds the client from the active venue's settings and
 * sets CanBeUsed from a version handshake, which PostTable checks before posting. Requests are
 * short tagged strings. GetTagRegex strips the outer tags from each reply, and SocketDataConverter
 * then splits the comma-separated records into structs. Posting loads the table's transactions,
 * stores the external reservation or account on the tab, turns each transaction into a tagged
 * comma record and wraps them all in a BATCH envelope. When the server answers TRUE the
 * transactions are flagged as posted in the database, and ReverseBatch sends the same receipt
 * number back and clears those flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Globalization;

namespace BelraBex
{
    /// <summary>
    /// Holds one TCP client and a dev-machine flag for its lifetime. Create an instance after the
    /// active venue's remote settings are loaded, because the constructor reads them immediately.
    /// </summary>
    public class PosSocketAPI
    {
        /// <summary>
        /// Stays false when the constructor returns early for a missing IP or port. Otherwise it
        /// takes the result of CheckServerVersion. PostTable refuses to post while it is false.
        /// </summary>
        public bool CanBeUsed { get; set; }
        #region Enumerators

        /// <summary>
        /// Each value picks a request string in sendRequest and the parser used on its reply.
        /// </summary>
        public enum GetRequests
        {
            ServerVerision,
            PaymentTypes,
            Guests,
            Accounts,
            ReverseBatch,
            GuestProducts,
            AccountsWithBalances,
            AccountBalance,
        }

        /// <summary>
        /// Three-letter prefixes that PostTable combines with a record kind, such as PAY, EXP, TIP,
        /// LVY or SALE, to form tags like "GSTSALE" or "CASPAY".
        /// </summary>
        enum PostTag
        {
            GST, //Guest
            ACC, //Account
            CAS, //Casual Sale
        }

        #endregion

        #region socket data converter

        /// <summary>
        /// Builds the outgoing tagged records and parses the server's comma-separated replies.
        /// Records and fields share the comma separator, so the parsers count commas to find record
        /// boundaries.
        /// </summary>
        public static class SocketDataConverter
        {
            #region fix general
            /// <summary>
            /// Text fields are joined with commas, so commas become underscores to keep the field
            /// count fixed. Question marks are dropped, straight and curly apostrophes become
            /// backticks, and the result is trimmed, so " O'Neil, J? " becomes "O`Neil_ J".
            /// </summary>
            private static string fixChars(string pValue)
            {
                pValue = pValue.Replace("?", "");
                pValue = pValue.Replace("\'", "`");
                pValue = pValue.Replace("’", "`");
                pValue = pValue.Replace(",", "_");
                return pValue.Trim();
            } 
            #endregion

            #region Read Data

            /// <summary>
            /// One guest as read from a guest record, with fields in the server's positional order
            /// (room, folio, group folio, name, limit, status, contact, account, arrival,
            /// departure).
            /// </summary>
            public struct SocketGuestDetails
            {
                public string Room;
                public int Folio;
                public int GroupFolio;
                public string Lastname;
                public double POSLimit;
                public string ReservationStatus;
                public int ContactID;
                public int AccountID;
                public DateTime DateArrival;
                public DateTime DateDepart;
                /// <summary>
                /// Parsed from the optional GSTP block inside the same guest record; the list is
                /// empty when that block is absent.
                /// </summary>
                public List<Structs.ReservationProductDetails> Products;
            }

            /// <summary>
            /// Takes the tag-stripped reply, cuts it into &lt;G&gt;…&lt;GEOF&gt; segments, and
            /// reads ten fixed positions from each segment. A segment with fewer than ten fields or
            /// a non-numeric ID throws, and sendRequest catches that, so one bad guest makes the
            /// whole call return null.
            /// </summary>
            public static List<SocketGuestDetails> FormatStringToGuests(string pString)
            {
                List<SocketGuestDetails> details = new List<SocketGuestDetails>();

                string[] segregatedData;
                string strippedStr = string.Empty; ;
                
                foreach (string guestStr in splitByGuest(pString))
                {
                    // Empty segments, such as "<G><GEOF>", are skipped rather than producing a
                    // guest.
                    if (string.IsNullOrEmpty(guestStr))
                    {
                        continue;
                    }

                    //Remove any product tags and sub string products
                    if (guestStr.Contains("<GSTACC>"))
                    {
                        // Only the part before <GSTACC> holds the guest's own fields. The product
                        // block after it also contains commas and would shift the positions read
                        // below.
                        strippedStr = guestStr.Substring(0, guestStr.IndexOf("<GSTACC>"));
                    }
                    else
                    {
                        strippedStr = guestStr;
                    }

                    // Fields are trimmed, so "12 , Smith" yields "12" and "Smith".
                    segregatedData = strippedStr.Split(',').Select(s => s.Trim()).ToArray();

                    // For both dates only the first ten characters are read and parsed as
                    // dd/MM/yyyy, so any time part after the date is ignored.
                    SocketGuestDetails guest = new SocketGuestDetails
                    {
                        Room = segregatedData[0],
                        Folio = Convert.ToInt32(segregatedData[1]),
                        GroupFolio = Convert.ToInt32(segregatedData[2]),
                        Lastname = segregatedData[3],
                        POSLimit = Convert.ToDouble(segregatedData[4]),
                        ReservationStatus = segregatedData[5],
                        ContactID = Convert.ToInt32(segregatedData[6]),
                        AccountID = Convert.ToInt32(segregatedData[7]),
                        DateArrival = DateTime.ParseExact(segregatedData[8].Substring(0, 10), "dd/MM/yyyy", null),
                        DateDepart = DateTime.ParseExact(segregatedData[9].Substring(0, 10), "dd/MM/yyyy", null),
                        Products = formatStringToGuestsProducts(guestStr)
                    };

                    details.Add(guest);
                }
                return details;
            }

            /// <summary>
            /// Receives the whole, unstripped guest segment so that it can find the product block.
            /// Each product is 12 comma-separated fields, and the block is cut into products by
            /// counting 12 commas at a time.
            /// </summary>
            private static List<Structs.ReservationProductDetails> formatStringToGuestsProducts(string pString)
            {
                List<Structs.ReservationProductDetails> details = new List<Structs.ReservationProductDetails>();
                // The greedy pattern spans from the first <GSTP> to the last <GSTPEOF> in the
                // segment, so all products sit in one capture.
                Regex reAllProdTags = new Regex(@"<GSTP>(.*)<GSTPEOF>");
                bool hasProductBlock = false;
                foreach (Match mc in reAllProdTags.Matches(pString))
                {
                    // The loop only takes the first match's inner text and then leaves; pString is
                    // reused to hold that text.
                    pString = mc.Groups[1].ToString();
                    hasProductBlock = true;
                    break;
                }

                // A guest with no GSTP block has no products, so the check returns early for it
                // as well as for an empty input.
                if (!hasProductBlock || string.IsNullOrEmpty(pString))
                {
                    return details;
                }

                string[] segregatedData;
                // For example, 24 fields joined by commas yield two 12-field strings. A trailing
                // partial group becomes a short string and fails the indexing below.
                List<string> productData = splitBy(pString, ',', 12).ToList();
                foreach (string p in productData)
                {
                    if (string.IsNullOrEmpty(p))
                    {
                        continue;
                    }

                    segregatedData = p.Split(',').Select(s => s.Trim()).ToArray();
                    Structs.ReservationProductDetails T = new Structs.ReservationProductDetails();
                    T.TransactionID = Convert.ToInt32(segregatedData[0]);
                    T.EffectiveDate = Convert.ToDateTime(segregatedData[1]);
                    T.ProductID = Convert.ToInt32(segregatedData[2]);
                    T.ProductName = segregatedData[3];
                    T.ProductTypeName = segregatedData[4];
                    T.Quantity = Convert.ToInt32(segregatedData[5]);
                    T.UnitPrice = Convert.ToDecimal(segregatedData[6]);
                    T.TotalPrice = Convert.ToDecimal(segregatedData[7]);
                    T.ReservationID = Convert.ToInt32(segregatedData[8]);
                    T.RoomName = segregatedData[9];
                    T.AccountID = Convert.ToInt32(segregatedData[10]);
                    T.ContactID = Convert.ToInt32(segregatedData[11]);
                    // Server-supplied products start unblocked, unconsumed and unprinted, and may
                    // be swapped at the POS.
                    T.BlockPOS = false;
                    T.AlreadyConsumed = false;
                    T.IsPOSPrinted = false;
                    T.MaySwopInPos = true;
                    details.Add(T);
                }

                return details;
            }

            /// <summary>
            /// One account row. DebtorBalance is only filled for the ACCB request.
            /// </summary>
            public struct SocketAccountDetails
            {
                public string AccountName;
                public string Address;
                public string AccountNumber;
                public double POSLimit;
                public double DebtorBalance;
            }

            /// <summary>
            /// The number of fields per account (4, or 5 with a balance) is also the comma count
            /// used to split records. For example, "A,Addr,001,500,B,Addr2,002,0" with groups 4
            /// gives two accounts.
            /// </summary>
            public static List<SocketAccountDetails> FormatStringToAccounts(string pString, bool pWithBalances)
            {
                List<SocketAccountDetails> details = new List<SocketAccountDetails>();
                string[] segregatedData;
                int groups = pWithBalances ? 5 : 4;
                foreach (string accStr in splitBy(pString, ',', groups).ToList())
                {

                    // Unlike the guest parser, empty pieces are not skipped here; a piece with too
                    // few fields throws, and the caller's catch returns null.
                    segregatedData = accStr.Split(',').Select(s => s.Trim()).ToArray();
                    SocketAccountDetails T = new SocketAccountDetails
                    {
                        AccountName = segregatedData[0],
                        Address = segregatedData[1],
                        AccountNumber = segregatedData[2],
                        POSLimit = Convert.ToDouble(segregatedData[3]),
                        DebtorBalance = pWithBalances ? Convert.ToDouble(segregatedData[4]) : 0.00, 
                    };
                    details.Add(T);
                }
                return details;
            }
            #endregion

            #region Post Data
            /// <summary>
            /// One sale, expense, tip or levy line, serialised as 17 comma-separated fields in a
            /// fixed order.
            /// </summary>
            public struct SocketTranDetails
            {
                public string Reference;
                public string Date;
                public string Time;
                public string Receipt;
                public decimal ExclAmt;
                public decimal VATAmt;
                public string TermNo;
                /// <summary>
                /// PostTable always sends 0 for this.
                /// </summary>
                public int Split;
                public string WaiterName;
                public string Category;
                public int SwoppedTransactionID;
                public int Qty;
                public int TransactionID;
                /// <summary>
                /// Always serialised as an empty field, because the getter ignores the stored
                /// value.
                /// </summary>
                public string TransactionPeriod { get { return string.Empty; } private set { value = string.Empty; } }
                public int LevySource_TransactionID;
                public int ResContactID; //Semper CmContacts.ContactID number
                public int ResAccountID; //Semper CmAccounts.AccountNumber number

                /// <summary>
                /// Builds the positional field string and wraps it in the given tag. For example,
                /// tag "GSTSALE" gives "&lt;GSTSALE&gt;…fields…&lt;GSTSALEEOF&gt;". Numeric amounts
                /// use the invariant culture, so 12.5 is always written with a dot.
                /// </summary>
                internal static string ToString(string pTag, SocketTranDetails T)
                {
                    string data = string.Empty;

                    data += T.Reference + ",";
                    data += T.Date + ",";
                    data += T.Time + ",";
                    data += T.Receipt + ",";
                    data += T.ExclAmt.ToString(CultureInfo.InvariantCulture) + ",";
                    data += T.VATAmt.ToString(CultureInfo.InvariantCulture) + ",";
                    data += T.TermNo + ",";
                    data += T.Split.ToString() + ",";
                    data += fixChars(T.WaiterName) + ",";
                    data += T.TransactionPeriod + ",";
                    data += fixChars(T.Category) + ",";
                    data += T.SwoppedTransactionID.ToString() + ",";
                    // A zero or negative quantity is sent as 1, so Qty -2 is written as "1".
                    data += (T.Qty > 0 ? T.Qty : 1).ToString() + ","; // if transaction has been paid - qty cannot be less than 1
                    // Non-positive IDs are sent as -1, so 0 becomes "-1"; the next three fields
                    // follow the same rule.
                    data += (T.TransactionID > 0 ? T.TransactionID : -1).ToString() + ",";
                    data += (T.LevySource_TransactionID > 0 ? T.LevySource_TransactionID : -1).ToString() + ",";
                    data += (T.ResContactID > 0 ? T.ResContactID : -1).ToString() + ","; //Semper CmContacts.ContactID
                    data += (T.ResAccountID > 0 ? T.ResAccountID : -1).ToString(); //Semper CmAccounts.AccountNumber number
                    //tag should not use <EOF>. look at batch function

                    return addTags(pTag, data);
                }
            }

            /// <summary>
            /// One payment line, serialised as 11 comma-separated fields.
            /// </summary>
            public struct SocketPayTranDetails
            {
                public int PaymentTypeID;
                public string Reference;
                public string Date;
                public string Time;
                public string Receipt;
                public string TermNo;
                public decimal Ammount;
                public string WaiterName;
                public int Qty;
                public int ResContactID; //Semper CmContacts.ContactID
                public int ResAccountID; //Semper CmAccounts.AccountNumber number

                /// <summary>
                /// The Reference slot is always present so that the server sees the same field
                /// count. It holds the reservation ID or account number for GST and ACC tags and
                /// stays empty for casual sales.
                /// </summary>
                internal static string ToString(string pTag, SocketPayTranDetails T)
                {
                    string data = string.Empty;

                    data += T.PaymentTypeID.ToString() + ",";
                    data += T.Date + ",";
                    data += T.Time + ",";
                    data += T.Receipt + ",";
                    data += T.TermNo + ",";
                    data += T.Ammount.ToString() + ",";
                    data += fixChars(T.WaiterName);

                    // pTag arrives as "GSTPAY", "ACCPAY" or "CASPAY", so a Contains check on the
                    // prefix picks the case.
                    if (pTag.Contains(PosSocketAPI.PostTag.GST.ToString()) || pTag.Contains(PosSocketAPI.PostTag.ACC.ToString()))
                    {
                        data += "," + T.Reference;
                    }
                    else
                    {
                        data += ",";
                    };

                    // Quantity and IDs follow the same rules as in SocketTranDetails: quantity at
                    // least 1, non-positive IDs sent as -1.
                    data += "," + (T.Qty > 0 ? T.Qty : 1).ToString() + ",";
                    data += (T.ResContactID > 0 ? T.ResContactID : -1).ToString() + ","; //Semper CmContacts.ContactID
                    data += (T.ResAccountID > 0 ? T.ResAccountID : -1).ToString(); //Semper CmAccounts.AccountNumber number

                    //tag should not use <EOF>. look at batch function

                    return addTags(pTag, data);
                }

            }
            #endregion

            #region Tags
            /// <summary>
            /// Returns 0 when the reply does not parse as a decimal, so a failed parse and a real
            /// zero balance look the same to callers.
            /// </summary>
            internal static decimal GetAccBalance(string response)
            {
                decimal balance = 0;
                decimal.TryParse(response, out balance);
                return balance;
            }

            /// <summary>
            /// Yields substrings that each span nth separators, dropping the separator that ends
            /// each group except at the end of the input. Tracing "A,B,C,D,E,F,G,H" with nth 4: the
            /// scan stops after the fourth comma at index 8 and yields "A,B,C,D"; the next scan
            /// hits the end and yields "E,F,G,H". An empty input yields nothing.
            /// </summary>
            private static IEnumerable<string> splitBy(string pInput, char pSeparator, int nth)
            {
                int oldCurrentIndex = 0;
                int currentIndex = 0;
                int count = 0;

                while (currentIndex < pInput.Length)
                {
                    count = 0;
                    while (currentIndex < pInput.Length && count < nth)
                    {
                        if (pInput[currentIndex++] == pSeparator) count++;
                    }

                    // The trailing separator is excluded only when scanning stopped inside the
                    // string. At the end there is no separator left to drop, so nothing is
                    // subtracted.
                    yield return pInput.Substring(oldCurrentIndex, currentIndex - oldCurrentIndex - (currentIndex < pInput.Length ? 1 : 0));
                    oldCurrentIndex = currentIndex;
                }
            }

            /// <summary>
            /// The lazy match between the &lt;G&gt; lookbehind and the &lt;GEOF&gt; lookahead
            /// returns each guest's inner text without the tags. Since "." does not cross newlines,
            /// a guest spanning lines is not matched.
            /// </summary>
            private static IEnumerable<string> splitByGuest(string pString)
            {
                Regex reg = new Regex(@"(?<=<G>)(.*?)(?=<GEOF>)");

                MatchCollection isMatch = reg.Matches(pString);

                foreach (Match mc in isMatch)
                {
                    yield return mc.ToString().Trim();
                }
            }

            /// <summary>
            /// Upper-cases and trims the tag. With pUseEOFTag true the closing tag is the plain
            /// "&lt;EOF&gt;"; otherwise the tag name is repeated before "EOF", for example
            /// "&lt;BATCH&gt;…&lt;BATCHEOF&gt;".
            /// </summary>
            private static string addTags(string pOpenTag, string pData, bool pUseEOFTag = false)
            {
                pOpenTag = pOpenTag.ToUpper().Trim();
                return "<" + pOpenTag + ">" + pData + "<" + (pUseEOFTag ? "" : pOpenTag) + "EOF>";
            }
            #endregion

            #region Request formatting

            /// <summary>
            /// Concatenates the already-tagged records with no separator and wraps them once. An
            /// empty list still produces "&lt;BATCH&gt;&lt;BATCHEOF&gt;".
            /// </summary>
            public static string Batch(List<string> transactions)
            {
                string joinedStr = String.Join("", transactions.ToArray());
                return addTags("BATCH", joinedStr);
            }

            /// <summary>
            /// Produces "&lt;REVERSEBATCH&gt;receipt&lt;EOF&gt;". The receipt must equal the one
            /// built when the batch was posted, which is why both sides use
            /// getUniqueBatchRecieptNumber.
            /// </summary>
            public static string ReverseBatch(string pReceipt)
            {
                return addTags("REVERSEBATCH", pReceipt, true);
            }
            #endregion
        }
        #endregion

        #region Variabled
        /// <summary>
        /// Null when the constructor returned early because the IP or port was missing.
        /// </summary>
        TCPClient.Client mSocketClient;
        /// <summary>
        /// When set, the client connects to this machine's name and version mismatches are
        /// accepted.
        /// </summary>
        bool mIsDevPC;
        #endregion

        #region Main Function Calls

        /// <summary>
        /// Both early returns leave mSocketClient null and CanBeUsed false. The version check
        /// contacts the server at construction time, so creating the object costs a round trip.
        /// </summary>
        public PosSocketAPI()
        {
            if (string.IsNullOrEmpty(SdlCache.ActiveVenue.POSRemoteRes.IPAddressString))
            {
                return;
            }

            if (SdlCache.ActiveVenue.POSRemoteRes.IPPort <= 0)
            {
                return;
            }

            string ipAddr = SdlCache.ActiveVenue.POSRemoteRes.IPAddressString;

            mIsDevPC = SdlCache.IsSemperDevelopmentPC();

            if (mIsDevPC)
            {
                // On a development PC the configured IP is replaced by the local machine name, so
                // requests go to a server running locally.
                ipAddr = Environment.MachineName.ToUpper();
            }

            mSocketClient = new TCPClient.Client(ipAddr, SdlCache.ActiveVenue.POSRemoteRes.IPPort, "log", "POSAPI");

            if (mIsDevPC)
            {
                mSocketClient.WriteLog("Development PC - Local Connection will be used : " + ipAddr, null);
            }
            //Check Versions 
            CanBeUsed = CheckServerVersion();
        }

        public bool CheckServerVersion()
        {
            Version assemblyVersion = AssemblyName.GetAssemblyName(Application.ExecutablePath).Version;

            Version serverComputerVersion = sendRequest<Version>(GetRequests.ServerVerision);

            if (serverComputerVersion == null)
            {
                mSocketClient.WriteLog("Could not get remote Server Version !", null);
                return false;
            }

            if (!serverComputerVersion.ToString(3).Equals(assemblyVersion.ToString(3)) && !mIsDevPC)
            {
                mSocketClient.WriteLog("The remote machine has a Semper version of " + serverComputerVersion.ToString(3)
                                        + " and does not match your current Semper version of "
                                        + assemblyVersion.ToString(3), null);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Version.ToString(n) throws when n exceeds the components that are set, so counting down
        /// from 4 returns the longest form. For example, a Version built from "1.2" fails at 4 and
        /// 3 and returns "1.2".
        /// </summary>
        private string getVersionStr(Version pVersion)
        {
            string semperVersion = string.Empty;
            //work backwards from 4 to 1
            for (int i = 4; i > 0; i--)
            {
                try
                {
                    semperVersion = pVersion.ToString(i);
                }
                catch
                {
                    continue;
                }
                return semperVersion;
            }
            throw new ArgumentException(); //we should never hit this!!!
        }

        /// <summary>
        /// The greedy match runs from just after the first '&gt;' to just before the last '&lt;' on
        /// a line. "&lt;VERSION&gt;1.2.3&lt;EOF&gt;" gives "1.2.3", while a guest reply keeps its
        /// inner &lt;G&gt;…&lt;GEOF&gt; tags for the next parser.
        /// </summary>
        private static Match GetTagRegex(string response)
        {
            Regex regex = new Regex(@"(?<=>)(.*)(?=<)");
            return regex.Match(response);
        }

        /// <summary>
        /// All failures are logged and swallowed. The caller gets default(T) back,
        /// which is null for reference types and zero for value types such as decimal.
        /// </summary>
        private T sendRequest<T>(GetRequests pRequestEnum, int pAccID = -1, string pReceiptStr = "")
        {
            string request = string.Empty;
            string response = string.Empty;

            try
            {
                // Each request is its tag followed by "<EOF>". Only AccountBalance and
                // ReverseBatch carry a payload, the account ID and the receipt respectively.
                switch (pRequestEnum)
                {
                    case GetRequests.ServerVerision:
                        request = "<VERSION><EOF>";
                        break;
                    case GetRequests.PaymentTypes:
                        request = "<PAYMENTS><EOF>";
                        break;
                    case GetRequests.Guests:
                        request = "<GSTACC><EOF>";
                        break;
                    case GetRequests.Accounts:
                        request = "<ACC><EOF>";
                        break;
                    case GetRequests.AccountsWithBalances:
                        request = "<ACCB><EOF>";
                        break;
                    case GetRequests.AccountBalance:
                        request = string.Format("<ACCB1>{0}<EOF>", pAccID);
                        break;
                    case GetRequests.ReverseBatch:
                        if (string.IsNullOrEmpty(pReceiptStr))
                        {
                            throw new Exception("Invalid POS Receipt for REVERSEBATCH !");
                        }
                        request = "<REVERSEBATCH>" + pReceiptStr + "<EOF>";
                        break;
                    default:
                        throw new Exception("Invalid Request !");
                }

                // Blocks on the client's send-and-receive. If mSocketClient is null the resulting
                // exception is caught below, which is why the catch checks it before logging.
                response = mSocketClient.SendData(request);

                if (string.IsNullOrEmpty(response))
                {
                    return (T)Convert.ChangeType(null, typeof(T));
                }

                // The outer tags must be removed before parsing, because the converters expect
                // bare comma data or, for guests, the <G> segments.
                Match removeTags = GetTagRegex(response);

                if (removeTags.Success)
                {
                    response = removeTags.Value.Trim();
                }
                else
                {
                    mSocketClient.WriteLog("The Server responded with a invalid format. Could not find character '>' or '<', Data: " + response, null);
                    return (T)Convert.ChangeType(null, typeof(T));
                }

                // The second switch maps the stripped text to the caller's type, so T must match
                // what each case returns: Version for ServerVerision, List<SocketGuestDetails> for
                // Guests, List<SocketAccountDetails> for the account requests, and decimal for
                // AccountBalance.
                switch (pRequestEnum)
                {
                    case GetRequests.ServerVerision:
                        return (T)Convert.ChangeType(new Version(response), typeof(T));
                    case GetRequests.PaymentTypes:
                        throw new NotSupportedException();
                    case GetRequests.Guests:
                        return (T)Convert.ChangeType(SocketDataConverter.FormatStringToGuests(response), typeof(T));
                    case GetRequests.Accounts:
                    case GetRequests.AccountsWithBalances:
                        return (T)Convert.ChangeType(SocketDataConverter.FormatStringToAccounts(response, pRequestEnum == GetRequests.AccountsWithBalances), typeof(T));
                    case GetRequests.AccountBalance:
                        return (T)Convert.ChangeType(SocketDataConverter.GetAccBalance(response), typeof(T));
                    case GetRequests.ReverseBatch:
                        throw new NotSupportedException();
                    default:
                        break;
                }
            }
            catch (Exception error)
            {
                if (mSocketClient != null)
                {
                    mSocketClient.WriteLog("Send Request Error.", error);
                }
            }

            return default(T);
        }

        /// <summary>
        /// Copies each server guest into the application's guest struct, taking Folio as
        /// ReservationID and GroupFolio as GroupReservationID. A failed request gives an empty list
        /// rather than null.
        /// </summary>
        public List<Structs.POSRemoteResInHouseGuests> GetInHouseGuests()
        {
            List<SocketDataConverter.SocketGuestDetails> lGuests = sendRequest<List<SocketDataConverter.SocketGuestDetails>>(GetRequests.Guests);
            List<Structs.POSRemoteResInHouseGuests> lMyGuests = new List<Structs.POSRemoteResInHouseGuests>();
            if (lGuests != null)
            {
                foreach (SocketDataConverter.SocketGuestDetails ggTemp in lGuests)
                {
                    lMyGuests.Add(new Structs.POSRemoteResInHouseGuests
                    {
                        ReservationID = ggTemp.Folio,
                        GroupReservationID = ggTemp.GroupFolio,
                        RoomName = ggTemp.Room,
                        ReservationStatus = ggTemp.ReservationStatus,
                        LastName = ggTemp.Lastname,
                        ContactID = ggTemp.ContactID,
                        AccountID = ggTemp.AccountID,
                        DateArrival = ggTemp.DateArrival,
                        DateDepart = ggTemp.DateDepart,
                        Products = ggTemp.Products,
                    });
                }
            }
            return lMyGuests;
        }

        /// <summary>
        /// Uses the plain ACC request, so every returned account has DebtorBalance 0.00. A failed
        /// request gives an empty list.
        /// </summary>
        public List<Structs.POSRemoteResAccount> GetAccounts()
        {
            List<SocketDataConverter.SocketAccountDetails> lAccounts = sendRequest<List<SocketDataConverter.SocketAccountDetails>>(GetRequests.Accounts);
            List<Structs.POSRemoteResAccount> lMyAccounts = new List<Structs.POSRemoteResAccount>();
            if (lAccounts != null)
            {
                foreach (SocketDataConverter.SocketAccountDetails accTemp in lAccounts)
                {
                    lMyAccounts.Add(new Structs.POSRemoteResAccount()
                    {
                        AccountNumber = accTemp.AccountNumber,
                        AccountName = accTemp.AccountName,
                        Address = accTemp.Address,
                        POSLimit = accTemp.POSLimit,
                        DebtorBalance = accTemp.DebtorBalance,
                    });
                }
            }
            return lMyAccounts;
        }

        /// <summary>
        /// Returns 0 when the request fails or the reply is not a number.
        /// </summary>
        public decimal GetAccountBalance(int pAccID)
        {
            return sendRequest<decimal>(GetRequests.AccountBalance, pAccID);
        }

        /// <summary>
        /// Guards, posts and then records the outcome on the tab. The two early returns for a
        /// missing IP or a disabled casual sale skip both the log write and UpdatePostFailed; every
        /// later path, including a failed post, records the result.
        /// </summary>
        public bool PostTable(SdhPosTab pPosTab, int pResID, string pAccNumber, out string pErrMessage, Dictionary<int, int> pSwappedTransactions = null, int pRemoteResContID = -1, int pRemoteResAccID = -1)
        {
            pErrMessage = string.Empty;
            bool finalResults = false;

            if (string.IsNullOrEmpty(SdlCache.ActiveVenue.POSRemoteRes.IPAddressString))
            {
                pErrMessage = "The remote servers IP address is not set.";
                return false;
            }

            // A casual sale means no reservation ID and no account number. With casual posting off
            // such a table is rejected here before any server contact.
            if (!SdlCache.ActiveVenue.POSRemoteRes.PostCasualSales && pResID <= 0 && string.IsNullOrEmpty(pAccNumber))
            {
                pErrMessage = "Casual Sale postings not activated";
                return false;
            }

            if (CanBeUsed)
            {
                finalResults = postTable(pPosTab, pResID, pAccNumber, out pErrMessage, pSwappedTransactions, pRemoteResContID, pRemoteResAccID);
            }
            else
            {
                pErrMessage = "Could not connect to the remote server for PostTable.";
            }

            if (finalResults == false)
            {
                SBase.Utils.WriteLog(pErrMessage, SBase.Utils.LogType.POSTING);
            }

            SdhPosTab.UpdatePostFailed(pPosTab.PosTabID, finalResults);
            return finalResults;
        }

        /// <summary>
        /// Runs in this order: it checks the tab is still open, stores the external link on the
        /// tab, loads and sorts the transactions, picks the prefix, builds one record per
        /// transaction, sends the batch, and on success flags the transactions. Any exception while
        /// building records returns false before anything is sent.
        /// </summary>
        private bool postTable(SdhPosTab pPosTab, int pResID, string pAccNumber, out string pErrMessage, Dictionary<int, int> pSwappedTransactions = null, int pRemoteResContID = -1, int pRemoteResAccID = -1)
        {
            pErrMessage = string.Empty;

            if (pPosTab.Closed || pPosTab.IsDeleted)
            {
                pErrMessage = "Table is already Closed";
                return false;
            }

            string tag = string.Empty;
            List<string> transactions = new List<string>();
            List<int> transactionsPosted = new List<int>();
            // Built before the try block so that failure messages and the later reverse use the
            // same receipt for this tab.
            string posReceiptNumber = getUniqueBatchRecieptNumber(pPosTab.PosTabID, pPosTab.Name);

            try
            {
                // An account number takes precedence over a reservation ID when the tab's external
                // link is stored. Failures inside these helpers are logged and do not stop the
                // post.
                if (!string.IsNullOrEmpty(pAccNumber))
                {
                    setPosTabExternalAccID(pPosTab.PosTabID, pAccNumber);
                }
                else if (pResID > 0)
                {
                    setPosTabExternalResID(pPosTab.PosTabID, pResID, pRemoteResContID, pRemoteResAccID);
                }

                List<SdhTransaction> tranList = SdhTransaction.LoadPosTableTransactions(pPosTab.PosTabID);
                // Sorting by TransactionID sends the records in capture order.
                tranList = tranList.OrderBy(t => t.TransactionID).ToList();

                // A positive reservation ID makes the post GST even when an account number is also
                // given; ACC applies only without a reservation.
                if (pResID > 0)
                {
                    tag = PostTag.GST.ToString();
                }
                else if (!string.IsNullOrEmpty(pAccNumber))
                {
                    tag = PostTag.ACC.ToString();
                }
                else
                {
                    tag = PostTag.CAS.ToString(); //Casual Sale 
                    if (!SdlCache.ActiveVenue.POSRemoteRes.PostCasualSales)
                    {
                        pErrMessage = "Cannot Post Casual Sales";
                        return false;
                    }
                    // All amounts of a casual-sale table must net to zero. For example, a sale of
                    // 50 and a payment entered as -50 pass, while a lone sale of 50 is rejected.
                    decimal balance = 0;
                    tranList.ForEach(t =>
                    {
                        balance += t.Amount;
                    });
                    if (!SdlCache.IsZero(balance))
                    {
                        pErrMessage = posReceiptNumber + " - Casual Sale Balances must be Zero!";
                        mSocketClient.WriteLog(pErrMessage, null);
                        return false;
                    }
                }

                if (string.IsNullOrEmpty(tag))
                {
                    pErrMessage = "<tag> may not be empty";
                    mSocketClient.WriteLog(pErrMessage, null);
                    return false;
                }

                foreach (SdhTransaction T in tranList)
                {
                    // First() throws if the capturing user is not in the cache. The catch below
                    // then returns false and no batch is sent.
                    SdlUser userWhoCaptured = SdlCache.Users.First(u => u.UserID == T.UserID);

                    //Format transaction data
                    if (T.PaymentTypeID > 0)
                    {
                        // Dates go as dd/MM/yyyy and times as H:mm:ss, so 9:05:03 in the morning
                        // is sent without a leading zero on the hour.
                        SocketDataConverter.SocketPayTranDetails payTranDetails = new SocketDataConverter.SocketPayTranDetails
                        {
                            Reference = getReference(tag, pResID, pAccNumber),
                            Receipt = posReceiptNumber,
                            PaymentTypeID = T.PaymentTypeID,
                            Date = T.DateEffective.ToString("dd/MM/yyyy"),
                            Time = T.DateEffective.ToString("H:mm:ss"), //HH = 24hour H jst one digitetc
                            TermNo = T.POSTerminalID,
                            Ammount = T.Amount,
                            WaiterName = (userWhoCaptured.Firstname + " " + userWhoCaptured.Lastname).Trim(),
                            Qty = T.Quantity,
                            ResContactID = pRemoteResContID,
                            ResAccountID = pRemoteResAccID
                        };
                        transactions.Add(SocketDataConverter.SocketPayTranDetails.ToString(tag + "PAY", payTranDetails));
                    }
                    else if (T.ExpenseTypeID > 0)
                    {
                        // A credit-card transaction fee is sent with the TIP kind instead of EXP;
                        // both use the same field layout.
                        bool isCCCommision = T.ExpenseTypeID == (int)Enums.eExpType.CreditCardTransFee;
                        string category = SdlCache.ExpenseTypes.First(e => e.ExpenseTypeID == T.ExpenseTypeID).Name;

                        // The tax-exclusive amount is derived from the total. Amount 115 with Tax1
                        // 15 gives ExclAmt 100 and VATAmt 15.
                        SocketDataConverter.SocketTranDetails expTranDetails = new SocketDataConverter.SocketTranDetails
                        {
                            Receipt = posReceiptNumber,
                            Reference = getReference(tag, pResID, pAccNumber),
                            Date = T.DateEffective.ToString("dd/MM/yyyy"),
                            Time = T.DateEffective.ToString("H:mm:ss"), //HH = 24hour H jst one digitetc
                            ExclAmt = (T.Amount - T.Tax1),
                            VATAmt = T.Tax1,
                            TermNo = T.POSTerminalID,
                            Split = 0,
                            WaiterName = (userWhoCaptured.Firstname + " " + userWhoCaptured.Lastname).Trim(),
                            Category = category,
                            Qty = T.Quantity,
                            ResContactID = pRemoteResContID,
                            ResAccountID = pRemoteResAccID
                        };

                        if (isCCCommision)
                        {
                            transactions.Add(SocketDataConverter.SocketTranDetails.ToString(tag + "TIP", expTranDetails));
                        }
                        else
                        {
                            transactions.Add(SocketDataConverter.SocketTranDetails.ToString(tag + "EXP", expTranDetails));
                        }

                    }
                    else if (T.LevyID > 0)
                    {
                        // Duplicated in the above statement. If consumers on the Server applications is to act based on levies 
                        // this should be removed above and made global
                        string levyName = SdlCache.Levies.First(L => L.mLevyID == T.LevyID).mName;
                        // The levy's Category joins the levy name and the transaction comment with
                        // " | ". The record also carries the ID of the transaction the levy came
                        // from, or -1 when that ID is not positive.
                        SocketDataConverter.SocketTranDetails levyDetails = new SocketDataConverter.SocketTranDetails
                        {
                            Receipt = posReceiptNumber,
                            Reference = getReference(tag, pResID, pAccNumber),
                            Date = T.DateEffective.ToString("dd/MM/yyyy"),
                            Time = T.DateEffective.ToString("H:mm:ss"), //HH = 24hour H jst one digitetc
                            ExclAmt = (T.Amount - T.Tax1),
                            VATAmt = T.Tax1,
                            TermNo = T.POSTerminalID,
                            Split = 0,
                            WaiterName = (userWhoCaptured.Firstname + " " + userWhoCaptured.Lastname).Trim(),
                            Category = levyName + " | " + T.Comments,
                            Qty = T.Quantity,
                            LevySource_TransactionID = T.LevySource_TransactionID, //non reservation ID
                            ResContactID = pRemoteResContID,
                            ResAccountID = pRemoteResAccID
                        };
                        transactions.Add(SocketDataConverter.SocketTranDetails.ToString(tag + "LVY", levyDetails));
                    }
                    else if (T.ProductID > 0)
                    {
                        string category = string.Empty;
                        category = SdlCache.Products.First(pr => pr.ProductID == T.ProductID).Name;

                        // Only product sales carry their own TransactionID and a swapped
                        // transaction ID; expense, tip and levy records send -1 and 0 for these.
                        SocketDataConverter.SocketTranDetails salesTranDetails = new SocketDataConverter.SocketTranDetails
                        {
                            Receipt = posReceiptNumber,
                            Reference = getReference(tag, pResID, pAccNumber),
                            Date = T.DateEffective.ToString("dd/MM/yyyy"),
                            Time = T.DateEffective.ToString("H:mm:ss"), //HH = 24hour H jst one digitetc
                            ExclAmt = (T.Amount - T.Tax1),
                            VATAmt = T.Tax1,
                            TermNo = T.POSTerminalID,
                            Split = 0,
                            WaiterName = (userWhoCaptured.Firstname + " " + userWhoCaptured.Lastname).Trim(),
                            Category = category.Trim(),
                            SwoppedTransactionID = getSwoppedTransactionID(tag, T.TransactionID, pSwappedTransactions),
                            Qty = T.Quantity,
                            TransactionID = T.TransactionID,
                            ResContactID = pRemoteResContID,
                            ResAccountID = pRemoteResAccID
                        };
                        transactions.Add(SocketDataConverter.SocketTranDetails.ToString(tag + "SALE", salesTranDetails));
                    }

                    // Every transaction in the list is recorded, including one matching none of
                    // the four kinds and therefore sending no record, so all of them are flagged
                    // once the batch succeeds.
                    transactionsPosted.Add(T.TransactionID);

                }
            }
            catch (Exception error)
            {
                pErrMessage = error.Message;
                mSocketClient.WriteLog(pErrMessage, error);
                return false;
            }
            string errMessage;
            // The whole table goes in one request, so the server accepts or rejects it as a unit,
            // and the flags are only set after a TRUE reply.
            bool batch = sendBatchRequest(SocketDataConverter.Batch(transactions), out errMessage);
            pErrMessage = errMessage;
            if (!string.IsNullOrEmpty(pErrMessage))
            {
                mSocketClient.WriteLog(posReceiptNumber + " - " + pErrMessage, null);
            }

            if (batch)
            {
                markPosTabTransAsPosted(transactionsPosted);
            }

            return batch;
        }

        /// <summary>
        /// Joins the tab ID, the tab name with commas replaced by underscores, and the venue ID.
        /// Tab 42 named "T,5" in venue 3 gives "42-T_5-3". A null name leaves the middle part
        /// empty.
        /// </summary>
        private static string getUniqueBatchRecieptNumber(int pPosTabID, string pPosTableName)
        {
            return string.Format("{0}-{1}-{2}", pPosTabID, (pPosTableName ?? string.Empty).Replace(",", "_"), SdlCache.ActiveVenue.VenueID);
        }

        /// <summary>
        /// Same replacements as the converter's fixChars, except that commas are kept.
        /// </summary>
        private string fixChars(string pValue)
        {
            pValue = pValue.Replace("?", "");
            pValue = pValue.Replace("\'", "`");
            pValue = pValue.Replace("’", "`");
            return pValue.Trim();
        }

        /// <summary>
        /// Writes the account number to the tab's ExternalAccountID column only when it parses as a
        /// long after trimming. A non-numeric number such as "AC-01" is logged and skipped.
        /// Database errors are logged and swallowed.
        /// </summary>
        private void setPosTabExternalAccID(int posTabID, string pAccNumber)
        {
            try
            {
                if (string.IsNullOrEmpty(pAccNumber))
                {
                    return;
                }

                long accountNumber;
                if (!long.TryParse(pAccNumber.Trim(), out accountNumber))
                {
                    mSocketClient.WriteLog(string.Format("ExternalAccountID not set for Account ({0})", posTabID), null);
                    return;
                }

                string qry = "UPDATE SdPosTabs SET ExternalAccountID =" + accountNumber.ToString() + " WHERE PosTabID =" + posTabID.ToString();

                using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(databaseName: ""))
                {
                    db.CreateCommand(qry, null);
                    if (db.ExecuteNonQuery() <= 0)
                    {
                        mSocketClient.WriteLog(string.Format("ExternalAccountID not set for Account ({0})", posTabID), null);
                    }
                }
            }
            catch (Exception ex)
            {
                mSocketClient.WriteLog(string.Format("ExternalAccountID not set for Account ({0})", posTabID), ex);
            }
        }

        /// <summary>
        /// Writes the reservation ID and the remote contact and account IDs to the tab.
        /// Non-positive remote IDs are passed on as -1 to SBase.Utils.SQLSetIdStr. Errors are
        /// logged and swallowed.
        /// </summary>
        private void setPosTabExternalResID(int posTabID, int pResID, int pRemoteResContID = -1, int pRemoteResAccID = -1)
        {
            try
            {
                if (pResID <= 0)
                {
                    return;
                }

                string qry = "UPDATE SdPosTabs SET " +
                                " ExternalReservationID = " + pResID.ToString() + 
                                " ,ExternalResContactID = " + SBase.Utils.SQLSetIdStr(pRemoteResContID > 0 ? pRemoteResContID : -1) +
                                " ,ExternalResAccountID = " + SBase.Utils.SQLSetIdStr(pRemoteResAccID > 0 ? pRemoteResAccID : -1) +
                                " WHERE PosTabID =" + posTabID.ToString();

                using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(databaseName: ""))
                {
                    db.CreateCommand(qry, null);
                    if (db.ExecuteNonQuery() <= 0)
                    {
                        mSocketClient.WriteLog(string.Format("ExternalReservationID not set for Account ({0})", posTabID), null);
                    }
                }
            }
            catch (Exception ex)
            {
                mSocketClient.WriteLog(string.Format("ExternalReservationID not set for Account ({0})", posTabID), ex);
            }
        }

        /// <summary>
        /// Only GST posts with a positive transaction ID can carry a swap. The dictionary maps a
        /// POS transaction ID to the ID sent in its place, and a missing entry or a null dictionary
        /// gives 0.
        /// </summary>
        private int getSwoppedTransactionID(string pTag, int pPosTranID, Dictionary<int, int> pSwappedTransactions)
        {
            if (pTag == PostTag.GST.ToString() && pPosTranID > 0)
            {
                int swopId = 0;
                if (pSwappedTransactions != null && pSwappedTransactions.TryGetValue(pPosTranID, out swopId))
                {
                    return swopId;
                }
            }
            return 0;
        }

        /// <summary>
        /// Builds an IN list from the positive IDs only. For example, [12, 0, 15] becomes "12,15".
        /// An empty or all-zero list skips the query.
        /// </summary>
        private void markPosTabTransAsPosted(List<int> postedTranIDs)
        {
            string t = string.Empty;
            try
            {
                if (postedTranIDs != null && postedTranIDs.Count > 0)
                {
                    t = string.Join(",", postedTranIDs.Where(n => n > 0).Select(n => n.ToString()).ToArray());
                }

                if (string.IsNullOrEmpty(t))
                {
                    return;
                }

                string qry = "UPDATE SdTransactions SET IsPostedToSocket=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + " WHERE TransactionID IN(" + t + ")";

                using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(databaseName: ""))
                {
                    db.CreateCommand(qry, null);
                    if (db.ExecuteNonQuery() <= 0)
                    {
                        mSocketClient.WriteLog("Transactions not marked as Posted (" + t + ")", null);
                    }
                }
            }
            catch (Exception ex)
            {
                mSocketClient.WriteLog("Transactions not marked as Posted (" + t + ")", ex);
            }
        }

        /// <summary>
        /// Clears the posted flag on every transaction of the tab, not only those in the last
        /// batch. A non-positive tab ID does nothing.
        /// </summary>
        private void revertPosTabTransAsPosted(int pPosTabID)
        {
            if (pPosTabID <= 0)
            {
                return;
            }

            try
            {
                string qry = "UPDATE SdTransactions SET IsPostedToSocket=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) + " WHERE PosTabID = " + pPosTabID.ToString();

                using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(databaseName: ""))
                {
                    db.CreateCommand(qry, null);
                    if (db.ExecuteNonQuery() <= 0)
                    {
                        mSocketClient.WriteLog(string.Format("Could not mark Transactions IsPostedToSocket field back to false for pos tab ({0})", pPosTabID), null);
                    }
                }
            }
            catch (Exception ex)
            {
                mSocketClient.WriteLog(string.Format("Could not mark Transactions IsPostedToSocket field back to false for pos tab ({0})", pPosTabID), ex);
            }
        }

        /// <summary>
        /// GST references carry the reservation ID as text, ACC references carry the account
        /// number, and casual sales send "0".
        /// </summary>
        private string getReference(string pTag, int pResID, string pAccNumber)
        {
            if (pTag == PostTag.GST.ToString())
            {
                return pResID.ToString();
            }
            if (pTag == PostTag.ACC.ToString())
            {
                return pAccNumber;
            }
            return "0";
        }

        /// <summary>
        /// Sends an already-built batch or reverse request and reads the stripped reply. Any reply
        /// containing "TRUE" counts as success. Otherwise a leading "FALSE," is removed and the
        /// rest becomes the reason, so "FALSE,Folio closed" gives "Send Failed - Folio closed",
        /// while "FALSE," alone gives "Send Failed - Server gave no reason".
        /// </summary>
        private bool sendBatchRequest(string pData, out string pErrMessage)
        {
            bool returnVal = false;
            pErrMessage = string.Empty;

            string response = mSocketClient.SendData(pData);

            if (!string.IsNullOrEmpty(response))
            {
                Match removeTags = GetTagRegex(response);

                if (removeTags.Success)
                {
                    response = removeTags.Value.Trim();
                    if (response.Contains("TRUE"))
                    {
                        returnVal = true;
                    }
                    else
                    {
                        returnVal = false;
                        pErrMessage = response.Replace("FALSE,", "").Trim();
                        if (string.IsNullOrEmpty(pErrMessage))
                        {
                            pErrMessage = "Server gave no reason";
                        }
                        pErrMessage = "Send Failed - " + pErrMessage;
                    }
                }
                else
                {
                    pErrMessage = "Server did not respond with valid data";
                }
            }
            else
            {
                pErrMessage = "Server did not send any data";
            }
            return returnVal;
        }

        /// <summary>
        /// Rebuilds the receipt from the tab so it matches the posted batch. Both a TRUE reply and
        /// a reply reporting "No transactions found" count as success, with the message cleared and
        /// the tab's posted flags reset. The Contains check still finds that text after
        /// sendBatchRequest adds its "Send Failed - " prefix.
        /// </summary>
        public bool ReverseBatch(SdhPosTab pPosTab, out string pErrMessage)
        {
            string posReceiptNumber = getUniqueBatchRecieptNumber(pPosTab.PosTabID, pPosTab.Name);

            bool retBool = sendBatchRequest(SocketDataConverter.ReverseBatch(posReceiptNumber), out pErrMessage);

            if (retBool)
            {
                revertPosTabTransAsPosted(pPosTab.PosTabID);
            }
            else if (!retBool && pErrMessage.Contains("No transactions found"))
            {
                retBool = true;
                pErrMessage = "";
                revertPosTabTransAsPosted(pPosTab.PosTabID);
            }
            return retBool;
        } 
        #endregion
    }
}
