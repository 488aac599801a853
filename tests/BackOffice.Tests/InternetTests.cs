extern alias JalvaVelClient;
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using BelraBex;
using DeskClient.Tests;
using Server.Tests;
using Xunit;
using static BelraBex.Enums;
using Desk = JalvaVelClient::JalvaVel;
using static DeskClient.Tests.FormRunner;

namespace BackOffice.Tests
{
    /// <summary>
    /// The Internet form (SuhInternetForm) uploading the venue to the vendor's CRS web services (CrsHost), driven as a
    /// user drives it behind the login; what the CRS then holds is read back through the CRS service and LANREVO.
    /// </summary>
    [Collection("Server")]
    public class InternetTests : IClassFixture<CrsHost>
    {
        private readonly ServerFixture mFixture;

        public InternetTests(ServerFixture pFixture, CrsHost pHost)
        {
            mFixture = pFixture;
            DeskFixture.Start(pFixture);
            // the venue's interface settings as the server and the desk read them afresh: the CRS address of the host
            BelraBex.SdlCache.Interfaces = null;
            BelraBex.SdlCache.PMS2WEB = null;
            Desk.SdlCache.Interfaces = null;
        }

        [Fact]
        public void The_Internet_form_uploads_the_venues_rooms_and_a_rate_to_the_CRS()
        {
            string lTag = Tag();
            SdhProductType lType = new SdhProductType { VenueID = 1, ProductTypeType = ProductTypeTypes.Accommodation, Name = "Suite " + lTag, IsActive = true, MaxPax = 2 };
            Assert.True(Desk.SdlDB.DBServer.SaveProductType(ref lType));
            SdhProduct lRoom = new SdhProduct { ProductTypeID = lType.ProductTypeID, VenueID = 1, Name = "Suite 1 " + lTag, Description = "Sea view", IsActive = true, Price = 900m };
            Assert.True(Desk.SdlDB.DBServer.SaveProduct(ref lRoom));
            SdhRateName lRate = new SdhRateName { VenueID = 1, Name = "Web rate " + lTag, IsActive = true, IsMonthRate = true };
            Assert.True(mFixture.Server.SaveRateName(ref lRate));
            mFixture.Server.UpdateProductMonthRate(-1, lType.ProductTypeID, lRate.RateNameID, 1, 850m);
            Desk.SdlCache.ProductTypes = null;
            Desk.SdlCache.Products = Desk.SdlDB.DBServer.LoadAllProducts();
            Desk.SdlCache.RateNames = null;

            FormRunner.Run(() => new WelroVex.SuhInternetForm(), pForm =>
            {
                // the venue's addresses in a country (the form keeps itself open until they are)
                foreach (ComboBox lCountry in pForm.Controls.Find("CountrycomboBox", true).Cast<ComboBox>()) lCountry.SelectedIndex = 0;
                // the room setup tab: the room type's web description and guests
                TabControl lTabs = Find<TabControl>(pForm, "tabControlInternet");
                lTabs.SelectedTab = Find<TabPage>(pForm, "tabPageRoomSetup");
                DataGridViewRow lTypeRow = Find<DataGridView>(pForm, "dataGridViewSetupRooms").Rows.Cast<DataGridViewRow>().Single(R => Convert.ToInt32(R.Cells["ProductTypeID"].Value) == lType.ProductTypeID);
                lTypeRow.Cells["Description"].Value = "A suite with a sea view";
                lTypeRow.Cells["MaxPax"].Value = 2;
                lTypeRow.Cells["MaxPaxAdults"].Value = 2;
                // the channels tab: the new room ticked for the venue's channel, then uploaded
                lTabs.SelectedTab = Find<TabPage>(pForm, "tabPageChannels");
                // the channel's rooms opened from its row's Rooms button
                DataGridView lChannels = Find<DataGridView>(pForm, "dataGridViewSetupChannels");
                typeof(DataGridView).GetMethod("OnCellClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(lChannels, new object[] { new DataGridViewCellEventArgs(lChannels.Columns["Roomsbtn"].Index, 0) });
                DataGridView lRooms = Find<DataGridView>(pForm, "dataGridViewSelectRooms");
                lRooms.Rows.Cast<DataGridViewRow>().Single(R => Convert.ToInt32(R.Cells["ProductID"].Value) == lRoom.ProductID).Cells["Upload"].Value = true;
                Find<Button>(pForm, "buttonUploadRooms").PerformClick();
                // the room setup tab counts the room now, so the next upload sends the room type with its guests
                lTabs.SelectedTab = Find<TabPage>(pForm, "tabPageRoomSetup");
                lTabs.SelectedTab = Find<TabPage>(pForm, "tabPageChannels");
                Find<Button>(pForm, "buttonUploadRooms").PerformClick();
                // the venue's channel at the new rate, then the rates uploaded
                lChannels.Rows[0].Cells["SelectRate"].Value = lRate.RateNameID;
                Find<Button>(pForm, "buttonRate").PerformClick();
            }, pDialog => pDialog is Desk.FennolioWaitDiag);

            Assert.True(Messages.Contains("Details uploaded successfully !") && Messages.Contains("Channel Rates uploaded successfully !"), string.Join(" | ", Messages));
            // read back: the web room of the product, and the rate's month on the CRS
            byte[] lBytes = null;
            Assert.True(Desk.SdlDB.PMS2WEB.DownloadRooms(1, ref lBytes));
            LANREVO.SdlRoom lWebRoom = ((LANREVO.SdlRoom[])new BinaryFormatter().Deserialize(new MemoryStream(lBytes))).Single(R => R.ProductID == lRoom.ProductID);
            Assert.Equal(lRoom.Name, lWebRoom.ProductName);
            LANREVO.SdhRate lCRSRate = new LANREVO.SdhRate(1, -1, DateTime.Today.Month, DateTime.Today.Year, lRate.RateNameID);
            LANREVO.SdhRate.RateValues lValues = lCRSRate.mRateVals.Single(V => V.mProductTypeID == lType.ProductTypeID);
            Assert.Equal(850m, lValues.mUnit[DateTime.Today.Day - 1]);
            // the form reopened downloads the room types from the CRS: the adults typed come back
            int lAdults = -1;
            FormRunner.Run(() => new WelroVex.SuhInternetForm(), pForm => lAdults = Convert.ToInt32(Find<DataGridView>(pForm, "dataGridViewSetupRooms").Rows.Cast<DataGridViewRow>()
                .Single(R => Convert.ToInt32(R.Cells["ProductTypeID"].Value) == lType.ProductTypeID).Cells["MaxPaxAdults"].Value));
            Assert.Equal(2, lAdults);
        }

        [Fact]
        public void A_rate_upload_keeps_the_CRS_channels_notice_flags_and_company_rate()
        {
            // the venue's channel on the CRS: SMS to the venue only, e-mail to the guest only, a company rate
            string lWhere = " WHERE VenueID=1 AND ChannelID=1";
            CrsRun("UPDATE SdVenueChannels SET SMSVenue=1, SMSGuest=0, EmailVenue=0, EmailGuest=1, CompanyRateName='Corporate', CompanyRateNameID=7, CompanyIncludedPriceText='Breakfast'" + lWhere);
            try
            {
                object[] lRate = Crs("SELECT RateName, RateNameID, IncludedPriceText FROM SdVenueChannels" + lWhere);
                // the channels tab's rate upload (at the CRS address the form sets on opening), with the channel's own rate
                Desk.SdlDB.PMS2WEB.Url = Desk.SdlCache.Interfaces.CRSAddress;
                Assert.True(Desk.SdlDB.PMS2WEB.UpdateChannelVenueRateInfoNew(1, 1, lRate[2] as string ?? "", lRate[0] as string ?? "", lRate[1] is DBNull ? -1 : Convert.ToInt32(lRate[1]),
                    string.Empty, string.Empty, -1, string.Empty, false, string.Empty));

                object[] lRow = Crs("SELECT SMSVenue, SMSGuest, EmailVenue, EmailGuest, CompanyRateName, CompanyRateNameID, CompanyIncludedPriceText FROM SdVenueChannels" + lWhere);
                Assert.Equal(new object[] { true, false, false, true, "Corporate", 7, "Breakfast" },
                    new object[] { Convert.ToBoolean(lRow[0]), Convert.ToBoolean(lRow[1]), Convert.ToBoolean(lRow[2]), Convert.ToBoolean(lRow[3]), lRow[4], lRow[5] is DBNull ? -1 : Convert.ToInt32(lRow[5]), lRow[6] });
            }
            finally
            {
                // back to the seeded channel
                CrsRun("UPDATE SdVenueChannels SET SMSVenue=0, SMSGuest=0, EmailVenue=1, EmailGuest=1, CompanyRateName=NULL, CompanyRateNameID=NULL, CompanyIncludedPriceText=NULL" + lWhere);
            }
        }

        [Fact]
        public void An_own_website_package_rate_without_its_included_text_still_has_its_rates_on_the_CRS()
        {
            // the venue on an own-website channel of the CRS, its first rate a package with no 'Included in public rate' text
            CrsRun("INSERT INTO SdChannels (Name, IntegratorID, CommissionDeducted, OwnWebsiteChannel, IsLiteChannel, ShowMultipleVenues, PrivateChannel, CurrencySymbol) VALUES (N'Own site', 1, 0, 1, 0, 0, 0, N'R')");
            int lChannelID = Convert.ToInt32(Crs("SELECT MAX(ChannelID) FROM SdChannels")[0]);
            CrsRun("INSERT INTO SdVenueChannels (VenueID, ChannelID, IntegratorID, CommissionPerc, CommAmount, CommMonthly, DepositPerc, CurrencySymbol, CurrencyNumber, SaveComms, SMSVenue, SMSGuest, EmailVenue, EmailGuest) VALUES (1, " + lChannelID + ", 1, 0, 0, 0, 0, N'R', 710, 0, 0, 0, 1, 1)");
            try
            {
                SdhProductType lType = new SdhProductType { VenueID = 1, ProductTypeType = ProductTypeTypes.Accommodation, Name = "Suite " + Tag(), IsActive = true, MaxPax = 2 };
                Assert.True(Desk.SdlDB.DBServer.SaveProductType(ref lType));
                SdhRateName lPackage = new SdhRateName { VenueID = 1, Name = "Package " + Tag(), IsActive = true, IsMonthRate = true, IsPackage = true };
                Assert.True(mFixture.Server.SaveRateName(ref lPackage));
                mFixture.Server.UpdateProductMonthRate(-1, lType.ProductTypeID, lPackage.RateNameID, 1, 950m);
                Desk.SdlCache.RateNames = null;

                FormRunner.Run(() => new WelroVex.SuhInternetForm(), pForm =>
                {
                    foreach (ComboBox lCountry in pForm.Controls.Find("CountrycomboBox", true).Cast<ComboBox>()) lCountry.SelectedIndex = 0;
                    Find<TabControl>(pForm, "tabControlInternet").SelectedTab = Find<TabPage>(pForm, "tabPageChannels");
                    Find<DataGridView>(pForm, "dataGridViewSetupChannels").Rows[0].Cells["SelectRate"].Value = mFixture.Server.GetActiveVenue().DefaultRateNameID;
                    Find<DataGridView>(pForm, "dataGridViewOwnWebsiteChannel").Rows[0].Cells["OwSelectRate"].Value = lPackage.RateNameID;
                    Find<Button>(pForm, "buttonRate").PerformClick();
                }, pDialog => pDialog is Desk.FennolioWaitDiag);

                Assert.StartsWith("Please Include a Description", Assert.Single(Messages));
                // the rate upload deleted all the venue's rates on the CRS first: the package's are sent again all the same
                Assert.NotEqual(0, Convert.ToInt32(Crs("SELECT COUNT(*) FROM SdMonthRates WHERE VenueID=1 AND RateNameID=" + lPackage.RateNameID)[0]));
            }
            finally
            {
                CrsRun("DELETE FROM SdVenueChannels WHERE ChannelID=" + lChannelID + "; DELETE FROM SdChannels WHERE ChannelID=" + lChannelID);
            }
        }

        /// <summary>Runs pSQL on the CRS database.</summary>
        private static void CrsRun(string pSQL)
        {
            using (LANREVO.SqlConnection lConnection = LANREVO.SdlDB.newConnection())
            {
                lConnection.Open();
                new LANREVO.SqlCommand(pSQL, lConnection).ExecuteNonQuery();
            }
        }

        /// <summary>The values of the first row that pSQL reads from the CRS database.</summary>
        private static object[] Crs(string pSQL)
        {
            using (LANREVO.SqlConnection lConnection = LANREVO.SdlDB.newConnection())
            {
                lConnection.Open();
                using (LANREVO.SqlDataReader lReader = new LANREVO.SqlCommand(pSQL, lConnection).ExecuteReader())
                {
                    object[] lValues = new object[lReader.FieldCount];
                    if (lReader.Read()) lReader.GetValues(lValues);
                    return lValues;
                }
            }
        }
    }
}
