/*
 * Builds and checks the licence serial for a venue, plus an older scrambled serial format.
 * GetSerial assembles a pipe-separated text from the client record (scrambled name, status, demo
 * and upgrade flags, expiry date, then one product section per licensed product) and returns it
 * Base64-encoded. MayExecuteApp calls GetSerial, decodes that same text and reads the expiry date
 * and product sections back by position, so the field order written in GetSerial and read in
 * MayExecuteApp must stay in step. Product codes map to ShAppTypes by enum name, and the enum's
 * integer values are what the serial stores.
 */
using System;
using System.Data.OleDb;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Runtime.Serialization;


namespace LanteLio
{
	public class SdlSerial
	{
        //This contains the new SDL Serial encryption and decription methods

        const int cLen = 10;

        /// <summary>
        /// Substitution tables for oldencryptSerial: each digit 0 to 9 has five replacement
        /// characters, used in order as repeats of that digit are met.
        /// </summary>
        char[] zero = { 'A', 'U', 'x', 'n', 'T' };
        char[] one = { 'C', 'W', 'w', 'l', 'R' };
        char[] two = { 'E', 'Y', 'v', 'j', 'P' };
        char[] three = { 'G', 'a', 'u', 'h', 'N' };
        char[] four = { 'I', 'c', 't', 'f', 'L' };
        char[] five = { 'K', 'e', 's', 'd', 'J' };
        char[] six = { 'M', 'g', 'r', 'b', 'H' };
        char[] seven = { 'O', 'i', 'q', 'Z', 'F' };
        char[] eight = { 'Q', 'k', 'p', 'X', 'D' };
        char[] nine = { 'S', 'm', 'o', 'V', 'B' };



        public SdlSerial() 
        {
        }

        //--------------------------------------------------------------------------
        //This will return the serial for a specfic venue. The serial information will retrieved from the database
        public static string GetSerial(int pVenueID)
        {
            // Loads only the serial-related data for the venue and builds its serial, reading
            // products from the database.
            Client mClient = new Client();
            mClient.loadSerialInfo(pVenueID);
            return GetSerial(mClient);
        }


        //--------------------------------------------------------------------------
        public static string GetSerial(Client pClient, List<IncomeSplit> pClientProducts = null)
        {
            // A client with a negative ClientID gets an empty serial, which encodes to an empty
            // Base64 string.
            string serial = "";

            if (pClient.ClientID < 0)
            {
                return serial;
            }
            int venueStatusID = pClient.VenueStatusID;
            string venueName = pClient.Name;
            bool isDemo = pClient.DEMO;
            bool disallowUpgrade = pClient.DisallowUpgrade;
            // Demo clients expire on their stored demo date; every other client gets today plus
            // two months, so a non-demo serial is always two months ahead of the day it is built.
            DateTime serialExpire = isDemo ? pClient.DemoExpireDate : DateTime.Today.AddMonths(2);  //Demo Serial expiry date or active serial expiry date

            //Venue Name encoding
            serial += venueName.Substring(1, 1);
            // The name must have at least four characters or Substring throws. Characters 1, 3, 2
            // and 0 are written in that order, so "Oakwood" starts the serial as "awkO".
            serial += venueName.Substring(3, 1);
            serial += venueName.Substring(2, 1);
            serial += venueName.Substring(0, 1);

            //SerialInfo
            serial += "|" + venueStatusID.ToString();
            // Field order after the name: status ID, demo flag, upgrade flag, then the expiry as
            // dd/MM/yyyy, which MayExecuteApp reads back from fixed offsets 0, 3 and 6.
            serial += "|" + (isDemo ? "1" : "0");  //Demo indicator
            serial += "|" + (disallowUpgrade ? "1" : "0");  //DisallowUpgrade
            serial += "|" + serialExpire.Day.ToString("00") + "/" + serialExpire.Month.ToString("00") + "/" + serialExpire.Year.ToString("0000");

            //Products Sections
            if (pClientProducts == null)
            {
                // With no product list passed in, the client's income splits are loaded from the
                // database.
                pClientProducts = IncomeSplits.LoadClient(pClient.ClientID);
            }

            if (pClientProducts.Count > 0)
            {
                foreach (IncomeSplit income in pClientProducts)
                {
                    try
                    {
                        // Enum.Parse throws for codes that are not ShAppTypes names; the empty
                        // catch skips such a product so one bad code does not stop the serial.
                        SdlSerial.ShAppTypes appTypes = getProductCodeEnum(income.ProductCode);
                        // Enum.Parse also accepts numeric strings, so a code such as "-1" parses
                        // to a negative value, which is skipped here.
                        if ((int) appTypes < 0)
                        {
                            continue;
                        }
                        // Each section is "enumValue-count", where the count is the AllowedCount
                        // of the first split with the same code, for example "2-3" for RES with
                        // three allowed.
                        serial += "|" + ((int)appTypes).ToString() + "-" + getAppCountAllowed(appTypes, pClientProducts).ToString();
                    }
                    catch
                    { }
                }
            }
            else
            {

                //Allow backward compatibility
                if (pClient.Products.Count > 0)
                {
                    foreach (string pCode in pClient.Products)
                    {
                     
                        int prodEnum = -1;

                        try
                        {
                            // Older clients without income splits fall back to the plain product
                            // code list; codes that fail to parse stay at -1 and are skipped.
                            prodEnum = (int) SdlSerial.getProductCodeEnum(pCode);
                        }
                        catch
                        { }
                        if (prodEnum > -1)
                        {
                            // These sections read "value- 1", with a space; MayExecuteApp only
                            // uses the part before the dash, so the space has no effect there.
                            serial += "|" + ((int)SdlSerial.getProductCodeEnum(pCode)).ToString() + "- 1";
                        }
                    }
                }
            }
            // The finished text is UTF-8 encoded and then Base64-encoded; MayExecuteApp reverses
            // both steps.
            return System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(serial));
        }



        //--------------------------------------------------------------------------
		public string oldencryptSerial(System.DateTime expiryDate, string venueName, bool isSBE, bool isDemo, bool hasSupport, int appTypes)
		{
			//This funtion will encypt an seiral number for a vanue based on the information specified
			//Encription routine
			//1st date ser is followed by the venue name
			//The purpose of this is scramble the letters in the name
			//then the date is inserted into a array of Chars. Each number is then replaced with an equilavelent char 
			//2 represents C and therfore becomes c which is Date 2 in the array etc.  This is done for 20140731
			//if 2 and 3 then becomes 0 or 4 0 + expiryday, 4 + expiryDay
			
			//hasSupport + 3 + expiryDay -- 4
			//ShAppTypes + expDay --- 4

			try
			{
				// Produces a ten-character scrambled string plus three numeric suffixes; any
				// failure, such as a venue name shorter than four characters, makes the method
				// return an empty string.
				int i;
				int appNum = 0;
				int zeroCnt;
				int oneCnt;
				int twoCnt;
				int threeCnt;
				int fourCnt;
				int fiveCnt;
				int sixCnt;
				int sevenCnt;
				int eightCnt;
				int nineCnt;
				
				char[] sexpires = new char[10];
				string serial = "";
				
				//Convert the dates into chars
				string day;
				string month;
				string year;

				day = expiryDate.Day.ToString("00");
				month = expiryDate.Month.ToString("00");
				year = expiryDate.Year.ToString("0000");
				
				// "yyyy/MM/dd" is exactly ten characters, matching cLen, with the separators at
				// positions 4 and 7.
				char[] sdates = (year + "/" + month + "/" + day).ToCharArray();
				
				//add the encrypted name and split out the different date elements
				
				for (i = 0; i < cLen; i++)
				{
					// Positions 0, 1, 4 and 7 take name characters 1, 3, 2 and 0; positions 4 and
					// 7 are where the date had its slashes, so all date digits except the first
					// two year digits are kept.
					if (i == 0)
					{
						sexpires[i] = System.Convert.ToChar(venueName.Substring(1, 1));
					}
					else if (i == 1)
					{
						sexpires[i] = System.Convert.ToChar(venueName.Substring(3, 1));
					}
					else if (i == 4)
					{
						sexpires[i] = System.Convert.ToChar(venueName.Substring(2, 1));
					}
					else if (i == 7)
					{
						sexpires[i] = System.Convert.ToChar(venueName.Substring(0, 1));
					}
					else
					{
						sexpires[i] = sdates[i];
					}
				}

				zeroCnt = 0;
				oneCnt = 0;
				twoCnt = 0;
				threeCnt = 0;
				fourCnt = 0;
				fiveCnt = 0;
				sixCnt = 0;
				sevenCnt = 0;
				eightCnt = 0;
				nineCnt = 0;
                i = 0;
				
				for (i = 0; i < cLen; i++)
				{
					//1st four digits are unchanged
					//Introduce a seperator
					if ( (i > 1) && (i != 4) && (i != 7) )
					{
						// Only positions 2, 3, 5, 6, 8 and 9 hold date digits and get substituted.
						// Each repeat of a digit takes the next table entry, so the first '1'
						// becomes one[0] and the second one[1]; a digit appearing six times would
						// run past the five entries, throw and yield "".
						if (sexpires[i] == '0')
						{
							sexpires[i] = zero[zeroCnt];
							zeroCnt++;
						}
						else if (sexpires[i] == '1')
						{
							sexpires[i] = one[oneCnt];
							oneCnt++;
						}
						else if (sexpires[i] == '2')
						{
							sexpires[i] = two[twoCnt];
							twoCnt++;
						}
						else if (sexpires[i] == '3')
						{
							sexpires[i] = three[threeCnt];
							threeCnt++;
						}
						else if (sexpires[i] == '4')
						{
							sexpires[i] = four[fourCnt];
							fourCnt++;
						}
						else if (sexpires[i] == '5')
						{
							sexpires[i] = five[fiveCnt];
							fiveCnt++;
						}
						else if (sexpires[i] == '6')
						{
							sexpires[i] = six[sixCnt];
							sixCnt++;
						}
						else if (sexpires[i] == '7')
						{
							sexpires[i] = seven[sevenCnt];
							sevenCnt++;
						}
						else if (sexpires[i] == '8')
						{
							sexpires[i] = eight[eightCnt];
							eightCnt++;
						}
						else if (sexpires[i] == '9')
						{
							sexpires[i] = nine[nineCnt];
							nineCnt++;
						}
					}
				}
				
				// Spaces, which can come from the venue name, are written as '-'.
				foreach (char s in sexpires)
				{
					if (s == ' ')
					{
						serial = serial + '-';
					}
					else
					{
						serial = serial + s;
					}
				}

				
				// Adds a two-digit code from the expiry day: for day 9, an SBE demo adds "15", an
				// SBE non-demo "14" and a non-SBE "12".
				if (isSBE)
				{
					if (isDemo)
						serial = serial + (expiryDate.Day + 6).ToString("00");
					else
						serial = serial + (expiryDate.Day + 5).ToString("00");
				}
				else
					serial = serial + (expiryDate.Day + 3).ToString("00");

				if (hasSupport)
					serial = serial + (expiryDate.Day + 4).ToString("00");
				else
					serial = serial + (expiryDate.Day + 3).ToString("00");

				// Adds the app value plus the expiry day as four digits: appTypes 3 on day 9 adds
				// "0012". The support code before it is day+4 with support and day+3 without, so
				// day 9 gives "13" or "12".
				serial = serial + (appTypes + expiryDate.Day).ToString("0000");
				
				return serial.Trim();
			}
			catch
			{
				return "";
			}
		}


        //--------------------------------------------------------------------------
        [Flags]
        public enum ShAppTypes
        {
            /// <summary>
            /// These integer values are written into serials and compared in MayExecuteApp, so
            /// changing a value changes which product an existing serial grants. The values up to
            /// 8192 and from 0x4000 upward are single bits, while the block from 8193 counts up by
            /// one. EnumMember marks each member for data contract serialisation.
            /// </summary>
            [EnumMember]
            ShTests =		        0,
            [EnumMember]
            ShBOS =			        1,
            [EnumMember]
            RES =			        2,
            [EnumMember]
            ShRESTORE =		        4,
            [EnumMember]
            ShBANK =		        8,
            [EnumMember]
            ShINT =			        16,
            [EnumMember]
            DBMaint =		        32,
            [EnumMember]
            ShCSales =		        64,
            [EnumMember]
            CMS =			        128,
            [EnumMember]
            CSS =			        256,
            [EnumMember]
            ShServer =		        512,
            [EnumMember]
            NB =			        1024,
            [EnumMember]
            POS =			        2048,
            [EnumMember]
            ShConvert =	            4096,
            [EnumMember]
            POSAdmin =              8192,

            //Lordalia 4 version
            [EnumMember]
            WCF =                   8193,
            [EnumMember]
            ACC =                   8194,
            [EnumMember]
            CRS =                   8195,
            [EnumMember]
            WEB =                   8196,
            [EnumMember]
            LITE =                  8197,
            [EnumMember]
            TEL =                   8198,
            [EnumMember]
            SMS =                   8199,
            [EnumMember]
            POSI_P =                8200,
            [EnumMember]
            POSI_G =                8201,
            [EnumMember]
            POSI_O =                8202,
            [EnumMember]
            DEMO =                  8203,
            [EnumMember]
            GOA =                   8204,
            [EnumMember]
            POSAPP =                8205,
            [EnumMember]
            CHECKIN =               8206,
            [EnumMember]
            CHECKOUT =              8207,
            [EnumMember]
            EGUESS =                8208,
            [EnumMember]
            EPAY =                  8209,
            [EnumMember]
            MJEST =                 8210,
            [EnumMember]
            MPAY =                  8211,
            [EnumMember]
            PAS =                   8212,
            [EnumMember]
            SAGEONE =               8213,
            [EnumMember]
            GREVUE =                8214,
            [EnumMember]
            REM =                   8215,
            [EnumMember]
            SCHAN =                 8216,
            [EnumMember]
            SITE =                  8217,
            [EnumMember]
            STAAH =                 8218,
            [EnumMember]
            Trevpar =               8219,
            [EnumMember]
            eGuest =                8220,
            [EnumMember]
            eRes =                  8221,
            [EnumMember]
            HW =                    8222,
            [EnumMember]
            RM =                    8223,
            [EnumMember]
            REP =                   8224,
            [EnumMember]
            LordaliaWeb =             8225,
            [EnumMember]
            BPay =                  8226,

            //Lordalia 5
            [EnumMember]
            Housekeeping =          0x00004000,
            [EnumMember]
            OOS =                   0x00008000,
            [EnumMember]
            ECOM =                  0x00010000,
            [EnumMember]
            SAOOS =                 0x00020000

        }


        /// <summary>
        /// Holds the first thirteen product values under earlier names, with the same numbers as
        /// ShAppTypes.
        /// </summary>
        public enum ShOldAppTypes
        {
            ShTests =		        0,
			ShBOS =			        1,
			ShRES =			        2,
			ShRESTORE =		        4,
			ShBANK =		        8,
			ShINT =			        16,
			ShDBMaint =		        32,
			ShCSales =		        64,
			ShCMS =			        128,
			ShCSS =			        256,
			ShServer =		        512,
			ShNBint =		        1024,
			ShPOS =			        2048
        }

        /// <summary>
        /// The field reads as 0 while being initialised, so the value is 2|1|32|64, which is 99.
        /// </summary>
        public static int defaultApps = defaultApps | (int) ShAppTypes.RES | (int) ShAppTypes.ShBOS | (int) ShAppTypes.DBMaint | (int) ShAppTypes.ShCSales;

		//---------------------------------------------------------------------
		//---------------------------------------------------------------------

        public static ShAppTypes getProductCodeEnum(string pProdCode)
        {
            ShAppTypes rProdEnum;

            // The stored code "CHECK-IN" cannot be an enum name because of its dash, so it is
            // mapped by hand; getAppCountAllowed maps it back the other way.
            if (pProdCode == "CHECK-IN")
            {
                rProdEnum = SdlSerial.ShAppTypes.CHECKIN;
            }
            else
            {
                // Matching is case-sensitive, and an unknown code throws ArgumentException, which
                // callers in this class catch.
                rProdEnum = (ShAppTypes)Enum.Parse(typeof(ShAppTypes), pProdCode);
            }
            return rProdEnum;
        }

        //.................................................................
        public static ShAppTypes getProductCodeEnum(int pProdID)
        {
            // Enum.ToObject does not check that the value is defined, so any integer comes back
            // cast to ShAppTypes.
            return (ShAppTypes) Enum.ToObject(typeof(ShAppTypes), pProdID);
        }


        //.................................................................
        public static String getProductCodeDescription(string pProdCode)
        {
            // Unknown codes still throw from getProductCodeEnum before the switch is reached; only
            // parseable codes without a case fall to the default.
            string rDesc = "";

            switch (getProductCodeEnum(pProdCode))
            {
                case ShAppTypes.RES:
                    rDesc = "Reservations";
                    break;
                case ShAppTypes.CMS:
                    rDesc = "Conference Management System";
                    break;
                case ShAppTypes.CSS:
                    rDesc = "Casual Sale System";
                    break;
                case ShAppTypes.NB:
                    rDesc = "NightsBridge";
                    break;
                case ShAppTypes.POS:
                    rDesc = "Point Of Sales";
                    break;
                case ShAppTypes.WCF:
                    rDesc = "Enterprise with Cloud Activation";
                    break;
                case ShAppTypes.ACC:
                    rDesc = "Accounting Integration";
                    break;
                case ShAppTypes.CRS:
                    rDesc = "Central Reservation";
                    break;
                case ShAppTypes.WEB:
                    rDesc = "Own Website Reservation";
                    break;
                case ShAppTypes.LITE:
                    rDesc = "Lordalia Lite";
                    break;
                case ShAppTypes.TEL:
                    rDesc = "Telephone Interface";
                    break;
                case ShAppTypes.SMS:
                    rDesc = "SMS Service";
                    break;
                case ShAppTypes.POSI_P:
                    rDesc = "POS Integration Pilot";
                    break;
                case ShAppTypes.POSI_G:
                    rDesc = "POS Integration Gaap";
                    break;
                case ShAppTypes.POSI_O:
                    rDesc = "POS Integration Other";
                    break;
                case ShAppTypes.DEMO:
                    rDesc = "Demostration";
                    break;
                case ShAppTypes.GOA:
                    rDesc = "Guest Online Accounts";
                    break;

                case ShAppTypes.POSAPP:
                    rDesc = "Point of Sale Application";
                    break;
                case ShAppTypes.CHECKIN:
                    rDesc = "Check-In Application";
                    break;
                case ShAppTypes.CHECKOUT:
                    rDesc = "Check-Out Application";
                    break;
                case ShAppTypes.EGUESS:
                    rDesc = "EGUESS";
                    break;
                case ShAppTypes.EPAY:
                    rDesc = "Lordalia eCommerce";
                    break;
                case ShAppTypes.MJEST:
                    rDesc = "Majestic";
                    break;
                case ShAppTypes.MPAY:
                    rDesc = "Lordalia mobile Payments";
                    break;
                case ShAppTypes.PAS:
                    rDesc = "Pastel Integration";
                    break;
                case ShAppTypes.SAGEONE:
                    rDesc = "Sage One Pastel";
                    break;
                case ShAppTypes.GREVUE:
                    rDesc = "Guest Revue";
                    break;
                case ShAppTypes.REM:
                    rDesc = "Remote Reservation";
                    break;
                case ShAppTypes.SCHAN:
                    rDesc = "Lordalia Channels";
                    break;
                case ShAppTypes.SITE:
                    rDesc = "Jalvanix Interface";
                    break;
                case ShAppTypes.STAAH:
                    rDesc = "Staah Interface";
                    break;
                case ShAppTypes.Trevpar:
                    rDesc = "Trevpanworld";
                    break;
                case ShAppTypes.eGuest:
                    rDesc = "eGuest";
                    break;
                case ShAppTypes.eRes:
                    rDesc = "eRes Interface";
                    break;
                case ShAppTypes.HW:
                    rDesc = "Special";
                    break;
                case ShAppTypes.RM:
                    rDesc = "Booking.Com Rate Manager";
                    break;
                case ShAppTypes.REP:
                    rDesc = "Lordalia Replication";
                    break;
                case ShAppTypes.LordaliaWeb:
                    rDesc = "Lordalia WEB";
                    break;
                default:
                    // Known codes without a description, such as ShBOS, are shown as the raw code.
                    rDesc = pProdCode;
                    break;
            }
            return rDesc;
        }


        //.................................................................
        private static int getAppCountAllowed(ShAppTypes pProd, List<IncomeSplit> pClientProducts)
        {
            // Returns the AllowedCount of the first split whose ProductCode equals the enum name,
            // or 0 if none matches.
            int rAppsCount = 0;

            string appCode = pProd.ToString().Trim();
            
            // Reverses the "CHECK-IN" mapping done in getProductCodeEnum so the lookup matches the
            // stored code.
            if (pProd == ShAppTypes.CHECKIN)
            {
                appCode = "CHECK-IN";
            }

            foreach (IncomeSplit i in pClientProducts)
            {
                if (i.ProductCode == appCode)
                {
                    rAppsCount = i.AllowedCount;
                    break;
                }

            }
            return rAppsCount;
        }

        //.................................................................
        public static bool MayExecuteApp(int pClientID, int pAppEnumID)
        {
            DateTime serialDate = DateTime.Today;

            // The serial is rebuilt from the database on each call rather than taken from the
            // client.
            byte[] data = Convert.FromBase64String(SdlSerial.GetSerial(pClientID));
            string temp = System.Text.Encoding.UTF8.GetString(data);

            char stringSplitChar = '|';
            
            // Parts are 0 name, 1 status, 2 demo, 3 upgrade, 4 expiry and then product sections
            // from 5; an empty serial for an unknown client splits into one part and returns false
            // below.
            string[] splitResults = temp.Split(stringSplitChar);

            //If no products section
            if (splitResults.Length <= 3)
            {
                return false;
            }

            //Activation Date
            int day = Convert.ToInt32(splitResults[4].Substring(0, 2));
            // The expiry is dd/MM/yyyy, so day, month and year sit at offsets 0, 3 and 6.
            int month = Convert.ToInt32(splitResults[4].Substring(3, 2));
            int year = Convert.ToInt32(splitResults[4].Substring(6, 4));
            serialDate = new DateTime(year, month, day);
            
            // A serial expiring today still passes; only a date before today is refused.
            if (serialDate.Date < DateTime.Now.Date)
            {
                return false;
            }
            
            if (splitResults.Length > 4)
            {
                char stringSplitProdCountChar = '-';
                string[] splitProdCount = new string[0];

                // Only the enum value before the dash is compared; the allowed count after it is
                // not checked, so any licensed product section grants the app.
                for (int index = 5; index < splitResults.Length; index++)
                {
                    splitProdCount = splitResults[index].Split(stringSplitProdCountChar);
                    if (pAppEnumID == Convert.ToInt32(splitProdCount[0]))
                    {
                        return true;
                    }
                }
            }
            return false;
        }




    }

    /// <summary>
    /// A serialisable set of product and status flags; a new instance has status -1 and every flag
    /// false.
    /// </summary>
    [Serializable]
    public class SdlSerialProductsDTO
    {
        public int VenueStatusID { set; get; }
        public bool POS { set; get; }  
        public bool isDemo {set; get;}
        public bool TEL { set; get; }
        public bool CMS { set; get; }
        public bool CSS { set; get; }
        public bool NBINT { set; get; }
        public bool DEMO { set; get; }
        public bool LordaliaPOS { set; get; }
        public bool DisallowUpgrade { set; get; }
        public bool RequestBackup { set; get; }
        
        public SdlSerialProductsDTO()
        {
            this.VenueStatusID = -1;
            this.isDemo = this.POS = this.TEL = this.CMS = this.CSS = this.NBINT = this.DEMO = this.LordaliaPOS = this.DisallowUpgrade = this.RequestBackup = false;
        }

    }
}
