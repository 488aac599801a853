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
    }
}
