/*
 * Drives the server's CRS jobs against the CrsHost fixture. The constructor clears the cached
 * interface settings and the PMS2WEB and GuestAPI proxies, so every call in a test reaches the
 * host's address. Reservation hand-over is tested in both directions by polling
 * SyncSRS.doInterface once a second, up to 60 times, until the CRS or the hotel database shows the
 * result. Other tests call the proxies or LANREVO types directly and check what comes back: bilker
 * upload and search, the eGuest setup, rate rules, PMS products and the venue booking mail.
 * Payloads cross the proxies as BinaryFormatter byte arrays, built by Bytes and read back with the
 * same formatter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using Xunit;
using static BelraBex.Structs;

namespace BelraBex.Tests
{
    /// <summary>
    /// The server's jobs with the vendor's CRS web services (CrsHost: PMS2WEB and GuestAPI over LANREVO and the tests' CRS
    /// database), reached at the venue's CRS address as the server reaches them.
    /// </summary>
    public class CrsTests : IClassFixture<CrsHost>
    {
        public CrsTests(CrsHost pHost)
        {
            Venue.Use();
            // the venue's settings as the server reads them afresh: the CRS address of the host
            SdlCache.Interfaces = null;
            SdlCache.PMS2WEB = null;
            SdlCache.GuestAPI = null;
        }

        /// <summary>
        /// Serializes the whole object graph with BinaryFormatter into a byte array, the form that
        /// UploadContactInfo and UploadBilkerInfo1 take; ToArray copies the stream's content out
        /// before the stream is disposed.
        /// </summary>
        private static byte[] Bytes(object pObject)
        {
            using (MemoryStream lStream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(lStream, pObject);
                return lStream.ToArray();
            }
        }

        [Fact]
        public void A_reservation_saved_on_the_CRS_is_downloaded_into_the_hotel_by_the_CRS_sync()
        {
            string lLast = "Hopper " + Venue.Tag();
            LANREVO.SdlReservation lCRSRes = new LANREVO.SdlReservation
            {
                VenueID = 1, ChannelID = 1, ProductID = Venue.RoomID, ProductTypeID = SdlCache.GetProductTypeID(Venue.RoomID),
                DateArrival = DateTime.Today.AddDays(40), DateDeparture = DateTime.Today.AddDays(42), Adults = 2, IsActive = true,
                WebResNumber = "WEB-" + lLast, Remarks = "Booked online",
                Contacts = new[] { new LANREVO.SdlContact { FirstName = "Grace", LastName = lLast, Email = "grace@mail.example", VenueID = 1 } }
            };
            // After this save the CRS row has a Row_ReservationID, which the poll below uses to
            // reload it.
            Assert.True(lCRSRes.save(true, true, true));

            // the server's timer job, until the CRS has the hotel's reservation number for it
            LANREVO.SdlReservation lMarked = new LANREVO.SdlReservation();
            // Runs at most 60 rounds of about one second each, and only while the reloaded CRS row
            // has no positive ReservationID; the sync writes the hotel's number there once it has
            // downloaded the booking.
            for (int i = 0; i < 60 && lMarked.ReservationID <= 0; i++)
            {
                new SyncSRS().doInterface();
                Thread.Sleep(1000);
                // Reloading by the CRS row ID every round lets the loop condition see what the
                // last doInterface call wrote.
                Assert.True(lMarked.load(lCRSRes.Row_ReservationID));
            }

            Assert.True(lMarked.ReservationID > 0, "the CRS reservation was not marked downloaded");
            SdhReservation lHotelRes = new SdhReservation();
            // The hotel reservation is found through the number the CRS recorded, which proves the
            // two records are linked and not merely both present.
            Assert.True(lHotelRes.Load(lMarked.ReservationID));
            Assert.Equal(Venue.RoomID, lHotelRes.ProductID);
            Assert.Equal(DateTime.Today.AddDays(40), lHotelRes.DateArrival.Date);
            Assert.Equal(DateTime.Today.AddDays(42), lHotelRes.DateDeparture.Date);
            Assert.Equal(lLast, new SdlContact(lHotelRes.ContactID).Lastname);
            // handed over once: nothing is left for the next poll
            byte[] lNone;
            DateTime lWhen;
            // A false result means DownloadInfoToPMS has nothing pending for venue 1, so the sync
            // did not leave the booking to be fetched twice.
            Assert.False(SdlCache.PMS2WEB.DownloadInfoToPMS(1, out lNone, out lWhen));
        }

        [Fact]
        public void The_CRS_sync_uploads_each_queued_reservation_and_takes_it_off_the_queue()
        {
            // Each reservation gets its own new contact; the loop then polls until neither ID is
            // left in SdAvailability, or gives up after 60 rounds.
            int lFirst = Venue.NewReservation(Venue.NewContact("Ada", "Queue " + Venue.Tag()));
            int lSecond = Venue.NewReservation(Venue.NewContact("Alan", "Queue " + Venue.Tag()));
            string lBoth = "WHERE ReservationID IN (" + lFirst + "," + lSecond + ")";

            // the server's timer job, until both have left the availability queue
            for (int i = 0; i < 60 && SBase.Utils.CountRows("SdAvailability", lBoth) > 0; i++)
            {
                new SyncSRS().doInterface();
                Thread.Sleep(1000);
            }

            Assert.Equal(0, SBase.Utils.CountRows("SdAvailability", lBoth));
            // Leaving the queue alone does not prove an upload, so each reservation must also
            // carry a positive CRSFolio.
            Assert.True(new SdhReservation(lFirst).CRSFolio > 0 && new SdhReservation(lSecond).CRSFolio > 0, "a queued reservation was not uploaded");
        }

        [Fact]
        public void A_bilker_uploaded_to_the_CRS_is_found_by_the_servers_search()
        {
            string lLast = "Runner " + Venue.Tag();
            // as the desk's contact form reports a guest who left without paying: the contact, then the bilker
            int lRowContactID = -1;
            // The CRS returns the contact's row ID through the ref argument, and the bilker is
            // then tied to that contact by Row_ContactID.
            Assert.True(SdlCache.PMS2WEB.UploadContactInfo(Bytes(new LANREVO.SdlContact { FirstName = "Dodge", LastName = lLast, IdentityNumber = "7001015009081", VenueID = 1 }), ref lRowContactID));
            int lBilkerID;
            Assert.True(SdlCache.PMS2WEB.UploadBilkerInfo1(Bytes(new LANREVO.SdlBilkers { Row_ContactID = lRowContactID, VenueID = 1, Offence = "Left without paying", Category = "Fraud" }), out lBilkerID));

            byte[] lFound;
            // Searches by first and last name with the other six criteria empty; the tagged last
            // name means exactly one match is expected in the deserialized array.
            Assert.True(SdlCache.PMS2WEB.SearchBilkers("Dodge", lLast, "", "", "", "", "", "", out lFound));
            LANREVO.SdlBilkers lBilker = Assert.Single((LANREVO.SdlBilkers[])new BinaryFormatter().Deserialize(new MemoryStream(lFound)));
            Assert.Equal(lBilkerID, lBilker.BilkerID);
            Assert.Equal("Left without paying", lBilker.Offence);
            // The same last name with a different first name returns false, so the search does not
            // match on the last name alone.
            Assert.False(SdlCache.PMS2WEB.SearchBilkers("Nobody", lLast, "", "", "", "", "", "", out lFound));
        }

        [Fact]
        public void The_eGuest_setup_saved_reads_back_through_GuestAPI()
        {
            string lHeader = "Welcome to Lordalia " + Venue.Tag();
            // The setup is read through GuestAPI; field 4 is changed, and the header and footer
            // are replaced.
            LANREVO.GuestRegistrationSetup lSetup = new GuestRegistrationSetup().RegistrationSetupInfo;
            Assert.NotNull(lSetup);
            LANREVO.GuestRegistrationSetup.FieldInfo lEmail = lSetup.Fields.Single(F => F.FieldID == 4);   // the e-mail field (the desk's eGuestSetup.FieldIDs.Email)
            int lIndex = lSetup.Fields.IndexOf(lEmail);
            lEmail.Display = true;
            lEmail.Enforce = true;
            lEmail.DisplayText = "E-mail address";
            // The changed field is written back into the list at its own index, so the saved setup
            // carries the change whether FieldInfo is a class or a struct.
            lSetup.Fields[lIndex] = lEmail;
            lSetup.HeaderAndFooter = new LANREVO.GuestRegistrationSetup.HeadFoot { Header = lHeader, Footer = "See you soon" };

            Assert.True(GuestRegistrationSetup.SaveSetupInfo(lSetup));

            // A fresh instance reads the setup again, so the assertions check what was stored and
            // not the object that was edited.
            LANREVO.GuestRegistrationSetup lRead = new GuestRegistrationSetup().RegistrationSetupInfo;
            LANREVO.GuestRegistrationSetup.FieldInfo lReadEmail = lRead.Fields.Single(F => F.FieldID == lEmail.FieldID);
            Assert.True(lReadEmail.Display && lReadEmail.Enforce);
            Assert.Equal("E-mail address", lReadEmail.DisplayText);
            Assert.Equal(lHeader, lRead.HeaderAndFooter.Header);
            Assert.Equal("See you soon", lRead.HeaderAndFooter.Footer);
        }

        [Fact]
        public void A_rule_flagged_sent_to_the_channels_retires_the_opposite_rules_it_covers_and_trims_the_one_it_overlaps()
        {
            // Random().Next(90000) gives 0 to 89999, so the product type is somewhere from 900000
            // to 989999, apart from other runs' rules.
            int lType = 900000 + new Random().Next(90000);
            DateTime lDay = DateTime.Today.AddDays(30);
            Func<int, int, int, LANREVO.RateRule> lClosed = (pValue, pFrom, pTo) => new LANREVO.RateRule
            {
                VenueID = 1, ChannelID = 1, ProductTypeID = lType, Type = LANREVO.SdlDB.RateRuleType.Closed, Value = pValue,
                FromDate = lDay.AddDays(pFrom), ToDate = lDay.AddDays(pTo)
            };
            // Days count from lDay. Value 1 marks a closed rule and value 0 the open one.
            Assert.True(lClosed(1, 12, 14).SaveRateRule());   // closed, inside the new rule's days
            Assert.True(lClosed(1, 5, 12).SaveRateRule());    // closed, overlapping its start
            Assert.True(lClosed(0, 10, 20).SaveRateRule());   // the new open rule, days 10 to 20
            // The open rule is picked out by its RuleValue of 0 from the rules now stored for the
            // type.
            LANREVO.RateRule.Rule lOpen = LANREVO.RateRule.getRateRules(1, 1, -1, lType).Single(R => R.RuleValue == 0);

            // Flagging the open rule (days 10 to 20) retires the closed rule for days 12 to 14,
            // which lies inside it. It cuts the closed rule for days 5 to 12 back to days 5 to 9,
            // ending the day before the open rule starts.
            Assert.True(LANREVO.RateRule.setWebUpdated(new List<LANREVO.RateRule.Rule> { lOpen }));

            // left active: the open rule and days 5 to 9 of the overlapping closed one
            Assert.Equal(new[] { "0:10-20", "1:5-9" }, LANREVO.RateRule.getRateRules(1, 1, -1, lType)
                .Select(R => R.RuleValue + ":" + (R.FromDate - lDay).Days + "-" + (R.ToDate - lDay).Days).OrderBy(S => S).ToArray());
        }

        [Fact]
        public void A_product_from_the_PMS_loaded_and_saved_again_stays_a_PMS_product()
        {
            // A random venue ID keeps DeleteVenueAll from touching products of any other venue.
            int lVenueID = 900000 + new Random().Next(90000);
            LANREVO.SdlProduct lProduct = new LANREVO.SdlProduct { VenueID = lVenueID, Type = "Extra", Code = "Wine", Description = "Wine", Price = 80m };
            // Saved with true as the PMS product; it is then loaded and saved again with no
            // argument at a new price.
            Assert.True(lProduct.Save(true));
            LANREVO.SdlProduct lLoaded = new LANREVO.SdlProduct();
            Assert.True(lLoaded.Load(lProduct.ProductID));
            lLoaded.Price = 90m;
            Assert.True(lLoaded.Save());

            // the venue's own products are cleared; the PMS's stay
            Assert.True(LANREVO.SdlProduct.DeleteVenueAll(lVenueID));
            // The product still loads after the venue's products are cleared, so the plain re-save
            // kept it marked as coming from the PMS.
            Assert.True(new LANREVO.SdlProduct().Load(lProduct.ProductID));
        }

        [Fact]
        public void The_venue_mail_of_an_online_booking_shows_the_room_less_its_extras_and_leaves_the_booking_alone()
        {
            // The booking's reference is expected to appear in the mail body with an "S-" prefix.
            string lReference = "M" + Venue.Tag();
            LANREVO.BookingEngine.TempRoom lRoom = new LANREVO.BookingEngine.TempRoom
            {
                VenueID = 1, DateArrive = DateTime.Today.AddDays(30), DateDepart = DateTime.Today.AddDays(32), Adults = 2, Amount = 1000m,
                Guests = new List<LANREVO.BookingEngine.TempGuest> { new LANREVO.BookingEngine.TempGuest { FirstName = "Edsger", LastName = "Mail " + lReference } },
                Extras = new List<LANREVO.BookingEngine.TempExtra> { new LANREVO.BookingEngine.TempExtra { Description = "Breakfast", Quantity = 2, Price = 100m } }
            };
            LANREVO.BookingEngine.TempBooking lBooking = new LANREVO.BookingEngine.TempBooking
            {
                VenueID = 1, ChannelID = 1, ReferenceNumber = lReference, Rooms = new List<LANREVO.BookingEngine.TempRoom> { lRoom }
            };
            LANREVO.SdlVenue lVenue = new LANREVO.SdlVenue();
            lVenue.load(1, LANREVO.SdlDB.newConnection());
            // The attachment goes in as null and is passed by ref; the test checks only the
            // returned body.
            System.Net.Mail.Attachment lAttachment = null;

            string lBody = LANREVO.BookingEngine.BookingNotification.getVenueEmailBody(lBooking, "", lVenue, ref lAttachment).ToString();

            Assert.Contains("S-" + lReference, lBody);
            // the room's line shows 1000 less 2 x 100 of breakfast; the booking's room keeps its amount
            Assert.Contains(" 800.00</td>", lBody);
            // The deduction is made only in the mail text, because the room object passed in still
            // holds 1000.
            Assert.Equal(1000m, lRoom.Amount);
        }
    }
}
