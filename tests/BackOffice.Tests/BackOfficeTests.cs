/*
 * Drives the desk client's back-office WinForms forms through FormRunner, the way a user clicks
 * and types, against the server shared by the "Server" test collection, and reads the saved rows
 * back with SQL through that server. Helpers create what a form needs but cannot make itself, such
 * as a tax, a supplier or a stock product, through Desk.SdlDB.DBServer, then reload or clear the
 * matching Desk.SdlCache list so the next form sees them. Names and numbers carry a Tag() suffix
 * so that Single and Assert.Single find exactly this run's rows in the shared database. Tests that
 * change shared state (scale products, auto cancel, the default rate, the CRS address) put it back
 * in finally blocks. Dialog callbacks return true for a dialog they handled and false for any
 * other.
 */
extern alias JalvaVelClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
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
    /// The desk client's back-office forms (WelroVex) driven as a user drives them, logged in (DeskFixture) against
    /// the real server class (ServerFixture); the saved rows are read back through the server.
    /// </summary>
    [Collection("Server")]
    public class BackOfficeTests
    {
        /// <summary>
        /// Shared by every test in the "Server" collection; its Server answers the read-back
        /// queries and some direct setup calls.
        /// </summary>
        private readonly ServerFixture mFixture;

        /// <summary>
        /// xUnit builds a new instance for each Fact, so DeskFixture.Start runs before every test
        /// in this class.
        /// </summary>
        public BackOfficeTests(ServerFixture pFixture)
        {
            mFixture = pFixture;
            DeskFixture.Start(pFixture);
        }

        private DataRow[] Select(string pSql, string pName, object pValue)
        {
            // Binds exactly one parameter, typed Int32 for an int value and String otherwise. For
            // example, Select(..., "@Venue", 1) binds an Int32. Only the first table is returned,
            // as an array that is empty when nothing matches.
            DataSet lData = mFixture.Server.GetDataSet2(pSql, new List<DBParam> { new DBParam { Name = pName, DBType = pValue is int ? DbType.Int32 : DbType.String, Value = pValue } });
            return lData.Tables[0].Rows.Cast<DataRow>().ToArray();
        }

        /// <summary>An active tax: the first there is, else one of 15 % (no desk form makes taxes); the desk's list loaded again.</summary>
        private int Tax()
        {
            // Only active taxes of venue 1 are considered, and the lowest TaxID comes first, so
            // repeated runs reuse the same tax.
            DataRow[] lTaxes = Select("SELECT TaxID FROM SdlTaxes WHERE IsActive=1 AND VenueID=@Venue ORDER BY TaxID", "@Venue", 1);
            // A new sequence value is drawn only when no active tax exists. In that case the
            // INSERT below uses it as the row's id.
            int lTaxID = lTaxes.Length > 0 ? Convert.ToInt32(lTaxes[0][0]) : mFixture.Server.GetnextValueSequence("SdlTaxes");
            if (lTaxes.Length == 0)
                mFixture.Server.SetDataSet2("INSERT INTO SdlTaxes (TaxID, VenueID, Name, Description, RefNumber, Percentage, IsActive, RuleDays, RuleActive, RulePercentage, RuleRefNumber, RuleInclPackages) " +
                    "VALUES (@ID, 1, 'VAT', 'Value added tax', '', 15, 1, 0, 0, 0, 0, 0)", new List<DBParam> { new DBParam { Name = "@ID", DBType = DbType.Int32, Value = lTaxID } });
            // Reloaded whether or not a row was inserted, so the desk's tax lists, such as the
            // product-type and expense-type forms, include the tax.
            Desk.SdlCache.Taxes = Desk.SdlDB.DBServer.LoadAllTaxes();
            return lTaxID;
        }

        /// <summary>A supplier account saved as the account setup saves it, the desk's account list then reloaded.</summary>
        private static int NewSupplier(string pTag, string pVenueReference = null)
        {
            // Loaded with -1 and then filled in as a supplier. Its accountID is read only after
            // SaveAccount, which takes it by ref.
            var lSupplier = Desk.SdlDB.DBServer.LoadAccount(-1);
            lSupplier.name = "Supplier " + pTag;
            // Passing null keeps whatever VenueReference the loaded account already had. The
            // online-supplier test passes its own reference, which the gateway reply repeats.
            lSupplier.VenueReference = pVenueReference ?? lSupplier.VenueReference;
            lSupplier.accountTypeID = (int)AccountTypeConsts.Supplier;
            lSupplier.isActive = true;
            Assert.True(Desk.SdlDB.DBServer.SaveAccount(ref lSupplier, Desk.SdlCache.ActiveUserID));
            // The desk's cached account list is dropped after the save, so the supplier dialog
            // that Change supplier opens can list the new supplier.
            Desk.SdlCache.Accounts = null;
            return lSupplier.accountID;
        }

        /// <summary>Picks the supplier in the supplier list that Change supplier opens; false for any other dialog.</summary>
        private static bool PickSupplier(Form pDialog, int pSupplierID)
        {
            // Only the supplier list is handled. Any other dialog gets false, so the caller's own
            // dialog handling can go on to its next check.
            if (!(pDialog is WelroVex.SuhAccountContacts))
                return false;
            // Items are tagged with account ids. Single throws when the supplier is absent or
            // appears twice, and that exception fails the test.
            Find<ListView>(pDialog, "ContactListView").Items.Cast<ListViewItem>().Single(I => (int)I.Tag == pSupplierID).Selected = true;
            Find<Button>(pDialog, "SelectButton").PerformClick();
            return true;
        }

        /// <summary>A stock category as the product-type setup saves it, with one product that can be purchased and issued.</summary>
        private SdhProduct NewStockProduct(string pTag)
        {
            // Each call makes its own category, so two products from two calls never share a
            // ProductTypeID. NonAccommodation is the kind the POS rate rules test expects to be
            // offered.
            SdhProductType lType = new SdhProductType { VenueID = 1, ProductTypeType = ProductTypeTypes.NonAccommodation, Name = "Drinks " + pTag, IsActive = true };
            Assert.True(Desk.SdlDB.DBServer.SaveProductType(ref lType));
            // IsStockItem, CanBePurchased and NeverIssued = false are what let the product appear
            // on the purchase order, goods received and stock issue grids used below.
            SdhProduct lProduct = new SdhProduct { ProductTypeID = lType.ProductTypeID, VenueID = 1, Name = "Cola " + pTag, Description = "Cola", IsActive = true, IsStockItem = true, CanBePurchased = true, NeverIssued = false, Price = 30m };
            Assert.True(Desk.SdlDB.DBServer.SaveProduct(ref lProduct));
            // The category list is cleared and the product list reloaded, so forms opened
            // afterwards find both the new category and the new product.
            Desk.SdlCache.ProductTypes = null;
            Desk.SdlCache.Products = Desk.SdlDB.DBServer.LoadAllProducts();
            return lProduct;
        }

        [Fact]
        public void A_purchase_order_of_two_lines_is_received_into_the_main_store_then_on_hand_issuable_and_returned()
        {
            // The tag is part of every name and the order number that later lookups find with
            // Single.
            string lTag = Tag();
            SdhProduct lProduct = NewStockProduct(lTag), lSecond = NewStockProduct(lTag + "B");
            int lSupplierID = NewSupplier(lTag);
            string lOrderNumber = "PO" + lTag, lReceivedShown = null, lTaxShown = null, lLineShown = null;
            bool lSaved = false;

            // One purchase order holds both products. The form's callback enters the header, the
            // lines and the receive. The dialog callback picks the supplier and records what the
            // goods-received dialog shows.
            FormRunner.Run(() => new WelroVex.PurchaseOrder("", true), pForm =>
            {
                Find<TextBox>(pForm, "SupplierRefNoTextBox").Text = lOrderNumber;
                // This opens the supplier list. PickSupplier in the dialog callback chooses this
                // run's supplier there.
                Find<Button>(pForm, "ChangeSupplierButton").PerformClick();
                // The header is saved before any line is ticked, since the lines are entered on
                // the form's product grid only afterwards.
                Find<Button>(pForm, "SaveHeaderBtn").PerformClick();
                DataGridView lGrid = Find<DataGridView>(pForm, "ProductsDataGridView");
                foreach (SdhProduct lLine in new[] { lProduct, lSecond })
                {
                    // Grid rows are tagged with product ids. Each line is ordered and received in
                    // full, 10 of 10.
                    DataGridViewRow lRow = lGrid.Rows.Cast<DataGridViewRow>().Single(R => Convert.ToInt32(R.Tag) == lLine.ProductID);
                    lRow.Cells["Selected"].Value = true;
                    lRow.Cells["hdrUnitsOrdered"].Value = 10m;
                    lRow.Cells["hdrUnitsRecieved"].Value = 10m;
                    // This price is the line total including tax, not the unit price. 230.00 for
                    // 10 units is 23.00 a unit, the value asserted later.
                    lRow.Cells["hdrPriceIncl"].Value = "230.00";
                }
                // Continue and then Receive, in that order. Receive is what opens the read-only
                // goods received that the dialog callback inspects.
                Find<Button>(pForm, "ContinueBtn").PerformClick();
                Find<Button>(pForm, "RecieveBtn").PerformClick();
                // Read after Receive. The assertion prints the collected messages if the save did
                // not happen.
                lSaved = ((WelroVex.PurchaseOrder)pForm).Saved;
            }, pDialog =>
            {
                // The supplier dialog is handled first and returns true. Every other dialog falls
                // through to the goods-received check.
                if (PickSupplier(pDialog, lSupplierID))
                    return true;
                // the goods received, opened read-only on the order
                if (pDialog is WelroVex.GoodsReceive)
                {
                    lReceivedShown = ((WelroVex.GoodsReceive)pDialog).RefNoTextBox.Text;
                    // Each line holds 230.00 incl, which is 230.00 / 1.15 = 200.00 excl and 30.00
                    // tax. Two lines give the R 60.00 asserted below.
                    lTaxShown = Find<TextBox>(pDialog, "InvoiceTaxTextBox").Text;
                    DataGridViewRow lShown = Find<DataGridView>(pDialog, "OrderDataGrid").Rows[0];
                    // Formats as "<units to 2 places> <formatted unit price>". The full receive is
                    // expected to show "10.00 23.00".
                    lLineShown = Convert.ToDecimal(lShown.Cells["hdrTotNumUnits"].Value).ToString("0.00") + " " + lShown.Cells["hdrUnitPriceIncl"].FormattedValue;
                }
                return false;
            });

            Assert.True(lSaved, string.Join(" | ", Messages));
            Assert.Equal(lOrderNumber, lReceivedShown);
            DataRow lOrder = Assert.Single(Select("SELECT CompletedIndicator, SupplierID FROM SdlPurchaseOrderHeader WHERE OrderNumber=@No", "@No", lOrderNumber));
            // The header's CompletedIndicator is expected to read 2 once both lines have been
            // received in full.
            Assert.Equal(2, Convert.ToInt32(lOrder["CompletedIndicator"]));
            Assert.Equal(lSupplierID, Convert.ToInt32(lOrder["SupplierID"]));
            Assert.Equal(2, Select("SELECT GoodsID FROM SdlPurchaseOrderDetail WHERE OrderNumber=@No", "@No", lOrderNumber).Length);
            // the delivery opened on the order shows its lines' tax: 2 x 230.00 incl at 15 %
            Assert.Equal("R 60.00", lTaxShown);
            // and a line's total units received and unit price incl: 10 units, 230.00 / 10
            Assert.Equal("10.00 23.00", lLineShown);
            Assert.Single(Select("SELECT OrderNumber FROM SdlGoodsReceivedHeader WHERE OrderNumber=@No", "@No", lOrderNumber));
            // Ordered by ProductID. The assertion expects lProduct, created first, ahead of
            // lSecond.
            DataRow[] lLines = Select("SELECT ProductID, NumUnitsReceived FROM SdlGoodsReceivedDetail WHERE OrderNumber=@No ORDER BY ProductID", "@No", lOrderNumber);
            Assert.Equal(new[] { lProduct.ProductID, lSecond.ProductID }, lLines.Select(L => Convert.ToInt32(L["ProductID"])));
            Assert.All(lLines, L => Assert.Equal(10m, Convert.ToDecimal(L["NumUnitsReceived"])));
            // LEFT JOIN so that a missing area gives a null name and fails the "Main Store" check
            // instead of dropping the row. [0] is the first product's on-hand row.
            DataRow lOnHand = Select("SELECT ProductID, NumUnitsReceived, a.Name FROM SdlGoodsOnHand g LEFT JOIN SdlStorageAreas a ON a.AreaID = g.StorageAreaID WHERE OrderNumber=@No ORDER BY ProductID", "@No", lOrderNumber)[0];
            Assert.Equal(lProduct.ProductID, Convert.ToInt32(lOnHand["ProductID"]));
            Assert.Equal(10m, Convert.ToDecimal(lOnHand["NumUnitsReceived"]));
            // no store picked: the store the order form takes then, the main store
            Assert.Equal("Main Store", lOnHand["Name"]);

            // the stock then on hand, to issue, and 2 returned to the supplier (the store as the return form offers it)
            string lListed = null;
            // Finds the product's row by its second column (the name) and joins every column's
            // text with " | " so that the prefix can be checked in one assertion.
            FormRunner.Run(() => new WelroVex.StockOnHand(), pForm => lListed = string.Join(" | ", Find<ListView>(pForm, "StockListView").Items.Cast<ListViewItem>()
                .Single(I => I.SubItems[1].Text == lProduct.Name).SubItems.Cast<ListViewItem.ListViewSubItem>().Select(S => S.Text)));
            // Expects the area, the name, the description and 10.00 units on hand, in that order.
            // Later columns are not checked.
            Assert.StartsWith("Main Store | " + lProduct.Name + " | Cola | 10.00", lListed);
            // 3 issued with a reason: on hand goes down by 3, once
            FormRunner.Run(() => new WelroVex.StockIssue(), pForm =>
            {
                // The grid sits inside a user control on the issue form. The row taken is the
                // product's one whose issue cell is editable, and Single requires there to be
                // exactly one.
                DataGridViewRow lRow = Find<DataGridView>(Find<Control>(pForm, "stockIssueProductsControl1"), "StockGridView").Rows.Cast<DataGridViewRow>()
                    .Single(R => (string)R.Cells["hdrProduct"].Value == lProduct.Name && !R.Cells["hdrUnitsIssue"].ReadOnly);
                // Typed as text, as a user would enter it in the cell. The reason dialog that
                // Issue opens is answered by the dialog callback.
                lRow.Cells["hdrUnitsIssue"].Value = "3";
                Find<Button>(pForm, "IssueButton").PerformClick();
            }, pDialog =>
            {
                ((ComboBox)pDialog.Controls["comboBoxReason"]).Text = "Bar use";
                ((Button)pDialog.Controls["buttonOK"]).PerformClick();
                return true;
            });
            // 10 received minus 3 issued is 7 available. A second deduction would give 4.
            Assert.Equal(7m, Convert.ToDecimal(Select("SELECT SUM(BalanceAvail) AS N FROM SdlGoodsOnHand WHERE ProductID=@P", "@P", lProduct.ProductID)[0]["N"]));
            // 2 returned through the goods received list's Record Return, typed where the user types them
            FormRunner.Run(() => new WelroVex.GoodsReceived(), pForm =>
            {
                // Goods received items are tagged with the order number. Selecting this order's
                // item is what Record Return acts on.
                Find<ListView>(pForm, "GoodsReceivedListView").Items.Cast<ListViewItem>().Single(I => Convert.ToString(I.Tag) == lOrderNumber).Selected = true;
                Find<Button>(pForm, "ReturnButton").PerformClick();
            }, pDialog =>
            {
                // Rows are tagged with product ids. The value is set only when the cell can be
                // typed in; otherwise no return is entered and the assertions below fail.
                DataGridViewCell lCell = Find<DataGridView>(pDialog, "OrderDataGrid").Rows.Cast<DataGridViewRow>().Single(R => (int)R.Tag == lProduct.ProductID).Cells["hdrUnitsToReturn"];
                if (lCell.Visible && !lCell.ReadOnly)
                    lCell.Value = "2";
                Find<Button>(pDialog, "SaveCloseButton").PerformClick();
                return true;
            });
            // Exactly one return detail row must exist for the order, holding the 2 units.
            DataRow lReturned = Assert.Single(Select("SELECT NumUnitsReturned, StorageAreaID FROM SdlGoodsReturnedDetail WHERE OrderNumber=@No", "@No", lOrderNumber));
            Assert.Equal(2m, Convert.ToDecimal(lReturned["NumUnitsReturned"]));
            // The return is expected to be booked against storage area 1.
            Assert.Equal(1, Convert.ToInt32(lReturned["StorageAreaID"]));
            // 7 after the issue, minus 2 returned, gives 5 available.
            Assert.Equal(5m, Convert.ToDecimal(Select("SELECT SUM(BalanceAvail) AS N FROM SdlGoodsOnHand WHERE ProductID=@P", "@P", lProduct.ProductID)[0]["N"]));
        }

        [Fact]
        public void A_purchase_order_line_received_in_part_keeps_the_ordered_unit_price()
        {
            string lTag = Tag();
            SdhProduct lProduct = NewStockProduct(lTag);
            int lSupplierID = NewSupplier(lTag);
            string lOrderNumber = "PO" + lTag;
            bool lSaved = false;

            // 10 ordered at 230.00 for the line, 5 of them received
            FormRunner.Run(() => new WelroVex.PurchaseOrder("", true), pForm =>
            {
                Find<TextBox>(pForm, "SupplierRefNoTextBox").Text = lOrderNumber;
                Find<Button>(pForm, "ChangeSupplierButton").PerformClick();
                Find<Button>(pForm, "SaveHeaderBtn").PerformClick();
                DataGridViewRow lRow = Find<DataGridView>(pForm, "ProductsDataGridView").Rows.Cast<DataGridViewRow>().Single(R => Convert.ToInt32(R.Tag) == lProduct.ProductID);
                lRow.Cells["Selected"].Value = true;
                lRow.Cells["hdrUnitsOrdered"].Value = 10m;
                // 5 of the 10 ordered units are received, which leaves the line open and tests how
                // the unit price is derived for a part receipt.
                lRow.Cells["hdrUnitsRecieved"].Value = 5m;
                lRow.Cells["hdrPriceIncl"].Value = "230.00";
                Find<Button>(pForm, "ContinueBtn").PerformClick();
                Find<Button>(pForm, "RecieveBtn").PerformClick();
                lSaved = ((WelroVex.PurchaseOrder)pForm).Saved;
            }, pDialog => PickSupplier(pDialog, lSupplierID));

            Assert.True(lSaved, string.Join(" | ", Messages));
            // 230.00 / 10 = 23.00 incl, 20.00 excl at 15 %, for the received line and as the product's cost
            DataRow lLine = Assert.Single(Select("SELECT NumUnitsReceived, UnitPrice FROM SdlGoodsReceivedDetail WHERE OrderNumber=@No", "@No", lOrderNumber));
            Assert.Equal(5m, Convert.ToDecimal(lLine["NumUnitsReceived"]));
            // Rounded to two places before comparing: 23.00 / 1.15 = 20.00.
            Assert.Equal(20m, Math.Round(Convert.ToDecimal(lLine["UnitPrice"]), 2));
            // The product's cost price is expected to take the same 20.00 excluding tax.
            Assert.Equal(20m, Math.Round(Convert.ToDecimal(Select("SELECT CostPrice FROM SdlProducts WHERE ProductID=@P", "@P", lProduct.ProductID)[0]["CostPrice"]), 2));
        }

        /// <summary>Sends the online supplier's gateway requests to the test's local gateway (its URL is fixed in the code).</summary>
        private class ToGateway : IWebRequestCreate
        {
            /// <summary>
            /// Static, because WebRequest.RegisterPrefix takes one creator instance. It is set to
            /// the local listener's address before the prefix is registered.
            /// </summary>
            public static string Base;
            /// <summary>
            /// Keeps the path and query but replaces scheme, host and port. For example, a request
            /// to /orders?id=1 becomes Base + "orders?id=1". TrimStart avoids a double slash, since
            /// Base ends in "/".
            /// </summary>
            public WebRequest Create(Uri pUri) { return WebRequest.CreateDefault(new Uri(Base + pUri.PathAndQuery.TrimStart('/'))); }
        }

        [Fact]
        public void An_online_suppliers_imported_line_gets_the_product_of_its_name_and_keeps_its_totals_excl_and_incl_tax()
        {
            // The same reference is saved on the supplier and sent as CustomerReference in the
            // reply, which links the imported invoice to this supplier.
            string lTag = Tag(), lVenueRef = "VEN" + lTag;
            int lSupplierID = NewSupplier(lTag, lVenueRef);
            // the product the supplier's line names, measured by volume
            SdhProduct lMilk = NewStockProduct(lTag);
            // Changed after creation and saved again, then products are reloaded. The grid is
            // expected to show the volume measure as "ml".
            lMilk.MeasurementTypeID = (int)MeasurementTypes.Volume;
            Assert.True(Desk.SdlDB.DBServer.SaveProduct(ref lMilk));
            Desk.SdlCache.Products = Desk.SdlDB.DBServer.LoadAllProducts();
            // the gateway's invoice: one line of 2 at 100.00 excl, 115.00 incl
            string lReply = "<Document><Row>" + string.Concat(new[] { "InvoiceNo", "Location", "ContactPerson", "AddressLine1", "AddressLine2", "AddressLine3", "AddressLine4", "Instructions",
                "DistributionChannel", "PaymentTerms", "SoldToId", "SoldToName", "BillToId", "BillToName" }.Select(N => "<" + N + "/>"))
                + "<SalesOrderNumber>OR" + lTag + "</SalesOrderNumber><CustomerReference>" + lVenueRef + "</CustomerReference><LineItem><ProductCode/><Barcode/><ProductName>" + lMilk.Name + "</ProductName>"
                + "<UOM>CASE</UOM><CurrencyCode>ZAR</CurrencyCode><Qty>2</Qty><UnitpriceEx>50.00</UnitpriceEx><UnitpriceIncl>57.50</UnitpriceIncl><ExtendedCostEx>100.00</ExtendedCostEx>"
                + "<ExtendedCostIncl>115.00</ExtendedCostIncl><VatAmount>15.00</VatAmount></LineItem></Row></Document>";
            // Port 0 lets the operating system choose a free loopback port. That port is read back
            // from LocalEndpoint for Base.
            TcpListener lGateway = new TcpListener(IPAddress.Loopback, 0);
            lGateway.Start();
            ToGateway.Base = "http://127.0.0.1:" + ((IPEndPoint)lGateway.LocalEndpoint).Port + "/";
            // Registered for the whole process. WebRequest.Create calls for that prefix go through
            // ToGateway to the local listener from here on.
            WebRequest.RegisterPrefix("https://moditargateway.com/", new ToGateway());
            // Exactly one connection is accepted and answered. A second request from the form
            // would get no reply.
            lGateway.BeginAcceptTcpClient(R =>
            {
                using (TcpClient lClient = lGateway.EndAcceptTcpClient(R))
                {
                    // the request's head read, then the reply sent
                    NetworkStream lStream = lClient.GetStream();
                    byte[] lBuffer = new byte[8192], lBody = Encoding.UTF8.GetBytes(lReply);
                    string lHead = "";
                    // lRead starts at 1 so the loop is entered. Each pass reads a chunk and
                    // appends it, and the loop ends at the blank line after the headers or at end
                    // of stream. Any request body is not read.
                    for (int lRead = 1; !lHead.Contains("\r\n\r\n") && lRead > 0; lHead += Encoding.ASCII.GetString(lBuffer, 0, lRead))
                        lRead = lStream.Read(lBuffer, 0, lBuffer.Length);
                    // Content-Length is the UTF-8 byte count of the reply, not its character
                    // count. Connection: close tells the client to expect no further replies on
                    // this socket.
                    byte[] lHeader = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + lBody.Length + "\r\nConnection: close\r\n\r\n");
                    lStream.Write(lHeader, 0, lHeader.Length);
                    lStream.Write(lBody, 0, lBody.Length);
                }
            }, null);
            // online as the desk checks it: the host of its CRS address found
            string lCrs = Desk.SdlDB.PMS2WEB.Url;
            Desk.SdlDB.PMS2WEB.Url = "http://127.0.0.1/crs/pms2web.asmx";
            decimal lExcl = 0, lIncl = 0;
            int lProductShown = 0;
            string lMeasureShown = null;
            try
            {
                // The header is filled and saved with this run's numbers. Saving the header is
                // what brings in the gateway's lines, and the first grid row is then read.
                FormRunner.Run(() => new WelroVex.GoodsReceive("", false, false, true), pForm =>
                {
                    Find<TextBox>(pForm, "RefNoTextBox").Text = "GRV" + lTag;
                    Find<TextBox>(pForm, "OrderNoTextBox").Text = "IO" + lTag;
                    Find<Button>(pForm, "ChangeSupplierButton").PerformClick();
                    Find<Button>(pForm, "SaveHeaderButton").PerformClick();
                    // The reply holds one line, so row 0 is that line. Its Tag is the product id
                    // the line was matched to by name.
                    DataGridViewRow lLine = Find<DataGridView>(pForm, "OrderDataGrid").Rows[0];
                    lExcl = Convert.ToDecimal(lLine.Cells["hdrTotalExcl"].Value);
                    lIncl = Convert.ToDecimal(lLine.Cells["hdrTotal"].Value);
                    lProductShown = (int)lLine.Tag;
                    lMeasureShown = Convert.ToString(lLine.Cells["hdrMeasurementType"].Value);
                }, pDialog => PickSupplier(pDialog, lSupplierID));
            }
            finally
            {
                // Restored even when the form throws. The listener is stopped, but the prefix
                // registration stays in place.
                Desk.SdlDB.PMS2WEB.Url = lCrs;
                lGateway.Stop();
            }
            // 2 units at 50.00 excl make 100.00, and 57.50 incl each makes 115.00. Both totals
            // must come through as the reply gives them.
            Assert.Equal(100m, lExcl);
            Assert.Equal(115m, lIncl);
            Assert.Equal(lMilk.ProductID, lProductShown);
            Assert.Equal("ml", lMeasureShown);
        }

        [Fact]
        public void A_new_supplier_account_is_saved_without_the_rate_and_commission_it_does_not_show()
        {
            string lTag = Tag(), lName = "Supplier " + lTag;
            // Only the name and account number are filled in. The save must succeed without any
            // rate or commission being entered.
            Run(() => new WelroVex.SuhAccountNew((int)AccountTypeConsts.Supplier), F =>
            {
                // Each pair is a text box name and the value typed into it.
                foreach (var lBox in new[] { Tuple.Create("textBox_Name", lName), Tuple.Create("textBox_AccountNumber", "SUP" + lTag) })
                {
                    TextBox lText = Find<TextBox>(F, lBox.Item1);
                    lText.Text = lBox.Item2;
                    // Setting Text in code does not by itself update the bound object before
                    // validation. WriteValue pushes the text into the data source so that the save
                    // sees it.
                    lText.DataBindings["Text"].WriteValue();
                }
                Find<Button>(F, "SaveButton").PerformClick();
            });
            // Any message shown, such as a validation prompt, fails the test.
            Assert.Empty(Messages);
            // Found by the tagged name, which must match exactly one account row.
            DataRow lSaved = Assert.Single(Select("SELECT AccountTypeID, AccountNumber FROM SdAccounts WHERE Name=@Name", "@Name", lName));
            Assert.Equal((int)AccountTypeConsts.Supplier, Convert.ToInt32(lSaved["AccountTypeID"]));
            Assert.Equal("SUP" + lTag, Convert.ToString(lSaved["AccountNumber"]));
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
                // Categories are ComboStructs whose mID is the ProductTypeID. Choosing the
                // existing product's category decides where the new product goes.
                lCategories.SelectedItem = lCategories.Items.Cast<Desk.SdlCache.ComboStruct>().Single(C => C.mID == lExisting.ProductTypeID);
                Find<Button>(pForm, "AddNewProductButton").PerformClick();
                // Read after the product dialog has saved and closed, so it checks that the form's
                // list was refreshed with the new name.
                lListed = Find<ListView>(pForm, "ProductsListView").Items.Cast<ListViewItem>().Any(I => I.Text == lName);
            }, pDialog =>
            {
                // Only the product dialog is filled in. Other dialogs return false.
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
            // The new product is found by its tagged name and must sit in the chosen category with
            // the typed description.
            DataRow lRow = Assert.Single(Select("SELECT ProductID, ProductTypeID, Description, ReOrderLevel FROM SdlProducts WHERE Name=@Name", "@Name", lName));
            Assert.Equal(lExisting.ProductTypeID, Convert.ToInt32(lRow["ProductTypeID"]));
            Assert.Equal("Lemonade 330ml", lRow["Description"]);
            Assert.True(lListed);

            // opened again: the venue's own product is not locked as one of the system's (ids 1 to 999)
            bool lUnlocked = false;
            // Reloaded so that GetProduct can find the product created through the form.
            Desk.SdlCache.Products = Desk.SdlDB.DBServer.LoadAllProducts();
            // The active check box is enabled only when the product is not locked, which makes its
            // Enabled state the value under test.
            FormRunner.Run(() => new WelroVex.SuhProduct(Desk.SdlCache.GetProduct(Convert.ToInt32(lRow["ProductID"]))), pForm => lUnlocked = Find<CheckBox>(pForm, "IsActiveCheckBox").Enabled);
            Assert.True(lUnlocked);
        }

        [Fact]
        public void A_sale_category_and_an_expense_type_are_set_up_with_a_tax()
        {
            // Tax() makes sure an active tax exists and reloads the desk's tax list, so both forms
            // below can offer it.
            int lTaxID = Tax();
            string lCategory = "Bar " + Tag(), lExpense = "Laundry " + Tag();
            FormRunner.Run(() => new WelroVex.SuhProductType(), pForm =>
            {
                Find<TextBox>(pForm, "NameTextBox").Text = lCategory;
                Find<TextBox>(pForm, "DescTextBox").Text = "Bar drinks";
                Find<TextBox>(pForm, "PaxTextBox").Text = "1";
                // Runs the validation handlers so that the typed values are committed before the
                // tax is ticked and OK is pressed.
                pForm.ValidateChildren();
                // Tax list items are tagged with TaxIDs. Checking this one is what should create
                // the category-to-tax link.
                Find<ListView>(pForm, "listView").Items.Cast<ListViewItem>().Single(I => (int)I.Tag == lTaxID).Checked = true;
                Find<WelroVex.FennolioOkCancel>(pForm, "FennolioOkCancel").OKButton.PerformClick();
            });
            // [0] is the id column of the single category row with this name.
            int lTypeID = Convert.ToInt32(Assert.Single(Select("SELECT ProductTypeID FROM SdlProductTypes WHERE Name=@Name", "@Name", lCategory))[0]);
            // Exactly one tax link row is expected for the new category, and it must be this tax.
            Assert.Equal(lTaxID, Convert.ToInt32(Assert.Single(Select("SELECT TaxID FROM SxProductTypeTax WHERE ProductTypeID=@ID", "@ID", lTypeID))[0]));

            // The expense-type form is opened with -1, -1. It is filled, taxed and saved with OK.
            FormRunner.Run(() => new WelroVex.SuhExpenseTypes(-1, -1), pForm =>
            {
                Find<TextBox>(pForm, "NameTextBox").Text = lExpense;
                Find<TextBox>(pForm, "DescTextBox").Text = "Laundry service";
                Find<CheckBox>(pForm, "TaxCheckBox").Checked = true;
                ComboBox lTaxes = Find<ComboBox>(pForm, "TaxComboBox");
                // Selected by value, the TaxID, after ticking Taxable.
                lTaxes.SelectedValue = lTaxID;
                pForm.ValidateChildren();
                Find<WelroVex.FennolioOkCancel>(pForm, "FennolioOkCancel").OKButton.PerformClick();
            });
            Assert.True(Messages.Count == 0, string.Join(" | ", Messages));
            // The expense type is found by name, and its stored TaxID must be the one selected.
            DataRow lType = Assert.Single(Select("SELECT IsTaxable, TaxID FROM SdlExpenseTypes WHERE Name=@Name", "@Name", lExpense));
            Assert.Equal(lTaxID, Convert.ToInt32(lType["TaxID"]));
        }

        [Fact]
        public void The_scales_EAN_prefix_is_saved_with_the_venue()
        {
            // Random.Next excludes its upper bound, so the prefix runs from 100 to 998.
            int lPrefix = new Random().Next(100, 999);
            FormRunner.Run(() => new WelroVex.FennolioScales(), pForm =>
            {
                Find<TextBox>(pForm, "EANCodeTextBox").Text = lPrefix.ToString();
                // Generate is the only action taken. The assertion then reads the prefix back from
                // the venue on the server.
                Find<Button>(pForm, "GenerateButton").PerformClick();
            });
            Assert.True(Messages.Count == 0, string.Join(" | ", Messages));
            Assert.Equal(lPrefix, Desk.SdlDB.DBServer.GetActiveVenue().ScaleEANCode);
        }

        [Fact]
        public void A_group_note_switched_to_first_employee_completes_leaves_the_groups_other_notes()
        {
            // two notes of one group, as the group fan-out saves its first (master) note: master link unset
            int lGroup = mFixture.Server.GetnextValueSequence("SdlEmployeeGroups");
            int[] lNotes = new int[2];
            for (int i = 0; i < 2; i++)
            {
                // Both notes are saved directly, each with the same group id and a due date three
                // days ahead.
                BelraBex.GarletorNote lNote = Desk.SdlDB.DBServer.LoadNote(-1);
                lNote.Description = "Group note " + i + " " + Tag();
                lNote.UserID = Desk.SdlCache.ActiveUserID;
                lNote.EmployeeGroupID = lGroup;
                lNote.DueDate = DateTime.Today.AddDays(3);
                Assert.True(Desk.SdlDB.DBServer.SaveNote(ref lNote, Desk.SdlCache.ActiveUserID));
                lNotes[i] = lNote.NoteID;
            }

            // The first note is opened and switched to first-employee-completes, then saved and
            // closed.
            FormRunner.Run(() => new WelroVex.FennolioNoteForm(lNotes[0], false), pForm =>
            {
                Find<CheckBox>(pForm, "checkBoxFirstEmpComletes").Checked = true;
                Find<Button>(pForm, "buttonSaveAndClose").PerformClick();
            });

            // The group's second note must still exist after the first is saved.
            Assert.Single(Select("SELECT NoteID FROM SdNotes WHERE NoteID=@ID", "@ID", lNotes[1]));
            // Exactly one note of the group carries FirstEmployeeCompletes = 1.
            Assert.Single(Select("SELECT NoteID FROM SdNotes WHERE EmployeeGroupID=@G AND FirstEmployeeCompletes=1", "@G", lGroup));
        }

        [Fact]
        public void A_scale_price_with_a_letter_is_reported_instead_of_a_silent_save()
        {
            SdhProduct lProduct = NewStockProduct(Tag());
            // Random 5-digit scale code from 10000 to 99998. The product is found in the scales
            // grid by this code.
            int lCode = new Random().Next(10000, 99999);
            lProduct.ScaleProductID = lCode;
            lProduct.ScaleProductPrice = 12.5m;
            Assert.True(Desk.SdlDB.DBServer.SaveProduct(ref lProduct));
            Desk.SdlCache.Products = Desk.SdlDB.DBServer.LoadAllProducts();
            try
            {
                FormRunner.Run(() => new WelroVex.FennolioScales(), pForm =>
                {
                    Find<TextBox>(pForm, "EANCodeTextBox").Text = "21";
                    // The scales grid is bound to a DataView. The product's row is found by its
                    // ProductCode column.
                    DataRowView lRow = ((DataView)Find<DataGrid>(pForm, "ScaleDataGrid").DataSource).Cast<DataRowView>().Single(R => Convert.ToInt32(R["ProductCode"]) == lCode);
                    // A price that is not a number. The save is expected to report an error rather
                    // than store it.
                    lRow["Price"] = "12.5a";
                    // Commits the edit to the row before Save, so that the save reads the bad
                    // price.
                    lRow.EndEdit();
                    Find<Button>(pForm, "SaveButton").PerformClick();
                });
            }
            finally
            {
                // out of the scales list again, for the other scales case
                lProduct.ScaleProductID = -1;
                // Setting ScaleProductID to -1 and deactivating the product keep it out of the
                // scales list of the other scale tests, which run against the same database.
                lProduct.IsActive = false;
                Desk.SdlDB.DBServer.SaveProduct(ref lProduct);
                Desk.SdlCache.Products = Desk.SdlDB.DBServer.LoadAllProducts();
            }
            // The save must have shown exactly this error text among the collected messages.
            Assert.Contains("error saving Scale setup, Please try again.", Messages);
        }

        [Fact]
        public void A_scale_description_with_a_comma_keeps_its_own_column_in_the_scale_CSV()
        {
            SdhProduct lProduct = NewStockProduct(Tag());
            int lCode = new Random().Next(10000, 99999);
            lProduct.ScaleProductID = lCode;
            lProduct.ScaleProductPrice = 12.5m;
            // The description contains a comma, so the CSV line must quote it to keep the field
            // count.
            lProduct.Description = "Biltong, beef";
            Assert.True(Desk.SdlDB.DBServer.SaveProduct(ref lProduct));
            Desk.SdlCache.Products = Desk.SdlDB.DBServer.LoadAllProducts();
            // One second of slack on the start time, so that a file written in the same second
            // still passes the LastWriteTime filter.
            DateTime lStarted = DateTime.Now.AddSeconds(-1);
            try
            {
                // Generate writes the CSV into the Scales folder under the application's startup
                // path.
                FormRunner.Run(() => new WelroVex.FennolioScales(), pForm => Find<Button>(pForm, "GenerateButton").PerformClick());
            }
            finally
            {
                // out of the scales list again, for the other scales cases
                lProduct.ScaleProductID = -1;
                lProduct.IsActive = false;
                Desk.SdlDB.DBServer.SaveProduct(ref lProduct);
                Desk.SdlCache.Products = Desk.SdlDB.DBServer.LoadAllProducts();
            }
            Assert.Contains("Scale CSV Successfully generated", Messages);
            // Single fails if no file was written, or if more than one file has been written since
            // lStarted.
            string lFile = new System.IO.DirectoryInfo(System.IO.Path.Combine(Application.StartupPath, "Scales")).GetFiles("scale_*.csv").Where(F => F.LastWriteTime >= lStarted).Single().FullName;
            // The product's line is expected to start with 0 and the code, with the description
            // quoted. For code 12345 that is 0,12345,... followed by "Biltong, beef" between
            // commas.
            Assert.Contains(System.IO.File.ReadAllLines(lFile), L => L.StartsWith("0," + lCode + ",") && L.Contains(",\"Biltong, beef\","));
        }

        [Fact]
        public void The_levies_are_saved_for_the_venues_default_month_rate()
        {
            // The levy form is opened with -1 and saved without changes. Only the success message
            // is checked.
            FormRunner.Run(() => new WelroVex.FennolioLevy(-1), pForm => Find<Button>(pForm, "buttonSaveClose").PerformClick());
            Assert.Contains("Levies were saved successfully!", Messages);
        }

        [Fact]
        public void The_POS_rate_rules_offer_a_non_accommodation_category()
        {
            SdhProduct lProduct = NewStockProduct(Tag());
            List<int> lCategories = null;
            FormRunner.Run(() => new WelroVex.FennolioPosRateRules(), pForm =>
                lCategories = Find<ComboBox>(pForm, "CategoryComboBox").Items.Cast<Desk.SdlCache.ComboStruct>().Select(C => C.mID).ToList());
            // The stock product's category is NonAccommodation, so it must be among the offered
            // categories.
            Assert.Contains(lProduct.ProductTypeID, lCategories);
        }

        [Fact]
        public void The_contacts_search_hands_the_marketing_list_each_guests_flags()
        {
            // Contacts here use TitleID 1, so a title row with that id is inserted when the
            // database has none.
            if (Select("SELECT TitleID FROM SdlTitles WHERE TitleID=@ID", "@ID", 1).Length == 0)
                mFixture.Server.SetDataSet2("INSERT INTO SdlTitles (TitleID, Name, IsActive) VALUES (1, 'Mr', 1)", new List<DBParam>());
            string lLast = "Market" + Tag();
            SdlContact lContact = Desk.SdlDB.DBServer.LoadContact(-1);
            lContact.Firstname = "Mia";
            lContact.Lastname = lLast;
            lContact.TitleID = 1;
            // Saved directly. Its flags are then set with SQL, since the marketing list is
            // expected to pass them through unchanged.
            Assert.True(Desk.SdlDB.DBServer.SaveContact(ref lContact, Desk.SdlCache.ActiveUserID));
            // the guest takes SMS and e-mail (ContactFlag, a tinyint)
            mFixture.Server.SetDataSet2("UPDATE SdContacts SET ContactFlag=3 WHERE ContactID=@ID", new List<DBParam> { new DBParam { Name = "@ID", DBType = DbType.Int32, Value = lContact.ContactID } });

            object lFlags = null;
            FormRunner.Run(() => new WelroVex.SuhContactsSearch(), pForm =>
            {
                // a country in the (unticked) country filter: the form closes only with one chosen
                Find<ComboBox>(pForm, "CountrycomboBox").SelectedIndex = 0;
                // Generate opens the marketing list as a dialog, which the dialog callback
                // handles.
                Find<Button>(pForm, "GenerateButton").PerformClick();
            }, pDialog =>
            {
                if (!(pDialog is WelroVex.Marketing))
                    return false;
                // The guest is found by any column matching the tagged last name, and Single
                // requires exactly one match.
                ListViewItem lGuest = Find<ListView>(pDialog, "listViewGuests").Items.Cast<ListViewItem>().Single(I => I.SubItems.Cast<ListViewItem.ListViewSubItem>().Any(S => S.Text == lLast));
                // The flags are held in the first column's Tag.
                lFlags = lGuest.SubItems[0].Tag;
                // ticked and exported to CSV: the file is written and the list stays (no program opens it here)
                lGuest.Checked = true;
                // The export writes a Marketing_*.csv file, which is read back below.
                Find<Button>(pDialog, "buttonExcel").PerformClick();
                // Closed from the callback, since the marketing list stays open after the export.
                pDialog.Close();
                return true;
            });
            // Compared as objects, so the Tag must hold a boxed int 3. A boxed byte 3 would not be
            // equal.
            Assert.Equal(3, lFlags);
            // Every Marketing_*.csv in the reports' Custom\Temp folder is read, earlier runs'
            // files included. The tagged last name makes the match this run's.
            Assert.Contains(System.IO.Directory.GetFiles(Desk.SdlDB.DefaultReportsPath + "Custom\\Temp", "Marketing_*.csv").Select(System.IO.File.ReadAllText),
                T => T.Contains("\"Mia\",\"" + lLast + "\""));
        }

        [Fact]
        public void A_contact_is_saved_and_merged_with_its_duplicate()
        {
            string lTag = Tag();
            // Lower case. The saved row is later looked up by this exact last name.
            string lLast = "Dup" + lTag.ToLower();
            FormRunner.Run(() => new WelroVex.SuhContact(1, -1), pForm =>
            {
                Find<TextBox>(pForm, "NameTextBox").Text = "Anna";
                Find<TextBox>(pForm, "SurnameTextBox").Text = lLast;
                pForm.ValidateChildren();
                Find<Button>(pForm, "button_SaveAndClose").PerformClick();
            });
            // The form's save must give exactly one contact with this last name.
            DataRow lSaved = Assert.Single(Select("SELECT ContactID, Firstname FROM SdContacts WHERE Lastname=@Last", "@Last", lLast));
            int lKeptID = Convert.ToInt32(lSaved["ContactID"]);

            // the same guest captured again, with a cell number
            SdlContact lDuplicate = Desk.SdlDB.DBServer.LoadContact(-1);
            lDuplicate.Firstname = "Anna";
            lDuplicate.Lastname = lLast;
            lDuplicate.ContactTypeID = 1;
            lDuplicate.TelNumberCell = "0825550101";
            // A second contact with the same names plus a cell number, saved directly, so the
            // merge has something to carry over.
            Assert.True(Desk.SdlDB.DBServer.SaveContact(ref lDuplicate, Desk.SdlCache.ActiveUserID));

            FormRunner.Run(() => new WelroVex.SuhMergeContacts(), pForm =>
            {
                ListView lList = Find<ListView>(pForm, "ContactListView");
                // Both contacts are selected by their ids before Merge.
                foreach (ListViewItem lItem in lList.Items.Cast<ListViewItem>().Where(I => (int)I.Tag == lKeptID || (int)I.Tag == lDuplicate.ContactID))
                    lItem.Selected = true;
                Find<Button>(pForm, "MergeButton").PerformClick();
            }, pDialog =>
            {
                if (!(pDialog is WelroVex.SelectMainItem))
                    return false;
                ComboBox lMain = Find<ComboBox>(pDialog, "itemCombobox");
                // The main item chosen is the contact saved through the form, so that id must
                // survive the merge.
                lMain.SelectedItem = lMain.Items.Cast<WelroVex.SelectMainItem.ComboboxStruct>().Single(I => I.ID == lKeptID);
                Find<Button>(pDialog, "saveButton").PerformClick();
                return true;
            });

            // After the merge only one row with this last name remains, the kept id, now holding
            // the duplicate's cell number.
            DataRow lKept = Assert.Single(Select("SELECT ContactID, TelNumberCell FROM SdContacts WHERE Lastname=@Last", "@Last", lLast));
            Assert.Equal(lKeptID, Convert.ToInt32(lKept["ContactID"]));
            Assert.Equal("0825550101", lKept["TelNumberCell"]);
        }

        [Fact]
        public void A_user_is_saved_and_given_rights()
        {
            string lTag = Tag();
            string lLogin = "clerk" + lTag.ToLower();
            // An 8-digit numeric password, typed into both the password and the confirmation box.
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
            // The user is found by login among all users. A null result fails the test with the
            // collected messages.
            SdlUser lUser = Desk.SdlDB.DBServer.LoadAllUsers().SingleOrDefault(U => U.LoginName == lLogin);
            Assert.True(lUser != null, string.Join(" | ", Messages));
            Assert.Equal("Clerk " + lTag, lUser.Lastname);

            // the saved user opened from the desk's menu (Setup > Users: picked in the list), then its rights
            int lRight = -1;
            // Users is opened from the main form's Setup menu. The ampersand in "S&etup" is the
            // menu's access key, part of its text.
            FormRunner.Run(() => new WelroVex.ShRESForm(), pForm =>
            {
                DeskFixture.OpenFromMenu(pForm, "S&etup", "Users");
            }, pDialog =>
            {
                // The user prompt comes first. This run's user is picked by UserID in its Tag and
                // confirmed.
                if (pDialog is WelroVex.SuhUserPrompt)
                {
                    Find<ListView>(pDialog, "UserListView").Items.Cast<ListViewItem>().Single(I => (int)I.Tag == lUser.UserID).Selected = true;
                    Find<Button>(pDialog, "OKButton").PerformClick();
                    return true;
                }
                // For the user form, Security is clicked. Since that form is not the security
                // dialog, the check below then returns false for it.
                if (pDialog is WelroVex.SuhUser)
                    Find<Button>(pDialog, "buttonSecurity").PerformClick();
                if (!(pDialog is WelroVex.SuhUserSecurity))
                    return false;
                // The first listed right is ticked. Its Tag is the security id looked up below.
                ListViewItem lItem = Find<ListView>(pDialog, "listView").Items[0];
                lRight = (int)lItem.Tag;
                lItem.Checked = true;
                Find<Button>(pDialog, "SaveCloseButton").PerformClick();
                return true;
            });

            List<bool> lRights = Desk.SdlDB.DBServer.GetUserSecurityValues(lUser.UserID);
            List<AppSecurityInfo> lAll = Desk.SdlDB.DBServer.LoadAllAppSecurities();
            // The rights list is read in the same order as LoadAllAppSecurities, so the ticked
            // right's index is found by its id. For example, the third security is lRights[2].
            Assert.True(lRights[lAll.FindIndex(A => A.mAppSecuretyID == lRight)]);
            // Exactly one right may be true, the one ticked.
            Assert.Equal(1, lRights.Count(R => R));
        }

        [Fact]
        public void The_venues_deposit_percentages_may_be_cleared_and_left()
        {
            FormRunner.Run(() => new WelroVex.SuhVenueForm(), pForm =>
            {
                foreach (string lName in new[] { "ConfPercTextBox", "PercTextBox" })
                {
                    TextBox lBox = Find<TextBox>(pForm, lName);
                    lBox.Text = "";
                    // OnLeave is protected, so it is invoked by reflection to raise Leave on the
                    // emptied box as if focus had moved on. No message may follow.
                    typeof(Control).GetMethod("OnLeave", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(lBox, new object[] { EventArgs.Empty });
                }
            });
            Assert.Empty(Messages);
        }

        [Fact]
        public void The_venues_bank_account_number_may_hold_spaces()
        {
            bool lValid = false;
            FormRunner.Run(() => new WelroVex.SuhVenueForm(), pForm =>
            {
                WelroVex.FennolioBankInfo lBank = Find<WelroVex.FennolioBankInfo>(pForm, "FennolioBankInfo");
                lBank.AccNo = "6200 1234 567";
                // Validation is called directly on the bank control with a spaced account number,
                // and must pass.
                lValid = lBank.doValidation();
            });
            Assert.True(lValid, string.Join(" | ", Messages));
        }

        [Fact]
        public void Auto_cancel_switched_on_in_the_venue_form_shows_and_keeps_the_stored_settings()
        {
            // settings stored while the venue's auto cancel is off (the seeded venue's setting)
            BelraBex.AutoCancelReservations lStored = Desk.SdlDB.DBServer.LoadAutoCancelReservationsData();
            string lSubject = "Deposit reminder " + Tag(), lShown = null;
            lStored.WarningSubject = lSubject;
            lStored.CancelDays = 5;
            Assert.True(Desk.SdlDB.DBServer.SaveAutoCancelReservationsData(lStored));
            // The desk's cached venue must have auto cancel off, so that ticking the box below is
            // a real switch.
            Assert.False(Desk.SdlCache.ActiveVenueAutoCancelReservations);
            try
            {
                FormRunner.Run(() => new WelroVex.SuhVenueForm(), pForm =>
                {
                    // Ticking the box is expected to show the stored subject, which is read before
                    // OK saves the form.
                    Find<CheckBox>(pForm, "checkBoxActivateAutoCancel").Checked = true;
                    lShown = Find<TextBox>(pForm, "textBoxWarningSubject").Text;
                    Find<WelroVex.FennolioOkCancel>(pForm, "FennolioOkCancel").OKButton.PerformClick();
                });
            }
            finally
            {
                // Auto cancel is turned off again on the server and the desk's venue is reset,
                // leaving the seeded setting for other tests.
                SdlVenueInfo lVenue = Desk.SdlDB.DBServer.GetActiveVenue();
                lVenue.AutoCancelReservations = false;
                Desk.SdlDB.DBServer.SaveVenueInfo(ref lVenue);
                Desk.SdlCache.ResetVenue();
            }
            Assert.Equal(lSubject, lShown);
            BelraBex.AutoCancelReservations lSaved = Desk.SdlDB.DBServer.LoadAutoCancelReservationsData();
            // Saving the venue with auto cancel on must keep the stored subject and the 5 cancel
            // days.
            Assert.Equal(lSubject, lSaved.WarningSubject);
            Assert.Equal(5, lSaved.CancelDays);
        }

        [Fact]
        public void Setup_Users_cancelled_keeps_the_desk_signed_in_as_admin()
        {
            // a user whose last name sorts before admin's (Administrator) in the list Cancel loads again
            string lTag = Tag();
            // Ordinal comparison puts "A5" before "Ad", since '5' comes before 'd'. That places
            // this user ahead of Administrator in the list.
            SdlUser lUser = new SdlUser { Firstname = "Early", Lastname = "A5Clerk " + lTag, LoginName = "a5" + lTag.ToLower(), LoginPassword = "5555", IsActive = true };
            Assert.True(Desk.SdlDB.DBServer.SaveUser(ref lUser));
            FormRunner.Run(() => new WelroVex.ShRESForm(), pForm => DeskFixture.OpenFromMenu(pForm, "S&etup", "Users"),
                pDialog => { Find<Button>(pDialog, "CancelButton").PerformClick(); return true; });
            // The desk must still be signed in as the user that UserExist returns for the admin
            // login.
            Assert.Equal(Desk.SdlCache.UserExist("admin", "admin"), Desk.SdlCache.ActiveUserID);
        }

        [Fact]
        public void A_new_stock_take_is_scheduled_and_listed_for_its_count()
        {
            string lTag = Tag();
            // A new storage area is saved directly, and the desk's area list is cleared so the
            // schedule dialog can offer it.
            StorageArea lArea = Desk.SdlDB.DBServer.LoadStorageArea();
            lArea.Name = "Cellar " + lTag;
            lArea.IsActive = true;
            Assert.True(Desk.SdlDB.DBServer.SaveStorageArea(ref lArea));
            Desk.SdlCache.StorageAreas = null;
            List<string> lListed = null;
            Run(() => new SharedUtils.StockTake(), F =>
            {
                Find<Button>(F, "NewButton").PerformClick();
                // Read after the schedule dialog has created the stock take, so it checks that the
                // schedule list was refreshed.
                lListed = Find<ListView>(F, "ScheduleListView").Items.Cast<ListViewItem>().Select(I => I.Text).ToList();
            }, D =>
            {
                // the schedule dialog: the area picked, Create
                ComboBox lAreas = Find<ComboBox>(D, "StorageAreaComboBox");
                // The area is matched by its name, the ComboStruct's mDesc.
                lAreas.SelectedItem = lAreas.Items.Cast<Desk.SdlCache.ComboStruct>().Single(A => A.mDesc == lArea.Name);
                Find<Button>(D, "CreateButton").PerformClick();
                return true;
            });
            Assert.Contains(lArea.Name, lListed);
        }

        /// <summary>A bar charge pUserID took, not cashed up yet.</summary>
        private void Charge(int pUserID)
        {
            // Each charge gets its own product and account, so charges from other tests never
            // share them.
            SdhProduct lProduct = NewStockProduct(Tag());
            var lAccount = Desk.SdlDB.DBServer.LoadAccount(-1);
            lAccount.name = "Bar " + Tag();
            lAccount.isActive = true;
            Assert.True(Desk.SdlDB.DBServer.SaveAccount(ref lAccount, Desk.SdlCache.ActiveUserID));
            SdhTransaction lCharge = Desk.SdlDB.DBServer.LoadTransaction(TransactionTypes.Income);
            // The transaction is loaded as income and then initialised as income before its fields
            // are set.
            Desk.SdlDB.DBServer.InitialiseTransaction(ref lCharge, TransactionTypes.Income);
            lCharge.UserID = pUserID;
            lCharge.DateEffective = DateTime.Now;
            lCharge.Amount = 30m;
            lCharge.Quantity = 1;
            // One unit at 30.00 for pUserID, saved against the new account and product. The save
            // must succeed.
            Assert.True(Desk.SdlDB.DBServer.SaveNewTransaction(ref lCharge, lAccount.accountID, -1, lProduct.ProductID, -1, false, pUserID));
        }

        [Fact]
        public void The_cash_up_opens_on_the_users_to_cash_up()
        {
            Charge(Desk.SdlCache.ActiveUserID);
            List<string> lUsers = null, lCovering = null;
            string lTitle = null;
            Run(() => new SharedUtils.SuhCashUp(Desk.SdlCache.ActiveUserID), F =>
            {
                // The cash-up form's title label is read first, then the user list.
                lTitle = Find<Label>(F, "UserLabel").Text;
                ListView lUsersList = Find<ListView>(F, "UsersListView");
                lUsers = lUsersList.Items.Cast<ListViewItem>().Select(I => I.Text).ToList();
                // the user clicked: the payments view, whose list no button or box may lie over
                ListViewItem lMine = lUsersList.Items.Cast<ListViewItem>().Single(I => (int)I.Tag == Desk.SdlCache.ActiveUserID);
                // Both selected and focused, so the click handler finds the user whichever of the
                // two it reads.
                lMine.Selected = lMine.Focused = true;
                // A ListView click cannot be raised from code, so the private handler is invoked
                // by reflection with the list as sender.
                F.GetType().GetMethod("UsersListView_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(F, new object[] { lUsersList, EventArgs.Empty });
                ListView lPayments = Find<ListView>(F, "TransactionListView");
                // Only the form's direct child controls are checked. Any visible one whose bounds
                // overlap the payments list is named and fails the test.
                lCovering = F.Controls.Cast<Control>().Where(C => C != lPayments && C.Visible && C.Bounds.IntersectsWith(lPayments.Bounds)).Select(C => C.Name).ToList();
            });
            Assert.Equal("Cash up Employees", lTitle);
            Assert.Contains(Desk.SdlCache.DisplayName(Desk.SdlCache.ActiveUserID), lUsers);
            Assert.Empty(lCovering);
        }

        [Fact]
        public void A_waiter_made_after_the_desk_loaded_its_users_is_cashed_up()
        {
            // a waiter the POS interface makes on the server while the desk keeps the users it had loaded
            Assert.NotEmpty(Desk.SdlCache.Users);
            string lTag = Tag();
            SdlUser lWaiter = new SdlUser { Firstname = "Pos", Lastname = "Waiter " + lTag, LoginName = "w" + lTag.ToLower(), LoginPassword = "5555", IsActive = true };
            Assert.True(Desk.SdlDB.DBServer.SaveUser(ref lWaiter));
            Charge(lWaiter.UserID);
            // doCashUp's second argument comes back through the argument array, as reflection does
            // for ref and out parameters. -1 goes in and the cash-up id comes out.
            object[] lArgs = { lWaiter.UserID, -1 };
            Run(() => new SharedUtils.SuhCashUp(Desk.SdlCache.ActiveUserID), F =>
                Assert.True((bool)F.GetType().GetMethod("doCashUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(F, lArgs)));
            // A positive id shows that a cash-up was made for the waiter the desk had not loaded.
            Assert.True((int)lArgs[1] > 0);
        }

        [Fact]
        public void A_consolidated_cash_up_counts_each_member_cash_up_once()
        {
            // a waiter cashed up twice, one bar charge each time, and the two cash-ups consolidated
            string lTag = Tag();
            SdlUser lWaiter = new SdlUser { Firstname = "Two", Lastname = "Shifts " + lTag, LoginName = "s" + lTag.ToLower(), LoginPassword = "5555", IsActive = true };
            Assert.True(Desk.SdlDB.DBServer.SaveUser(ref lWaiter));
            decimal lMembers = 0, lConsolidated = 0;
            // Adds the number in each row's fourth column. It is applied to the member cash-ups
            // and to the consolidated one alike.
            Func<ListView, decimal> lSales = L => L.Items.Cast<ListViewItem>().Sum(I => Convert.ToDecimal(I.SubItems[3].Text));
            Run(() => new SharedUtils.SuhCashUp(Desk.SdlCache.ActiveUserID), F =>
            {
                // Calls a private instance method of the cash-up form by name, with the given
                // arguments.
                Func<string, object[], object> lCall = (N, A) => F.GetType().GetMethod(N, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(F, A);
                // One consolidation id, shared by both cash-ups made in the loop.
                int lConsID = (int)lCall("getNewConsID", new object[0]);
                for (int i = 0; i < 2; i++)
                {
                    Charge(lWaiter.UserID);
                    object[] lArgs = { lWaiter.UserID, -1 };
                    Assert.True((bool)lCall("doCashUp", lArgs));
                    // Each cash-up id returned through lArgs[1] is added to the consolidation.
                    lCall("addConsolidatedID", new object[] { lConsID, lArgs[1], DateTime.Now });
                    // The member's own cash-up total, summed over both passes.
                    lMembers += lSales((ListView)lCall("loadPerUserCashUp", new object[] { lArgs[1], lWaiter.UserID, false }));
                }
                // true asks for the consolidated view. Its total must equal the two members'
                // totals added together, each counted once.
                lConsolidated = lSales((ListView)lCall("loadPerUserCashUp", new object[] { lConsID, lWaiter.UserID, true }));
            });
            // Guards against both sums being zero, which would make the equality meaningless.
            Assert.NotEqual(0m, lMembers);
            Assert.Equal(lMembers, lConsolidated);
        }

        [Fact]
        public void Unticking_every_member_of_an_employee_group_saves_it_empty()
        {
            // a group of two members (the desk's user and a waiter), saved through the server
            string lTag = Tag();
            SdlUser lWaiter = new SdlUser { Firstname = "Crew", Lastname = "Waiter " + lTag, LoginName = "c" + lTag.ToLower(), LoginPassword = "5555", IsActive = true };
            Assert.True(Desk.SdlDB.DBServer.SaveUser(ref lWaiter));
            SdlEmployeeGroup lGroup = mFixture.Server.LoadEmployeeGroup(-1);
            lGroup.EmployeeGroupName = "Crew " + lTag;
            lGroup.IsActive = true;
            lGroup.EmployeeIDs = new List<int> { Desk.SdlCache.ActiveUserID, lWaiter.UserID };
            Assert.True(mFixture.Server.SaveEmployeeGroup(ref lGroup));
            // Both members must be stored before the form opens.
            Assert.Equal(2, Select("SELECT UserID FROM SxEmployeeGroups WHERE EmployeeGroupID=@ID", "@ID", lGroup.EmployeeGroupID).Length);

            // Setup > Employee groups: every member unticked, then Save & Close
            List<string> lMessages = Run(() => new WelroVex.SuhEmployeeGroup(lGroup.EmployeeGroupID), F =>
            {
                foreach (ListViewItem lItem in Find<ListView>(F, "listViewEmployees").Items) lItem.Checked = false;
                Find<Button>(F, "buttonSaveClose").PerformClick();
            });
            Assert.True(lMessages.Count == 0, string.Join(" | ", lMessages));
            // The group must have no member rows left.
            Assert.Empty(Select("SELECT UserID FROM SxEmployeeGroups WHERE EmployeeGroupID=@ID", "@ID", lGroup.EmployeeGroupID));
        }

        [Fact]
        public void The_recipe_costing_writes_its_price_to_the_default_rate_only()
        {
            SdhProduct lRecipe = NewStockProduct(Tag());
            SdhRateName lStaff = new SdhRateName { VenueID = 1, Name = "Staff rate " + Tag(), IsActive = true, IsMonthRate = true };
            Assert.True(mFixture.Server.SaveRateName(ref lStaff));
            // The staff rate gets 30.00 for the recipe. The costing must leave this value alone.
            mFixture.Server.UpdateProductMonthRate(lRecipe.ProductID, -1, lStaff.RateNameID, 1, 30m);
            // The venue's default rate, the only rate the costing is expected to write to.
            int lDefaultID = mFixture.Server.GetActiveVenue().DefaultRateNameID;
            try
            {
                // The costing form takes a TreeNodeCollection. A TreeView is made only to hold one
                // node whose Tag is this recipe.
                FormRunner.Run(() =>
                {
                    TreeView lRecipes = new TreeView();
                    lRecipes.Nodes.Add(new TreeNode(lRecipe.Name) { Tag = new RecipeStruct { RecipeID = lRecipe.ProductID, Name = lRecipe.Name, ProductTypeID = lRecipe.ProductTypeID, Products = new List<RecipeProductDetails>() } });
                    return new WelroVex.SuhRecipesCosting(lRecipes.Nodes);
                }, pForm =>
                {
                    // The first grid row is the single recipe. 45.00 is the selling price written
                    // by Update rate table.
                    Find<DataGridView>(pForm, "RecipesDataGrid").Rows[0].Cells["hdrSellingPrice"].Value = "45.00";
                    Find<Button>(pForm, "UpdateRateTableButton").PerformClick();
                });
            }
            finally
            {
                // the seeded default rate's products as they were
                SdhRateName lDefault = mFixture.Server.LoadAllRateNames().Single(R => R.RateNameID == lDefaultID);
                // The recipe is removed from the default rate's products, which returns that rate
                // to its seeded list.
                lDefault.ProductIDs.Remove(lRecipe.ProductID);
                mFixture.Server.SaveRateName(ref lDefault);
            }

            // Reads this month's Unit for the recipe under one rate, splits it on commas and
            // parses the first part with invariant culture. For example, "45.00,45.00" gives
            // 45.00.
            Func<int, decimal> lFirstDay = pRateNameID => decimal.Parse(Convert.ToString(mFixture.Server.GetDataSet2(
                "SELECT Unit FROM SdMonthRates WHERE ProductID=@ID AND RateNameID=@Rate AND MonthVal=@Month AND YearVal=@Year", new List<DBParam> {
                    new DBParam { Name = "@ID", DBType = DbType.Int32, Value = lRecipe.ProductID }, new DBParam { Name = "@Rate", DBType = DbType.Int32, Value = pRateNameID },
                    new DBParam { Name = "@Month", DBType = DbType.Int32, Value = DateTime.Now.Month }, new DBParam { Name = "@Year", DBType = DbType.Int32, Value = DateTime.Now.Year } })
                .Tables[0].Rows.Cast<DataRow>().Single()["Unit"]).Split(',')[0], System.Globalization.CultureInfo.InvariantCulture);
            // The default rate must show the costing's price, while the staff rate keeps 30.00.
            Assert.Equal(45m, lFirstDay(lDefaultID));
            Assert.Equal(30m, lFirstDay(lStaff.RateNameID));
        }

        [Fact]
        public void A_products_price_changed_again_keeps_one_month_rate_row_at_the_new_price()
        {
            // the product setup writes a changed price into the product's row of the rate's months through the server
            SdhProduct lProduct = NewStockProduct(Tag());
            SdhRateName lRate = new SdhRateName { VenueID = 1, Name = "Shop rate " + Tag(), IsActive = true, IsMonthRate = true };
            Assert.True(mFixture.Server.SaveRateName(ref lRate));
            mFixture.Server.UpdateProductMonthRate(lProduct.ProductID, -1, lRate.RateNameID, 1, 30m);
            // A second price for the same product, rate and month.
            mFixture.Server.UpdateProductMonthRate(lProduct.ProductID, -1, lRate.RateNameID, 1, 32.5m);

            // Still one row for the product, and its first value is the newer price.
            DataRow lRow = Assert.Single(Select("SELECT Unit FROM SdMonthRates WHERE ProductID=@ID", "@ID", lProduct.ProductID));
            // Invariant culture, so "32.5" parses with a dot whatever the test machine's culture.
            Assert.Equal(32.5m, decimal.Parse(Convert.ToString(lRow["Unit"]).Split(',')[0], System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
