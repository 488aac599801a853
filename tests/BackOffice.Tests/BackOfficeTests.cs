extern alias JalvaVelClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BelraBex;
using DeskClient.Tests;
using Server.Tests;
using Xunit;
using static BelraBex.Enums;
using static BelraBex.Structs;
using Desk = JalvaVelClient::JalvaVel;
using static DeskClient.Tests.FormRunner;

namespace BackOffice.Tests
{
    /// <summary>
    /// The desk client's back-office forms (010_WelroVex) driven as a user drives them, logged in (DeskFixture) against
    /// the real server class (ServerFixture); the saved rows are read back through the server.
    /// </summary>
    [Collection("Server")]
    public class BackOfficeTests
    {
        private readonly ServerFixture mFixture;

        public BackOfficeTests(ServerFixture pFixture)
        {
            mFixture = pFixture;
            DeskFixture.Start(pFixture);
        }

        private DataRow[] Select(string pSql, string pName, object pValue)
        {
            DataSet lData = mFixture.Server.GetDataSet2(pSql, new List<DBParam> { new DBParam { Name = pName, DBType = pValue is int ? DbType.Int32 : DbType.String, Value = pValue } });
            return lData.Tables[0].Rows.Cast<DataRow>().ToArray();
        }

        /// <summary>A stock category as the product-type setup saves it, with one product that can be purchased.</summary>
        private SdhProduct NewStockProduct(string pTag)
        {
            SdhProductType lType = new SdhProductType { VenueID = 1, ProductTypeType = ProductTypeTypes.NonAccommodation, Name = "Drinks " + pTag, IsActive = true };
            Assert.True(Desk.SdlDB.DBServer.SaveProductType(ref lType));
            SdhProduct lProduct = new SdhProduct { ProductTypeID = lType.ProductTypeID, VenueID = 1, Name = "Cola " + pTag, Description = "Cola", IsActive = true, IsStockItem = true, CanBePurchased = true, Price = 30m };
            Assert.True(Desk.SdlDB.DBServer.SaveProduct(ref lProduct));
            Desk.SdlCache.ProductTypes = null;
            Desk.SdlCache.Products = Desk.SdlDB.DBServer.LoadAllProducts();
            return lProduct;
        }

        [Fact]
        public void A_purchase_order_is_saved_and_turned_into_goods_received()
        {
            string lTag = Tag();
            SdhProduct lProduct = NewStockProduct(lTag);
            var lSupplier = Desk.SdlDB.DBServer.LoadAccount(-1);
            lSupplier.name = "Supplier " + lTag;
            lSupplier.accountTypeID = (int)AccountTypeConsts.Supplier;
            lSupplier.isActive = true;
            Assert.True(Desk.SdlDB.DBServer.SaveAccount(ref lSupplier, Desk.SdlCache.ActiveUserID));
            Desk.SdlCache.Accounts = null;
            string lOrderNumber = "PO" + lTag, lReceivedShown = null;
            bool lSaved = false;

            FormRunner.Run(() => new WelroVex.PurchaseOrder("", true), pForm =>
            {
                Find<TextBox>(pForm, "SupplierRefNoTextBox").Text = lOrderNumber;
                Find<Button>(pForm, "ChangeSupplierButton").PerformClick();
                Find<Button>(pForm, "SaveHeaderBtn").PerformClick();
                DataGridView lGrid = Find<DataGridView>(pForm, "ProductsDataGridView");
                DataGridViewRow lRow = lGrid.Rows.Cast<DataGridViewRow>().Single(R => Convert.ToInt32(R.Tag) == lProduct.ProductID);
                lRow.Cells["Selected"].Value = true;
                lRow.Cells["hdrUnitsOrdered"].Value = 10m;
                lRow.Cells["hdrUnitsRecieved"].Value = 10m;
                lRow.Cells["hdrPriceIncl"].Value = "230.00";
                Find<Button>(pForm, "ContinueBtn").PerformClick();
                Find<Button>(pForm, "RecieveBtn").PerformClick();
                lSaved = ((WelroVex.PurchaseOrder)pForm).Saved;
            }, pDialog =>
            {
                if (pDialog is WelroVex.SuhAccountContacts)
                {
                    ListView lList = Find<ListView>(pDialog, "ContactListView");
                    lList.Items.Cast<ListViewItem>().Single(I => (int)I.Tag == lSupplier.accountID).Selected = true;
                    Find<Button>(pDialog, "SelectButton").PerformClick();
                    return true;
                }
                // the goods received, opened read-only on the order
                if (pDialog is WelroVex.GoodsReceive)
                    lReceivedShown = ((WelroVex.GoodsReceive)pDialog).RefNoTextBox.Text;
                return false;
            });

            Assert.True(lSaved, string.Join(" | ", Messages));
            Assert.Equal(lOrderNumber, lReceivedShown);
            DataRow lOrder = Assert.Single(Select("SELECT CompletedIndicator, SupplierID FROM SdlPurchaseOrderHeader WHERE OrderNumber=@No", "@No", lOrderNumber));
            Assert.Equal(2, Convert.ToInt32(lOrder["CompletedIndicator"]));
            Assert.Equal(lSupplier.accountID, Convert.ToInt32(lOrder["SupplierID"]));
            Assert.Single(Select("SELECT OrderNumber FROM SdlGoodsReceivedHeader WHERE OrderNumber=@No", "@No", lOrderNumber));
            DataRow lLine = Assert.Single(Select("SELECT ProductID, NumUnitsReceived FROM SdlGoodsReceivedDetail WHERE OrderNumber=@No", "@No", lOrderNumber));
            Assert.Equal(lProduct.ProductID, Convert.ToInt32(lLine["ProductID"]));
            Assert.Equal(10m, Convert.ToDecimal(lLine["NumUnitsReceived"]));
            DataRow lOnHand = Assert.Single(Select("SELECT ProductID, NumUnitsReceived FROM SdlGoodsOnHand WHERE OrderNumber=@No", "@No", lOrderNumber));
            Assert.Equal(lProduct.ProductID, Convert.ToInt32(lOnHand["ProductID"]));
            Assert.Equal(10m, Convert.ToDecimal(lOnHand["NumUnitsReceived"]));
        }

        [Fact]
        public void A_product_is_added_to_a_category_in_the_product_setup()
        {
            string lTag = Tag();
            SdhProduct lExisting = NewStockProduct(lTag);
            string lName = "Lemonade " + lTag;
            bool lListed = false;

            FormRunner.Run(() => new WelroVex.ExtraProductSetup(), pForm =>
            {
                ComboBox lCategories = Find<ComboBox>(pForm, "CategoriesComboBox");
                lCategories.SelectedItem = lCategories.Items.Cast<Desk.SdlCache.ComboStruct>().Single(C => C.mID == lExisting.ProductTypeID);
                Find<Button>(pForm, "AddNewProductButton").PerformClick();
                lListed = Find<ListView>(pForm, "ProductsListView").Items.Cast<ListViewItem>().Any(I => I.Text == lName);
            }, pDialog =>
            {
                if (!(pDialog is WelroVex.SuhProduct))
                    return false;
                Find<TextBox>(pDialog, "NameTextBox").Text = lName;
                Find<TextBox>(pDialog, "DescTextBox").Text = "Lemonade 330ml";
                Find<TextBox>(pDialog, "ProfitMarginTextBox").Text = "40";
                Find<TextBox>(pDialog, "ReOrderLevelTextBox").Text = "12";
                Find<Button>(pDialog, "SaveCloseButton").PerformClick();
                return true;
            });

            Assert.True(Messages.Count == 0, string.Join(" | ", Messages));
            DataRow lRow = Assert.Single(Select("SELECT ProductTypeID, Description, ReOrderLevel FROM SdlProducts WHERE Name=@Name", "@Name", lName));
            Assert.Equal(lExisting.ProductTypeID, Convert.ToInt32(lRow["ProductTypeID"]));
            Assert.Equal("Lemonade 330ml", lRow["Description"]);
            Assert.True(lListed);
        }

        [Fact]
        public void A_contact_is_saved_and_merged_with_its_duplicate()
        {
            string lTag = Tag();
            string lLast = "Dup" + lTag.ToLower();
            FormRunner.Run(() => new WelroVex.SuhContact(1, -1), pForm =>
            {
                Find<TextBox>(pForm, "NameTextBox").Text = "Anna";
                Find<TextBox>(pForm, "SurnameTextBox").Text = lLast;
                pForm.ValidateChildren();
                Find<Button>(pForm, "button_SaveAndClose").PerformClick();
            });
            DataRow lSaved = Assert.Single(Select("SELECT ContactID, Firstname FROM SdContacts WHERE Lastname=@Last", "@Last", lLast));
            int lKeptID = Convert.ToInt32(lSaved["ContactID"]);

            // the same guest captured again, with a cell number
            SdlContact lDuplicate = Desk.SdlDB.DBServer.LoadContact(-1);
            lDuplicate.Firstname = "Anna";
            lDuplicate.Lastname = lLast;
            lDuplicate.ContactTypeID = 1;
            lDuplicate.TelNumberCell = "0825550101";
            Assert.True(Desk.SdlDB.DBServer.SaveContact(ref lDuplicate, Desk.SdlCache.ActiveUserID));

            FormRunner.Run(() => new WelroVex.SuhMergeContacts(), pForm =>
            {
                ListView lList = Find<ListView>(pForm, "ContactListView");
                foreach (ListViewItem lItem in lList.Items.Cast<ListViewItem>().Where(I => (int)I.Tag == lKeptID || (int)I.Tag == lDuplicate.ContactID))
                    lItem.Selected = true;
                Find<Button>(pForm, "MergeButton").PerformClick();
            }, pDialog =>
            {
                if (!(pDialog is WelroVex.SelectMainItem))
                    return false;
                ComboBox lMain = Find<ComboBox>(pDialog, "itemCombobox");
                lMain.SelectedItem = lMain.Items.Cast<WelroVex.SelectMainItem.ComboboxStruct>().Single(I => I.ID == lKeptID);
                Find<Button>(pDialog, "saveButton").PerformClick();
                return true;
            });

            DataRow lKept = Assert.Single(Select("SELECT ContactID, TelNumberCell FROM SdContacts WHERE Lastname=@Last", "@Last", lLast));
            Assert.Equal(lKeptID, Convert.ToInt32(lKept["ContactID"]));
            Assert.Equal("0825550101", lKept["TelNumberCell"]);
        }

        [Fact]
        public void A_user_is_saved_and_given_rights()
        {
            string lTag = Tag();
            string lLogin = "clerk" + lTag.ToLower();
            string lPassword = new Random().Next(10000000, 99999999).ToString();
            FormRunner.Run(() => new WelroVex.SuhUser(), pForm =>
            {
                Find<TextBox>(pForm, "textBoxFirstname").Text = "Night";
                Find<TextBox>(pForm, "textBoxLastname").Text = "Clerk " + lTag;
                Find<TextBox>(pForm, "textBoxUsername").Text = lLogin;
                Find<TextBox>(pForm, "textBoxPassword").Text = lPassword;
                Find<TextBox>(pForm, "textBoxConfPassword").Text = lPassword;
                pForm.ValidateChildren();
                Find<Button>(pForm, "buttonSaveClose").PerformClick();
            });
            SdlUser lUser = Desk.SdlDB.DBServer.LoadAllUsers().SingleOrDefault(U => U.LoginName == lLogin);
            Assert.True(lUser != null, string.Join(" | ", Messages));
            Assert.Equal("Clerk " + lTag, lUser.Lastname);

            int lRight = -1;
            FormRunner.Run(() => new WelroVex.SuhUser(lUser.UserID), pForm =>
            {
                Find<Button>(pForm, "buttonSecurity").PerformClick();
            }, pDialog =>
            {
                if (!(pDialog is WelroVex.SuhUserSecurity))
                    return false;
                ListViewItem lItem = Find<ListView>(pDialog, "listView").Items[0];
                lRight = (int)lItem.Tag;
                lItem.Checked = true;
                Find<Button>(pDialog, "SaveCloseButton").PerformClick();
                return true;
            });

            List<bool> lRights = Desk.SdlDB.DBServer.GetUserSecurityValues(lUser.UserID);
            List<AppSecurityInfo> lAll = Desk.SdlDB.DBServer.LoadAllAppSecurities();
            Assert.True(lRights[lAll.FindIndex(A => A.mAppSecuretyID == lRight)]);
            Assert.Equal(1, lRights.Count(R => R));
        }

        [Fact]
        public void A_new_stock_take_is_scheduled_and_listed_for_its_count()
        {
            string lTag = Tag();
            StorageArea lArea = Desk.SdlDB.DBServer.LoadStorageArea();
            lArea.Name = "Cellar " + lTag;
            lArea.IsActive = true;
            Assert.True(Desk.SdlDB.DBServer.SaveStorageArea(ref lArea));
            Desk.SdlCache.StorageAreas = null;
            List<string> lListed = null;
            Run(() => new SharedUtils.StockTake(), F =>
            {
                Find<Button>(F, "NewButton").PerformClick();
                lListed = Find<ListView>(F, "ScheduleListView").Items.Cast<ListViewItem>().Select(I => I.Text).ToList();
            }, D =>
            {
                // the schedule dialog: the area picked, Create
                ComboBox lAreas = Find<ComboBox>(D, "StorageAreaComboBox");
                lAreas.SelectedItem = lAreas.Items.Cast<Desk.SdlCache.ComboStruct>().Single(A => A.mDesc == lArea.Name);
                Find<Button>(D, "CreateButton").PerformClick();
                return true;
            });
            Assert.Contains(lArea.Name, lListed);
        }

        [Fact]
        public void The_cash_up_opens_on_the_users_to_cash_up()
        {
            // a charge the logged-in user took, not cashed up yet
            SdhProduct lProduct = NewStockProduct(Tag());
            var lAccount = Desk.SdlDB.DBServer.LoadAccount(-1);
            lAccount.name = "Bar " + Tag();
            lAccount.isActive = true;
            Assert.True(Desk.SdlDB.DBServer.SaveAccount(ref lAccount, Desk.SdlCache.ActiveUserID));
            SdhTransaction lCharge = Desk.SdlDB.DBServer.LoadTransaction(TransactionTypes.Income);
            Desk.SdlDB.DBServer.InitialiseTransaction(ref lCharge, TransactionTypes.Income);
            lCharge.UserID = Desk.SdlCache.ActiveUserID;
            lCharge.DateEffective = DateTime.Now;
            lCharge.Amount = 30m;
            lCharge.Quantity = 1;
            Assert.True(Desk.SdlDB.DBServer.SaveNewTransaction(ref lCharge, lAccount.accountID, -1, lProduct.ProductID, -1, false, Desk.SdlCache.ActiveUserID));
            List<string> lUsers = null;
            string lTitle = null;
            Run(() => new SharedUtils.SuhCashUp(Desk.SdlCache.ActiveUserID), F =>
            {
                lTitle = Find<Label>(F, "UserLabel").Text;
                lUsers = Find<ListView>(F, "UsersListView").Items.Cast<ListViewItem>().Select(I => I.Text).ToList();
            });
            Assert.Equal("Cash up Employees", lTitle);
            Assert.Contains(Desk.SdlCache.DisplayName(Desk.SdlCache.ActiveUserID), lUsers);
        }
    }
}
