/*
 * Searches a remote service for records of flagged people and turns its serialized replies into
 * plain structures for display. SearchUndesirablesTable first checks that the host at
 * SdlCache.PMS2WEB.Url is reachable and replaces the nationality with the cached country's name.
 * It then calls SearchBilkers, deserializes the returned bytes into an SdlBilkers array with
 * BinaryFormatter and maps each entry to an UndersiablesTable row. Failures come back as a single
 * row whose ResponseTypeModel carries the message, not as an exception. UndesirableMoreInfoLoad
 * takes a contact ID (each search row keeps its record's Row_ContactID in Tag) and merges two
 * further downloads, contact details then the record itself, into one DisplayUndesirableMoreInfo;
 * it rethrows errors wrapped in a new Exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Runtime.Serialization.Formatters.Binary;
using System.Data.Common;
using LANREVO;
using SBase;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;


namespace BelraBex
{
    /// <summary>
    /// Holds only static members, so no instance state is shared between the search and the detail
    /// load.
    /// </summary>
    public class SearchUndesirables
    {
        /// <summary>
        /// Search criteria; SearchBilkers is sent names, identity and passport numbers, nationality
        /// name, offence description, category name and case number.
        /// </summary>
        public struct UndersirablesModel
        {
            public string Firstname { get; set; }
            public string Lastname { get; set; }
            public int CountryID { get; set; }
            public string NationalityName { get; set; }
            public string IdentityNo { get; set; }
            public string PassportNo { get; set; }
            public int OffensiveCatID { get; set; }
            public string OffensiveCatName { get; set; }
            public string CaseNumber { get; set; }
            public string OffenceDescription { get; set; }
        }

        /// <summary>
        /// Success false with a non-empty ErrorMsg marks a row as an error carrier rather than a
        /// search result.
        /// </summary>
        public struct ResponseTypeModel
        {
            public string ErrorMsg { get; set; }
            public bool Success { get; set; }
        }

        /// <summary>
        /// One search result row. Response is a public field, not a property, so a local copy's
        /// Response.Success and Response.ErrorMsg can be assigned member by member as the search
        /// does.
        /// </summary>
        public struct UndersiablesTable
        {
            string name;
            string surname;
            string alias1;
            string alias2;
            string alias3;
            string alias4;
            string alias5;
            string category;
            string offence;
            string venueReporting;
            string dateReported;
            string caseNumber;
            /// <summary>
            /// Receives the record's Row_ContactID.
            /// </summary>
            int tag;


            public ResponseTypeModel Response;
            public string Name { get { return name; } set { name = value; } }
            public string Surname { get { return surname; } set { surname = value; } }
            public string Alias1 { get { return alias1; } set { alias1 = value; } }
            public string Alias2 { get { return alias2; } set { alias2 = value; } }
            public string Alias3 { get { return alias3; } set { alias3 = value; } }
            public string Alias4 { get { return alias4; } set { alias4 = value; } }
            public string Alias5 { get { return alias5; } set { alias5 = value; } }
            public string Category { get { return category; } set { category = value; } }
            public string Offence { get { return offence; } set { offence = value; } }
            public string VenueReporting { get { return venueReporting; } set { venueReporting = value; } }
            public string DateReported { get { return dateReported; } set { dateReported = value; } }
            public string CaseNumber { get { return caseNumber; } set { caseNumber = value; } }
            public int Tag { get { return tag; } set { tag = value; } }

        }

        /// <summary>
        /// Detail view built by UndesirableMoreInfoLoad; the FrontEnd photo strings hold data URIs,
        /// and each Changed flag is set whenever the matching photo was present.
        /// </summary>
        public struct DisplayUndesirableMoreInfo
        {
            // General 
            public int BilkerID;
            public int ContactID;
            public int VenueID;
            public string CaseNumber;
            public string Offence;
            public string FirstName;
            public string LastName;
            public string IDNumber;
            public string PassPortNumber;
            public string VenueName;
            public string Alias1;
            public string Alias2;
            public string Alias3;
            public string Alias4;
            public string Alias5;
            public DateTime DateCreated;
            public string Category;
            public Bitmap Photo1BackEnd;
            public Bitmap Photo2BackEnd;
            public string Photo1FrontEnd;
            public string Photo2FrontEnd;
            public bool Photo1FrontEndChanged;
            public bool Photo2FrontEndChanged;
            public string Nationality;
        }

        /// <summary>
        /// Returns an empty list when the service answers false or deserializes to null, and also
        /// when there are no matches, so an empty list cannot tell these apart. Callers should
        /// check Response on the rows, since both error paths return exactly one row with Success
        /// false.
        /// </summary>
        public static List<UndersiablesTable> SearchUndesirablesTable(UndersirablesModel pParams)
        {

            List<UndersiablesTable> pUndersirablesList = new List<UndersiablesTable>();
            ResponseTypeModel responseType = new ResponseTypeModel();
            try
            {
                // Starts false and turns true only once a record is mapped; each mapped row copies
                // it, so every result row carries Success true.
                responseType.Success = false;
                
                // check if the server reaches the CRS, if true continue with search
                if (Utils.CanConnectToHost(SdlCache.PMS2WEB.Url))
                {

                    // get the correct country name
                    SdlCountry temCountry = GarletorCache.CountryGet(pParams.NationalityName);
                    pParams.NationalityName = temCountry.Name;

                    MemoryStream pStream = null;
                    byte[] buffer = null;
                    SdlBilkers[] pBilkersList = null;

                    // On true, buffer holds the serialized result; on false no rows are added.
                    if (GarletorCache.PMS2WEB.SearchBilkers(pParams.Firstname, pParams.Lastname, pParams.IdentityNo, pParams.PassportNo, pParams.NationalityName, pParams.OffenceDescription,
                                                       pParams.OffensiveCatName, pParams.CaseNumber, out buffer))
                    {

                        pStream = new MemoryStream(buffer);
                        BinaryFormatter bf = new BinaryFormatter();
                        // The binder is consulted to resolve each type named in the stream before
                        // the cast below; a stream holding anything other than an SdlBilkers array
                        // throws and ends in the catch.
                        bf.Binder = new LanteLio.ServiceBufferBinder();
                        pBilkersList = (SdlBilkers[])bf.Deserialize(pStream);
                        pStream.Close();


                        if (pBilkersList != null)
                        {

                            foreach (var element in pBilkersList)
                            {
                                UndersiablesTable pUndersirablesTable = new UndersiablesTable();
                                pUndersirablesTable.Name = element.FirstName;
                                pUndersirablesTable.Surname = element.LastName;
                                pUndersirablesTable.Alias1 = element.Alias1;
                                pUndersirablesTable.Alias2 = element.Alias2;
                                pUndersirablesTable.Alias3 = element.Alias3;
                                pUndersirablesTable.Alias4 = element.Alias4;
                                pUndersirablesTable.Alias5 = element.Alias5;
                                pUndersirablesTable.Category = element.Category;
                                pUndersirablesTable.Offence = element.Offence;
                                pUndersirablesTable.VenueReporting = element.VenueName;
                                // ToShortDateString follows the current culture's short date
                                // pattern, so the text differs between machines with different
                                // settings.
                                pUndersirablesTable.DateReported = element.DateCreated.ToShortDateString();
                                pUndersirablesTable.CaseNumber = element.CaseNumber;
                                // Tag keeps the contact ID that UndesirableMoreInfoLoad expects
                                // for the detail lookup.
                                pUndersirablesTable.Tag = element.Row_ContactID;
                                pUndersirablesTable.Response.ErrorMsg = "";
                                responseType.Success = true;
                                pUndersirablesTable.Response.Success = responseType.Success;
                                pUndersirablesList.Add(pUndersirablesTable);
                            }
                        }
                    }
                }
                else
                {
                    // Unreachable host: the only row returned is this error marker.
                    UndersiablesTable pUndersirablesTable = new UndersiablesTable();
                    pUndersirablesTable.Response.Success = false;
                    pUndersirablesTable.Response.ErrorMsg = "The server computer must be connected to the internet to use this functionality";
                    pUndersirablesList.Add(pUndersirablesTable);
                }


                return pUndersirablesList;
            }
            catch
            {
                // Catches every exception; rows added before the failure stay in the list ahead of
                // this error row.
                UndersiablesTable pUndersirablesTable = new UndersiablesTable();
                pUndersirablesTable.Response.Success = false;
                pUndersirablesTable.Response.ErrorMsg = "Error communicating to server. If the problem persists, please contact Lordalia support";
                pUndersirablesList.Add(pUndersirablesTable);
            }

            return pUndersirablesList;

        } // end load function

        /// <summary>
        /// The two downloads are independent. If one returns false, its fields keep their defaults,
        /// null strings and zero IDs, while the other's data is still returned. ContactID, VenueID,
        /// VenueName, DateCreated and the BackEnd bitmaps are never set here.
        /// </summary>
        public static DisplayUndesirableMoreInfo UndesirableMoreInfoLoad(int pContactID)
        {
            try
            {
                MemoryStream pStream = null;
                LANREVO.SdlContact pContact = null;
                SdlBilkers pBilkers = null;
                DisplayUndesirableMoreInfo pDisplayUndesirableMoreInfo = new DisplayUndesirableMoreInfo();

                byte[] buffer = null;
                if (GarletorCache.PMS2WEB.DownloadContactInfo(pContactID, out buffer))
                {
                    pStream = new MemoryStream(buffer);
                    BinaryFormatter bf = new BinaryFormatter();
                    bf.Binder = new LanteLio.ServiceBufferBinder();
                    // SdlContact is a reference type, so a null result makes the property reads
                    // below throw, and the catch wraps that.
                    pContact = (LANREVO.SdlContact)bf.Deserialize(pStream);
                    pStream.Close();

                    // Contact strings are turned from null into "" so display code gets empty
                    // text; the record fields copied further down are not treated this way.
                    pDisplayUndesirableMoreInfo.FirstName = pContact.FirstName == null ? "" : pContact.FirstName;
                    pDisplayUndesirableMoreInfo.LastName = pContact.LastName == null ? "" : pContact.LastName;
                    pDisplayUndesirableMoreInfo.Nationality = pContact.Nationality == null ? "" : pContact.Nationality;
                    pDisplayUndesirableMoreInfo.IDNumber = pContact.IdentityNumber == null ? "" : pContact.IdentityNumber;
                    pDisplayUndesirableMoreInfo.PassPortNumber = pContact.PassPortNumber == null ? "" : pContact.PassPortNumber;
                }

                // Reuses buffer; the out argument overwrites whatever the contact download left in
                // it.
                if (GarletorCache.PMS2WEB.DownloadBilkerInfo(pContactID, out buffer))
                {
                    pStream = new MemoryStream(buffer);
                    BinaryFormatter bf = new BinaryFormatter();
                    bf.Binder = new LanteLio.ServiceBufferBinder();
                    pBilkers = (SdlBilkers)bf.Deserialize(pStream);
                    pStream.Close();

                    if (pBilkers == null)
                    {
                        // A null record discards the contact details already filled above and
                        // returns an all-default struct.
                        return new DisplayUndesirableMoreInfo();
                    }

                    if (pBilkers.Photo1 != null)
                    {
                        // The encoded photo is prefixed to form a data URI, for example
                        // "data:image/bmp;base64,Qk0..." for a bitmap, usable directly as an image
                        // source. An empty encoding stays "", but the Changed flag is still set to
                        // true.
                        pDisplayUndesirableMoreInfo.Photo1FrontEnd = pBilkers.Photo1 == null ? "" : pBilkers.Photo1.ToBase64String();
                        pDisplayUndesirableMoreInfo.Photo1FrontEnd = string.IsNullOrEmpty(pDisplayUndesirableMoreInfo.Photo1FrontEnd) ? "" : "data:image/bmp;base64," + pDisplayUndesirableMoreInfo.Photo1FrontEnd;
                        pDisplayUndesirableMoreInfo.Photo1FrontEndChanged = true;
                    }

                    if (pBilkers.Photo2 != null)
                    {
                        // Same conversion for the second photo, with its own Changed flag.
                        pDisplayUndesirableMoreInfo.Photo2FrontEnd = pBilkers.Photo2 == null ? "" : pBilkers.Photo2.ToBase64String();
                        pDisplayUndesirableMoreInfo.Photo2FrontEnd = string.IsNullOrEmpty(pDisplayUndesirableMoreInfo.Photo2FrontEnd) ? "" : "data:image/bmp;base64," + pDisplayUndesirableMoreInfo.Photo2FrontEnd;
                        pDisplayUndesirableMoreInfo.Photo2FrontEndChanged = true;
                    }

                    // Aliases, case number, category and offence are copied as delivered and may
                    // be null.
                    pDisplayUndesirableMoreInfo.Alias1 = pBilkers.Alias1;
                    pDisplayUndesirableMoreInfo.Alias2 = pBilkers.Alias2;
                    pDisplayUndesirableMoreInfo.Alias3 = pBilkers.Alias3;
                    pDisplayUndesirableMoreInfo.Alias4 = pBilkers.Alias4;
                    pDisplayUndesirableMoreInfo.Alias5 = pBilkers.Alias5;
                    pDisplayUndesirableMoreInfo.CaseNumber = pBilkers.CaseNumber;
                    pDisplayUndesirableMoreInfo.Category = pBilkers.Category;
                    pDisplayUndesirableMoreInfo.Offence = pBilkers.Offence;
                    pDisplayUndesirableMoreInfo.BilkerID = pBilkers.BilkerID;
                }
                
                return pDisplayUndesirableMoreInfo;
            }
            catch (Exception err)
            {
                // The message embeds err's full ToString, stack trace included, after a blank
                // line, and err is kept as the inner exception.
                throw new Exception("Error communicating to server. If the problem persists, please contact Lordalia support. \r\n\r\n" + err, err);
            }
        } 

    }
}
