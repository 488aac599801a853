/*
 * Cuts key cards through the Salto and Adel interfaces against EncoderStandIn, which listens on a
 * loopback port and records the bytes it receives, and compares those bytes with the expected card
 * text. NewStay saves a room type, a room and a reservation in that room; DeleteStay removes them
 * again. A WinForms Timer closes every open form each 300 ms, so that a message the interface
 * shows ends rather than blocks the test. The cache entries the interfaces read are set before
 * each call and reset to null afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BelraBex;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using KeyCardEncoders;
using Server.Tests;
using SuhVingCardInterface;
using Xunit;

namespace Small.Tests
{
    [Collection("SmallServer")]
    public class KeyCardTests
    {
        public KeyCardTests(ServerFixture pFixture)
        {
            SmallServerCollection.Connect(pFixture);
        }

        /// <summary>A room of its own and a stay in it, 5 to 8 March 2027, 14:00 to 10:30, for pContactID when above 0.</summary>
        private static SdhReservation NewStay(string pTag, int pContactID)
        {
            SdhProductType lRooms = new SdhProductType { VenueID = 1, ProductTypeType = Enums.ProductTypeTypes.IsAccommodation, Name = "Suites " + pTag, IsActive = true, MaxPax = 2 };
            Assert.True(lRooms.Save());
            SdhProduct lRoom = new SdhProduct { ProductTypeID = lRooms.ProductTypeID, VenueID = 1, Name = "Suite " + pTag, IsActive = true, Price = 100m };
            Assert.True(lRoom.Save());
            SdhReservation lRes = SdlDB.DBServer.LoadReservation();
            lRes.ProductID = lRoom.ProductID;
            // With a contact ID, the stay takes that guest and Contacts is set to null; with 0 it
            // keeps what LoadReservation gave it.
            if (pContactID > 0) { lRes.ContactID = pContactID; lRes.Contacts = null; }
            lRes.DateArrival = new DateTime(2027, 3, 5);
            lRes.DateDeparture = new DateTime(2027, 3, 8);
            lRes.ETA = "14:00";
            lRes.ETD = "10:30";
            Assert.True(SdlDB.DBServer.SaveReservation(ref lRes, 1));
            // The product cache is cleared so that the next read of it loads the new room.
            SdlCache.Products = null;
            return lRes;
        }

        private static void DeleteStay(SdhReservation pRes)
        {
            SdlDB.DBServer.SetDataSet1("DELETE FROM SdReservations WHERE ReservationID=" + pRes.ReservationID);
            // The product type is found through the product, so this delete must run before the
            // product row goes; in the other order the subquery would find nothing.
            SdlDB.DBServer.SetDataSet1("DELETE FROM SdlProductTypes WHERE ProductTypeID=(SELECT ProductTypeID FROM SdlProducts WHERE ProductID=" + pRes.ProductID + ")");
            SdlDB.DBServer.SetDataSet1("DELETE FROM SdlProducts WHERE ProductID=" + pRes.ProductID);
        }

        [Fact]
        public void A_salto_card_is_encoded_with_the_room_and_the_stay()
        {
            // Six hex characters of a new GUID make the room and type names unique to this run.
            string lTag = Guid.NewGuid().ToString("N").Substring(0, 6);
            SdhReservation lRes = NewStay(lTag, 0);
            // The Salto card carries the issuing user's name, which comes from this cache for user
            // 1.
            SdlCache.Users = new List<SdlUser> { new SdlUser { UserID = 1, Firstname = "Ann", Lastname = "Desk" } };
            using (EncoderStandIn lEncoder = new EncoderStandIn(EncoderKind.Salto))
            using (Timer lCloser = new Timer { Interval = 300 })
            {
                // Provider 1 selects Salto here and 3 selects Adel below; device ID 7 appears as
                // the second field of the card.
                SdlCache.Interfaces = new SdlInterfaces { KeyCardProvider = 1, KeyCardHostName = "127.0.0.1", KeyCardPortNumber = lEncoder.Port, KeyCardDeviceID = "7" };
                // closes the closing message ("Keycard cut successfully.")
                lCloser.Tick += (s, e) => { foreach (Form lForm in Application.OpenForms.Cast<Form>().ToList()) lForm.Close(); };
                lCloser.Start();
                try
                {
                    Assert.True(SuhSaltoCardInterface.CheckInGuest(lRes.ReservationID));
                }
                finally
                {
                    SdlCache.Interfaces = null;
                    SdlCache.Users = null;
                }

                Assert.Equal(new byte[] { 2, 5, 3, 13 }, lEncoder.Received[0]);   // ENQ
                // The card is read in code page 437, in which the field separator │ is one byte.
                string lCard = Encoding.GetEncoding(437).GetString(lEncoder.Received[1]);
                // STX opens the frame and ETX plus CR close it; the times are in HHmmddMMyy, so
                // ETA 14:00 on 5 March 2027 becomes 1400050327 and ETD 10:30 on 8 March becomes
                // 1030080327.
                Assert.Equal("\x02" + "CN│7│E│Suite " + lTag + "││││││1400050327│1030080327│Ann Desk││││0│\x03\r", lCard);
                // A successful cut is saved on the reservation as KeyCardCreated.
                Assert.True(SdlDB.DBServer.LoadReservation1(lRes.ReservationID).KeyCardCreated);
            }
            DeleteStay(lRes);
        }

        [Fact]
        public void An_adel_card_is_cut_with_the_room_the_stay_and_the_guest()
        {
            string lTag = Guid.NewGuid().ToString("N").Substring(0, 6);
            SdlContact lGuest = SdlDB.DBServer.LoadContact(-1);
            lGuest.Firstname = "Ann";
            lGuest.Lastname = "Lee";
            Assert.True(SdlDB.DBServer.SaveContact(ref lGuest, 1));
            // lRes is declared outside the try so that the finally can tell whether NewStay got as
            // far as saving a stay.
            SdhReservation lRes = null;
            using (EncoderStandIn lEncoder = new EncoderStandIn(EncoderKind.Adel))
            using (Timer lCloser = new Timer { Interval = 300 })
            {
                // a refused card shows a message: closed, so that the test fails instead of waiting
                lCloser.Tick += (s, e) => { foreach (Form lForm in Application.OpenForms.Cast<Form>().ToList()) lForm.Close(); };
                lCloser.Start();
                try
                {
                    lRes = NewStay(lTag, lGuest.ContactID);
                    SdlCache.Interfaces = new SdlInterfaces { KeyCardProvider = 3, KeyCardHostName = "127.0.0.1", KeyCardPortNumber = lEncoder.Port, KeyCardApplicationName = "Lordalia", KeyCardUserGroup = "Guests", KeyCardUserType = "Key" };

                    Assert.True(SuhAdelCardInterface.CheckInGuest(lRes.ReservationID));

                    // Adel takes one pipe-separated line ending in CRLF: application, room, user
                    // group and user type, then arrival and departure as yyyyMMddHHmm built from
                    // the dates with ETA and ETD, then the guest's first and last name.
                    Assert.Equal("I|Lordalia|Suite " + lTag + "|Guests|Key|202703051400|202703081030|Ann|Lee\r\n", Encoding.ASCII.GetString(Assert.Single(lEncoder.Received)));
                    Assert.True(SdlDB.DBServer.LoadReservation1(lRes.ReservationID).KeyCardCreated);
                }
                finally
                {
                    SdlCache.Interfaces = null;
                    if (lRes != null) DeleteStay(lRes);
                    // The guest made at the start is removed last, after the stay that points at
                    // it.
                    SdlDB.DBServer.SetDataSet1("DELETE FROM SdContacts WHERE ContactID=" + lGuest.ContactID);
                }
            }
        }
    }
}
