/*
 * Keeps the local reservation database and a remote reservation service in step from a background
 * thread. Each pass downloads reservations with their guests and transactions, then uploads
 * locally listed reservations, then downloads monthly rate grids, and finally, if that option is
 * on, moves temp-storage bookings. doInterface starts doCRSSync on a new thread only while the
 * static busy flag is clear, and doCRSSync clears the flag in its finally block. Payloads travel
 * as BinaryFormatter byte arrays through the PMS2WEB client, read in while loops that keep asking
 * until the client returns false. assignValues copies fields in either direction and, on download,
 * creates missing lookups, accounts, users and custom rates; saveTransactions then rebuilds the
 * reservation's service-sourced transactions night by night.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using SBase;
using BaseClasses;
using LANREVO;
using RateInfo = LANREVO.rateInfo;
using System.Data.SqlTypes;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using LanteLio;

namespace BelraBex
{
    /// <summary>
    /// Instance state (mPMS2WEB, mActiveVenue) is refreshed from SdlCache at the start of each
    /// connected pass in doCRSSync. The private helpers below read those fields, so they work only
    /// after a pass has set them.
    /// </summary>
    public class SyncSRS
    {
        /// <summary>
        /// Handler signature for the calendar redraw event. downloadReservationsNew raises it with
        /// products false and bookings true after each saved reservation; the bool a handler
        /// returns is not read here.
        /// </summary>
        public delegate bool delReservationsCalendarRedraw(bool products, bool bookings);
        /// <summary>
        /// Handler signature for status text. writeLog passes either its message or, when an
        /// exception is given, that exception's Message.
        /// </summary>
        public delegate void delShowTextMessage(string message);

        /// <summary>
        /// Static, so one subscriber hears redraw requests from every SyncSRS instance. It is
        /// raised only when at least one handler is attached.
        /// </summary>
        public static event delReservationsCalendarRedraw evReservationsCalendarRedraw;
        /// <summary>
        /// Static status channel fed by writeLog; when no handler is attached the text still
        /// reaches the error log.
        /// </summary>
        public static event delShowTextMessage evShowTextMessage;         
        
        /// <summary>
        /// Web client taken from SdlCache at the start of each connected pass. Every download,
        /// upload, acknowledgement and server lookup below goes through it.
        /// </summary>
        private PMS2WEB.PMS2WEB mPMS2WEB;
        /// <summary>
        /// Venue snapshot for the pass: its VenueID scopes the downloads, its CurrencyNumber and
        /// forex date drive currency handling, and its InterfaceUserID is stamped on records
        /// created during the sync.
        /// </summary>
        private SdlVenueInfo mActiveVenue;        
        
        /// <summary>
        /// Static busy flag shared by all instances. doInterface sets it before it starts a thread,
        /// and doCRSSync's finally clears it. A doInterface call made while a pass is running
        /// therefore returns without starting another thread.
        /// </summary>
        private static bool mCRSIsBusy = false;
        /// <summary>
        /// Set for the duration of downloadRates within a pass, and doCRSSync skips the rate
        /// download while it is true. downloadRates catches its own exceptions, so the reset after
        /// it is reached whenever it returns.
        /// </summary>
        private bool mRatesBusy = false;
        
        /// <summary>
        /// The stream and formatter are fields, but each payload in the download and upload loops
        /// gets fresh instances. No state carries from one payload to the next.
        /// </summary>
        MemoryStream memStream;
        BinaryFormatter binFormatter;
        
        /// <summary>
        /// Nothing is prepared here. The working fields are filled from SdlCache when doCRSSync
        /// runs.
        /// </summary>
        public SyncSRS()
        {
        }

        /// <summary>
        /// Entry point for one sync pass. Returns at once when CRS sync is switched off in
        /// SdlCache.Interfaces, and does nothing while the static busy flag is set. Otherwise it
        /// raises the flag and then starts the worker thread.
        /// </summary>
        public void doInterface()
        {
            if (SdlCache.Interfaces.CRSSync == false)
            { return; }

            if (mCRSIsBusy == false)
            {
                // The flag is set here, before the thread starts, so a second call arriving before
                // doCRSSync begins still sees the pass as busy.
                mCRSIsBusy = true;
                Thread CRSThread = new Thread(new ThreadStart(doCRSSync));
                CRSThread.Priority = ThreadPriority.Normal;
                // A background thread does not keep the process alive when the application exits.
                // The caller is not blocked by the network and database work of the pass.
                CRSThread.IsBackground = true;
                CRSThread.Start();
            } 

        }

        /// <summary>
        /// Runs one pass on the worker thread. It first checks that the PMS2WEB host is reachable
        /// and, if it is not, only logs. The steps then run in a fixed order: download
        /// reservations, upload reservations, download rates, auto-move temp bookings. Each step
        /// catches its own exceptions, so one failing step does not stop the next. The outer catch
        /// handles anything thrown outside them, and finally clears the busy flag so the next
        /// doInterface call can start a pass.
        /// </summary>
        private void doCRSSync()
        {

            try
            {
                if (Utils.CanConnectToHost(SdlCache.PMS2WEB.Url))
                {
                    // The cached client and active venue are re-read at every pass, so changes to
                    // the cache take effect from the next pass on.
                    mPMS2WEB = SdlCache.PMS2WEB;
                    writeLog("Polling Webserver", null);
                    mActiveVenue = SdlCache.ActiveVenue;

                    // The cached currency list is handed through to the forex helpers, which use
                    // it to find each downloaded reservation's exchange rate.
                    downloadReservationsNew(SdlCache.Currencies);
                    uploadReservations();

                    // Rates are downloaded only while no rate download is marked as running on
                    // this instance.
                    if (!mRatesBusy)
                    {
                        mRatesBusy = true;                        
                        downloadRates();
                        mRatesBusy = false;
                    }

                    // Runs last, after reservations and rates for this pass have been written.
                    doAutoMoveTempStorageBookings();

                }
                else
                {
                    writeLog("Internet Connection Failed", null);
                }
                
            }
            catch (Exception ex)
            {
                // Exceptions that escape the steps are logged, and the pass simply ends; finally
                // still clears the busy flag.
                writeLog("", ex);
            }
            finally
            {                
                mCRSIsBusy = false;
            }
        }

        /// <summary>
        /// Runs only when the AutoMoveTempBookings interface option is on. The moves are attributed
        /// to the venue's interface user, and any error is logged and swallowed so it cannot reach
        /// the thread's top level.
        /// </summary>
        private void doAutoMoveTempStorageBookings()
        {

            try
            {
                if (SdlCache.Interfaces.AutoMoveTempBookings == true)
                {
                    writeLog("Checking TempStorage", null);
                    SdhReservation.DoAutoMoveTempBookings(mActiveVenue.InterfaceUserID);
                }

            }
            catch (Exception ex)
            {
                writeLog("", ex);
            }

        }

        /// <summary>
        /// Reports to two sinks: the evShowTextMessage event and Utils.WriteLog with the ERRORLOG
        /// type, which also receives ordinary progress messages. When an exception is passed, only
        /// the exception is reported to either sink, and pMessage is used only when the exception
        /// is null. That is why most callers pass "" together with an exception.
        /// </summary>
        private void writeLog(String pMessage, Exception pException)
        {

            // An empty message with no exception is dropped, so neither the event nor the log sees
            // blank lines.
            if (String.IsNullOrEmpty(pMessage) && pException == null)
            { return; }

            if (evShowTextMessage != null)
            {
                if (pException == null)
                { evShowTextMessage(pMessage); }
                else { evShowTextMessage(pException.Message); }
            }
           
            if (pException == null)
            { Utils.WriteLog(pMessage, Utils.LogType.ERRORLOG); }
            else
            { Utils.WriteLog(pException, Utils.LogType.ERRORLOG); }
        }
        /// <summary>
        /// Pulls rate grids one payload at a time until DownloadRatesToPMS returns false. Each
        /// payload deserializes to an SdhRate whose usable entries are copied into one
        /// SdhMonthRates for a single rate name, month and year. That set is saved, acknowledged
        /// with SetRateUpdated, and recorded in the activity log under the rate's display name. Any
        /// exception, such as an invalid month or a day array longer than 31, ends the whole loop
        /// through the single catch.
        /// </summary>
        private void downloadRates()
        {

            try
            {
                // Declared outside the loop because the activity-log call after saving reads
                // kValues.mRateNameID, which is taken from the last entry built for the payload.
                SdhMonthRates.kRateVals kValues = new SdhMonthRates.kRateVals();
                byte[] pArray = null;

                // Makes sure the "Downloading Rates" line is written at most once per pass, and
                // only when at least one payload arrives.
                bool logged = false;            
                // Each call returns the next payload in pArray. The loop ends when the client
                // reports that nothing more is available.
                while (mPMS2WEB.DownloadRatesToPMS(mActiveVenue.VenueID, out pArray))
                {
                    if (!logged)
                    {
                        writeLog("Downloading Rates", null);
                        logged = true;
                    }

                    // The payload is read through a fresh MemoryStream and BinaryFormatter, so no
                    // deserialization state is left from the previous payload.
                    memStream = new MemoryStream(pArray);
                    binFormatter = new BinaryFormatter();
                    // A custom binder is set before Deserialize, so every type named in the
                    // payload is resolved through ServiceBufferBinder rather than the formatter's
                    // default lookup.
                    binFormatter.Binder = new LanteLio.ServiceBufferBinder();
                    // The cast throws InvalidCastException if the payload holds another type, and
                    // the outer catch then ends the rate download.
                    LANREVO.SdhRate CRSRate = (LANREVO.SdhRate)binFormatter.Deserialize(memStream);
                    memStream.Close();

                    // A fresh set is made per payload, so entries from different payloads are
                    // never saved together.
                    SdhMonthRates PMSRates = new SdhMonthRates();
                    PMSRates.mRateVals = new List<SdhMonthRates.kRateVals>();

                    
                    // Entries are filtered one by one, and only those that pass are converted into
                    // PMS rate rows.
                    for (int x = 0; x < CRSRate.mRateVals.Length; x++)
                    {

                        // Entries without a rate name (ID 0 or less) are ignored.
                        if (CRSRate.mRateVals[x].mRateNameID > 0)
                        {
                            // The first accepted entry fixes the rate name, month and year for
                            // this payload. Later entries with a different combination are
                            // skipped, and so are entries whose product type is already present.
                            // Example: once (rate 4, month 3, type 9) is accepted, a second (rate
                            // 4, month 3, type 9) and a (rate 4, month 5, type 3) are both
                            // dropped.
                            if (PMSRates != null && PMSRates.mRateVals != null && PMSRates.mRateVals.Count > 0)
                            {
                                if (PMSRates.mRateVals[0].mRateNameID != CRSRate.mRateVals[x].mRateNameID
                                    || PMSRates.mRateVals[0].mMonth != CRSRate.mRateVals[x].mMonth
                                    || PMSRates.mRateVals[0].mYear != CRSRate.mRateVals[x].mYear)
                                { continue; }

                                // Duplicate check on product type within the set already built for
                                // this payload.
                                bool found = false;
                                for (int y = 0; y < PMSRates.mRateVals.Count; y++)
                                {
                                    if (PMSRates.mRateVals[y].mProductTypeID == CRSRate.mRateVals[x].mProductTypeID)
                                    { found = true; }
                                }

                                if (found)
                                { continue; }

                            }

                            // Only product-type-wide rates are taken, that is a positive product
                            // type with no specific product. Per-product entries are dropped.
                            if (CRSRate.mRateVals[x].mProductTypeID > 0 && CRSRate.mRateVals[x].mProductID <= 0)
                            {

                                // Building this DateTime throws ArgumentOutOfRangeException for a
                                // month outside 1 to 12 or a year out of range. That exception
                                // ends the rate download through the outer catch before the entry
                                // is added.
                                DateTime date = new DateTime(CRSRate.mRateVals[x].mYear, CRSRate.mRateVals[x].mMonth, 1);
                                // A new kRateVals per accepted entry, so entries in PMSRates never
                                // share lists.
                                kValues = new SdhMonthRates.kRateVals();

                                kValues.mQuantity = new List<int>();
                                kValues.mChild1 = new List<decimal>();
                                kValues.mChild2 = new List<decimal>();
                                kValues.mChild3 = new List<decimal>();
                                kValues.mChild1pp = new List<decimal>();
                                kValues.mChild2pp = new List<decimal>();
                                kValues.mChild3pp = new List<decimal>();
                                kValues.mAdult1 = new List<decimal>();
                                kValues.mAdult2 = new List<decimal>();
                                kValues.mAdult3 = new List<decimal>();
                                kValues.mAdult4 = new List<decimal>();
                                kValues.mAdult5 = new List<decimal>();
                                kValues.mAdult6 = new List<decimal>();
                                kValues.mAdult7 = new List<decimal>();
                                kValues.mAdult8 = new List<decimal>();
                                kValues.mAdult9p = new List<decimal>();
                                kValues.mAdultpp = new List<decimal>();
                                kValues.mUnit = new List<decimal>();

                                // Each list gets 31 zero slots, one per possible day of a month,
                                // so day values from the payload can be assigned by index. Days
                                // the payload does not cover stay zero, and a source array longer
                                // than 31 throws when it is indexed.
                                for (int i = 0; i < 31; i++)
                                {
                                    kValues.mQuantity.Add(0);
                                    kValues.mChild1.Add(decimal.Zero);
                                    kValues.mChild2.Add(decimal.Zero);
                                    kValues.mChild3.Add(decimal.Zero);
                                    kValues.mChild1pp.Add(decimal.Zero);
                                    kValues.mChild2pp.Add(decimal.Zero);
                                    kValues.mChild3pp.Add(decimal.Zero);
                                    kValues.mAdult1.Add(decimal.Zero);
                                    kValues.mAdult2.Add(decimal.Zero);
                                    kValues.mAdult3.Add(decimal.Zero);
                                    kValues.mAdult4.Add(decimal.Zero);
                                    kValues.mAdult5.Add(decimal.Zero);
                                    kValues.mAdult6.Add(decimal.Zero);
                                    kValues.mAdult7.Add(decimal.Zero);
                                    kValues.mAdult8.Add(decimal.Zero);
                                    kValues.mAdult9p.Add(decimal.Zero);
                                    kValues.mAdultpp.Add(decimal.Zero);
                                    kValues.mUnit.Add(decimal.Zero);
                                }

                                // Header fields are copied unchanged, including the service's
                                // month-rate ID and the package and active flags.
                                kValues.mVenueID = CRSRate.mRateVals[x].mVenueID;
                                kValues.mMonth = CRSRate.mRateVals[x].mMonth;
                                kValues.mYear = CRSRate.mRateVals[x].mYear;
                                kValues.mRateNameID = CRSRate.mRateVals[x].mRateNameID;
                                kValues.mRateType = CRSRate.mRateVals[x].mRateType;
                                kValues.mProductTypeID = CRSRate.mRateVals[x].mProductTypeID;
                                kValues.mProductID = CRSRate.mRateVals[x].mProductID;
                                kValues.mMonthRateID = CRSRate.mRateVals[x].mMonthRateID;
                                kValues.mIsPackage = CRSRate.mRateVals[x].mIsPackage;
                                kValues.mIsActive = CRSRate.mRateVals[x].mIsActive;
                                // Availability per day is copied whatever the rate type, index for
                                // index from the payload.
                                for (int j = 0; j < CRSRate.mRateVals[x].mQuantity.Length; j++)
                                {
                                    kValues.mQuantity[j] = CRSRate.mRateVals[x].mQuantity[j];
                                }

                                // Only the price arrays for the entry's rate type are copied, and
                                // every other list stays at zero. Type 2 fills the per-adult-count
                                // lists (single into mAdult1, sharing into mAdult2, extra adult
                                // into mAdult3, then mAdult4 to mAdult9p). Type 1 fills mAdultpp
                                // and type 0 fills mUnit. Any other type leaves every price at
                                // zero, and the child lists are not filled in any case.
                                switch (kValues.mRateType)
                                {
                                    case 2:
                                        for (int y = 0; y < CRSRate.mRateVals[x].mSingle.Length; y++)
                                        { kValues.mAdult1[y] = (CRSRate.mRateVals[x].mSingle[y]); }

                                        for (int y = 0; y < CRSRate.mRateVals[x].mSharing.Length; y++)
                                        { kValues.mAdult2[y] = (CRSRate.mRateVals[x].mSharing[y]); }

                                        for (int y = 0; y < CRSRate.mRateVals[x].mExtraAdult.Length; y++)
                                        { kValues.mAdult3[y] = (CRSRate.mRateVals[x].mExtraAdult[y]); }

                                        for (int y = 0; y < CRSRate.mRateVals[x].mAdult4.Length; y++)
                                        { kValues.mAdult4[y] = (CRSRate.mRateVals[x].mAdult4[y]); }

                                        for (int y = 0; y < CRSRate.mRateVals[x].mAdult5.Length; y++)
                                        { kValues.mAdult5[y] = (CRSRate.mRateVals[x].mAdult5[y]); }

                                        for (int y = 0; y < CRSRate.mRateVals[x].mAdult6.Length; y++)
                                        { kValues.mAdult6[y] = (CRSRate.mRateVals[x].mAdult6[y]); }

                                        for (int y = 0; y < CRSRate.mRateVals[x].mAdult7.Length; y++)
                                        { kValues.mAdult7[y] = (CRSRate.mRateVals[x].mAdult7[y]); }

                                        for (int y = 0; y < CRSRate.mRateVals[x].mAdult8.Length; y++)
                                        { kValues.mAdult8[y] = (CRSRate.mRateVals[x].mAdult8[y]); }

                                        for (int y = 0; y < CRSRate.mRateVals[x].mAdult9p.Length; y++)
                                        { kValues.mAdult9p[y] = (CRSRate.mRateVals[x].mAdult9p[y]); }
                                        break;

                                    case 1:
                                        for (int y = 0; y < CRSRate.mRateVals[x].mAdultpp.Length; y++)
                                        { kValues.mAdultpp[y] = (CRSRate.mRateVals[x].mAdultpp[y]); }
                                        break;

                                    case 0:
                                        for (int y = 0; y < CRSRate.mRateVals[x].mUnit.Length ; y++)
                                        { kValues.mUnit[y] = (CRSRate.mRateVals[x].mUnit[y]); }
                                        break;
                                    default: break;
                                }
                                // Added only after all its lists are filled. Later entries compare
                                // against mRateVals[0] for the filter above.
                                PMSRates.mRateVals.Add(kValues);
                            }
                        }  
                    }

                    // Nothing is saved or acknowledged when no entry passed the filters.
                    if (PMSRates != null && PMSRates.mRateVals != null && PMSRates.mRateVals.Count > 0)
                    {
                        // SetRateUpdated is sent only after a successful save, and the log and
                        // activity entries are written only after the acknowledgement succeeds. A
                        // failed save leaves the payload unacknowledged on the server.
                        if (PMSRates.Save(true, -1, false))
                        {
                            // The acknowledgement identifies the set by rate name, month, year and
                            // venue, taken from entry 0, which all entries match by the filter
                            // above.
                            if (mPMS2WEB.SetRateUpdated(PMSRates.mRateVals[0].mRateNameID,
                                                        PMSRates.mRateVals[0].mMonth,
                                                        PMSRates.mRateVals[0].mYear,
                                                        PMSRates.mRateVals[0].mVenueID))
                            {
                                // The first of the month is used only to print the month name. For
                                // example, month 3 prints as "March" with the "MMMM" format under
                                // an English culture, followed by the year.
                                DateTime rateMonth = new DateTime(PMSRates.mRateVals[0].mYear, PMSRates.mRateVals[0].mMonth, 1);
                                writeLog("Rate Downloaded - (" + PMSRates.mRateVals[0].mRateNameID.ToString()
                                                               + " - " + rateMonth.ToString("MMMM")
                                                               + " " + PMSRates.mRateVals[0].mYear.ToString() + ")", null);
                                

                                // The activity text prefers the cached rate name's Name. It falls
                                // back to the numeric ID string when no cached rate name matches
                                // or when the matching name is empty.
                                String ratenameID = PMSRates.mRateVals[0].mRateNameID.ToString();
                                String ratenameDesc = String.Empty;
                                foreach (SdhRateName rateName in SdlCache.RateNames)
                                {
                                    if (rateName.RateNameID == PMSRates.mRateVals[0].mRateNameID)
                                    {
                                        ratenameDesc = rateName.Name;
                                        break;
                                    }
                                }
                                if (!String.IsNullOrEmpty(ratenameDesc))
                                    ratenameID = ratenameDesc;

                                // The activity is attributed to the venue's interface user. The ID
                                // passed with it is kValues.mRateNameID from the last entry built,
                                // which by the filter has the same rate name as entry 0.
                                SdlActivityLog.AddActivity("Rate Manager altered " + ratenameID
                                                                + " for the month of " + rateMonth.ToString("MMMM")
                                                                + " " + PMSRates.mRateVals[0].mYear.ToString() + ".",
                                                                Enums.ActivityCategory.Rates,
                                                                kValues.mRateNameID,
                                                                mActiveVenue.InterfaceUserID);
                            }

                        }
                    }
                    
                }

            }
            catch (Exception ex)
            { writeLog("Could not download rates", ex); }
            
        }
        
        /// <summary>
        /// Sends every reservation listed by SRSInterface.GetSRSReservations. A reservation is sent
        /// only if it loads with a positive ID and has at least one contact. Its fields come from
        /// assignValues in the upload direction, its contacts are rebuilt here, and the whole
        /// object goes to the server as a BinaryFormatter byte array. When the upload succeeds, the
        /// returned service ID is stored and the reservation's availability entry is removed; when
        /// it fails, nothing is recorded locally.
        /// </summary>
        private void uploadReservations()
        {

            try
            {
                // Logged on every pass, even when there is nothing to upload.
                writeLog("Uploading Reservations", null);
                int CRSReservationID;
                LANREVO.SdlReservation CRSResToSend;
                SdhReservation PMSRes;

                // A null or empty list means there is nothing to send this pass.
                List<int> pResIDs = SRSInterface.GetSRSReservations();
                if (pResIDs != null && pResIDs.Count > 0)
                {
                    foreach (int resID in pResIDs)
                    {
                        PMSRes = new SdhReservation(resID);
                        // Reservations that fail to load (ID 0 or less) or have no contacts are
                        // skipped silently.
                        if (PMSRes.ReservationID > 0 && PMSRes.Contacts != null && PMSRes.Contacts.ToList().Count > 0)
                        {
                            writeLog("Uploading Reservation - (" + PMSRes.ReservationID.ToString() + " - " + PMSRes.CRSFolio.ToString() + ")", null);

                            CRSResToSend = new LANREVO.SdlReservation();
                            // pWebsiteRate is -1 because only the download direction reads it.
                            // assignValues logs and returns false on an error, and the upload goes
                            // on with whatever fields were set before that error.
                            assignValues(true, CRSResToSend, PMSRes, -1);

                            // Cleared because contacts are built here and not in assignValues. The
                            // loop allocates the array on its first pass, sized to the local
                            // contact count.
                            CRSResToSend.Contacts = null;

                            LANREVO.SdlContact CRScontact;                            
                            // One service contact per local contact, in the same order, so
                            // Contacts[x] on both sides refer to the same guest.
                            for (int x = 0; x < PMSRes.Contacts.Count; x++)
                            {

                                if (CRSResToSend.Contacts == null || CRSResToSend.Contacts.Length == 0)
                                { CRSResToSend.Contacts = new LANREVO.SdlContact[PMSRes.Contacts.Count]; }

                                CRScontact = new LANREVO.SdlContact();
                                CRSResToSend.Contacts[x] = CRScontact;
                                // Dates that are not known are sent as SqlDateTime.MinValue, the
                                // smallest SQL Server datetime. downloadReservationsNew reads that
                                // same value back as "not known".
                                if (PMSRes.Contacts[x].anniversaryKnown)
                                { CRScontact.AnniversaryDate = PMSRes.Contacts[x].anniversary; }
                                else { CRScontact.AnniversaryDate = SqlDateTime.MinValue.Value; }

                                if (PMSRes.Contacts[x].birthDateKnown)
                                { CRScontact.BirthDate = PMSRes.Contacts[x].Birthdate; }
                                else { CRScontact.BirthDate = SqlDateTime.MinValue.Value; }

                                // Plain fields are copied one to one. Phone fields are named
                                // TellHome and TellWork on the service side.
                                CRScontact.CarReg = PMSRes.Contacts[x].CarRegistration1;
                                CRScontact.Cell = PMSRes.Contacts[x].TelNumberCell;
                                CRScontact.CompanyID = PMSRes.Contacts[x].accountID;
                                CRScontact.ContactID = PMSRes.Contacts[x].ContactID;                                

                                CRScontact.Email = PMSRes.Contacts[x].EmailAddress;
                                CRScontact.FirstName = PMSRes.Contacts[x].Firstname;
                                CRScontact.LastName = PMSRes.Contacts[x].Lastname;
                                CRScontact.SpecialRequirements = PMSRes.Contacts[x].Comment;
                                CRScontact.TellHome = PMSRes.Contacts[x].TelNumberHome;
                                CRScontact.TellWork = PMSRes.Contacts[x].TelNumberWork;

                                // Title and relationship are sent as text looked up from the
                                // cached lists, not as IDs. The download side matches titles back
                                // by name.
                                CRScontact.Title = SdlCache.Search(PMSRes.Contacts[x].TitleID, SdlCache.LuLookupTitles.list);
                                CRScontact.Position = SdlCache.Search(PMSRes.Contacts[x].relationshipTypeID, SdlCache.LuLookupRelationshipTypes.list);
                                // Card details are copied as stored on the local contact.
                                CRScontact.CCardCVVCode = PMSRes.Contacts[x].CCardCVVCode;
                                CRScontact.CCardExpMonth = PMSRes.Contacts[x].CCardExpMonth;
                                CRScontact.CCardExpYear = PMSRes.Contacts[x].CCardExpYear;
                                CRScontact.CCardHolderName = PMSRes.Contacts[x].CCardHolderName;
                                CRScontact.CCardNumber = PMSRes.Contacts[x].CCardNumber;

                                // Card type goes as text. Discovery maps to an empty string, and a
                                // type ID that matches none of these checks leaves CCardType as
                                // the new SdlContact set it. The download side maps only
                                // MASTERCARD, VISA, AMERICAN EXPRESS and DINERS back to IDs.
                                if(PMSRes.Contacts[x].CCardTypeID==(int)Enums.CreditCardTypeConsts.Unknown)
                                { CRScontact.CCardType = "Unknown"; }

                                if(PMSRes.Contacts[x].CCardTypeID==(int)Enums.CreditCardTypeConsts.MasterCard)
                                { CRScontact.CCardType = "MASTERCARD"; }

                                if(PMSRes.Contacts[x].CCardTypeID==(int)Enums.CreditCardTypeConsts.Visa)
                                { CRScontact.CCardType = "VISA"; }

                                if(PMSRes.Contacts[x].CCardTypeID==(int)Enums.CreditCardTypeConsts.AmericanExpress)
                                { CRScontact.CCardType = "AMERICAN EXPRESS"; }

                                if(PMSRes.Contacts[x].CCardTypeID==(int)Enums.CreditCardTypeConsts.DinersClub)
                                { CRScontact.CCardType = "DINERS"; }

                                if(PMSRes.Contacts[x].CCardTypeID==(int)Enums.CreditCardTypeConsts.Discovery)
                                { CRScontact.CCardType = ""; }

                                // The postal address fields map to the service's Address fields.
                                // Country and nationality go as names through GetCountryString,
                                // and the download side matches them back by country name.
                                CRScontact.Address = PMSRes.Contacts[x].AddressPostalAddress;
                                CRScontact.AddressCity = PMSRes.Contacts[x].AddressPostalCity;
                                CRScontact.AddressCode = PMSRes.Contacts[x].AddressPostalCode;
                                CRScontact.AddressCountry = SdlCache.GetCountryString(PMSRes.Contacts[x].AddressPostalCntryID);                                
                                // The user texts are sent as names resolved from their IDs; on
                                // download they are matched by name or created.
                                CRScontact.UserText1 = SdlContactText1s.GetContactText1Name(PMSRes.Contacts[x].ContactText1ID);
                                CRScontact.UserText2 = SdlContactText2s.GetContactText2Name(PMSRes.Contacts[x].ContactText2ID);
                                CRScontact.Nationality = SdlCache.GetCountryString(PMSRes.Contacts[x].CountryID);
                                CRScontact.IsBlackListed = PMSRes.Contacts[x].RedFlag;
                                CRScontact.VenueID = PMSRes.Contacts[x].VenueID;
                                CRScontact.IsCRSContact = PMSRes.Contacts[x].IsCRSContact;
                                // Row_ContactID carries the service's own contact ID, which the
                                // local contact stores as CRSContactID.
                                CRScontact.Row_ContactID = PMSRes.Contacts[x].CRSContactID;

                            }

                            // IsInvoiced is worked out over the reservation, its group folio and
                            // ConfResID. saveTransactions uses the same check to refuse to rewrite
                            // transactions.
                            CRSResToSend.IsInvoiced = SdhInvoice.IsResTransInvoiced(PMSRes.ReservationID, PMSRes.GroupReservationFolio, PMSRes.ConfResID);

                            // A fresh stream and formatter per reservation. No binder is set here,
                            // as it is on the download side.
                            memStream = new MemoryStream();
                            binFormatter = new BinaryFormatter();

                            binFormatter.Serialize(memStream, CRSResToSend);
                            memStream.Close();

                            // The stream is closed before ToArray. MemoryStream.ToArray still
                            // returns the written bytes after Close, so pArray holds the full
                            // serialized reservation.
                            byte[] pArray = memStream.ToArray();

                            // On success the server returns its reservation ID in
                            // CRSReservationID.
                            if (mPMS2WEB.UploadReservationInfo(pArray, out CRSReservationID))
                            {
                                // The returned service ID is stored against the local reservation
                                // first, and then its availability entry is cleared through
                                // SRSInterface.RemoveAvail.
                                SRSInterface.SetSRSID(PMSRes.ReservationID, CRSReservationID);
                                SRSInterface.RemoveAvail(PMSRes.ReservationID);                                
                                // getDataUsed appends the payload size in whole kilobytes.
                                writeLog("Uploaded Reservation" + getDataUsed(pArray.Length), null);
                            }                           
                        }
                    }
                }
                
            }
            catch (Exception ex)
            { writeLog("", ex); }

        }

        /// <summary>
        /// Integer division truncates: 1500 bytes gives " - 1KB" and 900 bytes gives " - 0KB".
        /// </summary>
        private string getDataUsed(int pArrayLength)
        {
            return " - " + (pArrayLength / 1024).ToString() + "KB";
        }
        /// <summary>
        /// Finds the local reservation ID for a service folio within one venue. Returns -1 when no
        /// row matches, and when several rows match the last one read wins. A database error is
        /// rethrown wrapped; in downloadReservationsNew that exception reaches the outer catch and
        /// ends the download loop for this pass.
        /// </summary>
        private int getReservationID(int pCRSFolio, int pVenueID)
        {

            // -1 is the "not found" value, which downloadReservationsNew treats as a new
            // reservation.
            int id = -1;

            try
            {
      
                string statement = "SELECT ReservationID FROM SdReservations WHERE CRSFolio="
                                   + pCRSFolio.ToString()
                                   + " AND VenueID="
                                   + pVenueID.ToString();

                using (IDatabase srcDb = DatabaseHandler.GetDatabaseHandler(""))
                {
                    srcDb.CreateCommand(statement, null);
                    using (System.Data.Common.DbDataReader reader = srcDb.ExecuteReader())
                    {
                        // Each row read overwrites id, so only the last matching row counts.
                        while (reader.Read())
                        { id = srcDb.SQLGetId(reader, 0); }
                    }
                }                
            }
            catch (Exception ex)
            { throw new Exception("SdlReservation : Error in Reservations table, could not load Reservation details...", ex); }

            return id;

        }

        /// <summary>
        /// Rebuilds the service-sourced transactions of one downloaded reservation and returns true
        /// when the reservation may be acknowledged. It first moves open transactions to a new
        /// contact or agent if those changed. It then returns true without writing anything when an
        /// updated reservation's arrival is in the past (unless it came from the own website) or
        /// when its transactions are invoiced. Otherwise it deletes the existing CRS transactions
        /// and creates one local row per night of each incoming line. It returns false when a
        /// product type, product or row cannot be saved, and the caller then leaves the reservation
        /// unacknowledged.
        /// </summary>
        private bool saveTransactions(ref SdhReservation pRes,
                                        LANREVO.SdlReservation pCRSRes,
                                        SdhReservation UnChangedRes,
                                        LANREVO.SdlTransaction[] pTrans,
                                        List<SdhCurrency> pCurrencies,
                                        bool pDoForeignCurrency)
        {

            try
            {
                // One transaction object is reused for every row. Initialise resets it before each
                // row is filled.
                SdhTransaction nTran = new SdhTransaction(Enums.TransactionTypes.Income);
                String commandText;

                // UnChangedRes holds the reservation as stored before this download. It is null
                // for a reservation new to the local database, in which case there is nothing to
                // reassign.
                if (UnChangedRes != null)
                {
                    
                    // Open (uncancelled) transactions still on the old guest contact move to the
                    // new one. Example: contact 10 replaced by 12 updates this reservation's open
                    // rows with ContactID 10 to ContactID 12.
                    if (UnChangedRes.ContactID > 0 && UnChangedRes.ContactID != pRes.ContactID)
                    {
                        commandText = "UPDATE SdTransactions SET ContactID="
                                        + Utils.SQLSetIdStr(pRes.ContactID)
                                        + " WHERE ReservationID="
                                        + pRes.ReservationID.ToString()
                                        + " AND ContactID="
                                        + UnChangedRes.ContactID.ToString()
                                        + " AND Cancel_TransactionID IS NULL";

                        using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                        {
                            db.CreateCommand(commandText, null);
                            db.SetCommandTimeout(0);
                            db.ExecuteNonQuery();
                        }
                    }

                    // The same applies to the paying account: open rows on the old AgentID move to
                    // the new agent.
                    if (UnChangedRes.AgentID > 0 && UnChangedRes.AgentID != pRes.AgentID)
                    {
                        commandText = "UPDATE SdTransactions SET AccountID="
                                        + Utils.SQLSetIdStr(pRes.AgentID)
                                        + " WHERE ReservationID="
                                        + pRes.ReservationID.ToString()
                                        + " AND AccountID="
                                        + UnChangedRes.AgentID.ToString()
                                        + " AND Cancel_TransactionID IS NULL";
                        using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                        {
                            db.CreateCommand(commandText, null);
                            db.SetCommandTimeout(0);
                            db.ExecuteNonQuery();
                        }
                    }
                }

                // Applies only to updates from channels other than the own website. Reservations
                // whose arrival is in the past keep their existing transactions untouched, and
                // true is returned so the download is still acknowledged.
                if (UnChangedRes != null && !pCRSRes.FromOwnWebsite)
                {
                    if (pRes.DateArrival.Date < DateTime.Today.Date)
                    {
                        writeLog("Arrival date is in the past, transactions will be skipped", null);
                        return true;
                    }
                }

                // Invoiced transactions are never replaced. Returning true acknowledges the
                // download without touching them.
                if (SdhInvoice.IsResTransInvoiced(pRes.ReservationID, pRes.GroupReservationFolio, pRes.ConfResID))
                {
                    writeLog("Reservation transactions invoiced, transactions will be skipped", null);
                    return true;
                }


                // All CRS transactions are removed before the new set is written, so downloading
                // the same reservation again does not double them. This runs before the null check
                // below, so a null transaction array leaves the reservation with no CRS
                // transactions.
                SdhTransaction.DeleteCRSTransactions(pRes.ReservationID, pRes.UserID);

                // A null array returns before the deposit recalculation at the end of the method.
                if (pTrans == null)
                {
                    writeLog("No transactions received, transactions will be skipped", null);
                    return true;
                }

                // An empty array also leaves no CRS transactions, but it still reaches the deposit
                // recalculation at the end.
                if (pTrans.Length != 0)
                {

                    // The package lookup for rate name 1 is done at most once per call and then
                    // cached in rateIsPackage for the remaining lines.
                    bool rateIsPackage = false;
                    bool rateIsPackageDone = false;

                    bool doCheckCurrencyExchange = false;
                    SdhCurrency foreignCurrency = null;
                    //forex
                    if (pDoForeignCurrency)
                    {
                        // pDoForeignCurrency comes from setResCurrencyExchangeInfo in the caller.
                        // doCurrencyExchangeChecks decides again here from the stored currency,
                        // may save a reminder note, and returns the currency used for conversion.
                        doCheckCurrencyExchange = doCurrencyExchangeChecks(pCurrencies, pRes, out foreignCurrency);
                        writeForeignExchangeDebugLog(String.Format("2   doCurrencyExchangeChecks: {0}, {1}, {2}"
                                                                    , doCheckCurrencyExchange
                                                                    , foreignCurrency?.Name ?? string.Empty
                                                                    , foreignCurrency?.ExchangeRate ?? decimal.Zero
                                                                ));                        
                    }

                    // Each service line is expanded into local rows independently. A failure on
                    // any line returns false at once and leaves the remaining lines unwritten.
                    foreach (LANREVO.SdlTransaction T in pTrans)
                    {

                        writeForeignExchangeDebugLog(String.Format("Transaction {0}, {1}, {2}"
                                                                    , T.ProductID
                                                                    , T.Comments
                                                                    , doCheckCurrencyExchange
                                                            ));

                        // isCRSAddedInfo decides whether the reservation's rate name is stamped on
                        // the row as PackageID. For lines on rate name 1, it is true only when the
                        // reservation also uses rate name 1 and that rate, with its custom rate,
                        // is a package. For other rate names the answer comes from the rate cache.
                        bool isCRSAddedInfo = false;
                        if (T.RateNameID == 1)
                        {

                            if (pRes.RateNameID == 1)
                            {
                                if (!rateIsPackageDone)
                                {
                                    isCRSAddedInfo = rateIsPackage = SdhRateNames.IsPackage(pRes.RateNameID, pRes.CustomRateID);
                                    rateIsPackageDone = true;
                                }
                                else
                                { isCRSAddedInfo = rateIsPackage; }
                            }

                        }
                        else { isCRSAddedInfo = SdlCache.GetRateIsPackage(T.RateNameID); }

                        // By default the service's product ID is used as the local product ID.
                        int pPMSproductID = T.ProductID;
                        // Extra products that are not accommodation may not exist locally. The
                        // product type is found or created by name, with "?" stored as "Unknown".
                        // The product is taken from PMSProductID when that is positive, or else
                        // found or created from name, description and type. A failure returns
                        // false so the reservation stays unacknowledged.
                        if (T.IsProduct && !T.IsAccommodation)
                        {

                            if (T.ExtraProductTypeName == "?")
                            { T.ExtraProductTypeName = "Unknown"; }

                            int pproducttypeID = SdhProductTypes.CreateProductTypeID(T.ExtraProductTypeName);
                            if (pproducttypeID <= 0)
                            {
                                writeForeignExchangeDebugLog("Could not save product type (" + T.ExtraProductTypeName + ")");
                                writeLog("Could not save product type (" + T.ExtraProductTypeName + "), will try again later", null);
                                return false;
                            }

                            pPMSproductID = T.PMSProductID > 0
                                                ? T.PMSProductID
                                                : SdhProducts.CreateProductID(T.ExtraProductName, T.ExtraProductDescription, pproducttypeID);

                            if (pPMSproductID <= 0)
                            {
                                writeForeignExchangeDebugLog("Could not save product (" + T.ExtraProductName + " - " + T.ExtraProductDescription + ")");
                                writeLog("Could not save product (" + T.ExtraProductName + " - " + T.ExtraProductDescription + "), will try again later", null);
                                return false;
                            }
                        }

                        // One local row per night. For example, T.Nights 3 with DateEffective on
                        // day D gives rows dated D, D+1 and D+2. When Nights is zero or negative
                        // the loop does not run and that line writes no rows, so the divisions by
                        // T.Nights inside the loop always see at least 1.
                        for (int d = 0; d < T.Nights; d++)
                        {
                            // A positive expense type makes the row an expense; everything else is
                            // income.
                            if (T.ExpenseTypeID > 0)
                                nTran.Initialise(Enums.TransactionTypes.Expense);
                            else
                                nTran.Initialise(Enums.TransactionTypes.Income);

                            // The service's creation time and transaction ID are kept on every row
                            // made from the same line.
                            nTran.CRS_DateCreated = T.DateCreated;
                            nTran.CRS_TransactionID = T.TransactionID;

                            nTran.ProductID = pPMSproductID;

                            // synchExpense sets ExpenseTypeID only for lines with a positive
                            // expense type, mapping it to a local type or creating one.
                            synchExpense(ref nTran, T);

                            nTran.PaymentTypeID = T.PaymentTypeID;
                            nTran.CreditCardReference = T.CreditCardReference;
                            // OriginalReservationID always records this reservation, even when the
                            // row is posted to the group folio below.
                            nTran.OriginalReservationID = pRes.ReservationID;

                            // A line booked under another service reservation (its row ID differs
                            // from the original row ID) is posted to the group folio when the
                            // reservation has one, and otherwise to this reservation. saveTran may
                            // still redirect the row for charge-to-master reservations.
                            if (T.Row_ReservationID != T.Original_Row_ReservationID
                                && pRes.GroupReservationFolio > 0)
                            {
                                nTran.ReservationID = pRes.GroupReservationFolio;
                            }
                            else
                            {
                                nTran.ReservationID = pRes.ReservationID;
                            }

                            // On-account lines are charged to the agent, or to the booker account
                            // when there is no agent. Other lines get no account (-1).
                            if (T.OnAccount)
                            {
                                if (pRes.AgentID > 0)
                                    nTran.AccountID = pRes.AgentID;
                                else
                                    nTran.AccountID = pRes.OtherAccID;
                            }
                            else
                            {
                                nTran.AccountID = -1;
                            }

                            // Rows are attributed to the reservation's user, which assignValues
                            // resolved from the service's CreatedBy.
                            nTran.UserID = pRes.UserID;
                            nTran.Comments = T.Comments;
                            // Each night's row is dated d days after the line's effective date.
                            nTran.DateEffective = T.DateEffective.AddDays(d);
                            nTran.Adults = T.Adults;
                            nTran.Child1 = T.Child1;
                            nTran.Child2 = T.Child2;
                            nTran.Child3 = T.Child3;
                            nTran.UnitPrice = T.UnitPrice;
                            // The amount per row depends on the line. Accommodation is split
                            // evenly across nights, with the levy removed first under levy rule 2.
                            // Example: Amount 900, LevyTotal 90, 3 nights gives 270 per night
                            // under rule 2 and 300 otherwise. Other lines are split the same way
                            // under rule 2, while under any other rule the full Amount is repeated
                            // on every night's row.
                            if (T.IsAccommodation)
                            {
                                if (T.LevyRule == 2)
                                {
                                    nTran.Amount = (T.Amount - T.LevyTotal) / T.Nights;
                                }
                                else
                                {
                                    nTran.Amount = T.Amount / T.Nights;
                                }
                                // Accommodation quantity is the head count: 2 adults and 1 child
                                // in band 1 give 3. Other lines keep the quantity the service
                                // sent.
                                nTran.Quantity = (short)(T.Adults + T.Child1 + T.Child2 + T.Child3);
                            }
                            else
                            {
                                if (T.LevyRule == 2)
                                {
                                    nTran.Amount = (T.Amount - T.LevyTotal) / T.Nights;
                                }
                                else
                                {
                                    nTran.Amount = T.Amount;
                                }
                                nTran.Quantity = T.Quantity;
                            }
                            
                            // Under levy rule 1 the amount is taken as already including levies.
                            if (T.LevyRule == 1)
                            { nTran.AmountInclLevies = nTran.Amount; }

                            // Rate name and package are set only for charges, that is rows that
                            // are neither payments nor expenses; payments and expenses keep -1.
                            nTran.RateNameID = -1;
                            nTran.PackageID = -1;
                            if (T.PaymentTypeID <= 0 && T.ExpenseTypeID <= 0)
                            {
                                nTran.RateNameID = pRes.RateNameID;
                                nTran.PackageID = (isCRSAddedInfo == true ? pRes.RateNameID : -1);
                            }

                            // The bank date is copied only for payments.
                            if (T.PaymentTypeID > 0) { nTran.BankDate = T.BankDate; }

                            Structs.TaxInfo taxinfo = new Structs.TaxInfo();
                            // Own-website lines get their tax worked out here from the local tax
                            // setup. Lines from other channels keep the tax amount the service
                            // sent and only look up the local tax ID.
                            if (pCRSRes.FromOwnWebsite == true)
                            {
                                // A product row takes its product's tax; an expense row takes the
                                // expense tax matching the line's percentage. With neither,
                                // taxinfo stays as newly constructed.
                                if (nTran.ProductID > 0)
                                {
                                    nTran.Tax1ID = SdhTaxes.GetProductTaxID(nTran.ProductID);
                                    taxinfo = SdlCache.GetTaxInfo(nTran.Tax1ID);
                                }
                                else if (nTran.ExpenseTypeID > 0)
                                {
                                    List<Structs.TaxInfo> taxinfos = SdhTaxes.GetExpenseTaxInfos(nTran.ExpenseTypeID);

                                    // Handle tax-exempt exp.types.
                                    if (!SdlCache.ListIsNullOrEmpty(taxinfos))
                                    {
                                        // Picks the expense tax whose percentage equals the line's
                                        // TaxPerc exactly.
                                        taxinfo = taxinfos.FirstOrDefault(E => E.mPercentage == T.TaxPerc);
                                        nTran.Tax1ID = taxinfo.mTaxID;
                                    }
                                }    
                            
                                // Tax is taken out of a tax-inclusive amount: Amount 115 at 15%
                                // gives 115 / 115 × 15 = 15. A zero amount short-circuits to zero
                                // tax.
                                nTran.Tax1 = (nTran.Amount == 0) ? 0 : ((nTran.Amount / (100 + (decimal)taxinfo.mPercentage)) * (decimal)taxinfo.mPercentage);
                                nTran.Tax1Perc = (float)taxinfo.mPercentage;
                            }
                            else
                            {
                                // Do this only for Manual Transactions.
                                //  Online transactions will already have their own set taxaccs.
                                // You should NOT recalc the tax for online transactions.
                                if (nTran.ExpenseTypeID > 0)
                                {
                                    // Same exact-percentage match as the own-website branch, but
                                    // only the tax ID is taken; the tax amount comes from the
                                    // service.
                                    List<Structs.TaxInfo> taxinfos = SdhTaxes.GetExpenseTaxInfos(nTran.ExpenseTypeID);

                                    // Handle tax-exempt exp.types.
                                    if (!SdlCache.ListIsNullOrEmpty(taxinfos))
                                    {
                                        taxinfo = taxinfos.FirstOrDefault(E => E.mPercentage == T.TaxPerc);
                                        nTran.Tax1ID = taxinfo.mTaxID;
                                    }
                                }
                                else
                                {
                                    // Non-expense rows take the tax ID configured on their
                                    // product.
                                    nTran.Tax1ID = SdhTaxes.GetProductTaxID(nTran.ProductID);
                                }

                                // Accommodation tax is split across nights like the amount, while
                                // other lines repeat the full tax on each row.
                                if (T.IsAccommodation)
                                {
                                    nTran.Tax1 = T.Tax / T.Nights;
                                }
                                else
                                {
                                    nTran.Tax1 = T.Tax;
                                }
                            }

                            //forex

                            if (doCheckCurrencyExchange)
                            { doTranCurrencyExchange(ref nTran, foreignCurrency); }

                            // Any currency conversion has already been applied above, including to
                            // Tax1, so the row is saved with converted values.
                            writeForeignExchangeDebugLog("Saving Transaction (" + nTran.Comments + ")");
                            // A failure returns false mid-way. Rows saved earlier in this call
                            // stay in place until the next DeleteCRSTransactions for this
                            // reservation.
                            if (!saveTran(pRes, nTran, true))
                            {
                                writeLog("Could not save transaction, will try again later", null);
                                return false;
                            }

                        }

                    }

                }

                // Only a reservation new to the local database that carries a web reservation
                // number has its deposit values recalculated and saved; updates keep theirs.
                if (UnChangedRes == null)
                {
                    if (!String.IsNullOrEmpty(pRes.WebResNumber))
                    { SdhReservation.CalculateAndSaveNewReserDepositValues(ref pRes); }
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any exception counts as failure, so the caller does not acknowledge the
                // reservation.
                writeLog("", ex);
                return false;
            }
        }

        /// <summary>
        /// Looks up the currency the channel uses for this venue and stamps it on the reservation
        /// when it differs from the venue's own. Returns true only when that currency is also found
        /// in pCurrencies, whose exchange rate is then copied. Example: venue currency 1 and
        /// channel currency 2 listed at rate 15 give CurrencyNumber 2, CurrencyRate 15 and true. If
        /// currency 2 is not in the list, the reservation still gets 2 with rate 0, and the method
        /// returns false.
        /// </summary>
        private bool setResCurrencyExchangeInfo(ref SdhReservation pRes,
                                                    int pCRSChannelID,
                                                    List<SdhCurrency> pCurrencies)
        {

            // No channel, no channel currency, or the venue's own currency all leave the
            // reservation unchanged and return false.
            if (pCRSChannelID <= 0)
            { return false; }

            int RESCurrencyNo = mPMS2WEB.GetVenueChannelCurrencyNumber(pCRSChannelID,
                                                                        mActiveVenue.VenueID);
            if (RESCurrencyNo <= 0)
            { return false; }

            if (RESCurrencyNo == mActiveVenue.CurrencyNumber)
            { return false; }

            // The rate is reset to 0 before the search, so an unlisted currency leaves no stale
            // rate behind.
            pRes.CurrencyNumber = RESCurrencyNo;
            pRes.CurrencyDateTime = DateTime.Now;
            pRes.CurrencyRate = 0;                

            bool loadCurrName = false;
            foreach (SdhCurrency currency in pCurrencies)
            {
                if (currency.CurrencyNumber == RESCurrencyNo)
                {
                    pRes.CurrencyRate = currency.ExchangeRate; 
                    loadCurrName = true;
                    break;
                }
            }
            return loadCurrName;
        }

        /// <summary>
        /// Returns true whenever the reservation has a positive currency number that differs from
        /// the venue's, even when no matching currency is found, in which case pForeignCurrency is
        /// null. When the currency is missing, or when the venue's forex date is before today, a
        /// note with today's due date is saved on the reservation asking for the rate to be set up.
        /// doTranCurrencyExchange zeroes row amounts in exactly those two cases, so the note
        /// explains the zero rows.
        /// </summary>
        private bool doCurrencyExchangeChecks(List<SdhCurrency> pCurrencies,
                                                SdhReservation pRes,
                                                out SdhCurrency pForeignCurrency)
        {
            // Assigned first so that every return path leaves the out parameter set.
            pForeignCurrency = null;

            if (pRes.CurrencyNumber <= 0)
            { return false; }
            
            if (pRes.CurrencyNumber == mActiveVenue.CurrencyNumber)
            { return false; }

            foreach (SdhCurrency currency in pCurrencies)
            {
                if (currency.CurrencyNumber == pRes.CurrencyNumber)
                {
                    pForeignCurrency = currency;
                    break;
                }
            }

            // The same two conditions are checked again in doTranCurrencyExchange for each row.
            if (pForeignCurrency == null || mActiveVenue.GetForexDate().Date < DateTime.Today.Date)
            {     

                // The currency code entry is looked up by number only to put its code and symbol
                // into the note text.
                CurrencyCodes.CurrencyCode RESCurrency = (new CurrencyCodes.CurrencyCodes()).GetCurrencyCode(pRes.CurrencyNumber);
                string description = "Exchange rate \"" + RESCurrency.Code + "\" (" + RESCurrency.Symbol
                                     + ") is not setup or missing for this reservation.\nPlease setup the exchange rate and then update the transactions.";

                // -1 makes a new note, unreminded, owned by and saved as the interface user.
                GarletorNote newNote = new GarletorNote(-1);
                newNote.Description = description;                
                newNote.ReservationID = pRes.ReservationID;
                newNote.DueDate = DateTime.Now.Date;
                newNote.IsReminded = false;                
                newNote.UserID = mActiveVenue.InterfaceUserID;
                newNote.Save(mActiveVenue.InterfaceUserID);
            }
            
            return true;
        }

        /// <summary>
        /// Converts one transaction by dividing by the currency's exchange rate. Example: at rate
        /// 15, UnitPrice 1500 becomes 100, and Amount, AmountInclLevies and Tax1 are divided the
        /// same way. With no currency, or with a forex date older than today, all four are set to
        /// zero instead.
        /// </summary>
        private void doTranCurrencyExchange(ref SdhTransaction pPmsTran, SdhCurrency pCurrency)
        {

            if (pCurrency == null || mActiveVenue.GetForexDate().Date < DateTime.Today.Date)
            {                
                writeForeignExchangeDebugLog(string.Format("doTranCurrencyExchange: {0}: Setting all to Zero. pCurrency={1}",
                                                                                        pPmsTran.Comments,
                                                                                        pCurrency == null));
                pPmsTran.UnitPrice = decimal.Zero;
                pPmsTran.Amount = decimal.Zero;
                pPmsTran.AmountInclLevies = decimal.Zero;
                pPmsTran.Tax1 = decimal.Zero;
                return;
            }

            // A rate of zero or less is treated as 1, so the values pass through unchanged instead
            // of dividing by zero.
            decimal forexExchangeRate = pCurrency.ExchangeRate > decimal.Zero ? pCurrency.ExchangeRate : 1;

            writeForeignExchangeDebugLog(string.Format("doTranCurrencyExchange: {0}: UnitPrice {1} @ {2} = {3}",
                                                        pPmsTran.Comments,
                                                        pPmsTran.UnitPrice, pCurrency.ExchangeRate,
                                                        (pPmsTran.UnitPrice / forexExchangeRate))
                                        );

            pPmsTran.UnitPrice /= forexExchangeRate;
            pPmsTran.Amount /= forexExchangeRate;
            pPmsTran.AmountInclLevies /= forexExchangeRate;
            pPmsTran.Tax1 /= forexExchangeRate;
            
        }

        private void writeForeignExchangeDebugLog(string pMessage)
        {
        }
        /// <summary>
        /// Maps a service expense type onto a local one and sets it on pTran. IDs from 1 to 999 are
        /// used directly as local IDs, except that 1 and 7 are swapped. IDs of 1000 and above are
        /// matched by the line's trimmed comment against expense type descriptions, ignoring case.
        /// When none matches, a new active expense type is created from the line.
        /// </summary>
        private void synchExpense(ref SdhTransaction pTran, LANREVO.SdlTransaction pCRS_T)
        {

            // Lines without an expense type leave pTran.ExpenseTypeID as Initialise set it.
            if (pCRS_T.ExpenseTypeID <= 0)
            { return; }

            if (pCRS_T.ExpenseTypeID < 1000)
            {

                if (pCRS_T.ExpenseTypeID == 1)
                { pCRS_T.ExpenseTypeID = 7; }
                else if (pCRS_T.ExpenseTypeID == 7)
                { pCRS_T.ExpenseTypeID = 1; }
                pTran.ExpenseTypeID = pCRS_T.ExpenseTypeID;

            }
            else
            {
                bool expenseFound = false;

                if (SdlCache.ExpenseTypes != null)
                {
                    foreach (SdlExpenseType expense in SdlCache.ExpenseTypes)
                    {                         
                        // Matching uses the comment text, so two service expense types with the
                        // same comment map to the same local type.
                        if (expense.Description.Trim().Equals(pCRS_T.Comments.Trim(), StringComparison.OrdinalIgnoreCase))
                        {                            
                            expenseFound = true;
                            pTran.ExpenseTypeID = expense.ExpenseTypeID;
                            break;
                        }
                    }
                }

                if (!expenseFound)
                {
                    SdlExpenseType newExpenseType = new SdlExpenseType();
                    if (newExpenseType != null)
                    { 
                        newExpenseType.IsActive = true;
                        newExpenseType.Name = pCRS_T.Comments;
                        newExpenseType.Description = pCRS_T.Comments;
                        // The new type is taxable when the line carried tax. It uses the active
                        // tax whose percentage matches TaxPerc, or else the default tax, and it is
                        // a credit when the line's amount is negative.
                        newExpenseType.IsTaxable = pCRS_T.Tax != 0;
                        newExpenseType.TaxID = getTaxByPerc(pCRS_T.TaxPerc);
                        newExpenseType.IsCredit = pCRS_T.Amount < 0;
                        newExpenseType.ShowAsRefund = false;
                        // If the save fails, pTran keeps no expense type from this step and no
                        // activity is logged.
                        if (newExpenseType.Save())
                        {
                            pTran.ExpenseTypeID = newExpenseType.ExpenseTypeID;
                            // The expense-type cache is reloaded so later lines with the same
                            // comment find this type instead of creating another.
                            SdlCache.ExpenseTypes = SdlExpenseTypes.LoadAll(false);
                            SdlActivityLog.AddActivity("Created new expense type named " + newExpenseType.Name
                                                            + " during synch from ShLite",
                                                            Enums.ActivityCategory.System,
                                                            -1,
                                                            mActiveVenue.InterfaceUserID);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Returns the first active, named tax whose percentage equals pTaxPerc exactly as a
        /// double: 15.0 matches 15, but 14.999 does not. Falls back to the default tax ID when
        /// nothing matches or when the tax cache is null.
        /// </summary>
        private int getTaxByPerc(double pTaxPerc)
        {

            if (SdlCache.Taxes != null)
            {

                foreach (Structs.TaxInfo tax in SdlCache.Taxes)
                {

                    if (tax.mIsActive && tax.mName != null)
                    {
                        double ct = tax.mPercentage;
                        if (ct.Equals(pTaxPerc))                        
                        { return tax.mTaxID; }
                    }

                }

            }

            return SdlCache.GetDefaultTaxID();            

        }
        /// <summary>
        /// Overload that always checks the master folio and discards the save result.
        /// </summary>
        private void saveTran(SdhReservation pRes, SdhTransaction pTran)
        {
            saveTran(pRes, pTran, true);
        }
        /// <summary>
        /// When pCheckMaster is set and the reservation charges its master with a positive group
        /// folio, the row is moved to that folio before saving. Example: reservation 501 in group
        /// folio 500 with ChargeMaster saves the row under 500, while 501 is still passed to
        /// SaveCRSInterface.
        /// </summary>
        private bool saveTran(SdhReservation pRes, SdhTransaction pTran, bool pCheckMaster)
        {
            if (pCheckMaster)
            {
                if (pRes.ChargeMaster && pRes.GroupReservationFolio > 0 && pTran.ReservationID != pRes.GroupReservationFolio)
                { pTran.ReservationID = pRes.GroupReservationFolio; }
            }

            return pTran.SaveCRSInterface(pRes.ReservationID);
        }
        /// <summary>
        /// Returns two income transactions for service payment slots 1 and 2. Each is loaded from
        /// the first uncancelled row of the reservation with that CRSPaymentNo, and it stays a
        /// fresh income transaction when there is no such row or loading fails. Any error is
        /// rethrown wrapped as "Could not load payments".
        /// </summary>
        private SdhTransaction[] getCRSPayments(SdhReservation pRes)
        {

            int id;
            string commandText;

            // Index 0 is payment number 1 and index 1 is payment number 2; both start as fresh
            // income transactions.
            SdhTransaction[] TPayment = { new SdhTransaction(Enums.TransactionTypes.Income), new SdhTransaction(Enums.TransactionTypes.Income) };
            try
            {
                id = -1;
                // TOP 1 means the read loop below runs at most once per slot.
                commandText = "SELECT TOP 1 TransactionID FROM SdTransactions WHERE Cancel_TransactionID IS NULL AND CRSPaymentNo=1 AND ReservationID=" + pRes.ReservationID.ToString();

                using (IDatabase srcDb = DatabaseHandler.GetDatabaseHandler(""))
                {
                    srcDb.CreateCommand(commandText, null);
                    using (System.Data.Common.DbDataReader reader = srcDb.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            id = srcDb.SQLGetId(reader, 0);
                            if (id > 0)
                            {
                                // If loading fails, the slot is reset to an empty income
                                // transaction rather than left partly loaded.
                                if (!TPayment[0].Load(id))
                                { TPayment[0].Initialise(Enums.TransactionTypes.Income); }
                            }
                        }

                    }
                }

                id = -1;
                commandText = "SELECT TOP 1 TransactionID FROM SdTransactions WHERE Cancel_TransactionID IS NULL AND CRSPaymentNo=2 AND ReservationID=" + pRes.ReservationID.ToString();

                using (IDatabase srcDb = DatabaseHandler.GetDatabaseHandler(""))
                {
                    srcDb.CreateCommand(commandText, null);
                    using (System.Data.Common.DbDataReader reader = srcDb.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            id = srcDb.SQLGetId(reader, 0);
                            if (id > 0)
                            {
                                if (!TPayment[1].Load(id))
                                { TPayment[1].Initialise(Enums.TransactionTypes.Income); }
                            }
                        }

                    }
                }

            }
            catch (Exception ex)
            { throw new Exception("Could not load payments", ex); }

            return TPayment;

        }      
        
        /// <summary>
        /// Copies reservation fields between the service object and the local reservation:
        /// pIsUpload true writes local values into CRSRes, and false writes service values into
        /// PMSRes. Some fields go one way only, such as rate details, product type and contact ID
        /// out, and user resolution and custom rates in. On download, names sent as text are
        /// matched after trimming, ignoring case, and missing ones are created. Caches touched by
        /// those creations are reloaded at the end. Returns false, after logging, on any exception
        /// or when a needed custom rate cannot be saved.
        /// </summary>
        private bool assignValues(bool pIsUpload, LANREVO.SdlReservation CRSRes, SdhReservation PMSRes, int pWebsiteRate)
        {

            try
            {
                // These flags record which lookup lists gained entries, so only those caches are
                // reloaded at the end. resReasonAdded is set when a referral is created.
                bool resReasonAdded = false;
                bool marketCatAdded = false;
                bool reservationTextAdded = false;
                // Remembers the booker account updated from AccountInfos, so the pay-by step does
                // not update the same account a second time.
                int groupAccID;

                if (pIsUpload)
                {
                    // Upload only: the per-day rate amounts are appended to CRSRes.RateDetails,
                    // copying just the amount after tax and the effective date.
                    List<RateInfo> rateinfos = PMSRes.SetCRSRateDetails();
                    if (rateinfos != null && rateinfos.Count > 0)
                    {
                        for (int x = 0; x < rateinfos.Count; x++)
                        {
                            rateInfo newrate = new rateInfo();
                            newrate.AmountAfterTax = rateinfos[x].AmountAfterTax;
                            newrate.EffectiveDate = rateinfos[x].EffectiveDate;
                            CRSRes.RateDetails.Add(newrate);
                        }
                    }
                }

                //Reservation Reasons
                if (pIsUpload)
                { CRSRes.BookingComMarketCode = getResReasonDescription(PMSRes.ResReasonID); }
                else
                { PMSRes.ResReasonID = getResReasonID(CRSRes.BookingComMarketCode); }

                //Rates
                if (pIsUpload)
                { CRSRes.AccommodationTotal = PMSRes.AccommodationTotal; }
                else
                { PMSRes.AccommodationTotal = CRSRes.AccommodationTotal; }

                // The no-charge flags and per-day prices copied here are the values the
                // custom-rate builder further down reads from CRSRes on download.
                if (pIsUpload)
                { CRSRes.NoChargeChild1 = PMSRes.NoChargeChild1; }
                else
                { PMSRes.NoChargeChild1 = CRSRes.NoChargeChild1; }

                if (pIsUpload)
                { CRSRes.NoChargeChild2 = PMSRes.NoChargeChild2; }
                else
                { PMSRes.NoChargeChild2 = CRSRes.NoChargeChild2; }

                if (pIsUpload)
                { CRSRes.NoChargeChild3 = PMSRes.NoChargeChild3; }
                else
                { PMSRes.NoChargeChild3 = CRSRes.NoChargeChild3; }

                if (pIsUpload)
                { CRSRes.NoChargeExtraAdult = PMSRes.NoChargeExtraAdult; }
                else
                { PMSRes.NoChargeExtraAdult = CRSRes.NoChargeExtraAdult; }

                if (pIsUpload)
                { CRSRes.NoChargeSharingAdult = PMSRes.NoChargeSharingAdult; }
                else
                { PMSRes.NoChargeSharingAdult = CRSRes.NoChargeSharingAdult; }

                if (pIsUpload)
                { CRSRes.NoChargeSingleAdult = PMSRes.NoChargeSingleAdult; }
                else
                { PMSRes.NoChargeSingleAdult = CRSRes.NoChargeSingleAdult; }

                if (pIsUpload)
                { CRSRes.NoChargeUnitPrice = PMSRes.NoChargeUnitPrice; }
                else
                { PMSRes.NoChargeUnitPrice = CRSRes.NoChargeUnitPrice; }

                if (pIsUpload)
                { CRSRes.PricePerDayChild1 = PMSRes.PricePerDayChild1; }
                else
                { PMSRes.PricePerDayChild1 = CRSRes.PricePerDayChild1; }

                if (pIsUpload)
                { CRSRes.PricePerDayChild2 = PMSRes.PricePerDayChild2; }
                else
                { PMSRes.PricePerDayChild2 = CRSRes.PricePerDayChild2; }

                if (pIsUpload)
                { CRSRes.PricePerDayChild3 = PMSRes.PricePerDayChild3; }
                else
                { PMSRes.PricePerDayChild3 = CRSRes.PricePerDayChild3; }

                if (pIsUpload)
                { CRSRes.PricePerDayExtraAdult = PMSRes.PricePerDayExtraAdult; }
                else
                { PMSRes.PricePerDayExtraAdult = CRSRes.PricePerDayExtraAdult; }

                if (pIsUpload)
                { CRSRes.PricePerDaySingle = PMSRes.PricePerDaySingle; }
                else
                { PMSRes.PricePerDaySingle = CRSRes.PricePerDaySingle; }

                if (pIsUpload)
                { CRSRes.PricePerDayUnit = PMSRes.PricePerDayUnit; }
                else
                { PMSRes.PricePerDayUnit = CRSRes.PricePerDayUnit; }

                if (pIsUpload)
                { CRSRes.PricePerDaySharing = PMSRes.PricePerDaySharing; }
                else
                { PMSRes.PricePerDaySharing = CRSRes.PricePerDaySharing; }


                //Credit Cards
                if (!pIsUpload)
                { PMSRes.VirtualCC = CRSRes.VirtualCC; }
                else
                { CRSRes.VirtualCC = PMSRes.VirtualCC; }

                // The virtual-card and card-series fields use the same names on both sides and are
                // copied as they are.
                if (!pIsUpload)
                { PMSRes.VCCCardNumber = CRSRes.VCCCardNumber; }
                else
                { CRSRes.VCCCardNumber = PMSRes.VCCCardNumber; }

                if (!pIsUpload)
                { PMSRes.VCCChargeEndDate = CRSRes.VCCChargeEndDate; }
                else
                { CRSRes.VCCChargeEndDate = PMSRes.VCCChargeEndDate; }

                if (!pIsUpload)
                { PMSRes.VCCChargeStartDate = CRSRes.VCCChargeStartDate; }
                else
                { CRSRes.VCCChargeStartDate = PMSRes.VCCChargeStartDate; }

                if (!pIsUpload)
                { PMSRes.VCCExpireDate = CRSRes.VCCExpireDate; }
                else
                { CRSRes.VCCExpireDate = PMSRes.VCCExpireDate; }

                if (!pIsUpload)
                { PMSRes.VCCSeriesCode = CRSRes.VCCSeriesCode; }
                else
                { CRSRes.VCCSeriesCode = PMSRes.VCCSeriesCode; }

                if (!pIsUpload)
                { PMSRes.CCSeriesCode = CRSRes.CCSeriesCode; }
                else
                { CRSRes.CCSeriesCode = PMSRes.CCSeriesCode; }

                if (!pIsUpload)
                { PMSRes.VCCMaxAmount = CRSRes.VCCMaxAmount; }
                else
                { CRSRes.VCCMaxAmount = PMSRes.VCCMaxAmount; }

                if (!pIsUpload)
                { PMSRes.CardType = CRSRes.CardType; }
                else
                { CRSRes.CardType = PMSRes.CardType; }

                if (!pIsUpload)
                { PMSRes.VCCChargedAmount = CRSRes.VCCChargedAmount; }
                else
                { CRSRes.VCCChargedAmount = PMSRes.VCCChargedAmount; }


                //Special Processes.
                if (!pIsUpload)
                { PMSRes.FromOwnWebsite = CRSRes.FromOwnWebsite; }
                else
                { CRSRes.FromOwnWebsite = PMSRes.FromOwnWebsite; }

                
                // Commission and deposit fields have different names on each side: CommissionPerc,
                // CommissionAmount and CommissionDeducted map to the Online* fields, DepositDue
                // maps to DepositAmount, and DepositTotal maps to OnlineDepositTotal.
                if (!pIsUpload)
                { PMSRes.OnlineCommissionPerc = CRSRes.CommissionPerc; }
                else
                { CRSRes.CommissionPerc = PMSRes.OnlineCommissionPerc; }

                if (!pIsUpload)
                { PMSRes.OnlineCommissionAmount = CRSRes.CommissionAmount; }
                else
                { CRSRes.CommissionAmount = PMSRes.OnlineCommissionAmount; }

                if (!pIsUpload)
                { PMSRes.OnlineCommissionDeducted = CRSRes.CommissionDeducted; }
                else
                { CRSRes.CommissionDeducted = PMSRes.OnlineCommissionDeducted; }

                // On download these values may be overwritten later for own-website and listed
                // channels when no rate name was resolved.
                if (!pIsUpload)
                { PMSRes.DepositAmount = CRSRes.DepositDue; }
                else
                { CRSRes.DepositDue = PMSRes.DepositAmount; }

                if (!pIsUpload)
                { PMSRes.HasVirtualCardPayment = CRSRes.HasVirtualCardPayment; }
                else
                { CRSRes.HasVirtualCardPayment = PMSRes.HasVirtualCardPayment; }

                if (!pIsUpload)
                { PMSRes.OnlineDepositTotal = CRSRes.DepositTotal; }
                else
                { CRSRes.DepositTotal = PMSRes.OnlineDepositTotal; }


                //General
                if (pIsUpload)
                { CRSRes.Adults = PMSRes.Adults; }
                else
                { PMSRes.Adults = CRSRes.Adults; }

                if (pIsUpload)
                { CRSRes.Child1 = PMSRes.Child1; }
                else
                { PMSRes.Child1 = CRSRes.Child1; }

                if (pIsUpload)
                { CRSRes.Child2 = PMSRes.Child2; }
                else
                { PMSRes.Child2 = CRSRes.Child2; }

                if (pIsUpload)
                { CRSRes.Child3 = PMSRes.Child3; }
                else
                { PMSRes.Child3 = CRSRes.Child3; }

                // Arrival and departure dates drive the temp-storage overlap check and the
                // past-arrival rule in saveTransactions.
                if (pIsUpload)
                { CRSRes.DateArrival = PMSRes.DateArrival; }
                else
                { PMSRes.DateArrival = CRSRes.DateArrival; }

                if (pIsUpload)
                { CRSRes.DateDeparture = PMSRes.DateDeparture; }
                else
                { PMSRes.DateDeparture = CRSRes.DateDeparture; }

                // ETA and ETD travel as TimeArive and TimeDepart.
                if (pIsUpload)
                { CRSRes.TimeArive = PMSRes.ETA; }
                else
                { PMSRes.ETA = CRSRes.TimeArive; }

                if (pIsUpload)
                { CRSRes.TimeDepart = PMSRes.ETD; }
                else
                { PMSRes.ETD = CRSRes.TimeDepart; }

                if (pIsUpload)
                { CRSRes.Voucher = PMSRes.Voucher; }
                else
                { PMSRes.Voucher = CRSRes.Voucher; }

                // The text fields cross over: local UserText1 is ReservationText2 on the service,
                // and local UserText3 is ReservationText1.
                if (pIsUpload)
                { CRSRes.ReservationText2 = PMSRes.UserText1; }
                else
                { PMSRes.UserText1 = CRSRes.ReservationText2; }

                // On download the text-3 ID is reset to -1 and then matched by name against the
                // cache. A non-blank name with no match creates a new active entry whose ID is
                // used, and that cache is reloaded at the end. A null or empty name leaves -1.
                if (pIsUpload)
                { CRSRes.ReservationText3 = SdlReservationTextThrees.getName(PMSRes.ReservationText3ID); }
                else
                {
                    PMSRes.ReservationText3ID = -1;
                    if (!String.IsNullOrEmpty(CRSRes.ReservationText3))
                    {
                        if (SdlCache.ReservationText3s != null)
                        {
                            foreach (SdlReservationTextThree resThreep in SdlCache.ReservationText3s)
                            {
                                if (resThreep.Name.ToUpper().Trim() == CRSRes.ReservationText3.ToUpper().Trim())
                                {
                                    PMSRes.ReservationText3ID = resThreep.ReservationText3ID;
                                    break;
                                }
                            }
                        }
                            
                        if (PMSRes.ReservationText3ID < 0 && CRSRes.ReservationText3.Trim() != "")
                        {
                            SdlReservationTextThree newResText3 = new SdlReservationTextThree();
                            newResText3.ReservationText3ID = -1;
                            newResText3.IsActive = true;
                            newResText3.Name = CRSRes.ReservationText3;
                            newResText3.Save();
                            reservationTextAdded = true;                             
                            PMSRes.ReservationText3ID = newResText3.ReservationText3ID;
                        }
                            
                    }                        
                }

                if (pIsUpload)
                { CRSRes.ReservationText1 = PMSRes.UserText3; }
                else
                { PMSRes.UserText3 = CRSRes.ReservationText1; }

                // Market category follows the same match-or-create rule, sent as ReservationText4
                // and reloaded at the end when an entry was created.
                if (pIsUpload)
                { CRSRes.ReservationText4 = SdlMarketCategories.GetName(PMSRes.MarketCatID); }
                else
                {
                    PMSRes.MarketCatID = -1;
                    if (!String.IsNullOrEmpty(CRSRes.ReservationText4))
                    {
                        if (SdlCache.MarketCategories != null)
                        {
                            foreach (SdlMarketCategory marketCatt in SdlCache.MarketCategories)
                            {
                                if (marketCatt.Name.ToUpper().Trim() == CRSRes.ReservationText4.ToUpper().Trim())
                                {
                                    PMSRes.MarketCatID = marketCatt.MarketCategoryID;
                                    break;
                                }
                            }
                        }

                        if (PMSRes.MarketCatID < 0 && CRSRes.ReservationText4.Trim() != "")
                        {
                            SdlMarketCategory newMarketCat = new SdlMarketCategory();
                            newMarketCat.MarketCategoryID = -1;
                            newMarketCat.IsActive = true;
                            newMarketCat.Name = CRSRes.ReservationText4;
                            newMarketCat.Save();
                            marketCatAdded = true;                            
                            PMSRes.MarketCatID = newMarketCat.MarketCategoryID;
                        }
                    }

                }


                //IDS
                if (pIsUpload)
                { CRSRes.ReservationID = PMSRes.ReservationID; }
                else
                { PMSRes.ReservationID = CRSRes.ReservationID; }

                // The service's ReservationID field carries the local reservation ID, while
                // Row_ReservationID below carries the service folio that is stored locally as
                // CRSFolio.
                if (pIsUpload)
                { CRSRes.GroupFolio = PMSRes.GroupReservationFolio; }
                else
                { PMSRes.GroupReservationFolio = CRSRes.GroupFolio; }

                if (pIsUpload)
                { CRSRes.FromVenueID = PMSRes.FromVenueID; }
                else
                { PMSRes.FromVenueID = CRSRes.FromVenueID; }

                if (pIsUpload)
                { CRSRes.GroupName = PMSRes.GroupName; }
                else
                { PMSRes.GroupName = CRSRes.GroupName; }

                if (pIsUpload)
                { CRSRes.ProductID = PMSRes.ProductID; }
                else
                { PMSRes.ProductID = CRSRes.ProductID; }

                // Upload only: the product type is derived from the local product through the
                // cache.
                if (pIsUpload)
                {
                    CRSRes.ProductTypeID = SdlCache.GetProductTypeID(PMSRes.ProductID);
                } 


                // The must-cancel flag crosses both ways; downloadReservationsNew acts on it and
                // then clears it locally.
                if (pIsUpload)
                { CRSRes.CRS_MustBeCanceled = PMSRes.CRS_MustCancelBooking; }
                else
                { PMSRes.CRS_MustCancelBooking = CRSRes.CRS_MustBeCanceled; }

                // On upload the creator is sent as the user's first and last name. On download
                // CreatedBy is copied here and also resolved to a user ID below.
                if (pIsUpload)
                { CRSRes.CreatedBy = SdlUsers.getUserFirstLastName(PMSRes.UserID); }
                else
                { PMSRes.CreatedBy = CRSRes.CreatedBy; }

                if (pIsUpload)
                { CRSRes.CancelReason = PMSRes.CancelReason; }
                else
                { PMSRes.CancelReason = CRSRes.CancelReason; }

                if (pIsUpload)
                { CRSRes.CancelAmendedDate = PMSRes.CancelDate; }
                else
                { PMSRes.CancelDate = CRSRes.CancelAmendedDate; }

                // Cancel user on download: a non-blank name is looked up among users registered
                // under "CRS", and if it is missing an inactive user with that last name is
                // created so the reservation can point to it. A blank name gives -1. On upload the
                // user's name is sent, or "" when the lookup returns null.
                if (!pIsUpload)
                {
                    int cancUserID = -1;
                    if (CRSRes.CancelUser != null && CRSRes.CancelUser.Trim() != "")
                    {
                        cancUserID = SdlUsers.CRSExist(CRSRes.CancelUser, "CRS");
                        if (cancUserID <= 0)
                        {
                            SdlUser CUser = new SdlUser(-1) { Lastname = CRSRes.CancelUser, LoginName = "CRS User", LoginPassword = "CRS", IsActive = false };
                            CUser.Save();
                            cancUserID = CUser.UserID;
                        }
                    }

                    PMSRes.CancelByUserID = cancUserID;
                }
                else
                {
                    string cancUserName = SdlCache.GetUserFirstLastName(PMSRes.CancelByUserID);
                    CRSRes.CancelUser = cancUserName == null ? "" : cancUserName;
                }

                // UserID defaults to the venue's interface user. It is replaced by the user named
                // in CreatedBy, found or created by the same rule as the cancel user.
                if (!pIsUpload)
                {

                    int userID = mActiveVenue.InterfaceUserID;

                    if (CRSRes.CreatedBy != null && CRSRes.CreatedBy.Trim() != "")
                    {
                        userID = SdlUsers.CRSExist(CRSRes.CreatedBy, "CRS");
                        if (userID <= 0)
                        {
                            SdlUser CUser = new SdlUser(-1) { Lastname = CRSRes.CreatedBy, LoginName = "CRS User", LoginPassword = "CRS", IsActive = false };
                            CUser.Save();
                            userID = CUser.UserID;
                        }
                    }

                    PMSRes.UserID = userID;
                }

                // Temp storage is copied here, but downloadReservationsNew recalculates it from
                // product overlap before saving.
                if (pIsUpload)
                { CRSRes.IsTempStorage = PMSRes.IsTempStorage; }
                else
                { PMSRes.IsTempStorage = CRSRes.IsTempStorage; }

                if (pIsUpload)
                { CRSRes.NoShow = PMSRes.NoShow; }
                else
                { PMSRes.NoShow = CRSRes.NoShow; }

                if (pIsUpload)
                { CRSRes.ChargeMasterRoom = PMSRes.ChargeMaster; }
                else
                { PMSRes.ChargeMaster = CRSRes.ChargeMasterRoom; }

                if (pIsUpload)
                { CRSRes.Remarks = PMSRes.Remarks; }
                else
                { PMSRes.Remarks = CRSRes.Remarks; }

                // A reservation created at another venue gets a remark naming that venue, fetched
                // from the server. Each returned entry is split on commas and its second part is
                // used: "12,North Wing" yields "reservation created by venue - North Wing", placed
                // above any existing remarks. The Contains check stops the prefix being added
                // again when the same reservation is downloaded later.
                if (!pIsUpload && CRSRes.FromVenueID > 0)
                {
                    if (String.IsNullOrEmpty(PMSRes.Remarks) || !PMSRes.Remarks.Contains("reservation created by venue - "))
                    {
                        int[] venueids = new int[1];
                        venueids[0] = CRSRes.FromVenueID;
                        string[] venuenames;
                        bool found = mPMS2WEB.GetVenueNamesFromSHD(venueids, out venuenames);
                        if (found && venuenames != null && venuenames.Length > 0)
                        {
                            for (int i = 0; i < venuenames.Length; i++)
                            {
                                string[] venueandid = venuenames[i].Split(new char[] { ',' });
                                if (venueandid != null && venueandid.Length > 1)
                                {
                                    string oldremarks = PMSRes.Remarks;
                                    PMSRes.Remarks = "reservation created by venue - " + venueandid[1] + (!String.IsNullOrEmpty(oldremarks) ? ("\r\n" + oldremarks) : String.Empty);
                                }
                            }
                        }
                    }
                }

                // Status, venue, web number and NoMove are copied straight across in whichever
                // direction applies.
                if (pIsUpload)
                { CRSRes.ReservationStatusID = PMSRes.ReservationStatusID; }
                else
                { PMSRes.ReservationStatusID = CRSRes.ReservationStatusID; }

                if (pIsUpload)
                { CRSRes.VenueID = PMSRes.VenueID; }
                else
                { PMSRes.VenueID = CRSRes.VenueID; }

                if (pIsUpload)
                { CRSRes.WebResNumber = PMSRes.WebResNumber; }
                else
                { PMSRes.WebResNumber = CRSRes.WebResNumber; }

                if (pIsUpload)
                { CRSRes.NoMove = PMSRes.NoMove; }
                else
                { PMSRes.NoMove = CRSRes.NoMove; }

                // Referral uses the match-or-create rule. When the resulting ID is still not
                // positive, because there was no name or the save gave no ID, it falls back to
                // referral ID 5.
                if (pIsUpload)
                { CRSRes.Referral = SdlReferals.getName(PMSRes.ReferalID); }
                else
                {

                    PMSRes.ReferalID = -1;
                    if (!String.IsNullOrEmpty(CRSRes.Referral))
                    {
                        if (SdlCache.Referals != null)
                        {
                            foreach (SdlReferal refera in SdlCache.Referals)
                            {
                                if (refera.Name.ToUpper().Trim() == CRSRes.Referral.ToUpper().Trim())
                                {
                                    PMSRes.ReferalID = refera.ReferalID;
                                    break;
                                }
                            }
                        }
                            
                        if (PMSRes.ReferalID < 0 && CRSRes.Referral.Trim() != "")
                        {
                            SdlReferal newReferal = new SdlReferal();
                            newReferal.ReferalID = -1;
                            newReferal.IsActive = true;
                            newReferal.Name = CRSRes.Referral;
                            newReferal.Save();
                            resReasonAdded = true;                            
                            PMSRes.ReferalID = newReferal.ReferalID;
                        }
                            
                    }

                    if (PMSRes.ReferalID <= 0)
                    { PMSRes.ReferalID = 5; }
                }

                // The international ground handler is matched only against active accounts of
                // tour-operator type. A missing one is created as a tour-operator account and the
                // account list reloaded; a blank name gives -1.
                if (pIsUpload)
                { CRSRes.InternationalGroundHandler = GarletorAccount.GetName(PMSRes.IntTourOperatorID); }
                else
                {
                    int pTourOrID = -1;
                    string tour = CRSRes.InternationalGroundHandler;
                    if (!String.IsNullOrEmpty(tour))
                    { 
                        foreach (Structs.AccountsStruct account in SdlCache.Accounts)
                        {
                            if (account.mIsActive
                                && account.mAccountTypeID == (int)Enums.Constants.ktourOperator
                                && account.mName.ToUpper().Trim() == tour.ToUpper().Trim())
                            {
                                pTourOrID = account.mAccountID;
                                break;
                            }
                        }

                        if (pTourOrID <= 0)
                        {
                            GarletorAccount account = new GarletorAccount(-1)
                                                    {
                                                        name = tour.Trim(),
                                                        CompanyName = tour.Trim(),                                                        
                                                        accountTypeID = (int)Enums.Constants.ktourOperator
                                                    };

                            object saveResult;
                            account.Save(mActiveVenue.InterfaceUserID, out saveResult);

                            pTourOrID = account.accountID;
                            GarletorAccount.Reload();
                        }

                    }
                                                            
                    PMSRes.IntTourOperatorID = pTourOrID;
                }

                if (pIsUpload)
                { CRSRes.ChannelID = PMSRes.ChannelID; }
                else
                { PMSRes.ChannelID = CRSRes.ChannelID; }

                // Upload only: the local contact ID is sent so the service can relate it to its
                // own contact.
                if (pIsUpload)
                { CRSRes.PMSContactID = PMSRes.ContactID; }

                // Row_ReservationID is the service's folio, stored locally as CRSFolio;
                // getReservationID uses it to find an existing reservation.
                if (pIsUpload)
                { CRSRes.Row_ReservationID = PMSRes.CRSFolio; }
                else
                { PMSRes.CRSFolio = CRSRes.Row_ReservationID; }

                if (pIsUpload)
                { CRSRes.IsActive = PMSRes.IsActive; }
                else
                { PMSRes.IsActive = CRSRes.IsActive; }

                // Upload only: creation date and the WebUpdated flag are set on the outgoing
                // object.
                if (pIsUpload)
                { CRSRes.CreatedOn = PMSRes.DateCreated; }

                if (pIsUpload)
                { CRSRes.WebUpdated = true; }

                // On upload, a reservation with no group folio is sent with both group IDs set to
                // -1, and a grouped one sends its stored CRS_GroupID.
                if (pIsUpload)
                {
                    if (CRSRes.GroupFolio <= 0)
                    {
                        CRSRes.CRS_GroupID = -1;
                        CRSRes.CRS_GlobalGroupID = -1;
                    }
                    else
                    {
                        CRSRes.CRS_GroupID = PMSRes.CRS_GroupID;
                    }
                }
                else
                { PMSRes.CRS_GroupID = CRSRes.CRS_GroupID; }

                // Reset before the booker step, which may set it when it updates an existing
                // account.
                groupAccID = -1;

                // Booked-by account on download. A blank name or "<GUEST>" leaves -1. Otherwise
                // the first active account with a matching name is used, and if AccountInfos has
                // an entry with that company name, its non-empty details overwrite the account,
                // which is then saved. A successful save records the account in groupAccID.
                if (pIsUpload)
                { CRSRes.BookedByName = GarletorAccount.GetName(PMSRes.OtherAccID); }
                else
                {
                    int accountID = -1;
                    string booker = CRSRes.BookedByName.Trim();
                    if (booker.ToUpper().Trim() != "" && booker.ToUpper().Trim() != "<GUEST>")
                    {
                        foreach (Structs.AccountsStruct account in SdlCache.Accounts)
                        {
                            if (account.mIsActive && account.mName.ToUpper().Trim() == booker.ToUpper().Trim())
                            {
                                accountID = account.mAccountID;

                                if (CRSRes.AccountInfos != null && CRSRes.AccountInfos.Count > 0)
                                {
                                    foreach (LANREVO.SdlAccount.AccountInfo accInfo in CRSRes.AccountInfos)
                                    {
                                        if (accInfo.CompanyName.ToUpper().Trim() == booker.ToUpper().Trim())
                                        {
                                            GarletorAccount Oaccount = new GarletorAccount(account.mAccountID);

                                            if (!String.IsNullOrEmpty(accInfo.CompanyName))
                                            {
                                                Oaccount.name = accInfo.CompanyName;
                                                Oaccount.CompanyName = accInfo.CompanyName;
                                            }                                                    
                                            if (!String.IsNullOrEmpty(accInfo.TaxNumber))
                                            { Oaccount.VATRegNumber = accInfo.TaxNumber; }                                                    
                                            if (!String.IsNullOrEmpty(accInfo.CellNo))
                                            { Oaccount.cellNo = accInfo.CellNo; }
                                            if (!String.IsNullOrEmpty(accInfo.TelNo))
                                            { Oaccount.telNo = accInfo.TelNo; }
                                            if (!String.IsNullOrEmpty(accInfo.FaxNo))
                                            { Oaccount.faxNo = accInfo.FaxNo; }
                                            if (!String.IsNullOrEmpty(accInfo.EmailAddress))
                                            { Oaccount.emailAddress = accInfo.EmailAddress; }
                                            if (accInfo.DepositPercentage > 0)
                                            { Oaccount.DepositPercentage = accInfo.DepositPercentage; }
                                            if (!String.IsNullOrEmpty(accInfo.AddressAddress))
                                            { Oaccount.AddressPostalAddress = accInfo.AddressAddress; }
                                            if (!String.IsNullOrEmpty(accInfo.AddressCity))
                                            { Oaccount.AddressPostalCity = accInfo.AddressCity; }
                                            if (!String.IsNullOrEmpty(accInfo.AddressCode))
                                            { Oaccount.AddressPostalCode = accInfo.AddressCode; }
                                            if (!String.IsNullOrEmpty(accInfo.AddressProv))
                                            { Oaccount.AddressPostalProv = accInfo.AddressProv; }
                                            if (accInfo.AddressCntryID > 0)
                                            { Oaccount.AddressPostalCntryID = accInfo.AddressCntryID; }
                                            if (!String.IsNullOrEmpty(accInfo.EresCompanyNum))
                                            { Oaccount.companyRegNumber = accInfo.EresCompanyNum; }
                                            
                                            object saveResult;
                                            if (Oaccount.Save(mActiveVenue.InterfaceUserID, out saveResult))
                                            { groupAccID = account.mAccountID; }

                                            GarletorAccount.Reload();
                                            break;
                                        }
                                    }
                                    
                                }
                                break;
                            }

                        }

                        // When no active account matches, a new company-booker account is created.
                        // It is filled from an AccountInfos entry whose name matches exactly, case
                        // included, or else from the booker name alone.
                        if (accountID <= 0)
                        {                            
                            GarletorAccount bkdbyAccount = new GarletorAccount(-1);
                            if (CRSRes.AccountInfos != null && CRSRes.AccountInfos.Count > 0)
                            {
                                foreach (LANREVO.SdlAccount.AccountInfo accInfo in CRSRes.AccountInfos)
                                {
                                    if (accInfo.CompanyName == booker)
                                    {

                                        bkdbyAccount.name = accInfo.CompanyName;
                                        bkdbyAccount.CompanyName = accInfo.CompanyName;
                                        bkdbyAccount.cellNo = accInfo.CellNo;
                                        bkdbyAccount.telNo = accInfo.TelNo;
                                        bkdbyAccount.faxNo = accInfo.FaxNo;
                                        bkdbyAccount.emailAddress = accInfo.EmailAddress;
                                        bkdbyAccount.DepositPercentage = accInfo.DepositPercentage;
                                        bkdbyAccount.AddressPostalAddress = accInfo.AddressAddress;
                                        bkdbyAccount.AddressPostalCity = accInfo.AddressCity;
                                        bkdbyAccount.AddressPostalCode = accInfo.AddressCode;
                                        bkdbyAccount.AddressPostalProv = accInfo.AddressProv;
                                        bkdbyAccount.AddressPostalCntryID = accInfo.AddressCntryID;
                                        bkdbyAccount.companyRegNumber = accInfo.EresCompanyNum;
                                        bkdbyAccount.accountTypeID = (int)Enums.Constants.kCompanyBooker;
                                        break;
                                    }
                                }
                            }

                            // Guarantees a name and account type even when AccountInfos had no
                            // matching entry or carried an empty company name.
                            if (String.IsNullOrEmpty(bkdbyAccount.name) || String.IsNullOrEmpty(bkdbyAccount.CompanyName))
                            {
                                bkdbyAccount.name = booker;
                                bkdbyAccount.CompanyName = booker;
                                bkdbyAccount.accountTypeID = (int)Enums.Constants.kCompanyBooker;
                            }
                            
                            object saveResult;
                            bkdbyAccount.Save(mActiveVenue.InterfaceUserID, out saveResult);
                            accountID = bkdbyAccount.accountID;
                            GarletorAccount.Reload();
                        }                        
                    }

                    PMSRes.OtherAccID = accountID;

                }

                // Upload sends the rate name and ID. On download the service's rate ID is kept
                // only if it exists in the cached rate names; otherwise PMSRes.RateNameID stays as
                // loaded and, if it is not positive, it is resolved below.
                if (pIsUpload)
                {
                    CRSRes.RateName = SdhRateNames.GetRateName(PMSRes.RateNameID);
                    CRSRes.RateNameID = PMSRes.RateNameID;
                }
                else
                {
                    string rateName = CRSRes.RateName;
                    int rateNameID = CRSRes.RateNameID;

                    if (CRSRes.RateNameID > 0)
                    {
                        foreach (SdhRateName rn in SdlCache.RateNames)
                        {
                            if (rn.RateNameID == CRSRes.RateNameID)
                            {
                                PMSRes.RateNameID = rn.RateNameID;
                                break;
                            }
                        }
                    }

                    if (PMSRes.RateNameID <= 0)
                    {

                        // Own-website bookings take the rate from the download's RateNameID when
                        // that is positive. Otherwise they ask the server for the channel's rate,
                        // passing whether the booking has no account.
                        if (CRSRes.FromOwnWebsite)
                        {
                            if (pWebsiteRate > 0)
                            { PMSRes.RateNameID = pWebsiteRate; }
                            else
                            { PMSRes.RateNameID = mPMS2WEB.GetRateNameID(CRSRes.ChannelID, CRSRes.VenueID, (CRSRes.AccountID <= 0 ? true : false)); }
                        }
                        else
                        {                                                                                                                
                            // Other channels get a custom rate built from the per-day prices,
                            // starting from the reservation's existing custom rate. A positive
                            // unit price wins. Otherwise the adult price is picked by head count:
                            // 1 adult uses single, 2 use sharing, 3 or more use extra adult. Child
                            // prices are taken only when their sum is positive. Example: 2 adults,
                            // sharing 800 and no unit price give a per-person rate with Adultpp
                            // 800.
                            SdhCustomRate CRate = new SdhCustomRate(PMSRes.CustomRateID);
                            decimal unit, single, sharing, rate;
                            decimal child1 = 0, child2 = 0, child3 = 0;
                            unit = single = sharing = rate = 0;

                            if (CRSRes.PricePerDayUnit > 0)
                            { unit = CRSRes.PricePerDayUnit; }
                            else
                            {
                                if (CRSRes.Adults == 1 && CRSRes.PricePerDaySingle > 0)
                                { rate = CRSRes.PricePerDaySingle; }
                                else if (CRSRes.Adults == 2 && CRSRes.PricePerDaySharing > 0)
                                { rate = CRSRes.PricePerDaySharing; }
                                else if (CRSRes.Adults >= 3 && CRSRes.PricePerDayExtraAdult > 0)
                                { rate = CRSRes.PricePerDayExtraAdult; }

                                if (CRSRes.PricePerDayChild1 + CRSRes.PricePerDayChild2 + CRSRes.PricePerDayChild3 > 0)
                                {
                                    child1 = CRSRes.PricePerDayChild1;
                                    child2 = CRSRes.PricePerDayChild2;
                                    child3 = CRSRes.PricePerDayChild3;
                                }
                            }

                            // Any no-charge flag forces the matching price to 0 while still
                            // selecting that rate type, so a free booking still gets a rate of the
                            // right kind.
                            if (unit > 0 || CRSRes.NoChargeUnitPrice == true)
                            {

                                CRate.Unit = CRSRes.NoChargeUnitPrice ? 0 : unit;
                                CRate.RateType = (int)Enums.Constants.KRateTypeUnit;
                            } 
                            else
                            {
                                if (rate > 0 || CRSRes.NoChargeSingleAdult == true || CRSRes.NoChargeSharingAdult == true || CRSRes.NoChargeExtraAdult == true)
                                {
                                    if (CRSRes.NoChargeSingleAdult == true || CRSRes.NoChargeSharingAdult == true || CRSRes.NoChargeExtraAdult == true)
                                    {
                                        CRate.Adultpp = 0;
                                    }
                                    else
                                    {
                                        CRate.Adultpp = rate;
                                    }
                                }

                                if (child1 > 0 || CRSRes.NoChargeChild1 == true)
                                { CRate.Child1pp = CRSRes.NoChargeChild1 ? 0 : child1; }

                                if (child2 > 0 || CRSRes.NoChargeChild2 == true)
                                { CRate.Child2pp = CRSRes.NoChargeChild2 ? 0 : child2; }

                                if (child3 > 0 || CRSRes.NoChargeChild3 == true)
                                { CRate.Child3pp = CRSRes.NoChargeChild3 ? 0 : child3; }

                                CRate.RateType = (int)Enums.Constants.KRateTypepp;
                            }

                            
                            // On success the reservation points to the custom-rate rate name and
                            // this custom rate. A failed save aborts the whole mapping with false,
                            // and the caller skips the reservation.
                            if (CRate.Save())
                            {
                                PMSRes.RateNameID = (int)Enums.Constants.kCustomRate;
                                PMSRes.CustomRateID = CRate.CustomRateID;
                            } 
                            else
                            {
                                writeLog("Could not save custom rate, will try again later", null);
                                return false;
                            }
                        }

                        // For these channel IDs, commission is read from the booker account's rate
                        // settings for this rate. For all other channels, the service's commission
                        // is written into those settings through addCommToRate.
                        if (CRSRes.ChannelID == 12 || CRSRes.ChannelID == 11 || CRSRes.ChannelID == 52
                            || CRSRes.ChannelID == 84 || CRSRes.ChannelID == 157 || CRSRes.ChannelID == 293
                            || CRSRes.ChannelID == 156 || CRSRes.ChannelID == 42)
                        {
                            PMSRes.OnlineCommissionAmount = decimal.Zero;
                            PMSRes.OnlineCommissionPerc = (float)(SdhAccountRates.GetCommPercentage(PMSRes.OtherAccID, PMSRes.RateNameID));
                            PMSRes.OnlineCommissionDeducted = SdhAccountRates.GetCommDeducted(PMSRes.OtherAccID, PMSRes.RateNameID);
                        }
                        else
                        { addCommToRate(PMSRes.OtherAccID, CRSRes.CommissionPerc, PMSRes.RateNameID, CRSRes.CommissionDeducted); }
                    }

                    // On download RateTotal is recalculated from the mapped reservation every
                    // time, whether or not the rate name changed.
                    SdhTransactionGenerate TranGen = new SdhTransactionGenerate((SdlCache.GetTerminalInfo(Enums.ShAppTypes.ShServer)).TerminalNo);

                    PMSRes.RateTotal = TranGen.GetReservationRateAmount(PMSRes);
                    
                }

                //BackOffice
                if (pIsUpload)
                {
                    // Upload sends the booked-by contact's name, work phone and email.
                    SdlContact bkdbyContact = new SdlContact(PMSRes.BookedByContactID);
                    CRSRes.BookedByContactPerson = SdlContact.GetNameSurname(bkdbyContact.ContactID);
                    CRSRes.BookedByTell = bkdbyContact.TelNumberWork;
                    CRSRes.BookedByEmail = bkdbyContact.EmailAddress;
                }                               
                else
                {

                        // On download, when there is a booker account and a non-blank contact
                        // name, the account's contact found for that name is updated if its full
                        // name equals the sent name exactly. Otherwise a new contact is created on
                        // the account. Names split on spaces: "A B C" gives first name "A" and
                        // last name "B C". At most four words after the first are kept, and a
                        // single word becomes the last name.
                        if (PMSRes.OtherAccID > 0 && CRSRes.BookedByContactPerson.Trim() != "")
                        {
                            bool done = false;
                            SdlContact bkdbyContact = GarletorAccount.GetAccountContact(PMSRes.OtherAccID, CRSRes.BookedByContactPerson.Trim());
                            if (SdlContact.GetNameSurname(bkdbyContact.ContactID) == CRSRes.BookedByContactPerson)
                            {
                                done = true;

                                String[] contName = CRSRes.BookedByContactPerson.Split(' ');
                                if (contName != null && contName.Length > 1)
                                {
                                    bkdbyContact.Firstname = contName[0];
                                    bkdbyContact.Lastname = contName[1];
                                    if (contName.Length > 2) { bkdbyContact.Lastname += " " + contName[2]; }
                                    if (contName.Length > 3) { bkdbyContact.Lastname += " " + contName[3]; }
                                    if (contName.Length > 4) { bkdbyContact.Lastname += " " + contName[4]; }
                                }
                                else
                                {
                                    bkdbyContact.Lastname = CRSRes.BookedByContactPerson;
                                }

                                bkdbyContact.accountID = PMSRes.OtherAccID;
                                bkdbyContact.TelNumberWork = CRSRes.BookedByTell;
                                bkdbyContact.EmailAddress = CRSRes.BookedByEmail;
                                bkdbyContact.ContactTypeID = (int)Enums.Constants.kNormContact;
                                bkdbyContact.Save(mActiveVenue.InterfaceUserID);
                                PMSRes.BookedByContactID = bkdbyContact.ContactID;
                            }

                            if (!done)
                            {
                                bkdbyContact = new SdlContact(-1);

                                String[] contName = CRSRes.BookedByContactPerson.Split(' ');
                                if (contName != null && contName.Length > 1)
                                {
                                    bkdbyContact.Firstname = contName[0];
                                    bkdbyContact.Lastname = contName[1];
                                    if (contName.Length > 2) { bkdbyContact.Lastname += " " + contName[2]; }
                                    if (contName.Length > 3) { bkdbyContact.Lastname += " " + contName[3]; }
                                    if (contName.Length > 4) { bkdbyContact.Lastname += " " + contName[4]; }
                                } else {
                                    bkdbyContact.Lastname = CRSRes.BookedByContactPerson;
                                }

                                bkdbyContact.accountID = PMSRes.OtherAccID;                                
                                bkdbyContact.TelNumberWork = CRSRes.BookedByTell;
                                bkdbyContact.EmailAddress = CRSRes.BookedByEmail;
                                bkdbyContact.ContactTypeID = (int)Enums.Constants.kNormContact;
                                bkdbyContact.Save(mActiveVenue.InterfaceUserID);
                                PMSRes.BookedByContactID = bkdbyContact.ContactID;
                            }
                        }                        
                }

                // The pay-by account on download follows the booked-by rule with two differences.
                // An existing account is updated from AccountInfos only for arrivals today or
                // later, and only when it is not the account already updated in the booker step.
                // After a save, SdlCache.Accounts is cleared rather than reloaded.
                if (pIsUpload)
                { CRSRes.PayByName = SdlCache.GetAccountName(PMSRes.AgentID); }
                else
                {
                    int accountID = -1;
                    string booker = CRSRes.PayByName.Trim();
                    if (booker.ToUpper().Trim() != "" && booker.ToUpper().Trim() != "<GUEST>")
                    {
                        foreach (Structs.AccountsStruct account in SdlCache.Accounts)
                        {
                            if (account.mIsActive
                                && account.mName.ToUpper().Trim() == booker.ToUpper().Trim())
                            {
                                accountID = account.mAccountID;

                                if ((CRSRes.DateArrival >= DateTime.Today 
                                        && groupAccID != account.mAccountID
                                        && (CRSRes.AccountInfos != null && CRSRes.AccountInfos.Count > 0)))
                                {
                                    foreach (LANREVO.SdlAccount.AccountInfo accInfo in CRSRes.AccountInfos)
                                    {
                                        if (accInfo.CompanyName.ToUpper().Trim() == booker.ToUpper().Trim())
                                        {
                                            GarletorAccount Oaccount = new GarletorAccount(account.mAccountID);

                                            if (!String.IsNullOrEmpty(accInfo.CompanyName))
                                            {
                                                Oaccount.name = accInfo.CompanyName;
                                                Oaccount.CompanyName = accInfo.CompanyName;
                                            }                                                
                                            if (!String.IsNullOrEmpty(accInfo.TaxNumber))
                                            { Oaccount.VATRegNumber = accInfo.TaxNumber; }
                                            if (!String.IsNullOrEmpty(accInfo.CellNo))
                                            { Oaccount.cellNo = accInfo.CellNo; }
                                            if (!String.IsNullOrEmpty(accInfo.TelNo))
                                            { Oaccount.telNo = accInfo.TelNo; }
                                            if (!String.IsNullOrEmpty(accInfo.FaxNo))
                                            { Oaccount.faxNo = accInfo.FaxNo; }
                                            if (!String.IsNullOrEmpty(accInfo.EmailAddress))
                                            { Oaccount.emailAddress = accInfo.EmailAddress; }
                                            if (accInfo.DepositPercentage > 0)
                                            { Oaccount.DepositPercentage = accInfo.DepositPercentage; }
                                            if (!String.IsNullOrEmpty(accInfo.AddressAddress))
                                            { Oaccount.AddressPostalAddress = accInfo.AddressAddress; }
                                            if (!String.IsNullOrEmpty(accInfo.AddressCity))
                                            { Oaccount.AddressPostalCity = accInfo.AddressCity; }
                                            if (!String.IsNullOrEmpty(accInfo.AddressCode))
                                            { Oaccount.AddressPostalCode = accInfo.AddressCode; }
                                            if (!String.IsNullOrEmpty(accInfo.AddressProv))
                                            { Oaccount.AddressPostalProv = accInfo.AddressProv; }
                                            if (accInfo.AddressCntryID > 0)
                                            { Oaccount.AddressPostalCntryID = accInfo.AddressCntryID; }

                                            object saveResult;
                                            Oaccount.Save(mActiveVenue.InterfaceUserID, out saveResult);
                                            SdlCache.Accounts = null;
                                            break;
                                        }
                                    }                                            
                                }
                                break;
                            }
                        }

                        // An unmatched payer is created as a company-booker account, filled from
                        // an exactly matching AccountInfos entry when there is one.
                        if (accountID <= 0)
                        {                            
                            GarletorAccount account = new GarletorAccount(-1);
                            if (CRSRes.AccountInfos != null && CRSRes.AccountInfos.Count > 0)
                            {
                                foreach (LANREVO.SdlAccount.AccountInfo accInfo in CRSRes.AccountInfos)
                                {
                                    if (accInfo.CompanyName == booker)
                                    {

                                        account.name = accInfo.CompanyName;
                                        account.CompanyName = accInfo.CompanyName;
                                        account.VATRegNumber = accInfo.TaxNumber;
                                        account.cellNo = accInfo.CellNo;
                                        account.telNo = accInfo.TelNo;
                                        account.faxNo = accInfo.FaxNo;
                                        account.emailAddress = accInfo.EmailAddress;
                                        account.DepositPercentage = accInfo.DepositPercentage;
                                        account.AddressPostalAddress = accInfo.AddressAddress;
                                        account.AddressPostalCity = accInfo.AddressCity;
                                        account.AddressPostalCode = accInfo.AddressCode;
                                        account.AddressPostalProv = accInfo.AddressProv;
                                        account.AddressPostalCntryID = accInfo.AddressCntryID;
                                        account.accountTypeID = (int)Enums.Constants.kCompanyBooker;

                                        break;
                                    }
                                }
                            }

                            if (String.IsNullOrEmpty(account.name) || String.IsNullOrEmpty(account.CompanyName))
                            {
                                account.name = booker;
                                account.CompanyName = booker;
                                account.accountTypeID = (int)Enums.Constants.kCompanyBooker;
                            }
                            
                            object saveResult;
                            account.Save(mActiveVenue.InterfaceUserID, out saveResult);
                            accountID = account.accountID;                            
                            SdlCache.Accounts = null;
                        }
                    }
                    PMSRes.AgentID = accountID;
                    
                    // A payer without a payment contact gets the account's first contact. That is
                    // replaced by the booked-by contact when payer and booker are the same account
                    // and a booked-by contact exists.
                    if (PMSRes.AgentID > 0 && PMSRes.PaymentContactID <= 0)
                    {
                        List<int> ContactIDs = GarletorAccount.GetContactIDs(PMSRes.AgentID);
                        if (ContactIDs != null && ContactIDs.Count > 0)
                        { PMSRes.PaymentContactID = ContactIDs[0]; }   

                        if (PMSRes.AgentID == PMSRes.OtherAccID && PMSRes.BookedByContactID > 0)
                        {
                            PMSRes.PaymentContactID = PMSRes.BookedByContactID;
                        }
                    }
                }

                //Create resreasons, marketcategories and reservationtexts
                if (resReasonAdded)
                {
                    // Caches are reloaded only for lists that gained entries, so later
                    // reservations see the new names.
                    SdlCache.Referals = SdlReferals.LoadAll();
                }

                if (marketCatAdded)
                { SdlCache.MarketCategories = SdlMarketCategories.LoadAll(); }

                if (reservationTextAdded)
                { SdlCache.ReservationText3s = SdlReservationTextThrees.LoadAll(); }


                // Reaching here means every step of the mapping ran without an exception.
                return true;
            }
            catch (Exception ex)
            {
                writeLog("", ex);
                return false;
            }

        }

        /// <summary>
        /// An ID of 0 or less gives an empty string without a lookup. The description is sent in
        /// the BookingComMarketCode field.
        /// </summary>
        private string getResReasonDescription(int pReasonID)
        {

            if (pReasonID <= 0) { return String.Empty; }
            return SdlReservationReasons.GetResReasonDescription(pReasonID);            
            
        }

        /// <summary>
        /// Reverse lookup used on download: an empty code gives -1 without a lookup.
        /// </summary>
        private int getResReasonID(string pBookingComMarketCode)
        {

            if (String.IsNullOrEmpty(pBookingComMarketCode)) { return -1; }
            return SdlReservationReasons.GetResReasonID(pBookingComMarketCode);
                        
        }

        /// <summary>
        /// Records the service's commission on the account's rate settings for one rate name. The
        /// float is widened and rounded to three decimals: 12.5f stays 12.5, and 10.1f
        /// (10.100000381…) becomes 10.1. With no rates on the account, the rate is inserted and
        /// saved. Otherwise only an existing entry for the same rate name with a different
        /// commission triggers an insert and save; an account whose rates include none for this
        /// rate name gets nothing.
        /// </summary>
        private void addCommToRate(int accID, float commPerc, int rateNameID, bool commDeducted)
        {

            // No account or no rate name means there is nothing to attach the commission to.
            if (accID <= 0) { return; }
            if (rateNameID <= 0) { return; }
            
            Structs.AccountRatesInfo rInfo = new Structs.AccountRatesInfo();
            SdhAccountRates accRates = new SdhAccountRates(accID);

            accRates.AccountID = accID;

            double percentage = Convert.ToDouble(commPerc);
            percentage = Math.Round(percentage, 3);

            rInfo.mAgentRateID = -1;
            rInfo.mAccountID = accID;
            rInfo.mRateNameID = rateNameID;
            rInfo.mCommission = percentage;
            rInfo.mCommDeducted = commDeducted;
            rInfo.mIsDefaultRate = false;

            if (accRates.AgentRates == null)
            {
                if (accRates.InsertRate(rInfo))
                { accRates.Save(); }
            }
            else
            {
                foreach (Structs.AccountRatesInfo rate in accRates.AgentRates)
                {
                    if (rate.mRateNameID == rateNameID)
                    {
                        if (rate.mCommission == percentage)
                        { break; }
                        else
                        {
                            if (accRates.InsertRate(rInfo))
                            { accRates.Save(); }
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Pulls reservations one at a time until DownloadInfoToPMS returns false, each with a
        /// venue date-time from the server. For each one it deserializes, resolves the local
        /// reservation, maps fields with assignValues, and matches or creates each guest. A contact
        /// and a room (product) are both required. It then sets temp-storage and cancellation
        /// state, links group members, saves, writes transactions, and acknowledges with
        /// SetWebUpdated2 only when the transaction step reports done. A reservation that fails a
        /// step is logged and left unacknowledged.
        /// </summary>
        private void downloadReservationsNew(List<SdhCurrency> pCurrencies)
        {

            try
            {
                writeLog("Downloading Reservations", null);

                bool stringsAdded = false;
                int contactID = -1;

                // Maps service group IDs to the local folio of the group's first saved
                // reservation. It is built up during this call only, so members downloaded in a
                // later call are not linked through it.
                List<CRSGroupInfo> pGroupIDS = new List<CRSGroupInfo>();
                DownloadInfo info = new DownloadInfo();
                CRSGroupInfo ginfo;
                SdlContact PMSContact = new SdlContact(-1);
                SdhReservation PMSRes = new SdhReservation();
                SdhReservation UnChangedPMSRes;

                bool done = false;
                byte[] pArray = null;

                // Overwritten by each download call; it is the value passed back in SetWebUpdated2
                // for that reservation.
                DateTime pNewVenueDateTime = DateTime.Now ;

                // The accounts cache is refreshed once before the loop, so assignValues matches
                // booker and payer names against current accounts.
                SdlCache.Accounts = GarletorAccount.GetAccountsStruct("");

                while (mPMS2WEB.DownloadInfoToPMS(mActiveVenue.VenueID,
                                                    out pArray, out pNewVenueDateTime))

                {

                    // The same binder is used as for rates, so every type in the payload is
                    // resolved through ServiceBufferBinder.
                    memStream = new MemoryStream(pArray);
                    binFormatter = new BinaryFormatter();
                    binFormatter.Binder = new LanteLio.ServiceBufferBinder();
                    info = (DownloadInfo)binFormatter.Deserialize(memStream);
                    memStream.Close();

                    writeLog("Downloading Reservation - (" + info.Reservation.ReservationID.ToString()
                                + " - " + info.Reservation.Row_ReservationID.ToString() + ")", null);

                    // When the payload carries only the service folio, the local reservation is
                    // looked up by folio and venue; -1 means none exists and the reservation is
                    // new.
                    if (info.Reservation.Row_ReservationID > 0 && info.Reservation.ReservationID <= 0)
                    { info.Reservation.ReservationID = getReservationID(info.Reservation.Row_ReservationID, info.Reservation.VenueID); }

                    UnChangedPMSRes = null;
                    if (info.Reservation.ReservationID > 0)
                    {
                        // Two loads of the same reservation: PMSRes is changed, while
                        // UnChangedPMSRes keeps the stored values so saveTransactions can detect
                        // contact and agent changes.
                        PMSRes = new SdhReservation(info.Reservation.ReservationID);
                        UnChangedPMSRes = new SdhReservation(info.Reservation.ReservationID);
                    }
                    else
                    { PMSRes = new SdhReservation(); }

                    // A failed mapping goes straight to the next payload without acknowledging
                    // this one, and the open-reservation cleanup at the end of the loop body is
                    // skipped too.
                    if (!assignValues(false, info.Reservation, PMSRes, info.RateNameID))
                    { writeLog("Could not assign values, will try again later", null); continue; }

                    // Contacts are cleared and re-added from the payload so the reservation's
                    // guest list mirrors the download.
                    PMSRes.Contacts = null;

                    // Reset per reservation; it ends as the local ID of the guest the service
                    // marks as primary, if any.
                    contactID = -1;
                    if (info.Reservation.Contacts != null && info.Reservation.Contacts.Length != 0)
                    {

                        for (int c = 0; c < info.Reservation.Contacts.Length; c++)
                        {
                            // GuestExists matches the guest by service contact ID, names and
                            // emails.
                            PMSContact = SdlContact.GuestExists(info.Reservation.Contacts[c].Row_ContactID,
                                                                info.Reservation.Contacts[c].FirstName.Trim(),
                                                                info.Reservation.Contacts[c].LastName.Trim(),
                                                                info.Reservation.Contacts[c].ChannelEmailAddress.Trim(),
                                                                info.Reservation.Contacts[c].Email.Trim());

                            // A returned contact with no ID is new, and it gets the venue's
                            // default title before the payload's title is applied.
                            if (PMSContact.ContactID <= 0)
                            {
                                PMSContact.TitleID = SdlCache.ActiveVenue.DefaultTitleID;
                            }

                            if (!String.IsNullOrEmpty(info.Reservation.Contacts[c].FirstName))
                            { PMSContact.Firstname = info.Reservation.Contacts[c].FirstName; }

                            if (!String.IsNullOrEmpty(info.Reservation.Contacts[c].LastName))
                            { PMSContact.Lastname = info.Reservation.Contacts[c].LastName; }

                            // Email is filled only for a new contact or one without an email, so
                            // an existing address is kept. Most other fields are overwritten only
                            // with non-empty values from the payload.
                            if(String.IsNullOrEmpty(PMSContact.EmailAddress) || PMSContact.ContactID <= 0)
                            PMSContact.EmailAddress = info.Reservation.Contacts[c].Email;

                            if (!String.IsNullOrEmpty(info.Reservation.Contacts[c].Cell))
                            { PMSContact.TelNumberCell = info.Reservation.Contacts[c].Cell; }

                            if (!String.IsNullOrEmpty(info.Reservation.Contacts[c].TellHome))
                            { PMSContact.TelNumberHome = info.Reservation.Contacts[c].TellHome; }

                            if (!String.IsNullOrEmpty(info.Reservation.Contacts[c].TellWork))
                            { PMSContact.TelNumberWork = info.Reservation.Contacts[c].TellWork; }

                            if (!String.IsNullOrEmpty(info.Reservation.Contacts[c].FaxHome))
                            { PMSContact.FaxNumberHome = info.Reservation.Contacts[c].FaxHome; }

                            // The smallest SQL datetime means "not known". A later date is stored
                            // and its known flag set; the minimum leaves the stored date and
                            // clears the flag. The upload side sends unknown dates the same way.
                            if (info.Reservation.Contacts[c].BirthDate > SqlDateTime.MinValue.Value)
                            {
                                PMSContact.Birthdate = info.Reservation.Contacts[c].BirthDate;
                            }

                            PMSContact.birthDateKnown = info.Reservation.Contacts[c].BirthDate != SqlDateTime.MinValue.Value;

                            if (info.Reservation.Contacts[c].AnniversaryDate > SqlDateTime.MinValue.Value)
                            {
                                PMSContact.anniversary = info.Reservation.Contacts[c].AnniversaryDate;
                            }

                            PMSContact.anniversaryKnown = info.Reservation.Contacts[c].AnniversaryDate != SqlDateTime.MinValue.Value;

                            if (!String.IsNullOrEmpty(info.Reservation.Contacts[c].CarReg))
                            { PMSContact.CarRegistration1 = info.Reservation.Contacts[c].CarReg; }

                            if (!String.IsNullOrEmpty(info.Reservation.Contacts[c].SpecialRequirements))
                            { PMSContact.Comment = info.Reservation.Contacts[c].SpecialRequirements; }
                            
                            // Card type text is mapped back to four local constants. Any other
                            // text, including the empty string sent for Discovery, leaves
                            // CCardTypeID unchanged.
                            if (info.Reservation.Contacts[c].CCardType.Trim().ToUpper() == "MASTERCARD")
                            { PMSContact.CCardTypeID = (int)Enums.Constants.KMASTRCard; }
                            else if (info.Reservation.Contacts[c].CCardType.Trim().ToUpper() == "VISA")
                            { PMSContact.CCardTypeID = (int)Enums.Constants.KVISACard; }
                            else if (info.Reservation.Contacts[c].CCardType.Trim().ToUpper() == "AMERICAN EXPRESS")
                            { PMSContact.CCardTypeID = (int)Enums.Constants.KAMERCard; }
                            else if (info.Reservation.Contacts[c].CCardType.ToUpper() == "DINERS")
                            { PMSContact.CCardTypeID = (int)Enums.Constants.KDINERCard; }
                            
                            if (!String.IsNullOrEmpty(info.Reservation.Contacts[c].CCardNumber))
                            { PMSContact.CCardNumber = info.Reservation.Contacts[c].CCardNumber; }

                            if (!String.IsNullOrEmpty(info.Reservation.Contacts[c].CCardHolderName))
                            { PMSContact.CCardHolderName = info.Reservation.Contacts[c].CCardHolderName; }

                            if (!String.IsNullOrEmpty(info.Reservation.Contacts[c].CCardCVVCode))
                            { PMSContact.CCardCVVCode = info.Reservation.Contacts[c].CCardCVVCode; }

                            if (info.Reservation.Contacts[c].CCardExpMonth > 0)
                            { PMSContact.CCardExpMonth = info.Reservation.Contacts[c].CCardExpMonth; }

                            if (info.Reservation.Contacts[c].CCardExpYear > 0)
                            { PMSContact.CCardExpYear = info.Reservation.Contacts[c].CCardExpYear; }

                            if (!String.IsNullOrEmpty(info.Reservation.Contacts[c].IdentityNumber))
                            { PMSContact.IDNo = info.Reservation.Contacts[c].IdentityNumber; }

                            if (!String.IsNullOrEmpty(info.Reservation.Contacts[c].PassPortNumber))
                            { PMSContact.PassportNo = info.Reservation.Contacts[c].PassPortNumber; }

                            PMSContact.RedFlag = info.Reservation.Contacts[c].IsBlackListed;
                            // The guest is assigned to the active venue, not to the venue named in
                            // the payload.
                            PMSContact.VenueID = mActiveVenue.VenueID;
                            PMSContact.IsCRSContact = info.Reservation.Contacts[c].IsCRSContact;

                            // Contact texts 1 and 2 use match-or-create by trimmed name, ignoring
                            // case. New entries set stringsAdded so both caches are reloaded after
                            // the loop.
                            PMSContact.ContactText1ID = -1;
                            if (SdlCache.ContactText1s != null)
                            {
                                foreach (SdlContactText1 contText1 in SdlCache.ContactText1s)
                                {
                                    if (contText1.Name.ToUpper().Trim() == info.Reservation.Contacts[c].UserText1.ToUpper().Trim())
                                    {
                                        PMSContact.ContactText1ID = contText1.ContactText1ID;
                                        break;
                                    }
                                }
                            }

                            if (PMSContact.ContactText1ID <= 0 && info.Reservation.Contacts[c].UserText1.Trim() != "")
                            {
                                SdlContactText1 newContactText1 = new SdlContactText1();
                                newContactText1.IsActive = true;
                                newContactText1.Name = info.Reservation.Contacts[c].UserText1;
                                newContactText1.Save();
                                stringsAdded = true;
                                PMSContact.ContactText1ID = newContactText1.ContactText1ID;
                            }

                            PMSContact.ContactText2ID = -1;
                            if (SdlCache.ContactText2s != null)
                            {
                                foreach (SdlContactText2 contText2 in SdlCache.ContactText2s)
                                {
                                    if (contText2.Name.ToUpper().Trim() == info.Reservation.Contacts[c].UserText2.ToUpper().Trim())
                                    {
                                        PMSContact.ContactText2ID = contText2.ContactText2ID;
                                        break;
                                    }
                                }
                            }

                            if (PMSContact.ContactText2ID <= 0 && info.Reservation.Contacts[c].UserText2.Trim() != "")
                            {
                                SdlContactText2 newContactText2 = new SdlContactText2();
                                newContactText2.IsActive = true;
                                newContactText2.Name = info.Reservation.Contacts[c].UserText2;
                                newContactText2.Save();
                                stringsAdded = true;
                                PMSContact.ContactText2ID = newContactText2.ContactText2ID;
                            }

                            // The address fields are overwritten as sent, even when empty, unlike
                            // the phone and card fields above.
                            PMSContact.AddressPostalAddress = info.Reservation.Contacts[c].Address;
                            PMSContact.AddressPostalProv = info.Reservation.Contacts[c].AddressProvince;
                            PMSContact.AddressPostalCity = info.Reservation.Contacts[c].AddressCity;
                            PMSContact.AddressPostalCode = info.Reservation.Contacts[c].AddressCode;
                            
                            // Country and nationality are matched by name, and no match stores 0.
                            PMSContact.AddressPostalCntryID = 0;
                            foreach (SdlCountry country in SdlCache.Countries)
                            {
                                if (country.Name.ToUpper().Trim() == info.Reservation.Contacts[c].AddressCountry.ToUpper().Trim())
                                {
                                    PMSContact.AddressPostalCntryID = country.ID;
                                    break;
                                }
                            }

                            PMSContact.CountryID = 0;
                            foreach (SdlCountry country in SdlCache.Countries)
                            {
                                if (country.Name.ToUpper().Trim() == info.Reservation.Contacts[c].Nationality.ToUpper().Trim())
                                {
                                    PMSContact.CountryID = country.ID;
                                    break;
                                }
                            }

                            // Title is matched by name only when the payload has a non-blank
                            // title; otherwise the existing or default title stays.
                            if (!String.IsNullOrEmpty(info.Reservation.Contacts[c].Title)
                                && !String.IsNullOrEmpty(info.Reservation.Contacts[c].Title.Trim()))
                            {
                                foreach (SdlLookupElement Title in SdlCache.LuLookupTitles.list)
                                {
                                    if (Title.name.ToUpper().Trim() == info.Reservation.Contacts[c].Title.ToUpper().Trim())
                                    {
                                        PMSContact.TitleID = Title.ID;
                                        break;
                                    }
                                }
                            }

                            // A web reservation number starting with "S-" marks the guest as
                            // having given consent; other numbers leave consent unchanged.
                            if (info.Reservation.WebResNumber.StartsWith("S-"))
                            { PMSContact.GuestConsent = true; }

                            PMSContact.CRSContactID = info.Reservation.Contacts[c].Row_ContactID;
                            PMSContact.ChannelEmailAddress = info.Reservation.Contacts[c].ChannelEmailAddress;

                            // Only contacts that save successfully are attached. A contact that
                            // fails to save is skipped without stopping the loop.
                            if (PMSContact.Save(mActiveVenue.InterfaceUserID))
                            { PMSRes.AddContact(PMSContact.ContactID); }

                            // The primary contact is the first saved guest whose service contact
                            // ID equals the reservation's CRSContactID; if none matches, the first
                            // attached contact is used below.
                            if (contactID <= 0)
                            {
                                if (info.Reservation.CRSContactID > 0
                                    && info.Reservation.Contacts[c].Row_ContactID == info.Reservation.CRSContactID)
                                {
                                    contactID = PMSContact.ContactID;
                                }
                            }
                        }
                    }

                    // Reservations with no attached contact, or with no product (room), are logged
                    // and neither saved nor acknowledged.
                    if (PMSRes.Contacts != null && PMSRes.Contacts.Count > 0)
                    {
                        PMSRes.ContactID = contactID <= 0 ? PMSRes.Contacts[0].ContactID : contactID;

                        if (PMSRes.ProductID > 0)
                        {
                            if (PMSRes.ReservationID > 0)
                            {
                                // A reservation ID that no longer has a row in SdReservations is
                                // reset to -1, the same value used when no reservation was found
                                // by folio.
                                if (Utils.CountRows("SdReservations", " WHERE ReservationID=" + PMSRes.ReservationID.ToString()) <= 0)
                                { PMSRes.ReservationID = -1; }
                            }

                            // Downloaded reservations are saved without asking for an agent and
                            // without recalculating commission.
                            PMSRes.AgentAsked = true;
                            PMSRes.CommissionRecalc = false;

                            bool reservationUpdated = false;
                            bool origtemp = PMSRes.IsTempStorage;
                            // The booking goes to temp storage when any other reservation overlaps
                            // its product and dates, its own ID excluded. A change in this flag
                            // marks the reservation for an availability update after the
                            // transaction step.
                            PMSRes.IsTempStorage = mActiveVenue.CountReservationsOnProduct(PMSRes.DateArrival, PMSRes.DateDeparture,
                                                                                            "", "", PMSRes.ProductID,
                                                                                            PMSRes.ReservationID) > 0;
                            if (origtemp != PMSRes.IsTempStorage)
                            { reservationUpdated = true; }

                            bool mustCancel = false;
                            // A cancellation is applied only while the reservation is still active
                            // locally. Channel 12 also gets a cancel date, the interface user and
                            // a fixed reason. All channels get the must-cancel flag cleared and
                            // IsActive set to false. Transactions are cancelled after the save
                            // only when the reservation already had a local ID.
                            if (info.Reservation.CRS_MustBeCanceled)
                            {
                                if (Utils.CountRows("SdReservations", "WHERE ReservationID=" + info.Reservation.ReservationID.ToString()
                                                                        + " AND IsActive=" + DatabaseHandler.SQLBoolean(true)) > 0)
                                {

                                    if (info.Reservation.ChannelID == 12)
                                    {
                                        PMSRes.CancelDate = DateTime.Now;
                                        PMSRes.CancelByUserID = mActiveVenue.InterfaceUserID;
                                        PMSRes.CancelReason = "Cancelled by eRes";
                                    }

                                    PMSRes.CRS_MustCancelBooking = false;
                                    PMSRes.IsActive = false;
                                    mustCancel = PMSRes.ReservationID > 0;
                                    reservationUpdated = true;
                                }
                            }

                            // A group member (its group ID differs from its own folio) takes the
                            // folio recorded for its group earlier in this call, if there is one.
                            if (info.Reservation.CRS_GroupID > 0 && info.Reservation.CRS_GroupID != info.Reservation.Row_ReservationID)
                            {
                                if (pGroupIDS != null)
                                {
                                    foreach (CRSGroupInfo GroupIDS in pGroupIDS)
                                    {
                                        if (GroupIDS.CRSGroupID == info.Reservation.CRS_GroupID)
                                        {
                                            PMSRes.GroupReservationFolio = GroupIDS.PMSGroupID;
                                            break;
                                        }
                                    }     
                                }                               
                            }

                            PMSRes.UpdateAvailability = false;
                            //forex
                            bool doHandleExchange = false;
                            // The exchange decision is made before saving, so the currency number,
                            // rate and time are stored with the reservation and read again by
                            // saveTransactions.
                            doHandleExchange = setResCurrencyExchangeInfo(ref PMSRes, info.Reservation.ChannelID, pCurrencies);
                            writeForeignExchangeDebugLog(String.Format("1  setResCurrencyExchangeInfo(): {0} {1}, {2}, {3}"
                                                                        , info.Reservation.ChannelID
                                                                        , PMSRes.CurrencyNumber
                                                                        , PMSRes.CurrencyDateTime
                                                                        , PMSRes.CurrencyRate));                                                            
                            
                            // A failed save is logged with the service folio and leaves the
                            // reservation unacknowledged.
                            if (PMSRes.Save(mActiveVenue.InterfaceUserID))
                            {

                                try
                                {
                                    // A group leader (group ID equals its own folio) without a
                                    // folio becomes the group's folio, and the mapping is
                                    // recorded. A member arriving before any leader in this call
                                    // also becomes its own folio, is saved again and recorded, so
                                    // later members of the same group join it.
                                    if (info.Reservation.CRS_GroupID > 0 && PMSRes.GroupReservationFolio < 0
                                        && info.Reservation.CRS_GroupID == info.Reservation.Row_ReservationID)
                                    {
                                        ginfo.CRSGroupID = info.Reservation.CRS_GroupID;
                                        ginfo.PMSGroupID = PMSRes.ReservationID;
                                        ginfo.VenueID = PMSRes.VenueID;
                                        pGroupIDS.Add(ginfo);
                                        PMSRes.GroupReservationFolio = PMSRes.ReservationID;
                                        SdhGroupReservation.ChangeGroupFolio(PMSRes.ReservationID, PMSRes.GroupReservationFolio);
                                    } else if (info.Reservation.CRS_GroupID > 0 && PMSRes.GroupReservationFolio < 0
                                        && info.Reservation.CRS_GroupID != info.Reservation.Row_ReservationID)
                                    {

                                        if (!pGroupIDS.Any(G => G.CRSGroupID == info.Reservation.CRS_GroupID))
                                        {
                                            PMSRes.GroupReservationFolio = PMSRes.ReservationID;
                                            if (PMSRes.Save(mActiveVenue.InterfaceUserID))
                                            {
                                                ginfo.CRSGroupID = info.Reservation.CRS_GroupID;
                                                ginfo.PMSGroupID = PMSRes.ReservationID;
                                                ginfo.VenueID = PMSRes.VenueID;
                                                pGroupIDS.Add(ginfo);
                                                SdhGroupReservation.ChangeGroupFolio(PMSRes.ReservationID, PMSRes.GroupReservationFolio);
                                            }
                                        }
                                    }

                                    // The reservation is registered with SdlOpenReservations here
                                    // and removed at the end of the loop body. Errors in the group
                                    // step are logged, and processing continues.
                                    SdlOpenReservations.ReservationExist(PMSRes, -1, true, PMSRes.UserID);
                                }
                                catch (Exception ex)
                                { writeLog("", ex); }

                                // done decides acknowledgement. It is true after a cancellation,
                                // or for an inactive or must-cancel reservation, and otherwise it
                                // is the result of saveTransactions. An exception thrown before it
                                // is set leaves it false, so the reservation is not acknowledged.
                                done = false;
                                try
                                {
                                    if (mustCancel)
                                    {

                                        // Channel 12 cancellations also leave a note on the
                                        // reservation naming the first guest.
                                        if (info.Reservation.ChannelID == 12)
                                        {
                                            String pTranslatedResponse = "Cancellation received for booking folio : "
                                                                            + PMSRes.ReservationID.ToString();
                                            if (PMSRes.Contacts != null && PMSRes.Contacts.Count > 0)
                                            {
                                                pTranslatedResponse += " for " + SdlContact.GetNameSurname(PMSRes.Contacts[0].ContactID);
                                            }
                                            pTranslatedResponse += ", which was received from eRes\r\n"
                                                            + "The booking has been cancelled in your system and can be found under Cancelled Reservations";

                                            GarletorNote Rnote = new GarletorNote(-1);
                                            Rnote.Description = pTranslatedResponse;
                                            Rnote.ReservationID = PMSRes.ReservationID;
                                            Rnote.DueDate = DateTime.Now.Date;

                                            Rnote.Save(mActiveVenue.InterfaceUserID);
                                        }

                                        // The cancelling user falls back to the interface user
                                        // when none is set.
                                        SdhTransaction.CancelAllTransactions(PMSRes.ReservationID, false,
                                                                                PMSRes.CancelReason, true,
                                                                                (PMSRes.CancelByUserID > 0 ? PMSRes.CancelByUserID : mActiveVenue.InterfaceUserID), true);
                                        done = true;
                                    }
                                    else
                                    {
                                        if (info.Reservation.CRS_MustBeCanceled || !info.Reservation.IsActive)
                                        {
                                            done = true;
                                        }
                                        else
                                        { done = saveTransactions(ref PMSRes, info.Reservation, UnChangedPMSRes, info.Transactions, pCurrencies, doHandleExchange); }
                                    }

                                    // Correspondence, the balance update and the calendar redraw
                                    // run for every saved reservation, whether or not transactions
                                    // succeeded.
                                    AutomateWebCorrespondence.DoAutomatedCorrespondence(Enums.AutomatedCorrespondenceType.Reservations,
                                                                                        null, PMSRes, null, false);

                                    SdhTransaction.UpdateBalances(PMSRes.ReservationID);

                                    if (evReservationsCalendarRedraw != null)
                                    { evReservationsCalendarRedraw(false, true); }

                                }
                                catch (Exception ex)
                                {
                                    writeLog("", ex);
                                }
                                
                                try
                                {
                                    if (done)
                                    {
                                        // The download is acknowledged with the local ID, group
                                        // folio and venue, plus the venue date-time from the
                                        // server. AddAvail then runs when temp-storage or
                                        // cancellation state changed, whether or not the
                                        // acknowledgement succeeded.
                                        if (mPMS2WEB.SetWebUpdated2 (info.Reservation.Row_ReservationID, 
                                                                    PMSRes.ReservationID, 
                                                                    PMSRes.GroupReservationFolio,
                                                                    PMSRes.VenueID,
                                                                    pNewVenueDateTime))
                                        {
                                            writeLog("Downloaded Reservation" + getDataUsed(pArray.Length), null);
                                        }
                                        else
                                        { writeLog("Could not mark Reservation - (" + info.Reservation.Row_ReservationID.ToString() + ")", null); }

                                        if (reservationUpdated)
                                        { SRSInterface.AddAvail(PMSRes.ReservationID); }
                                    }
                                    else
                                    { writeLog("Could not save transactions for Reservation - (" + info.Reservation.Row_ReservationID.ToString() + ")", null); }
                                }
                                catch (Exception ex)
                                {
                                    writeLog("", ex); 
                                }
                            }
                            else
                            { writeLog("Could not save Reservation - (" + info.Reservation.Row_ReservationID.ToString() + ")", null); }


                        }
                        else
                        { writeLog("No room specified for Reservation - (" + info.Reservation.Row_ReservationID.ToString() + ")", null); }
                    }
                    else
                    { writeLog("No contact specified for Reservation - (" + info.Reservation.Row_ReservationID.ToString() + ")", null); }

                    // Runs for every payload that got past assignValues, including those rejected
                    // for a missing contact or room.
                    SdlOpenReservations.RemoveReservation(PMSRes.ReservationID, PMSRes.UserID);
                }

                // The contact-text caches are reloaded once after the loop, and only if entries
                // were created.
                if (stringsAdded)
                {
                    SdlCache.ContactText1s = SdlContactText1s.LoadAll();
                    SdlCache.ContactText2s = SdlContactText2s.LoadAll();
                }
            }                      
            catch (Exception ex)
            { writeLog("", ex); }
        }
    }
}
