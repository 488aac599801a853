/*
 * Drives the stock-take variance, cash-on-hand, stock movement summary, unprocessed sales and POS
 * cash-up screens against a FakeServer, checking what they show in a grid, write to an Excel
 * workbook or return as a slip. Each test gets a fresh FakeServer, which the constructor installs
 * as the client's server along with a new reports directory that Dispose deletes. Tests fill
 * SdlCache lists and register answers by operation name; some answers pick their rows by matching
 * fragments of the SQL text they receive. Forms are shown, then driven through grid cells or a
 * button's PerformClick, and their results are read back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BelraBex;
using SharedUtils;
using Xunit;

namespace Documents.Tests
{
    /// <summary>
    /// The tests install a server and set client caches held in static fields, so they share the
    /// "Client" collection, whose tests xUnit runs one at a time.
    /// </summary>
    [Collection("Client")]
    public class StockAndCashUpTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own FakeServer with
        /// empty Answers and Calls.
        /// </summary>
        private readonly FakeServer mServer = new FakeServer();
        private readonly string mReports;

        public StockAndCashUpTests()
        {
            // The returned directory is kept so Dispose can delete it and tests can search it for
            // the workbooks they generate.
            mReports = mServer.Install();
            BelraBex.SdlCache.ActiveVenue = new SdlVenueInfo();
        }

        public void Dispose()
        {
            // An IOException, such as one from a file still held open, is ignored so cleanup does
            // not fail the test.
            try { System.IO.Directory.Delete(mReports, true); } catch (System.IO.IOException) { }
        }

        /// <summary>
        /// Depth-first in Controls order: each child is checked before its own children, and the
        /// first match is returned. pParent itself is never checked, and null comes back when
        /// nothing matches.
        /// </summary>
        private static T Find<T>(Control pParent) where T : Control
        {
            foreach (Control lChild in pParent.Controls)
            {
                if (lChild is T) return (T)lChild;
                T lFound = Find<T>(lChild);
                if (lFound != null) return lFound;
            }
            return null;
        }

        /// <summary>
        /// First row worked through: 10 bottles are 7500 ml and the count is 6000 + 150 = 6150 ml.
        /// That is 1350 ml short, one 750 ml bottle plus 600 ml, and 600 ml is 24 tots of 25 ml.
        /// </summary>
        [Theory]
        [InlineData("10", "-2", "120.00", -1, -24)] // 8 + 6 x 25/750 = 8.2 counted against 10: short 1 bottle and 24 tots
        [InlineData("0", "8", "0.00", 8, 6)]        // none on hand: the count itself is the variance
        public void TheStockTakeVarianceCountsTheSmallerUnitsAsPartsOfTheMasterUnit(string pOnHand, string pVariance, string pValue, decimal pBottles, decimal pTots)
        {
            // A 750 ml bottle sold in 25 ml tots: 8 bottles and 6 tots counted.
            JalvaVel.SdlCache.Products = new List<SdhProduct>
            {
                new SdhProduct { ProductID = 10, Name = "Brandy", SalesQuantity = 750, MeasurementTypeID = (int)Enums.MeasurementTypes.Liquid, SmallUnitsProductID = 11 },
                new SdhProduct { ProductID = 11, Name = "Brandy tot", SalesQuantity = 25, MeasurementTypeID = (int)Enums.MeasurementTypes.Liquid }
            };
            // Answered with an empty list so the call returns no volumes rather than null; product
            // 10's SmallUnitsProductID names 11, whose SalesQuantity of 25 is the tot size.
            mServer.Answers["LoadAllProductVolumes"] = a => new List<ProductVolume>();
            ListView lList = new ListView();
            // Tag holds ProductID 10 to tie the row to the cached Brandy. The subitems fill the
            // columns in order: on-hand third after the size and date, the counted 8 fifth, the
            // recorded variance seventh and the value last.
            ListViewItem lItem = new ListViewItem("Brandy") { Tag = 10 };
            foreach (string lText in new[] { "750 ml", "01/03/2026", pOnHand, "0", "8", "0", pVariance, "0", "", "", "", "", pValue })
                lItem.SubItems.Add(lText);
            lList.Items.Add(lItem);

            using (StockTakeAdjustVariance lForm = new StockTakeAdjustVariance(lList.Items, 5, 1))
            {
                lForm.Show();
                DataGridView lGrid = Find<DataGridView>(lForm);
                // The 6 tots are set straight on the cell value. The assertions depend on the form
                // recomputing both variance cells from that change, and they read them back as
                // numbers through GetStockCellAmount.
                lGrid.Rows[0].Cells["hdrUnitsRecordedSmaller"].Value = 6m;

                Assert.Equal(pBottles, JalvaVel.SdlCache.GetStockCellAmount(lGrid.Rows[0].Cells["hdrVariance"].Value.ToString()));
                Assert.Equal(pTots, JalvaVel.SdlCache.GetStockCellAmount(lGrid.Rows[0].Cells["hdrVarianceSmallerUnit"].Value.ToString()));
            }
        }

        [Fact]
        public void TheCashOnHandTotalAddsTheCountedNotesAndCoinsByDenomination()
        {
            // The denominations are listed largest first here, but the grid must show each kind in
            // ascending value.
            mServer.Answers["LoadAllCashDemoninations"] = a => new List<SdlCashDenominations>
            {
                new SdlCashDenominations { Value = 100m, CashDenominationType = (int)Enums.CashDenominationType.Note },
                new SdlCashDenominations { Value = 50m, CashDenominationType = (int)Enums.CashDenominationType.Note },
                new SdlCashDenominations { Value = 5m, CashDenominationType = (int)Enums.CashDenominationType.Coin },
                new SdlCashDenominations { Value = 1m, CashDenominationType = (int)Enums.CashDenominationType.Coin }
            };
            // Ann is user 3, the id passed to the form; her float of 200 is not part of the 265
            // asserted below.
            mServer.Answers["LoadAllUsers"] = a => new List<SdlUser> { new SdlUser { UserID = 3, Firstname = "Ann", FloatAmount = 200m } };
            mServer.Answers["LoadAllExpenseTypes"] = a => new List<SdlExpenseType>();
            mServer.Answers["LoadAllPaymentTypes"] = a => new List<SdlPaymentType>();
            // Every GetDataSet1 query gets the same one-row table with an Amount of 0, whatever
            // its SQL.
            mServer.Answers["GetDataSet1"] = a =>
            {
                DataTable lTable = new DataTable();
                lTable.Columns.Add("Amount", typeof(decimal));
                lTable.Rows.Add(0m);
                DataSet lSet = new DataSet();
                lSet.Tables.Add(lTable);
                return lSet;
            };

            using (FennolioCashOnHand lForm = new FennolioCashOnHand("Ann", new SuhCashUp.DisplayFinalTotal(), 3))
            {
                lForm.Show();
                DataGridView lGrid = Find<DataGridView>(lForm);
                // notes in the first two columns, coins in the last two, each by value
                Assert.Equal(new[] { "50", "100" }, new[] { lGrid.Rows[0].Cells[0].Value, lGrid.Rows[1].Cells[0].Value });
                Assert.Equal(new[] { "1", "5" }, new[] { lGrid.Rows[0].Cells[2].Value, lGrid.Rows[1].Cells[2].Value });

                // Each tuple is row, column and count: 2 for the 100 note, 1 for the 50 and 3 for
                // the 5 coin. The current cell is set first so the value lands where an edit
                // would.
                foreach (var lCount in new[] { Tuple.Create(1, 1, "2"), Tuple.Create(0, 1, "1"), Tuple.Create(1, 3, "3") })
                {
                    lGrid.CurrentCell = lGrid.Rows[lCount.Item1].Cells[lCount.Item2];
                    lGrid.CurrentCell.Value = lCount.Item3;
                }

                // 2 x 100 + 1 x 50 + 3 x 5
                Assert.Equal("265.00", lGrid.Rows[3].Cells[3].Value);
                Assert.Equal("Total Entered", lGrid.Rows[3].Cells[2].Value);
            }
        }
    

        [Fact]
        public void TheStockMovementSummarySumsEachKindOfMovementPerStorageAreaAndProduct()
        {
            // A 750 ml bottle: 12 received in the store, 1500 ml moved to the bar, 3 sold, 1 issued
            // and a stock take 750 ml short; transfers and stock takes are kept in ml.
            JalvaVel.SdlCache.Products = new List<SdhProduct>
            {
                new SdhProduct { ProductID = 10, Name = "Brandy", SalesQuantity = 750, MeasurementTypeID = (int)Enums.MeasurementTypes.Liquid, IsStockItem = true, IsActive = true }
            };
            // Area 1 receives, sells, issues and counts the stock; area 2 only gets the transfer.
            JalvaVel.SdlCache.StorageAreas = new List<StorageArea> { new StorageArea { AreaID = 1, Name = "Store", IsActive = true }, new StorageArea { AreaID = 2, Name = "Bar", IsActive = true } };
            mServer.Answers["GetActiveVenue"] = a => new SdlVenueInfo();
            mServer.Answers["LoadAllProductVolumes"] = a => new List<ProductVolume>();
            mServer.Answers["LoadAllProductTypes1"] = a => new List<SdhProductType>();
            mServer.Answers["LoadAllSubCategories"] = a => new List<SubCategory>();
            // Each SQL fragment maps to the AreaID, Units and Reference of its row. The transfer's
            // null keeps it out of the generic loop below, because its row depends on direction.
            var lRows = new Dictionary<string, object[]>
            {
                { "FROM SdlGoodsReceivedDetail", new object[] { 1, 12m, "GRV1" } },
                { "SdlStockTransfer WHERE", null },
                { "FROM SdTransactions", new object[] { 1, 3m, 7 } },
                { "FROM SdlIssuedStock", new object[] { 1, 1, "Staff" } },
                { "FROM SdlStockSchedule", new object[] { 1, -750m, "Broken" } }
            };
            // One answer serves every query: it recognises the movement kind by SQL fragment and
            // returns the same five columns, dated today, for product 10.
            mServer.Answers["GetDataSet2"] = a =>
            {
                string lSQL = (string)a[0];
                DataTable lTable = new DataTable();
                foreach (string lColumn in new[] { "Date", "ProductID", "AreaID", "Units", "Reference" })
                    lTable.Columns.Add(lColumn, typeof(object));
                // Both sides get the same 1500 ml transfer. A query containing
                // ToStorageAreaID,Units sees it at area 2 with reference 1; any other transfer
                // query sees it at area 1 with reference 2. 1500 / 750 gives 2 bottles.
                if (lSQL.Contains("SdlStockTransfer WHERE"))
                    lTable.Rows.Add(DateTime.Today, 10, lSQL.Contains("ToStorageAreaID,Units") ? 2 : 1, 1500m, lSQL.Contains("ToStorageAreaID,Units") ? 1 : 2);
                foreach (var lRow in lRows.Where(r => r.Value != null && lSQL.Contains(r.Key)))
                    lTable.Rows.Add(DateTime.Today, 10, lRow.Value[0], lRow.Value[1], lRow.Value[2]);
                DataSet lSet = new DataSet();
                lSet.Tables.Add(lTable);
                return lSet;
            };

            // The file is searched for right after the form is disposed, so the test relies on
            // Generate writing the workbook before PerformClick returns.
            using (StockControl lForm = new StockControl(StockControl.reportType.StockMovementSummary, ""))
            {
                lForm.Show();
                ((Button)lForm.Controls.Find("GenerateButton", true)[0]).PerformClick();
            }

            // Single fails on zero or several workbooks, so with a directory per test it checks
            // that exactly this report was written.
            string lFile = System.IO.Directory.GetFiles(mReports, "*.xlsx", System.IO.SearchOption.AllDirectories).Single();
            using (ClosedXML.Excel.XLWorkbook lBook = new ClosedXML.Excel.XLWorkbook(lFile))
            {
                ClosedXML.Excel.IXLWorksheet lSheet = lBook.Worksheet(1);
                // Returns the first 11 cells of row r as text; row 8 is the heading, and rows 9
                // and 10 are the two areas, bar first.
                Func<int, string[]> lLine = r => Enumerable.Range(1, 11).Select(c => lSheet.Cell(r, c).GetString()).ToArray();
                Assert.Equal(new[] { "Product", "Storage Area", "Received", "Returned", "Transferred In", "Transferred Out", "Sold", "Issued", "Lost", "Stock Take Variance", "Net Movement" }, lLine(8));
                // the bar only got the 2 bottles; the store: 12 - 2 - 3 - 1 - 1 = 5
                Assert.Equal(new[] { "Brandy", "Bar", "0", "0", "2", "0", "0", "0", "0", "0", "2" }, lLine(9));
                // Stock take: -750 ml / 750 = -1 bottle. The sold and issued counts appear
                // negative as movements out of the store.
                Assert.Equal(new[] { "Brandy", "Store", "12", "0", "0", "-2", "-3", "-1", "0", "-1", "5" }, lLine(10));
            }
        }

        [Fact]
        public void TheUnprocessedSalesOfOneCloseListTheSalesMadeSinceTheCloseBefore()
        {
            // closes 4 and 5 on the evenings of 1 and 2 March; folio 77 sold a brandy at noon on 2 March
            DateTime[] lCloses = { new DateTime(2026, 3, 1, 23, 0, 0), new DateTime(2026, 3, 2, 23, 0, 0) };
            DateTime lSale = new DateTime(2026, 3, 2, 12, 0, 0);
            // Close 5's period starts at close 4's date, so the list needs both closes.
            mServer.Answers["GetClosingStockList"] = a => new List<JalvaVel.LordaliaWCF.StockCloseStockCloseListItem>
            {
                new JalvaVel.LordaliaWCF.StockCloseStockCloseListItem { ClosingStockListID = 4, CloseDate = lCloses[0] },
                new JalvaVel.LordaliaWCF.StockCloseStockCloseListItem { ClosingStockListID = 5, CloseDate = lCloses[1] }
            };
            mServer.Answers["GetActiveVenue"] = a => new SdlVenueInfo();
            mServer.Answers["GetDataSet2"] = a =>
            {
                // The close-date query subtracts 4 from the id, mapping closes 4 and 5 onto the
                // two dates; any other id falls outside the array.
                Dictionary<string, object> lValues = ((List<Structs.DBParam>)a[1]).ToDictionary(p => p.Name, p => p.Value);
                DataTable lTable = new DataTable();
                if (((string)a[0]).Contains("WHERE ClosingStockListID"))
                {
                    lTable.Columns.Add("CloseDate", typeof(DateTime));
                    lTable.Rows.Add(lCloses[(int)lValues["@ClosingStockListID"] - 4]);
                }
                else
                {
                    foreach (string lColumn in new[] { "ReservationID", "AccountID", "Name", "Description", "Category", "AvgUnitAmount", "Quantity", "Amount" })
                        lTable.Columns.Add(lColumn, typeof(object));
                    // Start is exclusive and end inclusive. For close 5, 1 Mar 23:00 < 2 Mar 12:00
                    // <= 2 Mar 23:00, so folio 77's brandy comes back with no account and an
                    // amount of 30.
                    if (lSale > (DateTime)lValues["@StartDate"] && lSale <= (DateTime)lValues["@EndDate"])
                        lTable.Rows.Add(77, DBNull.Value, "Brandy", "Brandy 750 ml", "Bar", 30m, 1m, 30m);
                }
                DataSet lSet = new DataSet();
                lSet.Tables.Add(lTable);
                return lSet;
            };

            // the form opened on close 5, which both boxes then show; Generate and "Continue?" answered yes
            using (SalesStockAnalysis lForm = new SalesStockAnalysis(SalesStockAnalysis.reportType.UnProcessedSales, 5))
            using (Timer lYes = new Timer { Interval = 200 })
            {
                // This WinForms timer ticks on the UI thread even while a message box runs its
                // modal loop. Setting DialogResult to Yes closes each open MessageBoxForm, and
                // ToList copies OpenForms first because closing a form changes that collection.
                lYes.Tick += (s, e) =>
                {
                    foreach (Form lBox in Application.OpenForms.Cast<Form>().Where(F => F.GetType().Name == "MessageBoxForm").ToList())
                        lBox.DialogResult = DialogResult.Yes;
                };
                // Started before Show and the click, because a modal box would block PerformClick
                // until it is answered.
                lYes.Start();
                lForm.Show();
                ((Button)lForm.Controls.Find("buttonGenerate", true)[0]).PerformClick();
            }

            // the report is written in the background
            ClosedXML.Excel.IXLWorksheet lReport = null;
            // Retries every 200 ms for up to 30 s; the sleep is the loop's step, so it runs only
            // after a failed try.
            for (DateTime lUntil = DateTime.Now.AddSeconds(30); lReport == null && DateTime.Now < lUntil; System.Threading.Thread.Sleep(200))
            {
                // Any failure here is swallowed and retried: no file yet, a file still being
                // written, or more than one workbook.
                try { lReport = new ClosedXML.Excel.XLWorkbook(System.IO.Directory.GetFiles(mReports, "*.xlsx", System.IO.SearchOption.AllDirectories).Single()).Worksheet(1); }
                catch (Exception) { }
            }
            Assert.NotNull(lReport);
            // Exactly one report row has 77 in column 1, and its third and eighth cells must read
            // Brandy and 30.
            Assert.Equal(new[] { "77", "Brandy", "30" }, lReport.RowsUsed().Where(R => R.Cell(1).GetString() == "77").Select(R => new[] { R.Cell(1).GetString(), R.Cell(3).GetString(), R.Cell(8).GetString() }).Single());
        }

        [Fact]
        public void ThePosCashUpTotalsCountTheSalesTheSlipPrintsAsSalesPlusPostingsPlusLevies()
        {
            // Ann's POS cash-up 12: a bar sale of 100.00 and a levy of 40.00 paid at the till, a bar sale of 60.00 posted to an account
            JalvaVel.SdlCache.Users = new List<SdlUser> { new SdlUser { UserID = 3, Firstname = "Ann", IsSuperUser = true } };
            JalvaVel.SdlCache.ExpenseTypes = new List<SdlExpenseType>();
            mServer.Answers["LoadUser"] = a => new SdlUser { UserID = 3 };
            // Category sales give 100 at the till and 60 to an account; levies give 40 at the
            // till. A query matching both sale fragments counts as at the till, and any other
            // query gets the columns with no rows.
            mServer.Answers["GetDataSet1"] = a =>
            {
                string lSQL = (string)a[0];
                DataTable lTable = new DataTable();
                foreach (string lColumn in new[] { "ID", "Name", "Description", "Amount", "Forex", "ForexCurrencyID", "ExpenseTypeID" })
                    lTable.Columns.Add(lColumn, typeof(object));
                bool lAtTill = lSQL.Contains(".PosTabID IS NULL OR");
                bool lToAccount = lSQL.Contains("SdTransactions.AccountID IS NOT NULL AND SdTransactions.ReservationID IS NULL");
                if (lSQL.Contains("CategoryID IS NOT NULL") && (lAtTill || lToAccount))
                    lTable.Rows.Add(1, "Bar", "Bar", lAtTill ? 100m : 60m);
                else if (lSQL.Contains("INNER JOIN SdlLevies") && lAtTill)
                    lTable.Rows.Add(1, "Levy", "Levy", 40m);
                DataSet lSet = new DataSet();
                lSet.Tables.Add(lTable);
                return lSet;
            };

            // the cash-up as the POS till prints it
            System.Reflection.FieldInfo lApp = typeof(JalvaVel.SdlDB).GetField("mCurrentApp", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            object lWas = lApp.GetValue(null);
            try
            {
                using (SuhCashUp lForm = new SuhCashUp(3, new SdhTerminal()))
                {
                    // Set after the constructor, so only the summary runs as the POS app.
                    lApp.SetValue(null, JalvaVel.SdlDB.SdlApps.Pos);
                    SuhCashUp.Totals lTotals;
                    List<string> lSlip = lForm.SummaryReportForPOS(3, 12, false, out lTotals);

                    // 100 + 60 + 40 = 200. The expected line comes from the form's own
                    // GetPosCashupLine, so the label and amount are checked rather than the
                    // layout.
                    Assert.Contains(SuhCashUp.GetPosCashupLine("Sales + Postings + Levies", 200m, true), lSlip);
                    Assert.Equal(200m, lTotals.TotalSales);
                }
            }
            finally
            {
                lApp.SetValue(null, lWas);
                // The caches are set to null rather than to earlier values, so later tests start
                // with no users or expense types cached.
                JalvaVel.SdlCache.Users = null;
                JalvaVel.SdlCache.ExpenseTypes = null;
            }
        }
    }
}
