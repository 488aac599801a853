/*
 * Reads and writes venue data: room availability for a date range, the active venue's POS prompt
 * settings, void reasons, check-in and eGuest field settings, the venue's foreign currency, two
 * venue text columns, and the running environment taken from a cached address. Each database
 * method opens its own handler from DatabaseHandler.GetDatabaseHandler and runs one command. On
 * any exception it logs the error as a Database entry and rethrows it wrapped with a fixed
 * message. The three availability queries share one filter that leaves out products booked over
 * the range. Some methods read the venue from GarletorCache.ActiveVenue, so that cache must be
 * loaded first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Data.Common;
using DatabaseHandlers.DatabaseInterface;
using DatabaseHandlers;
using System.Data;
using Newtonsoft.Json;
using CurrencyCodes;
using Newtonsoft.Json.Linq;
using SBase;

namespace BelraBex
{
    /// <summary>
    /// Hotel Specific Information
    /// </summary>
    public partial class SdlVenueInfo
    {
        /// <summary>
        /// Venue settings held as a value type, so assigning it copies every field; until set,
        /// strings are null, numbers zero, flags false and the Guid fields Guid.Empty.
        /// </summary>
        public struct ActiveVenueInfoStruct
        {
            public int VenueID;
            public int AccountID;
            public string Name;
            public string Child1Text;
            public string Child2Text;
            public string Child3Text;
            public string ContactText1;
            public string ContactText2;
            public string ReservationText1;
            public string ReservationText2;
            public string ReservationText3;
            public string ReservationText4;
            public string CMSTimeArrive;
            public string CMSTimeDepart;
            public string TimeArrive;
            public string TimeDepart;
            public string TentativeText;

            public int DefaultTitleID;
            public int DefaultRateNameID;
            public int DefaultReservationRateNameID;
            public int DefaultConferenceReservationRateNameID;
            public string ContactDatabaseName;
            public bool PromptReason;
            public bool SurveyActive;
            public bool SurveyManualControl;
            public float ConfDepositPercentage;
            public float DepositPercentage;
            public int AccountingSystem;
            public string AccountingCompanyName;
            public bool ManageByInvoiceControl;
            public bool BOSinCMS;
            public int ServerNo;
            public bool ESDActive;
            public string VenueType;
            public bool AllowInvoiceCancel;
            public bool AllowTransReverseAny;
            public bool AllowTransEditAny;
            public bool CommAutomate;
            public bool ActiveOutsInPOS;
            public bool AutoInvPostedDebtorsFromPOS;
            public bool SingleGroupContact;
            public int PayNowID;
            public int IDPrefix;
            public bool AllowSMSWebservice;
            public bool AllowGOAWebservice;
            public bool AllowEGuest;
            public int ReplicateOptionsMaster;
            public int ReplicateOptionsSlave1;
            public int ReplicateOptionsSlave2;
            public int DefaultCMSCalenderView;
            public string CalendarDisplay;
            public int ForceDayEndDays;
            public bool ForceCashupsBeforeDayEnd;
            public bool PermitInHouseCheckedOutOnly;
            public bool PermitActiveOutDayEnd;
            public int InterfaceUserID;
            public string VATRegNo;
            public bool AutoCancelReservations;
            public bool ShareContactDatabase;
            public bool CancelReservationWithPayments;
            public bool ForceDepositPayment;
            public bool EnforceBussinessSource;
            public long PayGateCompanyID;
            public string PayGatePassword;
            public bool SaveCancelAsNoShow;
            public bool ForceTaxSelection;
            public bool AllocateSupervisorPaymentsToWaiter;
            public int DefaultCountryID;
            public bool EmployeeDoNotify;
            public int EmployeeNotifyID;
            public bool EmployeeGroupDoNotify;
            public int EmployeeNotifyGroupID;
            public bool PromptCashup;
            public int KeyCardProvider;
            public string ThirdPartyServer;
            public bool PreventNonZeroCutCard;
            /// <summary>
            /// Held as the Enums.AutomateTransConsts enum rather than a raw int, so only the values
            /// that enum defines are meant to be assigned.
            /// </summary>
            public Enums.AutomateTransConsts AutomateTrans;
            public string BirthdayMessage;
            public string BirthdayEmailSubject;
            public string AnniversaryMessage;
            public string AnniversaryEmailSubject;
            public bool EnforceReason;
            public bool EnforceReservationText1;
            public bool EnforceReservationText2;
            public bool EnforceReservationText3;
            public bool EnforceReservationText4;
            public string PastelDebtorControlAccount;
            public bool PostSummaryTotals;
            public bool CRSActive;
            public string CheckInEmailSubject;
            public string CheckInEmailSMSBody;
            public int CurrencyNumber;
            public string CurrencySymbol;
            public bool ActivateForeignCurrency;
            public int ForeignCurrencyID;
            public bool PreOrderProductsOnCheckInApp;
            public string PreCheckInMessage;
            public string EnforcePhotoMessage;
            public string EnforceImageMessage;
            public string WebSite;
            public string PhotoButtonText;
            public string AttachPhotoButtonText;
            public string AutomatedEmailMessage;
            public bool ManagePOSGratuities;
            public bool ManageRESGratuities;
            public string EGuestMessage;
            public int PreCheckInHTMLDocID;
            public string EmailManager;
            public string AutomatedNotifyEmail1;
            public string AutomatedNotifyEmail2;
            public bool SetIntCatTaxed;
            public string PastelDeliveryCode;
            public string PastelDeliveryDescription;
            public int PastelDeliveryID;
            public Guid PastelDeliveryGuid;
            public string PastelSupDiscCode;
            public string PastelSupDiscDescription;
            public int PastelSupDiscID;
            public Guid PastelSupDiscGuid;
            public int PastelDepositID;
            public int PastelRCDepositID;
            public string PastelRCDepositCode;
            public string PastelRCDepositDescription;
            public string AccountingAnalysisTypeID;
            public string AccAnalysisTypeDescription;
            public string PastelPurchasesTaxItemCode;
            public bool MapByCategory;
            public bool MapBySubCategory;
            public bool MapRevCentres;
            public Guid PastelDepositGuid;
            public int AutoLogoutTime;
            public bool PostPaymentsSummary;
            public string SupplierPrefix;
            public bool SendGuestConfirmationSMS;
            public bool SendVenueConfirmationSMS;
            public string SMSConfNumbers;
        }

        /// <summary>
        /// Gets a the available room products for a date range AND room product type
        /// </summary>
        public List<Structs.AllAvailableWizardRooms> GetAvailableWizardRooms(DateTime pStartDate, DateTime pEndDate, bool pIs24Hours)
        {
            // Declared outside the loop so each row's id can be compared with the id of the group
            // being built in NewRoom.
            int ProductID = 0;
            var AvailRooms = new List<Structs.AllAvailableWizardRooms>();
            try
            {
                // The struct is declared without new, so every field is assigned before use;
                // ProductID -1 marks that no row has been read yet, and the checks below test for
                // a positive id.
                Structs.AllAvailableWizardRooms NewRoom;
                NewRoom.Count = 0;
                NewRoom.Rooms = "";
                NewRoom.Description = "";
                NewRoom.ProductID = -1;
                NewRoom.ProductTypeID = -1;
                NewRoom.Is24Hour = true;
                // Reservations are matched on the same Is24Hours flag as pIs24Hours, so a booking
                // with the other flag does not take a room out of this list. The subselect on
                // GarletorProductTypes supplies column 4, the type's Is24Hours value.
                string CommandText = "SELECT ProductID,Name,Description,ProductTypeID,(SELECT PT.Is24Hours FROM SdlProductTypes PT WHERE PT.ProductTypeID=SdlProducts.ProductTypeID) FROM SdlProducts"
                                    + " WHERE VenueID = " + VenueID.ToString()
                                    + " AND IsActive = " + DatabaseHandler.SQLBoolean(true)
                                    + " AND IsHidden = " + DatabaseHandler.SQLBoolean(false)
                                    + " AND ProductID NOT IN (SELECT ProductID FROM SdReservations WHERE DateDepart > @DateDepart AND DateArrival <= @DateArrival"
                                    + " AND VenueID = " + VenueID.ToString()
                                    + " AND SdReservations.Is24Hours=" + DatabaseHandler.SQLBoolean(pIs24Hours)
                                    + " AND TempStorage = " + DatabaseHandler.SQLBoolean(false)
                                    + " AND NoShow = " + DatabaseHandler.SQLBoolean(false)
                                    + " AND IsActive = " + DatabaseHandler.SQLBoolean(true)
                                       + " AND IsConference = " + DatabaseHandler.SQLBoolean(false) +")"
                                    + " AND ProductTypeID IN (SELECT ProductTypeID FROM SdlProductTypes"
                                    + " WHERE SdlProductTypes.ProductTypeType = " + (byte)Structs.InventoryType.Room
                                    + " AND VenueID = " + VenueID.ToString()
                                    + " AND Is24Hours=" + DatabaseHandler.SQLBoolean(pIs24Hours)
                                    + " AND IsActive = " + DatabaseHandler.SQLBoolean(true) + ")";

                CommandText += " ORDER BY ProductTypeID";

                using (IDatabase CRSDatabase = DatabaseHandler.GetDatabaseHandler()) // default connection will be used
                {
                    CRSDatabase.CreateCommand(CommandText);
                    CRSDatabase.AddParameter("@DateDepart", DbType.DateTime, pStartDate.Date, ParameterDirection.Input);
                    // Together with @DateDepart this selects overlapping bookings: a booking
                    // blocks a product when it departs after the start date and arrives on or
                    // before the last night. For a stay from the 10th to the 12th, @DateArrival is
                    // the 11th, so a booking arriving on the 12th or departing on the 10th does
                    // not block it.
                    CRSDatabase.AddParameter("@DateArrival", DbType.DateTime, pEndDate.AddDays(-1).Date, ParameterDirection.Input);
                    using (DbDataReader Reader = CRSDatabase.ExecuteReader())
                    {
                        while (Reader.Read())
                        {
                            // Rows whose ProductID matches the previous row's are merged into one
                            // entry, so only consecutive rows group together; the query sorts only
                            // by ProductTypeID.
                            ProductID = CRSDatabase.SQLGetId(Reader, 0);
                            // A new id closes the current group: it is added to the list as a copy
                            // and the fields are reset. On the first row NewRoom.ProductID is
                            // still -1, so nothing is added.
                            if ((NewRoom.ProductID > 0) && (NewRoom.ProductID != ProductID))
                            {
                                AvailRooms.Add(NewRoom);
                                NewRoom.Count = 0;
                                NewRoom.Rooms = "";
                                NewRoom.Description = "";
                                NewRoom.ProductID = -1;
                                NewRoom.ProductTypeID = -1;
                                NewRoom.Is24Hour = true;
                            }
                            NewRoom.Count++;
                            // Names are appended with no separator, so two merged rows named A and
                            // B give Rooms "AB" and Count 2.
                            NewRoom.Rooms += CRSDatabase.SQLGetString(Reader, 1);
                            NewRoom.Description = CRSDatabase.SQLGetString(Reader, 2);
                            NewRoom.ProductID = ProductID;
                            NewRoom.ProductTypeID = CRSDatabase.SQLGetId(Reader, 3);
                            // Column 4 is the Is24Hours value of the product's type, read from the
                            // subselect in the query.
                            NewRoom.Is24Hour = CRSDatabase.SQLGetBoolean(Reader, 4);
                        }
                        // Adds the last open group, which the loop never reaches; when the reader
                        // returns no rows ProductID is still -1 and the list is returned empty.
                        if (NewRoom.ProductID > 0)
                        {
                            AvailRooms.Add(NewRoom);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Database);
                // The original exception is kept as the inner exception, and the caller gets no
                // partial list, since the return is never reached.
                throw new Exception("Could not count product types", ex);
            }
            return AvailRooms;
        }

        /// <summary>
        /// Return list of available room products with their types and descriptions;
        /// </summary>
        public List<Structs.AvailableProductType> GetAvailProductTypes(DateTime pStartDate, DateTime pEndDate)
        {
            // Holds the type of the current row, compared with NewRoom.ProductTypeID to decide
            // when a type group ends.
            int ProductTypeID = 0;
            int ProductID = 0;
            string Name = "";
            var AvailRooms = new List<Structs.AvailableProductType>();
            try
            {
                Structs.AvailableProductType NewRoom;
                // The group holds lists, so one entry collects every available product id and name
                // of a single product type.
                NewRoom.ProductID = new List<int>();
                NewRoom.Count = 0;
                NewRoom.Rooms = new List<string>();
                NewRoom.Description = "";
                NewRoom.ProductTypeID = -1;
                // Rows are ordered by ProductTypeID, then Description, so all rows of one type
                // arrive together for the grouping below, which only joins consecutive rows.
                string CommandText = "SELECT ProductID,ProductTypeID,Name,Description FROM SdlProducts"
                                    + " WHERE VenueID = " + VenueID.ToString()
                                    + " AND IsActive = " + DatabaseHandler.SQLBoolean(true)
                                    + " AND IsHidden = " + DatabaseHandler.SQLBoolean(false)
                                    + " AND ProductID NOT IN (SELECT ProductID FROM SdReservations WHERE DateDepart > @DateDepart AND DateArrival <= @DateArrival"
                                    + " AND VenueID = " + VenueID.ToString()
                                    + " AND SdReservations.Is24Hours=" + DatabaseHandler.SQLBoolean(true)
                                    + " AND TempStorage = " + DatabaseHandler.SQLBoolean(false)
                                    + " AND NoShow = " + DatabaseHandler.SQLBoolean(false)
                                    + " AND IsActive = " + DatabaseHandler.SQLBoolean(true) +
                                       " AND IsConference = " + DatabaseHandler.SQLBoolean(false) +")"
                                    + " AND ProductTypeID IN (SELECT ProductTypeID FROM SdlProductTypes"
                                    + " WHERE SdlProductTypes.ProductTypeType = " + (byte)Structs.InventoryType.Room
                                    + " AND VenueID = " + VenueID.ToString()
                                    + " AND Is24Hours=" + DatabaseHandler.SQLBoolean(true)
                                    + " AND IsActive = " + DatabaseHandler.SQLBoolean(true) + ")"
                                    + " ORDER BY ProductTypeID, Description";
                using (IDatabase CRSDatabase = DatabaseHandler.GetDatabaseHandler()) // default connection will be used
                {
                    CRSDatabase.CreateCommand(CommandText);
                    CRSDatabase.AddParameter("@DateDepart", DbType.DateTime, pStartDate.Date, ParameterDirection.Input);
                    // Last night of the stay: an end date of the 12th becomes the 11th, so a
                    // booking arriving on the end date does not count as overlapping.
                    CRSDatabase.AddParameter("@DateArrival", DbType.DateTime, pEndDate.AddDays(-1).Date, ParameterDirection.Input);
                    using (DbDataReader Reader = CRSDatabase.ExecuteReader())
                    {
                        while (Reader.Read())
                        {

                            ProductID = CRSDatabase.SQLGetId(Reader, 0);
                            ProductTypeID = CRSDatabase.SQLGetId(Reader, 1);
                            Name = CRSDatabase.SQLGetString(Reader, 2);
                            // A change of ProductTypeID closes the current group; for example
                            // three rooms of type 5 followed by one of type 7 give entries with
                            // Count 3 and Count 1.
                            if ((NewRoom.ProductTypeID > 0) && (NewRoom.ProductTypeID != ProductTypeID))
                            {

                                AvailRooms.Add(NewRoom);
                                // New lists are required here: the entry just added holds
                                // references to the old lists, so clearing and reusing them would
                                // empty the entry already in AvailRooms.
                                NewRoom.ProductID = new List<int>();
                                NewRoom.Count = 0;
                                NewRoom.Rooms = new List<string>();
                                NewRoom.Description = "";
                                NewRoom.ProductTypeID = -1;
                            }
                            NewRoom.ProductID.Add(ProductID);
                            NewRoom.Count++;
                            NewRoom.Rooms.Add(Name);
                            // Overwritten on every row, so each group keeps the description of its
                            // last row, which is the highest Description in that type because of
                            // the sort order.
                            NewRoom.Description = CRSDatabase.SQLGetString(Reader, 3);
                            NewRoom.ProductTypeID = ProductTypeID;
                        }
                        // Adds the final type group; with no rows ProductTypeID is still -1 and an
                        // empty list is returned.
                        if (NewRoom.ProductTypeID > 0)
                        {
                            AvailRooms.Add(NewRoom);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Database);
                throw new Exception("Could not count product types", ex);
            }
            return AvailRooms;
        }

        /// <summary>
        /// Gets a the available room products for a date range
        /// </summary>
        public List<Structs.AllAvailableRooms> GetAvailableRooms(DateTime pStartDate, DateTime pEndDate)
        {
            int ProductID = 0;
            var AvailRooms = new List<Structs.AllAvailableRooms>();
            try
            {
                Structs.AllAvailableRooms NewRoom;
                NewRoom.Count = 0;
                NewRoom.Rooms = "";
                NewRoom.Description = "";
                NewRoom.ProductID = -1;
                // The same availability filter as the other two queries, fixed to 24-hour bookings
                // and types, with no type columns and sorted by Description.
                string CommandText = "SELECT ProductID,Name,Description FROM SdlProducts"
                                    + " WHERE VenueID = " + VenueID.ToString()
                                    + " AND IsActive = " + DatabaseHandler.SQLBoolean(true)
                                    + " AND IsHidden = " + DatabaseHandler.SQLBoolean(false)
                                    + " AND ProductID NOT IN (SELECT ProductID FROM SdReservations WHERE DateDepart > @DateDepart AND DateArrival <= @DateArrival"
                                    + " AND VenueID = " + VenueID.ToString()
                                    + " AND SdReservations.Is24Hours=" + DatabaseHandler.SQLBoolean(true)
                                    + " AND TempStorage = " + DatabaseHandler.SQLBoolean(false)
                                    + " AND NoShow = " + DatabaseHandler.SQLBoolean(false)
                                    + " AND IsActive = " + DatabaseHandler.SQLBoolean(true) +
                                       " AND IsConference = " + DatabaseHandler.SQLBoolean(false) +")"
                                    + " AND ProductTypeID IN (SELECT ProductTypeID FROM SdlProductTypes"
                                    + " WHERE SdlProductTypes.ProductTypeType = " + (byte)Structs.InventoryType.Room
                                    + " AND VenueID = " + VenueID.ToString()
                                    + " AND Is24Hours=" + DatabaseHandler.SQLBoolean(true)
                                    + " AND IsActive = " + DatabaseHandler.SQLBoolean(true) + ")"
                                    + " ORDER BY Description";
                using (IDatabase CRSDatabase = DatabaseHandler.GetDatabaseHandler()) // default connection will be used
                {
                    CRSDatabase.CreateCommand(CommandText);
                    CRSDatabase.AddParameter("@DateDepart", DbType.DateTime, pStartDate.Date, ParameterDirection.Input);
                    // The stay's last night, one day before pEndDate; the time of day is dropped
                    // from both parameters by .Date.
                    CRSDatabase.AddParameter("@DateArrival", DbType.DateTime, pEndDate.AddDays(-1).Date, ParameterDirection.Input);
                    using (DbDataReader Reader = CRSDatabase.ExecuteReader())
                    {
                        while (Reader.Read())
                        {
                            ProductID = CRSDatabase.SQLGetId(Reader, 0);
                            // Merges consecutive rows sharing a ProductID; Rooms concatenates
                            // their names without a separator and Count counts them.
                            if ((NewRoom.ProductID > 0) && (NewRoom.ProductID != ProductID))
                            {
                                AvailRooms.Add(NewRoom);
                                NewRoom.Count = 0;
                                NewRoom.Rooms = "";
                                NewRoom.Description = "";
                                NewRoom.ProductID = -1;
                            }
                            NewRoom.Count++;
                            NewRoom.Rooms += CRSDatabase.SQLGetString(Reader, 1);
                            NewRoom.Description = CRSDatabase.SQLGetString(Reader, 2);
                            NewRoom.ProductID = ProductID;
                        }
                        // Adds the last group once the reader is exhausted; nothing is added when
                        // no row was read.
                        if (NewRoom.ProductID > 0)
                        {
                            AvailRooms.Add(NewRoom);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Database);
                throw new Exception("Could not count product types", ex);
            }
            return AvailRooms;
        }

        /// <summary>
        /// Reads a venue's VenueType for any venue id given, not only the active venue. It returns
        /// an empty string when no row matches or the column is NULL.
        /// </summary>
        public static String GetVenueType(int pVenueID)
        {
            String VenueType = "";
            try
            {
                // WITH (NOLOCK) lets this read go ahead without waiting on locks held by other
                // transactions, so it may see uncommitted data.
                string CommandText = "SELECT VenueType FROM SdVenues WITH (NOLOCK) WHERE VenueID=" + pVenueID.ToString();
                using (IDatabase CRSDatabase = DatabaseHandler.GetDatabaseHandler()) // default connection will be used
                {
                    CRSDatabase.CreateCommand(CommandText);
                    using (DbDataReader Reader = CRSDatabase.ExecuteReader())
                    {
                        if (Reader.Read())
                        {
                            VenueType = Reader.IsDBNull(0) ? "" : Reader.GetString(0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Database);
                throw new Exception("Could not load venueType", ex);
            }
            return VenueType;
        }

        /// <summary>
        /// Reads the active venue from GarletorCache. If no row matches, the returned struct keeps
        /// default values: VenueId 0, PromptReason false, and null texts.
        /// </summary>
        public static PosVenueDetails LoadPosVenueDetails()
        {
            PosVenueDetails posVenueDetails = new PosVenueDetails();

            try
            {
                // TOP 1 limits the result to a single row. The venue id is taken from
                // GarletorCache.ActiveVenue, so the cache must be loaded before this is called.
                string commandString = "SELECT TOP 1 VenueID ,PromptReason,Child1Text,Child2Text,Child3Text FROM SdVenues WHERE VenueID=" + GarletorCache.ActiveVenue.VenueID.ToString();
                using (IDatabase database = DatabaseHandler.GetDatabaseHandler())
                {
                    database.CreateCommand(commandString);
                    using (DbDataReader dataReader = database.ExecuteReader())
                    {
                        if (dataReader.Read())
                        {
                            posVenueDetails.VenueId = database.SQLGetId(dataReader, 0);
                            // PromptReason is read with the reader's GetBoolean directly, while
                            // the id and texts go through the database helpers.
                            posVenueDetails.PromptReason = dataReader.GetBoolean(1);
                            posVenueDetails.Child1Text = database.SQLGetString(dataReader, 2);
                            posVenueDetails.Child2Text = database.SQLGetString(dataReader, 3);
                            posVenueDetails.Child3Text = database.SQLGetString(dataReader, 4);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Database);
                throw new Exception("Could not load POS venue details", ex);
            }

            return posVenueDetails;
        }

        /// <summary>
        /// The result type of LoadPosVenueDetails, with one field per selected column in query
        /// order.
        /// </summary>
        public struct PosVenueDetails
        {
            public int VenueId;
            public bool PromptReason;
            public string Child1Text;
            public string Child2Text;
            public string Child3Text;
        }

        /// <summary>
        /// Loads the Void Reasons which are isActive into a List<string>
        /// </summary>
        /// <returns>List of void reasons with IsActive == true</returns>
        public static List<string> LoadVoidReasons()
        {
            List<string> voidReasons = new List<string>();

            try
            {
                // Only rows with IsActive true are returned; with no ORDER BY the list follows the
                // order the database returns.
                string commandString = "SELECT POSVoidReason FROM SdlPOSVoidReasons WHERE IsActive=" + DatabaseHandler.SQLBoolean(true);
                using (IDatabase database = DatabaseHandler.GetDatabaseHandler())
                {
                    database.CreateCommand(commandString);
                    using (DbDataReader dataReader = database.ExecuteReader())
                    {
                        while (dataReader.Read())
                        {
                            voidReasons.Add(database.SQLGetString(dataReader, 0));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Database);
                throw new Exception("Could not load void reasons", ex);
            }
            return voidReasons;
        }

        /// <summary>
        /// Returns every void reason, active or not, in database order; failures throw with the
        /// same message as LoadVoidReasons.
        /// </summary>
        public static List<string> LoadAllVoidReasons()
        {
            List<string> voidReasons = new List<string>();

            try
            {
                string commandString = "SELECT POSVoidReason FROM SdlPOSVoidReasons";
                using (IDatabase database = DatabaseHandler.GetDatabaseHandler())
                {
                    database.CreateCommand(commandString);
                    using (DbDataReader dataReader = database.ExecuteReader())
                    {
                        while (dataReader.Read())
                        {
                            voidReasons.Add(database.SQLGetString(dataReader, 0));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Database);
                throw new Exception("Could not load void reasons", ex);
            }

            return voidReasons;


        }

        /// <summary>
        /// Classifies the environment by substrings of the cached CRS address instead of querying
        /// the database. A null address throws NullReferenceException, since nothing here catches
        /// it.
        /// </summary>
        public static BelraBex.Enums.Environment GetEnvironment()
        {
            //cache contains the communication key and this info is much faster then reading it from the database
            string cluster = GarletorCache.Interfaces.CRSAddress;

            // Every branch below assigns a value, so this initial Debug is always replaced.
            BelraBex.Enums.Environment environment = BelraBex.Enums.Environment.Debug;
            // Checks run in order and the first match wins, so an address containing both
            // "localhost" and "beta" gives Local. String.Contains is case-sensitive here, so
            // "Demo" does not match "demo".
            if (cluster.Contains("localhost"))
            {
                environment = BelraBex.Enums.Environment.Local;
            }
            else if (cluster.Contains("demo"))
            {
                environment = BelraBex.Enums.Environment.Demo;
            }
            else if (cluster.Contains("debug"))
            {
                environment = BelraBex.Enums.Environment.Debug;
            }
            else if (cluster.Contains("beta"))
            {
                environment = BelraBex.Enums.Environment.Beta;
            }
            else
            {
                // Any address matching none of the four substrings is treated as Live.
                environment = BelraBex.Enums.Environment.Live;
            }

            return environment;
        }

        /// <summary>
        /// One row of the check-in or eGuest field tables, with fields in the order the query
        /// selects them.
        /// </summary>
        public struct CheckInAppFieldsData
        {
            public int CheckInFieldID;
            public bool Visible;
            public bool Enforced;
            public string Description;
            public int DisplayOrder;
            public string DisplayText;
        }

        /// <summary>
        /// pIsEGuest chooses the eGuest field table instead of the check-in field table. Rows come
        /// back unsorted, and DisplayOrder is returned for callers to order by.
        /// </summary>
        public static List<CheckInAppFieldsData> GetCheckInAppFieldsData(bool pIsEGuest = false)
        {
            try
            {
                List<CheckInAppFieldsData> fields = new List<CheckInAppFieldsData>();

                string commandText;
                if (pIsEGuest)
                {
                    commandText = "SELECT CheckInFieldID, Visible, Enforced, Description, DisplayOrder, DisplayText FROM SlEGuestFields";
                }
                else
                {
                    commandText = "SELECT CheckInFieldID, Visible, Enforced, Description, DisplayOrder, DisplayText FROM SlCheckInFields";
                }

                using (IDatabase ClientDatabase = DatabaseHandler.GetDatabaseHandler())
                {
                    ClientDatabase.CreateCommand(commandText);
                    using (DbDataReader Reader = ClientDatabase.ExecuteReader())
                    {
                        while (Reader.Read())
                        {
                            CheckInAppFieldsData field = new CheckInAppFieldsData();
                            field.CheckInFieldID = ClientDatabase.SQLGetId(Reader, 0);
                            field.Visible = Reader.GetBoolean(1);
                            field.Enforced = Reader.GetBoolean(2);
                            // Description is read with GetString and no NULL check; only
                            // DisplayText maps a NULL to an empty string.
                            field.Description = Reader.GetString(3);
                            field.DisplayOrder = ClientDatabase.SQLGetId(Reader, 4);
                            field.DisplayText = Reader.IsDBNull(5) ? "" : Reader.GetString(5);


                            fields.Add(field);
                        }
                    }
                }

                // Returned inside the try, so the list is returned whole or not at all; any
                // failure is logged and rethrown.
                return fields;
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Database);
                throw new Exception("Could not load CheckIn App Fields Data", ex);
            }
        }

        /// <summary>
        /// Writes Visible, Enforced and DisplayText for each field by CheckInFieldID in one batched
        /// command; pIsEGuest chooses the table as in GetCheckInAppFieldsData.
        /// </summary>
        public static void SaveCheckInAppFieldsData(List<CheckInAppFieldsData> fieldsData, bool pIsEGuest)
        {
            string commandText = "";
            string tableName = pIsEGuest ? "SleGuestFields" : "SlCheckInFields";
            try
            {
                for (int i = 0; i < fieldsData.Count; i++)
                {
                    // Each UPDATE gets its own numbered parameter, so two fields produce
                    // statements using @DisplayText0 and @DisplayText1, joined by spaces into one
                    // batch.
                    commandText += "UPDATE " + tableName + " SET Visible=" + DatabaseHandler.SQLBoolean(fieldsData[i].Visible) + ", Enforced=" + DatabaseHandler.SQLBoolean(fieldsData[i].Enforced) + ", DisplayText=@DisplayText" +
                                i.ToString() + " WHERE CheckInFieldID=" + fieldsData[i].CheckInFieldID.ToString() + " ";

                }

                using (IDatabase client = DatabaseHandler.GetDatabaseHandler())
                {
                    client.CreateCommand(commandText);
                    // Parameters are added after CreateCommand with the same index i used when
                    // building the text, so each statement gets its own field's text.
                    for (int i = 0; i < fieldsData.Count; i++)
                    {
                        // A null DisplayText is stored as an empty string.
                        client.AddParameter("@DisplayText" + i.ToString(), DbType.String, fieldsData[i].DisplayText ?? "", ParameterDirection.Input);
                    }
                    client.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Database);
                throw new Exception("Could not save CheckIn App Fields Data", ex);
            }
        }

        /// <summary>
        /// Makes the venue's foreign currency match the requested code number and returns its
        /// CurrencyID. It returns -1 when the feature is off, when the code number is zero or
        /// negative, or when a needed insert fails.
        /// </summary>
        public static int VenueSaveForeignCurrency(bool pActivateForeignCurrency, int pForeignCurrencyCodeNumber)
        {
            if (pActivateForeignCurrency && pForeignCurrencyCodeNumber > 0)
            {
                SdhCurrency currency = SdhCurrencies.GetVenueAltCurrency();

                //if we don't have any foreign currency record, create one
                if (currency == null)
                {
                    return insertNewCurrency(pForeignCurrencyCodeNumber);
                }
                else
                {  //  we have a foreign currency

                    //if the foreing currency we have is the same as the one on the interface info.. there is no need to make any changes
                    if (pForeignCurrencyCodeNumber == currency.CurrencyNumber)
                    {
                        // The requested code already matches the stored currency, so its id is
                        // returned and nothing is written.
                        return currency.CurrencyID;
                    }
                    else
                    {   // we have a different foreign currency, delete existing one and create a new one
                        // The cached copy is found by CurrencyID and deleted. If no cached item
                        // matches, nothing is deleted and a new currency is still inserted.
                        foreach (SdhCurrency item in GarletorCache.Currencies)
                        {
                            if (item.CurrencyID == currency.CurrencyID)
                            {

                                //delete on server and client
                                item.Delete(-1);
                                break;
                            }
                        }

                        // Runs after the old currency is deleted, so the venue never holds two
                        // foreign currencies from this path.
                        return insertNewCurrency(pForeignCurrencyCodeNumber);
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Builds a new currency from the cached currency code definition, saves it and returns its
        /// id, or -1 when Save reports failure.
        /// </summary>
        private static int insertNewCurrency(int pCurrencyCodeNumber)
        {
            CurrencyCode newCurrency = GarletorCache.CurrencyCodes.Get(pCurrencyCodeNumber);

            SdhCurrency currency = new SdhCurrency();
            // CurrencyID -1 marks a record not yet stored; the id returned below is whatever the
            // object holds after Save succeeds.
            currency.CurrencyID = -1;
            currency.CurrencyNumber = pCurrencyCodeNumber;
            currency.Name = newCurrency.Name;
            currency.Symbol = newCurrency.Symbol;
            // A new currency starts at an exchange rate of 1.00.
            currency.ExchangeRate = 1.00m;

            if (currency.Save(-1))
            {
                // Reloads the currency list so the next call to SdhCurrencies.GetVenueAltCurrency
                // sees the new record.
                SdhCurrencies.Reload();
                return currency.CurrencyID;
            }

            return -1;
        }

        /// <summary>
        /// Updates eGuestText for the venue id given and returns true when at least one row
        /// changed, false when no venue matched.
        /// </summary>
        public static bool SaveEGuestTextLordalia(int pVenueID, string pText)
        {
            bool saved = false;
            try
            {
                // The text is inlined through Utils.SQLString rather than bound as a parameter,
                // unlike SaveVenueGOAText.
                string CommandText = "UPDATE SdVenues SET eGuestText=" + Utils.SQLString(pText, true) + " WHERE VenueID=" + pVenueID.ToString();
                using (IDatabase interfaces = DatabaseHandler.GetDatabaseHandler())
                {
                    interfaces.CreateCommand(CommandText);
                    saved = interfaces.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Database);
                throw new Exception("Could not save eGuestText", ex);
            }
            return saved;
        }

        public static bool SaveVenueGOAText(Structs.VenueGOATextStruct pVenueGOAText)
        {
            bool success = false;

            try
            {
                // Always updates the active venue from GarletorCache; the text is passed as a
                // parameter. Returns false when no row matched.
                string CommandText = "UPDATE SdVenues SET GOAText=@VenueGOAText WHERE VenueID=" + GarletorCache.ActiveVenue.VenueID.ToString();

                using (IDatabase PMSDataAccess = DatabaseHandler.GetDatabaseHandler())
                {
                    PMSDataAccess.CreateCommand(CommandText);
                    // Only the VenueGOAText member of the struct is used.
                    PMSDataAccess.AddParameter("@VenueGOAText", DbType.String, pVenueGOAText.VenueGOAText, ParameterDirection.Input);

                    success = PMSDataAccess.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Database);
                throw new Exception("Could not save GOAText", ex);
            }
            return success;
        }

    }


}
