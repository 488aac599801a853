/*
 * Exposes the CRS database to the PMS as SOAP web methods, most of them thin wrappers over a
 * LANREVO load or save. Every public method checks the SOAP header through checkHeader, and most
 * hand their work as a lambda to run, which logs any exception against the venue and answers
 * false. Loads reach the caller as byte buffers through toBuffer, which answers false for a null
 * result, and uploads are read from their buffers before the work runs. C# does not let a lambda
 * use an out or ref parameter, so each method fills a local inside the work and copies it to the
 * parameter afterwards. The rate and reservation downloads hand over one item per call and mark it
 * as sent, so the PMS asks again until it gets false.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace LANREVO
{
    /// <summary>
    /// The credentials every PMS2WEB call carries in its SOAP header (the PMS sends UserID 1234 and the
    /// password "1234" in base 64).
    /// </summary>
    public class AuthenticationHeader : SoapHeader
    {
        /// <summary>
        /// Handed to LanteLio.SHD2WEB.CheckCredentials together with Password.
        /// </summary>
        public int UserID;
        /// <summary>
        /// Passed on by checkHeader exactly as it arrived, still in base 64.
        /// </summary>
        public string Password;
    }

    /// <summary>
    /// The CRS web service (crs/pms2web.asmx) that the PMS desk and server call through their PMS2WEB proxies:
    /// venue, rooms, products, rates, channels, reservations and bilkers kept in the CRS database, each operation
    /// done by the LANREVO classes. Byte buffers are BinaryFormatter streams of LANREVO types, as the proxies'
    /// callers write and read them. An operation that fails answers false (the error goes to the CRS log).
    /// </summary>
    [WebService(Namespace = "http://services.lordalia.co.za/crs/")]
    [WebServiceBinding(Name = "PMS2WEBSoap", Namespace = "http://services.lordalia.co.za/crs/")]
    public partial class PMS2WEB : WebService
    {
        /// <summary>
        /// ASP.NET fills this from the incoming SOAP header because each web method's SoapHeader
        /// attribute names this field. It stays null when a request carries no header, which is why
        /// checkHeader reads it through ?. operators.
        /// </summary>
        public AuthenticationHeader AuthenticationHeaderValue;

        /// <summary>
        /// Handed back in pMessage by GetBDCGuestReviews, GetBDCPropertyScores and
        /// UploadBDCGuestReview, and by UploadVenueFeePolicies when the policies were saved.
        /// </summary>
        private const string BookingComNotReached = "Booking.com could not be reached";
        /// <summary>
        /// Handed back only by CancelChannelReservation.
        /// </summary>
        private const string ChannelNotReached = "The channel could not be reached";

        /// <summary>
        /// Refuses a call without the PMS's credentials.
        /// </summary>
        private void checkHeader()
        {
            // With no header, both values reach CheckCredentials as null instead of throwing here.
            // Which credentials are refused, and how, is decided by CheckCredentials.
            LanteLio.SHD2WEB.CheckCredentials(AuthenticationHeaderValue?.UserID, AuthenticationHeaderValue?.Password);
        }

        /// <summary>
        /// The bytes of what a LANREVO load gave; false when it gave nothing.
        /// </summary>
        private static bool toBuffer(object pObject, out byte[] pBuffer)
        {
            // A null load leaves the buffer null instead of serializing nothing. Any non-null
            // object is serialized, so an empty list or array still answers true.
            pBuffer = pObject == null ? null : LanteLio.SHD2WEB.ToBytes(pObject);
            return pObject != null;
        }

        /// <summary>
        /// Runs one operation's work: false (logged) when it throws.
        /// </summary>
        private bool run(int pVenueID, Func<bool> pWork)
        {
            // The header check sits outside the try. If CheckCredentials throws, that exception
            // reaches the caller instead of being logged and answered as false.
            checkHeader();
            try
            {
                return pWork();
            }
            catch (Exception ex)
            {
                // Each failure is logged as a system entry against the venue given; callers with
                // no single venue pass -1. Anything the work set before it threw, such as a buffer
                // already filled, is left as it is.
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                return false;
            }
        }

        #region Venue

        /// <summary>
        /// Reads the venue's SdlVenue over a fresh connection from SdlDB.newConnection. The answer
        /// is false with a null buffer when loadVenue finds nothing or throws.
        /// </summary>
        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool DownloadVenue(int pVenueID, out byte[] venueBuffer)
        {
            // This local is used inside the lambda because C# lets no lambda touch an out
            // parameter; it is copied out after run returns. The other download methods follow the
            // same pattern.
            byte[] lBuffer = null;
            bool lResult = run(pVenueID, () =>
            {
                return toBuffer(SdlVenues.loadVenue(pVenueID, SdlDB.newConnection()), out lBuffer);
            });
            venueBuffer = lBuffer;
            return lResult;
        }

        /// <summary>
        /// The venue's details as the PMS sends them (its SdlVenue, read back first by DownloadVenue): the SdVenues row
        /// is written, made when the CRS has none yet. Images travel separately (UploadImageInfo).
        /// </summary>
        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool UploadVenueInfo(byte[] dataBuffer)
        {
            // The header is checked before the buffer is read, so no bytes are deserialized for an
            // unchecked caller, and run checks it again. Reading and casting happen outside run's
            // try, so an unreadable buffer, or one holding another type, throws to the caller
            // instead of answering false.
            checkHeader();
            SdlVenue lVenue = (SdlVenue)LanteLio.SHD2WEB.FromBytes(dataBuffer);
            // A failure is logged under the VenueID carried in the buffer itself.
            return run(lVenue.VenueID, () => SdlVenues.saveFromPMS(lVenue));
        }

        /// <summary>
        /// Removes the venue's CRS record through SdlVenues.delete. The answer is false when delete
        /// reports failure or throws.
        /// </summary>
        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool DeleteVenueInfo(int pVenueID)
        {
            return run(pVenueID, () => SdlVenues.delete(pVenueID));
        }

        #endregion

        #region Images

        /// <summary>
        /// The buffer holds a serialized Bitmap. The table, the image column, and the tag value
        /// with its column tell SdlImage.Save which row the image belongs to. The cast happens
        /// inside run, so a buffer holding something other than a Bitmap is logged and answered
        /// false.
        /// </summary>
        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool UploadImageInfo(byte[] imageBuffer, string pTableName, string pImageFieldName, int pVenueID, int pTagID, string pTagFieldName)
        {
            return run(pVenueID, () => SdlImage.Save((Bitmap)LanteLio.SHD2WEB.FromBytes(imageBuffer), pTableName, pImageFieldName, pVenueID, pTagID, pTagFieldName));
        }

        /// <summary>
        /// Names the row the same way UploadImageInfo does: the table, the image column, and an id
        /// with its column, all for the given venue.
        /// </summary>
        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool DeleteImageInfo(string pTableName, string pFieldName, int pVenueID, int pID, string pIDFieldName)
        {
            return run(pVenueID, () => SdlImage.Delete(pTableName, pFieldName, pVenueID, pID, pIDFieldName));
        }

        /// <summary>
        /// Stores one gallery image under the PMS image id. The buffer is cast inside run, so a
        /// wrong payload answers false instead of throwing.
        /// </summary>
        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool UploadGalleryImageInfo(byte[] imageBuffer, int pVenueID, int pImageID)
        {
            return run(pVenueID, () => SdlImage.SaveGalleryImage((Bitmap)LanteLio.SHD2WEB.FromBytes(imageBuffer), pVenueID, pImageID));
        }

        /// <summary>
        /// The venue's gallery is uploaded afresh after this: all of it is removed (the PMS image id is no key there).
        /// </summary>
        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool DeleteGalleryImageInfo(int pVenueID, int pImageID)
        {
            // pImageID is not passed on, so every gallery image of the venue is deleted whatever
            // id is asked for.
            return run(pVenueID, () => SdlImage.deleteGalleryImages(pVenueID));
        }

        /// <summary>
        /// One part (1 to 4) of a guest photo gallery row: the gallery's images are kept under its GalleryID (their
        /// PMSImageID), the first image's own id for a new gallery. Part 1 of a known gallery replaces its images.
        /// Answers the GalleryID, -1 when the image could not be stored.
        /// </summary>
        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public int UploadGalleryImage(byte[] imageBuffer, int pVenueID, int pGalleryID, int pImageNo, string pCaption)
        {
            // Starts as the id the caller asked for. The work can replace it when a new gallery is
            // made, by writing this captured local, and the method returns it afterwards.
            int lGalleryID = pGalleryID;
            bool lResult = run(pVenueID, () =>
            {
                // Only part 1 of an existing gallery clears that gallery's old images; parts 2 to
                // 4 add to what part 1 stored. Example: part 1 for gallery 12 deletes gallery 12's
                // images and then stores the new image under 12, while part 2 for gallery 12 only
                // adds an image.
                if (pGalleryID > 0 && pImageNo == 1)
                {
                    SdlImage.deleteGalleryRowImages(pVenueID, pGalleryID);
                }
                // The image is tagged with the gallery id exactly as it was sent, which is 0 or
                // less for a new gallery. Tag2ID is always -1.
                SdlImage.ImageStruct lImage = new SdlImage.ImageStruct { Image = (Bitmap)LanteLio.SHD2WEB.FromBytes(imageBuffer), VenueID = pVenueID, TagID = pGalleryID, Tag2ID = -1, Caption = pCaption };
                if (!SdlImage.SaveGalleryImage(lImage))
                {
                    return false;
                }
                // A new gallery gets its id from setNewGalleryID, and only after the first image
                // is stored. Example: with pGalleryID 0, part 1 saves the image and
                // setNewGalleryID then gives, say, 57, which is returned; the PMS sends parts 2 to
                // 4 with 57.
                if (lGalleryID <= 0)
                {
                    lGalleryID = SdlImage.setNewGalleryID(pVenueID);
                }
                // A new id of 0 or less counts as failure, so the caller gets -1 rather than an id
                // it cannot use.
                return lGalleryID > 0;
            });
            // Any failure, whether thrown or reported by the save, answers -1 even when the caller
            // sent a known gallery id.
            return lResult ? lGalleryID : -1;
        }

        #endregion

        #region Web rooms and room types

        /// <summary>
        /// Loads every web room of the venue, passing -1 as LoadAll's second argument, as
        /// IsRoomOnline does. dataBuffer is ref, but whatever the caller sent is overwritten, and
        /// it is null after a failure.
        /// </summary>
        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool DownloadRooms(int pVenueID, ref byte[] dataBuffer)
        {
            byte[] lBuffer = null;
            bool lResult = run(pVenueID, () =>
            {
                return toBuffer(SdlRoom.LoadAll(pVenueID, -1), out lBuffer);
            });
            dataBuffer = lBuffer;
            return lResult;
        }

        /// <summary>
        /// The room arrives as an SdlRoom in the SOAP message itself, not as a byte buffer. The
        /// method catches its own exception instead of using run, and that is what lets the
        /// exception message reach pError. pError is empty on success and when save only reports
        /// false.
        /// </summary>
        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool UploadRoomInfo(SdlRoom pRoom, out string pError)
        {
            checkHeader();
            pError = "";
            try
            {
                return pRoom.save();
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pRoom.VenueID, SdlDB.LogType.System);
                pError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Deletes one web room, identified by room id and venue.
        /// </summary>
        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool DeleteVenueRoom(int pRoomID, int pVenueID)
        {
            return run(pVenueID, () => SdlRoom.delete(pRoomID, pVenueID));
        }

        /// <summary>
        /// Removes all of the venue's web rooms through SdlRoom.deletaAll.
        /// </summary>
        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool DeleteVenueRooms(int venueID)
        {
            return run(venueID, () => SdlRoom.deletaAll(venueID));
        }

        /// <summary>
        /// Deletes one room type of the venue, identified by its product type id.
        /// </summary>
        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool DeleteVenueRoomType(int pProdTypeID, int pVenueID)
        {
            return run(pVenueID, () => SdlRoomType.Delete(pProdTypeID, pVenueID));
        }

        /// <summary>
        /// Whether the CRS has a web room for the PMS product.
        /// </summary>
        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool IsRoomOnline(int pVenueID, int pProductID)
        {
            // Loads every web room of the venue and looks for one whose ProductID matches. The
            // answer is false both when no room matches and when the load throws, so the caller
            // cannot tell the two apart.
            return run(pVenueID, () => SdlRoom.LoadAll(pVenueID, -1).Any(r => r.ProductID == pProductID));
        }

        /// <summary>
        /// A room type of the venue as the PMS sends it (LANREVO.SdlRoomType), saved for the channel.
        /// </summary>
        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool UploadRoomTypeInfoFromChannel(byte[] dataBuffer, int pChannelID, out string pError)
        {
            // The buffer is read outside the try, as in UploadVenueInfo. Only an exception thrown
            // by save is logged and reported in pError.
            checkHeader();
            pError = "";
            SdlRoomType lType = (SdlRoomType)LanteLio.SHD2WEB.FromBytes(dataBuffer);
            try
            {
                return lType.save(pChannelID);
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, lType.VenueID, SdlDB.LogType.System);
                pError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns the room types as one channel knows them. An empty set still answers true and
        /// fills the buffer.
        /// </summary>
        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool DownloadRoomTypes(int pVenueID, int pChannelID, out byte[] dataBuffer)
        {
            byte[] lBuffer = null;
            bool lResult = run(pVenueID, () => toBuffer(SdlRoomType.LoadAll(pVenueID, pChannelID), out lBuffer));
            dataBuffer = lBuffer;
            return lResult;
        }

        /// <summary>
        /// Is tied to no venue, so a failure is logged under -1.
        /// </summary>
        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool GetAllRoomTypeFacilities(out byte[] dataBuffer)
        {
            byte[] lBuffer = null;
            bool lResult = run(-1, () =>
            {
                return toBuffer(SdlRoomType.getAllRoomTypeFacilities(), out lBuffer);
            });
            dataBuffer = lBuffer;
            return lResult;
        }

        /// <summary>
        /// The venue's availability sent afresh to the integrators the room type is known to by its codes (In1, eRes).
        /// </summary>
        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool ResetAvailability(int pVenueID, string pIn1RoomCode, string peResRoomCode, int pMaxRooms)
        {
            // The room codes only decide which integrators are reset. The codes themselves are not
            // passed on: SRS.ResetAvail gets the integrator's name and the venue.
            return run(pVenueID, () =>
            {
                bool lResult = true;
                if (!string.IsNullOrEmpty(pIn1RoomCode))
                {
                    // A reply starting with ERROR counts as failure; any other text, including an
                    // empty one, counts as success.
                    lResult = !SRS.ResetAvail("In1 Solutions", pVenueID).StartsWith("ERROR");
                }
                if (!string.IsNullOrEmpty(peResRoomCode))
                {
                    // The reset is called before && lResult, so the second integrator is still
                    // reset after the first one failed. The answer is true only if every reset
                    // attempted succeeded, and it is also true when neither code is given.
                    lResult = !SRS.ResetAvail("eRes", pVenueID).StartsWith("ERROR") && lResult;
                }
                return lResult;
            });
        }

        #endregion

        #region Extra products and product types

        /// <summary>
        /// Loads every extra product of the venue, passing -1 as LoadAll's first argument.
        /// </summary>
        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool DownloadVenueProducts(int venueID, out byte[] dataBuffer)
        {
            byte[] lBuffer = null;
            bool lResult = run(venueID, () =>
            {
                return toBuffer(SdlProduct.LoadAll(-1, venueID), out lBuffer);
            });
            dataBuffer = lBuffer;
            return lResult;
        }

        /// <summary>
        /// pProductID is written only on success, with the ProductID the product holds after Save.
        /// On failure the caller's value comes back unchanged.
        /// </summary>
        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool UploadProductInfo(byte[] dataBuffer, ref int pProductID)
        {
            checkHeader();
            SdlProduct lProduct = (SdlProduct)LanteLio.SHD2WEB.FromBytes(dataBuffer);
            bool lResult = run(lProduct.VenueID, () => lProduct.Save(true));
            if (lResult)
            {
                pProductID = lProduct.ProductID;
            }
            return lResult;
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool DeleteVenueProducts(int venueID)
        {
            // Removes every product of the venue in one call.
            return run(venueID, () => SdlProduct.DeleteVenueAll(venueID, true));
        }

        /// <summary>
        /// pProductTypeID is -1 on failure; otherwise it is the ProductTypeID the type holds after
        /// Save.
        /// </summary>
        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool UploadProductTypeInfo(byte[] dataBuffer, out int pProductTypeID)
        {
            checkHeader();
            SdlProductType lType = (SdlProductType)LanteLio.SHD2WEB.FromBytes(dataBuffer);
            bool lResult = run(lType.VenueID, () => lType.Save());
            pProductTypeID = lResult ? lType.ProductTypeID : -1;
            return lResult;
        }

        /// <summary>
        /// Both the answer and pOutProductTypeID come from SdlProductType.ProductTypeExists. When
        /// that call throws, the answer is false and the out id is -1.
        /// </summary>
        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool ProductTypeExists(int pChannelID, int pVenueID, string pProductTypeDesc, int pProductTypeID, out int pOutProductTypeID)
        {
            int lOut = -1;
            bool lResult = run(pVenueID, () => SdlProductType.ProductTypeExists(pChannelID, pVenueID, pProductTypeDesc, pProductTypeID, out lOut));
            pOutProductTypeID = lOut;
            return lResult;
        }

        #endregion

        #region Rates, rate names and rate rules

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool DeleteVenueRates(int venueID)
        {
            // Removes every rate of the venue.
            return run(venueID, () => SdhRate.deleteAll(venueID));
        }

        /// <summary>
        /// A failure is logged under -1, not under the rate's venue.
        /// </summary>
        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool UploadRateInfo(byte[] dataBuffer)
        {
            checkHeader();
            SdhRate lRate = (SdhRate)LanteLio.SHD2WEB.FromBytes(dataBuffer);
            return run(-1, () => lRate.save());
        }

        /// <summary>
        /// The second buffer holds a List of int product type ids; when it is null, save receives a
        /// null list. Both buffers are read before run, so either one can throw to the caller.
        /// </summary>
        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool UploadRateInfo1(byte[] dataBuffer, byte[] pProductTypeIDs)
        {
            checkHeader();
            SdhRate lRate = (SdhRate)LanteLio.SHD2WEB.FromBytes(dataBuffer);
            List<int> lProductTypeIDs = pProductTypeIDs == null ? null : (List<int>)LanteLio.SHD2WEB.FromBytes(pProductTypeIDs);
            return run(-1, () => lRate.save(true, lProductTypeIDs));
        }

        /// <summary>
        /// One month of one rate name that the CRS changed and the PMS has not had (the PMS takes one at a time and
        /// asks again until this answers false). What is handed over is marked sent, as SetRateUpdated marks it.
        /// </summary>
        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool DownloadRatesToPMS(int venueID, out byte[] rateBuffer)
        {
            byte[] lBuffer = null;
            bool lResult = run(venueID, () =>
            {
                SdhRate lRate = SdhRate.getCRSRates(venueID);
                // With no changed rate values nothing is due, which answers false and ends the
                // PMS's loop.
                if (lRate.mRateVals == null || lRate.mRateVals.Length == 0)
                {
                    return false;
                }
                // Only the values that match the first entry's rate name, month and year are sent.
                // Example: if the first value is rate name 5 in month 3, the values of rate 5 in
                // month 4, or of rate 7 in month 3, wait for later calls.
                SdhRate.RateValues lFirst = lRate.mRateVals[0];
                lRate.mRateVals = lRate.mRateVals.Where(v => v.mRateNameID == lFirst.mRateNameID && v.mMonth == lFirst.mMonth && v.mYear == lFirst.mYear).ToArray();
                // The buffer is built before the month is marked, so a month is only marked once
                // its data has been serialized. If setRateUpdated then throws, the answer is false
                // although rateBuffer already holds the data.
                lBuffer = LanteLio.SHD2WEB.ToBytes(lRate);
                SdhRate.setRateUpdated(lFirst.mRateNameID, lFirst.mMonth, lFirst.mYear, venueID);
                return true;
            });
            rateBuffer = lBuffer;
            return lResult;
        }

        /// <summary>
        /// Marks one rate name's month and year as handed to the PMS for the venue, the same call
        /// that DownloadRatesToPMS makes.
        /// </summary>
        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool SetRateUpdated(int pRateNameID, int pMonth, int pYear, int pVenueID)
        {
            return run(pVenueID, () => SdhRate.setRateUpdated(pRateNameID, pMonth, pYear, pVenueID));
        }

        /// <summary>
        /// The rate the channel books the venue at: its public rate, or its company rate.
        /// </summary>
        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public int GetRateNameID(int pChannelID, int pVenueID, bool pIsPublicRate)
        {
            // Stays -1 when the channel link does not load or anything throws. The work always
            // returns true, so run's answer is not needed here.
            int lRateNameID = -1;
            run(pVenueID, () =>
            {
                SdlVenueChannel lChannel = new SdlVenueChannel();
                if (lChannel.load(pChannelID, pVenueID))
                {
                    // The public rate is the channel link's own RateNameID, while the company rate
                    // is looked up separately by channel and venue.
                    lRateNameID = pIsPublicRate ? lChannel.RateNameID : SdlVenueChannel.GetCompanyRateNameID(pChannelID, pVenueID);
                }
                return true;
            });
            return lRateNameID;
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool GetVenueRateChannels(int pVenueID, out string[] pChannels)
        {
            string[] lChannels = null;
            bool lResult = run(pVenueID, () =>
            {
                // The list is copied into an array, and an empty list still answers true.
                lChannels = SdhRate.GetVenueRateChannels(pVenueID).ToArray();
                return true;
            });
            pChannels = lChannels;
            return lResult;
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool IsRateLinkedToChannel(int pVenueID, int pChannelID, int pRateNameID)
        {
            return run(pVenueID, () => SdlChannel.IsRateLinkedToChannel(pVenueID, pChannelID, pRateNameID));
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool GetVenueChannelRateRules(int pVenueID, int pChannelID, int pRateID, ref byte[] dataBuffer)
        {
            byte[] lBuffer = null;
            bool lResult = run(pVenueID, () =>
            {
                // The rules from getRateRules are sent as an array, and an empty result still
                // answers true.
                return toBuffer(RateRule.getRateRules(pVenueID, pChannelID, pRateID, true, true).ToArray(), out lBuffer);
            });
            dataBuffer = lBuffer;
            return lResult;
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool DeleteRateRules(byte[] dataBuffer, bool pIsOwnWebsite)
        {
            checkHeader();
            // The buffer holds a List of RateRule.Rule. It is read before run, so a bad buffer
            // throws to the caller.
            List<RateRule.Rule> lRules = (List<RateRule.Rule>)LanteLio.SHD2WEB.FromBytes(dataBuffer);
            return run(-1, () =>
            {
                bool lResult = true;
                foreach (RateRule.Rule lRule in lRules)
                {
                    // Each deletion is called before && lResult, so a failed rule does not skip
                    // the rest. An empty list answers true; a null list throws inside run and
                    // answers false.
                    lResult = RateRule.DeleteRateRule(lRule, pIsOwnWebsite) && lResult;
                }
                return lResult;
            });
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool UploadRateRules(byte[] RateRules)
        {
            checkHeader();
            List<RateRule> lRules = (List<RateRule>)LanteLio.SHD2WEB.FromBytes(RateRules);
            return run(-1, () =>
            {
                bool lResult = true;
                foreach (RateRule lRule in lRules)
                {
                    // As in DeleteRateRules, every rule is saved even after one fails, and the
                    // answer is false if any save failed.
                    lResult = lRule.SaveRateRule() && lResult;
                }
                return lResult;
            });
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool UpdateChannelVenueRateInfoNew(int pChannelID, int pVenueID, string pPriceText, string pRateName, int pRateNameID, string pCompanyPriceText, string pCompRateName, int pCompRateNameID, string pRateDesc, bool pIsPackage, string pCurrencySymbol)
        {
            // Passes the public and company price texts, names and ids on to
            // SdlVenueChannel.UpdateRateInfo in a single call.
            return run(pVenueID, () => SdlVenueChannel.UpdateRateInfo(pChannelID, pVenueID, pPriceText, pRateName, pRateNameID, pCompanyPriceText, pCompRateName, pCompRateNameID, pRateDesc, pIsPackage, pCurrencySymbol));
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool UpdateChannelVenueRateInfoOwnWebsite(byte[] dataBuffer, int pChannelID, int pVenueID, string pRateDesc, string pRateDesc2, string pRateDesc3, string pRateDesc4, bool pIsPackage, bool pIsPackage2, bool pIsPackage3, bool pIsPackage4)
        {
            checkHeader();
            // The buffer holds the venue's SdlVenueChannel, which goes to UpdateRateInfoOwnWebsite
            // together with the four descriptions and the four package flags.
            SdlVenueChannel lChannel = (SdlVenueChannel)LanteLio.SHD2WEB.FromBytes(dataBuffer);
            return run(pVenueID, () => SdlVenueChannel.UpdateRateInfoOwnWebsite(lChannel, pChannelID, pVenueID, pRateDesc, pRateDesc2, pRateDesc3, pRateDesc4, pIsPackage, pIsPackage2, pIsPackage3, pIsPackage4));
        }

        #endregion

        #region Channels

        /// <summary>
        /// The venue's channels: each with its channel, the venue's settings on it and the PMS products of its web rooms.
        /// </summary>
        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool DownloadVenueChannels(int venueID, out byte[] channelBuffer)
        {
            byte[] lBuffer = null;
            bool lResult = run(venueID, () =>
            {
                List<VenueChannelInfo> lChannels = new List<VenueChannelInfo>();
                // A channel id that has no channel, or whose venue link does not load, is left out
                // without any error. An empty result answers true with an empty array.
                foreach (int lChannelID in SdlVenueChannel.GetVenueChannelIDs(venueID))
                {
                    SdlVenueChannel lVenueChannel = new SdlVenueChannel();
                    SdlChannel lChannel = SdlChannels.getChannel(lChannelID);
                    if (lChannel != null && lVenueChannel.load(lChannelID, venueID))
                    {
                        lChannels.Add(new VenueChannelInfo { mChannel = lChannel, mVenueChannel = lVenueChannel, ProductIDs = SdlRoom.GetWebRoomProductIdsLinkedToChannel(venueID, lChannelID) });
                    }
                }
                return toBuffer(lChannels.ToArray(), out lBuffer);
            });
            channelBuffer = lBuffer;
            return lResult;
        }

        /// <summary>
        /// Returns the venue's channel rows from GetVenueChannelsSaveComms as an array.
        /// </summary>
        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool GetVenueChannelsSaveComms(int pVenueID, out byte[] dataBuffer)
        {
            byte[] lBuffer = null;
            bool lResult = run(pVenueID, () =>
            {
                return toBuffer(SdlVenueChannel.GetVenueChannelsSaveComms(pVenueID).ToArray(), out lBuffer);
            });
            dataBuffer = lBuffer;
            return lResult;
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public int GetVenueChannelCurrencyNumber(int pChannelID, int pVenueID)
        {
            // Stays -1 when the lookup throws; otherwise it is whatever GetCurrencyNumber answers.
            // That call takes the venue first and the channel second, the reverse of this method's
            // parameter order.
            int lNumber = -1;
            run(pVenueID, () =>
            {
                lNumber = SdlVenues.GetCurrencyNumber(pVenueID, pChannelID);
                return true;
            });
            return lNumber;
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool SaveContractAgreement(int pVenueID, int pChannelID, DateTime pDateAccepted, string pIP_Address)
        {
            // The acceptance time and IP address are stored exactly as the caller sends them.
            return run(pVenueID, () => ChannelContracts.SaveContractAgreement(new ChannelContracts.ContractDetailsStruct { VenueID = pVenueID, ChannelID = pChannelID, DateAccepted = pDateAccepted, IP_Address = pIP_Address }));
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool GetChannelPropertyID(int pChannelID, int pVenueID, string pHotelCode, int pProductTypeID, out int pChannelPropertyID)
        {
            int lPropertyID = -1;
            bool lResult = run(pVenueID, () =>
            {
                lPropertyID = ChannelProperty.GetChannelPropertyID(pChannelID, pVenueID, pHotelCode, pProductTypeID);
                // Only a positive id counts as found. The out parameter still carries the id that
                // was returned, 0 or less, when none is found.
                return lPropertyID > 0;
            });
            pChannelPropertyID = lPropertyID;
            return lResult;
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool LinkRoomToChannel(int pVenueID, int pChannelID, int pRoomID, int pProductID)
        {
            // The third argument of LinkRoomToChannel is always -1 here.
            return run(pVenueID, () => SdlRoom.LinkRoomToChannel(pVenueID, pChannelID, -1, pRoomID, pProductID));
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool RemoveWebRoomsFromChannel(int pVenueID, int pChannelID, int pRoomID, bool pRemoveAll, bool pAllChannelRooms)
        {
            // The two flags go straight to RemoveWebRoomsFromChannel, which decides how many rooms
            // beyond pRoomID are removed.
            return run(pVenueID, () => SdlRoom.RemoveWebRoomsFromChannel(pVenueID, pChannelID, pRoomID, pRemoveAll, pAllChannelRooms));
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool GetWebRoomProductIdsLinkedToChannel(int pVenueID, int pChannelID, out byte[] dataBuffer)
        {
            byte[] lBuffer = null;
            bool lResult = run(pVenueID, () =>
            {
                return toBuffer(SdlRoom.GetWebRoomProductIdsLinkedToChannel(pVenueID, pChannelID), out lBuffer);
            });
            dataBuffer = lBuffer;
            return lResult;
        }

        /// <summary>
        /// The cancellation is the channel's (Airbnb...) own call, which is not reached from here.
        /// </summary>
        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool CancelChannelReservation(byte[] dataBuffer, out string pMessage)
        {
            // Only the header is checked. The buffer is not read, and the answer is always false
            // with ChannelNotReached.
            checkHeader();
            pMessage = ChannelNotReached;
            return false;
        }

        /// <summary>
        /// Airbnb's cancellation reasons come from Airbnb, which is not reached from here.
        /// </summary>
        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool GetAirBNBCancelReasons(int pVenueID, int pChannelPropertyID, string pWebResNumber, out byte[] dataBuffer)
        {
            // After the header check, the answer is always false with a null buffer.
            checkHeader();
            dataBuffer = null;
            return false;
        }

        #endregion

        #region Specials

        /// <summary>
        /// Loads every special; they are tied to no venue, so a failure is logged under -1.
        /// </summary>
        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool DownloadSpecials(out byte[] dataBuffer)
        {
            byte[] lBuffer = null;
            bool lResult = run(-1, () =>
            {
                return toBuffer(SdlSpecial.LoadAll(), out lBuffer);
            });
            dataBuffer = lBuffer;
            return lResult;
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool DownloadVenueSpecials(int pVenueID, out byte[] dataBuffer)
        {
            byte[] lBuffer = null;
            bool lResult = run(pVenueID, () =>
            {
                return toBuffer(SdlChannelVenueSpecial.LoadVenueSpecials(pVenueID), out lBuffer);
            });
            dataBuffer = lBuffer;
            return lResult;
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool UploadChannelVenueSpecials(int pChannelID, int pVenueID, byte[] dataBuffer)
        {
            checkHeader();
            // A null buffer sends a null array to SaveAll, whose first argument is always -1 here.
            SdlChannelVenueSpecial[] lSpecials = dataBuffer == null ? null : (SdlChannelVenueSpecial[])LanteLio.SHD2WEB.FromBytes(dataBuffer);
            return run(pVenueID, () =>
            {
                SdlChannelVenueSpecial.SaveAll(-1, pVenueID, lSpecials);
                // SaveAll's own result is not checked, so the answer is true unless it throws.
                return true;
            });
        }

        #endregion

        #region Reservations between the CRS and the PMS

        /// <summary>
        /// The venue's next reservation that the CRS made or changed and the PMS has not had, with its transactions
        /// (the PMS takes one at a time and asks again until this answers false). What is handed over is marked
        /// downloaded at lastDownloaded, as SetWebUpdated2 marks it; a later change on the CRS makes it due again.
        /// </summary>
        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool DownloadInfoToPMS(int venueID, out byte[] infoBuffer, out DateTime lastDownloaded)
        {
            byte[] lBuffer = null;
            // The time is taken once, before the work, so the same value is stamped on the
            // reservation and returned in lastDownloaded. The PMS receives it even when the answer
            // is false.
            DateTime lNow = DateTime.Now;
            bool lResult = run(venueID, () =>
            {
                // Null means nothing is due, which answers false and ends the PMS's loop.
                SdlReservation lReservation = SdlReservation.getCRSReservation(venueID);
                if (lReservation == null)
                {
                    return false;
                }
                // The transactions are looked up by the reservation's Row_ReservationID, and the
                // RateNameID is copied alongside the reservation.
                DownloadInfo lInfo = new DownloadInfo { Reservation = lReservation, Transactions = SdlTransaction.GetResTrans(lReservation.Row_ReservationID), RateNameID = lReservation.RateNameID };
                lBuffer = LanteLio.SHD2WEB.ToBytes(lInfo);
                // The reservation is marked only after serialization, with -1 as the group id. If
                // marking throws, the answer is false although infoBuffer already holds the
                // reservation.
                SdlReservation.setWebUpdated(lReservation.Row_ReservationID, lReservation.ReservationID, -1, venueID, lNow);
                return true;
            });
            infoBuffer = lBuffer;
            lastDownloaded = lNow;
            return lResult;
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool SetWebUpdated2(int row_ResID, int resID, int groupID, int venueID, DateTime LastDownloaded)
        {
            // Lets the PMS mark a reservation itself, giving its row id, reservation id and group
            // id with the download time it was handed.
            return run(venueID, () => SdlReservation.setWebUpdated(row_ResID, resID, groupID, venueID, LastDownloaded));
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool UploadReservationInfo(byte[] dataBuffer, out int pCRSReservationID)
        {
            checkHeader();
            SdlReservation lReservation = (SdlReservation)LanteLio.SHD2WEB.FromBytes(dataBuffer);
            // The three flags go to save as they are. pCRSReservationID is the Row_ReservationID
            // after save, or -1 on failure.
            bool lResult = run(lReservation.VenueID, () => lReservation.save(true, true, false));
            pCRSReservationID = lResult ? lReservation.Row_ReservationID : -1;
            return lResult;
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool DeleteAllReservations(int pVenueID)
        {
            // Removes every reservation of the venue from the CRS.
            return run(pVenueID, () => SdlReservation.deleteAllReservations(pVenueID));
        }

        /// <summary>
        /// "id,name" of each venue asked for, from the help desk's clients.
        /// </summary>
        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool GetVenueNamesFromSHD(int[] pVenueIDs, out string[] pVenueNames)
        {
            string[] lNames = null;
            bool lResult = run(-1, () =>
            {
                // An empty result answers false, yet pVenueNames still carries the empty array.
                lNames = SdlVenues.GetClientNames(pVenueIDs).ToArray();
                return lNames.Length > 0;
            });
            pVenueNames = lNames;
            return lResult;
        }

        /// <summary>
        /// The reports go to Booking.com's reporting API, which is not reached from here.
        /// </summary>
        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool UploadBookingComReportsNew(byte[] dataBuffer)
        {
            // The buffer is not read, and the answer is always false.
            checkHeader();
            return false;
        }

        #endregion

        #region Contacts and bilkers

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool DownloadContactInfo(int pRow_ContactID, out byte[] dataBuffer)
        {
            // Looks the contact up by its CRS row id and logs failures under -1. A contact that is
            // not found answers false with a null buffer.
            byte[] lBuffer = null;
            bool lResult = run(-1, () =>
            {
                SdlContact lContact = new SdlContact();
                if (!lContact.load(pRow_ContactID))
                {
                    return false;
                }
                return toBuffer(lContact, out lBuffer);
            });
            dataBuffer = lBuffer;
            return lResult;
        }

        /// <summary>
        /// Answers the contact's CRS id (Row_ContactID) in pImageID.
        /// </summary>
        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool UploadContactInfo(byte[] dataBuffer, ref int pImageID)
        {
            // pImageID is set only on success; otherwise the caller's value comes back unchanged.
            checkHeader();
            SdlContact lContact = (SdlContact)LanteLio.SHD2WEB.FromBytes(dataBuffer);
            bool lResult = run(lContact.VenueID, () => lContact.save());
            if (lResult)
            {
                pImageID = lContact.Row_ContactID;
            }
            return lResult;
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool DownloadBilkerInfo(int pRow_ContactID, out byte[] dataBuffer)
        {
            byte[] lBuffer = null;
            bool lResult = run(-1, () =>
            {
                // Looks the bilker up by contact row id alone, while DownloadBilkerInfo2 looks up
                // by contact id and venue.
                SdlBilkers lBilker = new SdlBilkers();
                if (!lBilker.load(pRow_ContactID))
                {
                    return false;
                }
                return toBuffer(lBilker, out lBuffer);
            });
            dataBuffer = lBuffer;
            return lResult;
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool DownloadBilkerInfo2(int pContactID, int pVenueID, out byte[] dataBuffer)
        {
            byte[] lBuffer = null;
            bool lResult = run(pVenueID, () =>
            {
                SdlBilkers lBilker = new SdlBilkers();
                if (!lBilker.load(pContactID, pVenueID))
                {
                    return false;
                }
                return toBuffer(lBilker, out lBuffer);
            });
            dataBuffer = lBuffer;
            return lResult;
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool SearchBilkers(string pFirstName, string pLastName, string pIDNumber, string pPassportNumber, string pNationality, string pOffenceDescription, string pCategory, string pCaseNumber, out byte[] dataBuffer)
        {
            byte[] lBuffer = null;
            bool lResult = run(-1, () =>
            {
                SdlBilkers[] lBilkers = SdlBilkers.search(pFirstName, pLastName, pIDNumber, pPassportNumber, pNationality, pOffenceDescription, pCategory, pCaseNumber);
                // The buffer is built even for an empty result, but only a non-empty one answers
                // true. A null result answers false without reading Length, because && stops as
                // soon as toBuffer answers false.
                return toBuffer(lBilkers, out lBuffer) && lBilkers.Length > 0;
            });
            dataBuffer = lBuffer;
            return lResult;
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool UploadBilkerInfo1(byte[] bilkerBuffer, out int bilkerID)
        {
            checkHeader();
            SdlBilkers lBilker = (SdlBilkers)LanteLio.SHD2WEB.FromBytes(bilkerBuffer);
            bool lResult = run(lBilker.VenueID, () => lBilker.save());
            // bilkerID is -1 on failure; otherwise it is the BilkerID after save.
            bilkerID = lResult ? lBilker.BilkerID : -1;
            return lResult;
        }

        #endregion

        #region Fee policies, attractions and restaurant of a channel property

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool GetVenueFeePolicies1(int pVenueID, int pChannelPropertyID, out byte[] dataBuffer)
        {
            byte[] lBuffer = null;
            bool lResult = run(pVenueID, () =>
            {
                List<SdlFeePolicies> lPolicies = SdlFeePolicies.loadAll(pVenueID, pChannelPropertyID);
                // A null list is sent as an empty one, so the buffer can always be read. The
                // answer still tells the two cases apart: false for null, true for any list.
                lBuffer = LanteLio.SHD2WEB.ToBytes(lPolicies ?? new List<SdlFeePolicies>());
                return lPolicies != null;
            });
            dataBuffer = lBuffer;
            return lResult;
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool SaveVenueFeePolicies(byte[] dataBuffer)
        {
            checkHeader();
            List<SdlFeePolicies> lPolicies = (List<SdlFeePolicies>)LanteLio.SHD2WEB.FromBytes(dataBuffer);
            return run(-1, () =>
            {
                bool lResult = true;
                // Follows the same pattern as DeleteRateRules: every policy is saved, and the
                // answer is false if any save failed.
                foreach (SdlFeePolicies lPolicy in lPolicies)
                {
                    lResult = lPolicy.save() && lResult;
                }
                return lResult;
            });
        }

        /// <summary>
        /// The policies are kept on the CRS; sending them on to the channel (Booking.com) is not reached from here.
        /// </summary>
        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool UploadVenueFeePolicies(byte[] dataBuffer, int pChannelID, out string pMessage)
        {
            // Goes through the public SaveVenueFeePolicies, which does the header check. The
            // answer is always false, and the message tells whether the save worked.
            pMessage = SaveVenueFeePolicies(dataBuffer) ? BookingComNotReached : "The fee policies could not be saved";
            return false;
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool GetVenueAttractions1(int pVenueID, int pChannelPropertyID, out byte[] dataBuffer)
        {
            byte[] lBuffer = null;
            bool lResult = run(pVenueID, () =>
            {
                // Loads the venue's attractions for one channel property; a null result answers
                // false.
                return toBuffer(SdlAttractions.GetAttractions(pVenueID, pChannelPropertyID), out lBuffer);
            });
            dataBuffer = lBuffer;
            return lResult;
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool GetVenueRestaurant1(int pVenueID, int pChannelPropertyID, out byte[] dataBuffer)
        {
            byte[] lBuffer = null;
            bool lResult = run(pVenueID, () =>
            {
                SdlRestaurant lRestaurant = new SdlRestaurant();
                // A restaurant that does not load answers false with a null buffer.
                if (!lRestaurant.load(pVenueID, pChannelPropertyID))
                {
                    return false;
                }
                return toBuffer(lRestaurant, out lBuffer);
            });
            dataBuffer = lBuffer;
            return lResult;
        }

        #endregion

        #region Booking.com

        /// <summary>
        /// The venue's reviews on Booking.com: the Booking.com API is not reached from here.
        /// </summary>
        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool GetBDCGuestReviews(int pVenueID, out byte[] dataBuffer, out string pMessage)
        {
            // After the header check, the answer is always false with a null buffer and
            // BookingComNotReached.
            checkHeader();
            dataBuffer = null;
            pMessage = BookingComNotReached;
            return false;
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool GetBDCPropertyScores(int pVenueID, out byte[] dataBuffer, out string pMessage)
        {
            // After the header check, the answer is always false with a null buffer and
            // BookingComNotReached.
            checkHeader();
            dataBuffer = null;
            pMessage = BookingComNotReached;
            return false;
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool UploadBDCGuestReview(byte[] dataBuffer, out string pMessage)
        {
            // The buffer is not read, and the answer is always false with BookingComNotReached.
            checkHeader();
            pMessage = BookingComNotReached;
            return false;
        }

        #endregion

        #region Book at another venue

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool DownloadAvailableVenues(DateTime pArrival, DateTime pDeparture, int pCountryID, string pProvince, string pCity, string pVenueType, out byte[] dataBuffer)
        {
            byte[] lBuffer = null;
            bool lResult = run(-1, () =>
            {
                // Only a non-empty list of venues answers true, though the buffer is filled even
                // when the list is empty.
                SdlVenues.AvailVenue[] lVenues = SdlVenues.GetLiveAvailVenues(pArrival, pDeparture, pCountryID, pProvince, pCity, pVenueType);
                return toBuffer(lVenues, out lBuffer) && lVenues.Length > 0;
            });
            dataBuffer = lBuffer;
            return lResult;
        }

        #endregion
    }
}
