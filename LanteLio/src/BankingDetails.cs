/*
 * Holds per-venue payment gateway settings read from the Clients table, in two parallel sets:
 * normal and Moto. Each set has a product id (a BankingTypes value), a code, a username, a
 * password, a percentage and a currency. Static fields keep fixed codes, usernames, keys and
 * endpoints for each provider. The classifier methods compare a venue's settings against these
 * fixed values, and their int overloads load the settings through GetBankingDetails and then pass
 * them on. The single-column readers and GetBankingDetails catch every exception and return
 * defaults. GetAlpha2Code also catches every exception but logs it.
 */
using System;
using System.Data.OleDb;
using System.Net.Mail;

namespace LanteLio
{
    public class BankingDetails
    {
        /// <summary>
        /// ALWAYS USE THE SAME ID!!!
        /// </summary>
        public static int LordaliaVenueID = 18387;
        
        /// <summary>
        /// BPayLiveCode and BPayTestCode are compared, ignoring case, with a venue's code in
        /// IsLordaliaMerchant. A match on the live code alone also decides IsLordaliaBpayClient and
        /// MayRefund.
        /// </summary>
        public static string BPayTestSecret = "YOUR_BPAY_TEST_SECRET";
        public static string BPayTestCode = "YOUR_BPAY_TEST_STORE_ID";
        public static string BPayTestUsername = "YOUR_BPAY_TEST_USERNAME";
        public static string BPayTestPassword = "YOUR_BPAY_TEST_PASSWORD"; 
        public static string BPayTestKeyPassword = "YOUR_BPAY_TEST_KEY_PASSWORD";
        public static string BPayTestPayUrl = "https://test.ipg-online.com/connect/gateway/processing";
        public static string BPayTestWSUrl = "https://test.ipg-online.com/ipgapi/services";
                                                   
        public static string BPayLiveSecret = "YOUR_BPAY_LIVE_SECRET";
        public static string BPayLiveCode = "YOUR_BPAY_LIVE_STORE_ID";
        public static string BPayLiveUsername = "YOUR_BPAY_LIVE_USERNAME";
        public static string BPayLivePassword = "YOUR_BPAY_LIVE_PASSWORD"; 
        public static string BPayLiveKeyPassword = "YOUR_BPAY_LIVE_KEY_PASSWORD";
        public static string BPayLivePayUrl = "https://www.ipg-online.com/connect/gateway/processing";
        public static string BPayLiveWSUrl = "https://www.ipg-online.com/ipgapi/services";

        /// <summary>
        /// PayGateTestCode is matched against a venue's Code field.
        /// </summary>
        private static string PayGateTestCode = "YOUR_PAYGATE_TEST_ID";
        private static string PayGateTestPassword = "YOUR_PAYGATE_TEST_PASSWORD";

        /// <summary>
        /// In IsLordaliaMerchant, ePay venues match on either of these two codes.
        /// </summary>
        public static string ePayTestCode = "YOUR_EPAY_TEST_CODE";
        public static string ePayLiveCode = "YOUR_EPAY_LIVE_CODE";
        public static string ePayQueryURL = "https://portal.nedsecure.co.za/Lite/Authoriseinfo.aspx";

        

        /// <summary>
        /// A VCS venue matches when its code equals any one of these three codes, ignoring case.
        /// </summary>
        public static string VCSLiveCode = "YOUR_VCS_LIVE_CODE";
        public static string VCSTestCode = "YOUR_VCS_TEST_CODE";
        public static string VCSActivityCode = "YOUR_VCS_ACTIVITY_CODE";
        
        public static string VCSQueryUserName = "YOUR_VCS_QUERY_USERNAME";
        public static string VCSQueryPassword = "YOUR_VCS_QUERY_PASSWORD";

        /// <summary>
        /// Windcave venues are matched on their Username field, not their Code.
        /// </summary>
        public static string WindcaveTestUsername = "YOUR_WINDCAVE_TEST_USERNAME";
        public static  string WindcaveTestPassword = "YOUR_WINDCAVE_TEST_PASSWORD";

        /// <summary>
        /// FlutterWave public keys are compared against the venue's Code field.
        /// </summary>
        public static string FlutterWaveTestPubKey = "YOUR_FLUTTERWAVE_TEST_PUBLIC_KEY";
        public static string FlutterWaveLivePubKey = "YOUR_FLUTTERWAVE_LIVE_PUBLIC_KEY";        
        

        /// <summary>
        /// For PayGenius, the test secret key is compared against the venue's Username field, not
        /// its Code.
        /// </summary>
        public static string PayGeniusAccesTestToken = "YOUR_PAYGENIUS_TEST_ACCESS_TOKEN";
        public static string PayGeniusSecretTestKey = "YOUR_PAYGENIUS_TEST_SECRET_KEY";
        public static string PayGeniusAccesLiveToken = "YOUR_PAYGENIUS_LIVE_ACCESS_TOKEN";
        public static string PayGeniusSecretLiveKey = "YOUR_PAYGENIUS_LIVE_SECRET_KEY";
        public static string PayGeniusCreateTest = "https://developer.paygenius.co.za/pg/api/v2/payment/create";
        public static string PaygeniusRedTest = "https://developer.paygenius.co.za/pg/api/v2/redirect/create";
        public static string PayGeniusCreateLive = "https://www.paygenius.co.za/pg/api/v2/payment/create";
        public static string PayGeniusRedLive = "https://www.paygenius.co.za/pg/api/v2/redirect/create";
        public static string PayGeniusExecuteLive = "https://www.paygenius.co.za/pg/api/v2/payment/";
        public static string PayGeniusExecuteTest = "https://developer.paygenius.co.za/pg/api/v2/payment/";

        /// <summary>
        /// These numbers are what BankingProductID and BankingMotoProductID hold. None (0) means no
        /// gateway is set, and it is what BankingActive tests against.
        /// </summary>
        public enum BankingTypes
        {
            None = 0,
            ePay = 1,
            BPay = 2,
            VCS = 3,
            PayGate = 4,
            Windcave = 5,
            FlutterWave = 6,
            PayGenius = 7
        }

        public string VenueName { get; set; }
        public string UserGroup { get; set; }
        public bool SMS { get; set; }

        /// <summary>
        /// The normal and Moto property sets below run in parallel, and a pIsMoto flag picks one of
        /// them.
        /// </summary>
        public string RedirectURL { get; set; }               

        public int NormalProductID { get; set; }

        public int NormalCurrencyID { get; set; }

        public string NormalCode { get; set; }

        public string NormalUsername { get; set; }

        public string NormalPassword { get; set; }

        /// <summary>
        /// Read from the database as a single-precision value. A NULL column becomes 0.
        /// </summary>
        public float NormalPerc { get; set; }

        public int MotoProductID { get; set; }

        public int MotoCurrencyID { get; set; }

        public string MotoCode { get; set; }

        public string MotoUsername { get; set; }

        public string MotoPassword { get; set; }

        public float MotoPerc { get; set; }

        public BankingDetails()
        {
            Initialise();
        }

        /// <summary>
        /// Product and currency ids default to -1, not None. A details object for an unknown venue
        /// therefore matches no gateway case in IsLordaliaMerchant and has no BPay product.
        /// </summary>
        public void Initialise()
        {
            VenueName = "";
            UserGroup = "";
            SMS = false;

            RedirectURL = string.Empty;
            NormalCode = "";
            NormalUsername = "";
            NormalPassword = "";
            NormalPerc = 0f;

            NormalProductID = -1;
            NormalCurrencyID = -1;

            MotoCode = "";
            MotoUsername = "";
            MotoPassword = "";
            MotoPerc = 0f;

            MotoProductID = -1;
            MotoCurrencyID = -1;
        }

        #region ------ KEEP TESTING VERSION UP TO DATE WHEN CHANGING HERE!!!! ------
        /// <summary>
        /// Loads the full details first. For a venue id of zero or below, a missing row or a failed
        /// query, the defaults come back and the result is false.
        /// </summary>
        public static bool IsLordaliaMerchant(int pVenueID, bool pIsMoto)
        {
            return IsLordaliaMerchant(GetBankingDetails(pVenueID), pIsMoto);
        }

        /// <summary>
        /// Uses the banking code and username to determine whether it's Lordalia's account 
        /// being used, which means that it is a test on the live server
        /// </summary>
        /// <param name="pIsMoto">Whether or not it is the Moto banking code being used</param>
        /// <returns>Whether it is Lordalia's code being used</returns>
        public static bool IsLordaliaMerchant(BankingDetails pDetails, bool pIsMoto)
        {
            // The Moto branch reads only the Moto fields. Every comparison upper-cases both sides,
            // so case is ignored. For example, MotoProductID 3 (VCS) with a MotoCode that equals
            // VCSActivityCode in lower case returns true.
            if (pIsMoto)
            {
                switch (pDetails.MotoProductID)
                {
                    case (int)BankingTypes.VCS:
                        if (pDetails.MotoCode.ToUpper() == VCSLiveCode.ToUpper() ||
                            pDetails.MotoCode.ToUpper() == VCSActivityCode.ToUpper() ||
                            pDetails.MotoCode.ToUpper() == VCSTestCode.ToUpper())
                            return true;
                        break;
                    case (int)BankingTypes.ePay:
                        if (pDetails.MotoCode.ToUpper() == ePayLiveCode.ToUpper() ||
                            pDetails.MotoCode.ToUpper() == ePayTestCode.ToUpper())
                            return true;
                        break;
                    case (int)BankingTypes.BPay:
                        if (pDetails.MotoCode.ToUpper() == BPayLiveCode.ToUpper() ||
                            pDetails.MotoCode.ToUpper() == BPayTestCode.ToUpper())
                            return true;
                        break;
                    case (int)BankingTypes.FlutterWave:
                        if (pDetails.MotoCode.ToUpper() == FlutterWaveTestPubKey.ToUpper() ||
                            pDetails.MotoCode.ToUpper() == FlutterWaveLivePubKey.ToUpper())
                            return true;
                        break;
                    case (int)BankingTypes.PayGate:
                        if (pDetails.MotoCode.ToUpper() == PayGateTestCode.ToUpper())
                            return true;
                        break;
                    case (int)BankingTypes.Windcave:
                        // This compares the username, because that is the field a Windcave venue
                        // is matched on here.
                        if (pDetails.MotoUsername.ToUpper() == WindcaveTestUsername.ToUpper())
                            return true;
                        break;
                    case (int)BankingTypes.PayGenius:
                        // Compared against the Username field, as with Windcave.
                        if (pDetails.MotoUsername.ToUpper() == PayGeniusSecretTestKey.ToUpper())
                            return true;
                        break;
                    
                    default:
                        break;
                }
                // Reached when the product id has no case (0, -1 or an unknown number) or when no
                // code matched.
                return false;
            }
            else
            {
                // The normal branch checks the same provider rules against the normal fields.
                switch (pDetails.NormalProductID)
                {
                    case (int)BankingTypes.VCS:
                        if (pDetails.NormalCode.ToUpper() == VCSLiveCode.ToUpper() || 
                            pDetails.NormalCode.ToUpper() == VCSActivityCode.ToUpper() || 
                            pDetails.NormalCode.ToUpper() == VCSTestCode.ToUpper())
                            return true;
                        break;
                    case (int)BankingTypes.ePay:
                        if (pDetails.NormalCode.ToUpper() == ePayLiveCode.ToUpper() ||
                            pDetails.NormalCode.ToUpper() == ePayTestCode.ToUpper())
                            return true;
                        break;
                    case (int)BankingTypes.BPay:
                        if (pDetails.NormalCode.ToUpper() == BPayLiveCode.ToUpper() ||
                            pDetails.NormalCode.ToUpper() == BPayTestCode.ToUpper())
                            return true;
                        break;
                    case (int)BankingTypes.FlutterWave:
                        if (pDetails.NormalCode.ToUpper() == FlutterWaveTestPubKey.ToUpper() ||
                            pDetails.NormalCode.ToUpper() == FlutterWaveLivePubKey.ToUpper())
                            return true;
                        break;
                    case (int)BankingTypes.PayGate:
                        if (pDetails.NormalCode.ToUpper() == PayGateTestCode.ToUpper())
                            return true;
                        break;
                    case (int)BankingTypes.Windcave:
                        if (pDetails.NormalUsername.ToUpper() == WindcaveTestUsername.ToUpper())
                            return true;
                        break;
                    case (int)BankingTypes.PayGenius:
                        if (pDetails.NormalUsername.ToUpper() == PayGeniusSecretTestKey.ToUpper())
                            return true;
                        break;
                    default:
                        break;
                }
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Whether the venue uses BPay with the live BPay merchant code
        /// </summary>
        /// <param name="pVenueID"></param>
        /// <returns></returns>
        public static bool IsLordaliaBpayClient(int pVenueID)
        {
            return IsLordaliaBpayClient(GetBankingDetails(pVenueID));
        }

        /// <summary>
        /// The two checks are independent. It is enough for either set to be BPay and for either
        /// set's code to equal BPayLiveCode, ignoring case.
        /// </summary>
        public static bool IsLordaliaBpayClient(BankingDetails pDetails)
        {
            if (pDetails.NormalProductID == (int)BankingTypes.BPay || pDetails.MotoProductID == (int)BankingTypes.BPay)
            {
                if (pDetails.NormalCode.ToUpper() == BPayLiveCode.ToUpper() || pDetails.MotoCode.ToUpper() == BPayLiveCode.ToUpper())
                    return true;
            }
            return false;
        }

        public static bool MayRefund(int pVenueID)
        {
            return MayRefund(GetBankingDetails(pVenueID));
        }

        /// <summary>
        /// A venue id of zero or below, or a failed load, gives default details with no BPay
        /// product, so the result is false.
        /// </summary>
        public static bool MayRefund(BankingDetails pDetails)
        {
            // Within BPay venues this is the inverse of IsLordaliaBpayClient. Venues on any other
            // gateway, or with none, get false.
            if (pDetails.NormalProductID == (int)BankingTypes.BPay || pDetails.MotoProductID == (int)BankingTypes.BPay)
            {
                if (pDetails.NormalCode.ToUpper() == BPayLiveCode.ToUpper() || pDetails.MotoCode.ToUpper() == BPayLiveCode.ToUpper())
                    return false;
                else
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the banking code (or equivalent) for the current banking type
        /// </summary>
        /// <param name="pIsMoto">Whether to get the MotoCode or the BankingCode</param>
        /// <returns>The banking code</returns>
        public static string GetBankingCode(int pVenueID, bool pIsMoto)
        {
            // The column comes from pIsMoto. A venue id of zero or below returns before the
            // connection is opened. A missing row or any exception gives an empty string, and the
            // exception is not logged.
            string BankCode = "";
            OleDbDataReader dbread = null;
            OleDbConnection con = DBCommands.newConnection();

            try
            {
                if (pVenueID <= 0)
                    return BankCode;

                // The (nolock) hint makes SQL Server read without taking shared locks, so
                // uncommitted values can be returned.
                OleDbCommand dbcmd = new OleDbCommand("SELECT " +
                    (pIsMoto ? "BankingMotoCode" : "BankingCode") + " FROM Clients (nolock) WHERE ClientID = " + pVenueID.ToString(), con);
                con.Open();
                dbread = dbcmd.ExecuteReader();
                if (dbread.Read())
                {
                    BankCode = DBCommands.SQLGetString(dbread, 0);
                }
                dbread.Close();
                con.Close();
            }
            catch
            {
                if (dbread != null)
                    dbread.Close();
                con.Close();
            }

            return BankCode;
        }


        /// <summary>
        /// Whether a banking type is set for the venue
        /// </summary>
        /// <param name="pIsMoto">Whether to get the MotoProductID or the BankingProdctID</param>
        /// <returns>Whether banking is active</returns>
        public static bool BankingActive(int pVenueID, bool pIsMoto)
        {
            // Any stored product value other than 0 counts as active, including numbers that are
            // not defined in BankingTypes.
            return GetBankingType(pVenueID, pIsMoto) != BankingTypes.None;
        }

        /// <summary>
        /// Gets the banking type for the current page so that we will know which username and password to use
        /// </summary>
        /// <param name="pIsMoto">Whether to get the MotoProductID or the BankingProdctID</param>
        /// <returns>The banking type</returns>
        public static BankingTypes GetBankingType(int pVenueID, bool pIsMoto)
        {
            // None is returned when the venue id is zero or below, when no row matches, and when
            // the query throws.
            int BankingType = (int)BankingTypes.None;

            OleDbDataReader dbread = null;
            OleDbConnection con = DBCommands.newConnection();

            try
            {
                if (pVenueID <= 0)
                    return (BankingTypes)BankingType;

                OleDbCommand dbcmd = new OleDbCommand("SELECT " +
                    (pIsMoto ? "BankingMotoProductID" : "BankingProductID") + " FROM Clients (nolock) WHERE ClientID = " + pVenueID.ToString(), con);
                con.Open();
                dbread = dbcmd.ExecuteReader();
                if (dbread.Read())
                {
                    // The cast to BankingTypes does not check the range, so an undefined stored
                    // number comes through as it is.
                    BankingType = DBCommands.SQLGetId(dbread, 0);
                }
                dbread.Close();
                con.Close();
            }
            catch
            {
                if (dbread != null)
                    dbread.Close();
                con.Close();
            }

            return (BankingTypes)BankingType;
        }

        /// <summary>
        /// Gets the banking details for the passed Venue so that the payment pages know which
        /// merchant to send PCI data to
        /// </summary>
        /// <param name="pVenueID">The id of the venue for which to return the banking details</param>
        /// <returns>The BankingDetails object storing the merchant info</returns>
        public static BankingDetails GetBankingDetails(int pVenueID)
        {
            // Starts from the Initialise defaults. If an exception happens partway through
            // reading, the fields already assigned keep their values and the others keep their
            // defaults.
            OleDbDataReader dbreader = null;
            OleDbConnection con = DBCommands.newConnection();
            BankingDetails Banking = new BankingDetails();

            try
            {
                if (pVenueID <= 0)
                    return Banking;

                // The column order here must match the reader indexes 0 to 15 below. Adding or
                // moving a column means shifting those indexes.
                OleDbCommand dbcmd = new OleDbCommand("SELECT Name,BankingUserGroup,BankingSMS," + 
                    "BankingRedirectURL,BankingCode,BankingUsername,BankingPassword,BankingPerc,BankingProductID,BankingCurrencyID," +
                    "BankingMotoCode,BankingMotoUsername,BankingMotoPassword,BankingMotoPerc,BankingMotoProductID,BankingMotoCurrencyID " +
                    "FROM Clients (nolock) WHERE ClientID = " + pVenueID.ToString(), con);
                con.Open();
                dbreader = dbcmd.ExecuteReader();

                if (dbreader.Read())
                {
                    Banking.VenueName = DBCommands.SQLGetString(dbreader, 0);
                    Banking.UserGroup = DBCommands.SQLGetString(dbreader, 1);
                    Banking.SMS = DBCommands.SQLGetBoolean(dbreader, 2);
                    Banking.RedirectURL = DBCommands.SQLGetString(dbreader, 3);
                    Banking.NormalCode = DBCommands.SQLGetString(dbreader, 4);
                    Banking.NormalUsername = DBCommands.SQLGetString(dbreader, 5);
                    Banking.NormalPassword = DBCommands.SQLGetString(dbreader, 6);
                    // GetFloat needs a single-precision column. Any other type throws, and the
                    // catch below returns the partly filled object.
                    Banking.NormalPerc = dbreader.IsDBNull(7) ? 0 : dbreader.GetFloat(7);
                    Banking.NormalProductID = DBCommands.SQLGetId(dbreader, 8);
                    Banking.NormalCurrencyID = DBCommands.SQLGetId(dbreader, 9);
                    Banking.MotoCode = DBCommands.SQLGetString(dbreader, 10);
                    Banking.MotoUsername = DBCommands.SQLGetString(dbreader, 11);
                    Banking.MotoPassword = DBCommands.SQLGetString(dbreader, 12);
                    Banking.MotoPerc = dbreader.IsDBNull(13) ? 0 : dbreader.GetFloat(13);
                    Banking.MotoProductID = DBCommands.SQLGetId(dbreader, 14);
                    Banking.MotoCurrencyID = DBCommands.SQLGetId(dbreader, 15);
                }

                dbreader.Close();
                con.Close();
            }
            catch
            {
                if (dbreader != null)
                    dbreader.Close();
                con.Close();
            }

            return Banking;
        }

        /// <summary>
        /// Has no check on the venue id. An id that matches no row simply gives an empty string, as
        /// does any exception.
        /// </summary>
        public static string GetBankingRedirectURL(int pVenueID)
        {
            OleDbDataReader dbreader = null;
            OleDbConnection con = DBCommands.newConnection();
            string Redirect = string.Empty;

            try
            {
                OleDbCommand dbcmd = new OleDbCommand("SELECT BankingRedirectURL FROM Clients (nolock) WHERE ClientID = " + pVenueID.ToString(), con);
                con.Open();
                dbreader = dbcmd.ExecuteReader();

                if (dbreader.Read())
                {
                    Redirect = DBCommands.SQLGetString(dbreader, 0);
                }

                dbreader.Close();
                con.Close();
            }
            catch
            {
                if (dbreader != null)
                    dbreader.Close();
                con.Close();
            }

            return Redirect;
        }
  
        /// <summary>
        /// Works in two steps. It reads the venue's PhysicalCountryID from Clients on the main
        /// connection, then reads Alpha2Code from SlCountries on the connection from
        /// newCRSConnection. The using blocks dispose each reader, command and connection even when
        /// an error occurs.
        /// </summary>
        public static string GetAlpha2Code(int pVenueID)
        {
            string cmd = "";
            OleDbCommand dbcmd;
            OleDbDataReader dbread = null;
            string Alpha2 = "";
            try
            {
                cmd = "SELECT PhysicalCountryID FROM Clients WITH (NOLOCK) WHERE ClientID = " + pVenueID.ToString();
                // -1 means no client row was found, and it skips the country lookup.
                int CountryId = -1;
                using (var conn = DBCommands.newConnection())
                {
                    using (dbcmd = new OleDbCommand(cmd, conn))
                    {
                        conn.Open();
                        using (dbread = dbcmd.ExecuteReader())
                        {
                            if (dbread.Read())
                                CountryId = DBCommands.SQLGetId(dbread, 0);
                        }
                    }
                }


                // Because the test is >= 0, a country id of 0 is still looked up.
                if (CountryId >= 0)
                {
                    using (var conn = DBCommands.newCRSConnection())
                    {
                        cmd = "SELECT Alpha2Code FROM SlCountries WITH (NOLOCK) WHERE CountryID = " + CountryId.ToString();

                        using (dbcmd = new OleDbCommand(cmd, conn))
                        {
                            conn.Open();
                            using (dbread = dbcmd.ExecuteReader())
                            {
                                if (dbread.Read())
                                    Alpha2 = DBCommands.SQLGetString(dbread, 0);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so callers get an empty string when either
                // lookup fails.
                DBCommands.WriteLog(ex, -1);
            }

            return Alpha2;
        }        
    }
}
