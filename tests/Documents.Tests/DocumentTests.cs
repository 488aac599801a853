/*
 * Runs the client's document builders (Word invoice, pro forma and statement, Excel export and
 * report, PDF invoice) against a FakeServer whose replies are looked up by call name in its
 * Answers table. The constructor installs the fake server, which returns the reports folder, then
 * sets up a shared venue, guest and reservation, the canned replies, and the outbox folder for
 * mail. Each test writes its own template into the reports folder, builds the document, and reads
 * the output from the Temp or outbox folder under it, polling with WaitForText where the output is
 * written on another thread. Dispose deletes the reports folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BelraBex;
using ClosedXML.Excel;
using DorraVan;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using Xunit;

namespace Documents.Tests
{
    /// <summary>
    /// The tests change process-wide state (BelraBex.SdlCache.ActiveVenue, a static cache field of
    /// JalvaVel.SdlCache, an environment variable), so they share an xUnit collection to keep them
    /// from running in parallel with other tests in it.
    /// </summary>
    [Collection("Client")]
    public class DocumentTests : IDisposable
    {
        private readonly FakeServer mServer = new FakeServer();
        private readonly string mReports;
        private readonly SdlVenueInfo mVenue = new SdlVenueInfo();
        private readonly SdlContact mGuest = new SdlContact();
        private readonly SdhReservation mRes;

        public DocumentTests()
        {
            // The folder returned here holds the templates the tests write, the Temp folder the
            // builders write to, and the outbox.
            mReports = mServer.Install();
            // the venue the client's server objects read (JalvaVel.SdlCache.ResetVenue sets it from the server)
            BelraBex.SdlCache.ActiveVenue = mVenue;
            mRes = new SdhReservation();
            mVenue.Name = "Karoo Lodge";
            mGuest.ContactID = 7;
            mGuest.Firstname = "Ann";
            mGuest.Lastname = "Smith";
            mGuest.EmailAddress = "ann@example.com";
            mRes.ReservationID = 812;
            mRes.ContactID = 7;
            mRes.DateArrival = new DateTime(2026, 3, 1);
            mRes.DateDeparture = new DateTime(2026, 3, 4);
            // These replies return the same mVenue and mGuest objects each time, so settings a
            // test makes later (InvoiceFormat, ProformaFormat, AddressPostalAddress) are what the
            // client reads.
            mServer.Answers["GetActiveVenue"] = a => mVenue;
            mServer.Answers["LoadContact"] = a => mGuest;
            mServer.Answers["GetContactTitleSurname"] = a => "Mrs Smith";
            mServer.Answers["LoadInterfaces"] = a => new SdlInterfaces();
            mServer.Answers["GetLookupTitles"] = a => new SdlLookupList { list = new List<SdlLookupElement>() };
            // The tests look for sent mail as .eml files in this folder.
            Environment.SetEnvironmentVariable("MAPI_OUTBOX", Path.Combine(mReports, "outbox"));
        }

        public void Dispose()
        {
            // Only IOException is swallowed; any other exception from the delete fails the test.
            try { Directory.Delete(mReports, true); } catch (IOException) { }
        }

        /// <summary>
        /// The totals the tests expect come from these two rows: charges 1150 and payments -500
        /// give a balance of 1150 + (-500) = 650.
        /// </summary>
        private static List<SdhTransaction.sTransDispInfo> Folio()
        {
            // A room charge of 1150 (150 tax) and a cash payment of 500 (payments are negative).
            return new List<SdhTransaction.sTransDispInfo>
            {
                new SdhTransaction.sTransDispInfo { mTransactionID = 1, mProductID = 5, mName = "Room", mDescription = "Double room", mDateEffectiveShort = "01/03/2026", mAmount = 1150m, mTax = 150m, mTransacts = new List<SdhTransaction>() },
                new SdhTransaction.sTransDispInfo { mTransactionID = 2, mPaymentTypeID = 1, mName = "Cash", mDescription = "Cash", mDateEffectiveShort = "02/03/2026", mAmount = -500m, mTransacts = new List<SdhTransaction>() }
            };
        }

        /// <summary>
        /// Polls up to 100 times, 100 ms apart (about ten seconds), because the builders write on
        /// threads of their own. Returns the text of the first file matching pPattern that contains
        /// pExpected, treats a missing folder as empty, and returns null on timeout.
        /// </summary>
        private static string WaitForText(string pFolder, string pPattern, string pExpected)
        {
            for (int i = 0; i < 100; i++)
            {
                foreach (string lFile in Directory.Exists(pFolder) ? Directory.GetFiles(pFolder, pPattern) : new string[0])
                {
                    string lText = File.ReadAllText(lFile);
                    if (lText.Contains(pExpected))
                        return lText;
                }
                Thread.Sleep(100);
            }
            return null;
        }

        [Fact]
        public void AWordInvoiceIsMergedWithTheGuestReservationAndTotals()
        {
            // The format must be set on the shared venue before the builder is made, since the
            // builder reads it from there.
            mVenue.InvoiceFormat = (int)SdhVenue.FormatType.Word;
            SdhTransactionLayout lLayout = FakeServer.Blank<SdhTransactionLayout>();
            lLayout.Transactions = Folio();
            mServer.Answers["LoadTransactionLayout"] = a => lLayout;
            // Paragraphs in the template are separated by \r, and merge fields are written in
            // square brackets.
            File.WriteAllText(Path.Combine(mReports, "InvoiceGuest.doc"),
                "Tax invoice [InvoiceNo] for [ContactName]\rReservation [ReservationNo]: [Nights] nights\rCharges [TotalCharges] Paid [TotalPayments] Due [Balance]\r");

            // e-mailed, so the merged copy is saved and attached (on a thread of its own, as the screens call it)
            new FennolioWordInvoiceClass(3001, false, false, mRes, 7, null, new List<SdhTransaction>(), null,
                Enums.InvoiceTypeConsts.Guest, true, false);

            // The output name carries reservation ID 812. Waiting for "Ann Smith" rather than only
            // for the file means the merge has finished.
            string lText = WaitForText(Path.Combine(mReports, "Temp"), "InvoiceGuest_812_*.doc", "Ann Smith");
            Assert.NotNull(lText);
            Assert.Contains("Tax invoice 3001 for Ann Smith", lText);
            // Three nights: arrival 1 March to departure 4 March.
            Assert.Contains("Reservation 812: 3 nights", lText);
            Assert.Contains("Charges 1,150.00 Paid -500.00 Due 650.00", lText);
            Assert.NotNull(WaitForText(Path.Combine(mReports, "outbox"), "*.eml", "ann@example.com"));
        }

        [Fact]
        public void AWordProFormaOfAnAccountWithNoReservationIsMerged()
        {
            mVenue.ProformaFormat = (int)SdhVenue.FormatType.Word;
            SdhTransactionLayout lLayout = FakeServer.Blank<SdhTransactionLayout>();
            lLayout.Transactions = Folio();
            mServer.Answers["LoadTransactionLayout"] = a => lLayout;
            // With no reservation passed in, a reservation lookup is answered with an empty one.
            mServer.Answers["LoadReservation"] = a => new SdhReservation();
            File.WriteAllText(Path.Combine(mReports, "ProFormaAccount.doc"), "Pro forma for [AccountName]\rCharges [TotalCharges]\r");

            // an account's pro forma, no reservation and no invoice yet
            new FennolioWordInvoiceClass(0, true, false, null, 7, new SdlAccount { accountID = 40, name = "Acme Tours" }, new List<SdhTransaction>(), null,
                Enums.InvoiceTypeConsts.Account, true, false);

            string lText = WaitForText(Path.Combine(mReports, "Temp"), "ProFormaAccount_*.doc", "Acme Tours");
            Assert.NotNull(lText);
            Assert.Contains("Pro forma for Acme Tours", lText);
            Assert.Contains("Charges 1,150.00", lText);
        }

        [Fact]
        public void AStatementListsTheDebtorsInvoicesAndItsBalance()
        {
            SdlAccount lAccount = new SdlAccount { accountID = 40, name = "Acme Tours" };
            SdhDebtor lDebtor = new SdhDebtor();
            lDebtor.AccountID = 40;
            lDebtor.DebtorInvoices = new List<Structs.DebtorInvoice>
            {
                new Structs.DebtorInvoice { mInvoiceID = 11, mDate = DateTime.Today.AddDays(-3), mCharges = 300m, mTotal = 300m, mDescription = "Conference" }
            };
            // {bookmark:Heading} and {bookmark:Details} mark where the statement's heading row and
            // invoice rows are expected to appear.
            File.WriteAllText(Path.Combine(mReports, "Statement.doc"),
                "Statement for [AccountName]\r{bookmark:Heading}\r{bookmark:Details}\rBalance due [Balance]\r");

            new FennolioWordStatementClass(lAccount, lDebtor, mGuest, false, false, FennolioWordStatementClass.StatementType.All);

            // The output is named with account ID 40.
            string lText = WaitForText(Path.Combine(mReports, "Temp"), "Statement_40_*.printed.txt", "Acme Tours");
            Assert.NotNull(lText);
            Assert.Contains("Statement for Acme Tours", lText);
            // The heading columns are separated by tabs.
            Assert.Contains("Date\tInvoice #\tDescription\tAmount\tBalance", lText);
            Assert.Contains("11", lText);
            // The one invoice's total of 300 is the whole balance.
            Assert.Contains("Balance due 300.00", lText);
        }

        [Fact]
        public void AnExcelExportReadsBackWithItsValues()
        {
            DorraVan.ClosedXML lExcel = new DorraVan.ClosedXML("Sales by product");
            lExcel.setCellValue(1, 1, "Product");
            lExcel.setCellValue(1, 2, "Sold");
            lExcel.setCellValue(2, 1, "Cola");
            lExcel.setCellValue(2, 2, 12.5m);
            lExcel.setCellValue(3, 1, "Water");
            lExcel.setCellValue(3, 2, 4m);
            // The chart's series is expected to point at B2:B3 on the sheet the constructor named,
            // as checked below.
            lExcel.CreateChart(10, 60, 400, 300, "2", "3", "A", "B", "Sold", ChartTypes.xlPie);

            string lFile = lExcel.SaveExcel();

            Assert.True(File.Exists(lFile));
            using (XLWorkbook lBook = new XLWorkbook(lFile))
            {
                IXLWorksheet lSheet = lBook.Worksheet(1);
                Assert.Equal("Sales by product", lSheet.Name);
                Assert.Equal("Cola", lSheet.Cell(2, 1).GetString());
                // The decimal 12.5m is read back by ClosedXML as the double 12.5.
                Assert.Equal(12.5, lSheet.Cell(2, 2).GetDouble());
            }
            using (DocumentFormat.OpenXml.Packaging.SpreadsheetDocument lDoc = DocumentFormat.OpenXml.Packaging.SpreadsheetDocument.Open(lFile, false))
            {
                DocumentFormat.OpenXml.Packaging.ChartPart lChart = lDoc.WorkbookPart.WorksheetParts.Single().DrawingsPart.ChartParts.Single();
                Assert.Contains("'Sales by product'!$B$2:$B$3", lChart.ChartSpace.OuterXml);
            }
        }

        [Fact]
        public void AnExcelReportReadsAnEmptyCellAsEmptyText()
        {
            FennolioExcelApplication1 lExcel = new FennolioExcelApplication1("Occupancy");
            lExcel.setCellValue(1, 1, "Rooms");

            Assert.Equal("Rooms", lExcel.getCellValue(1, 1));
            // A cell that was never set is read as empty text, not null.
            Assert.Equal("", lExcel.getCellValue(2, 1));
        }

        [Fact]
        public void APdfInvoiceIsWrittenAndMailedToTheGuest()
        {
            SdhTransactionLayout lLayout = FakeServer.Blank<SdhTransactionLayout>();
            lLayout.Transactions = Folio();
            mServer.Answers["LoadTransactionLayoutForPDF"] = a => lLayout;
            SdhInvoice lInvoice = FakeServer.Blank<SdhInvoice>();
            lInvoice.IssueDate = new DateTime(2026, 3, 4);
            mServer.Answers["LoadInvoice"] = a => lInvoice;
            mServer.Answers["LoadAccount"] = a => new SdlAccount { accountID = -1 };
            mGuest.AddressPostalAddress = "1 Main Road";
            // the countries the client caches at log-in
            typeof(JalvaVel.SdlCache).GetField("mCountries", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                .SetValue(null, new List<SdlCountry> { new SdlCountry(1, "South Africa", 27, "Province", true) });

            new FennolioPDFApplication(Enums.HTMLDocType.Invoice, 3001, mRes, null, new List<SdhTransaction>(), mGuest, null, true, true, true);

            // No polling here: the PDF must already exist when the constructor returns, and only
            // the mail is waited for. The file name joins the guest's full name with reservation
            // ID 812.
            string[] lFiles = Directory.GetFiles(Path.Combine(mReports, "Temp"), "Ann Smith_812_*.pdf");
            Assert.Single(lFiles);
            // A PDF file starts with the four characters %PDF.
            Assert.StartsWith("%PDF", File.ReadAllText(lFiles[0]).Substring(0, 4));
            Assert.NotNull(WaitForText(Path.Combine(mReports, "outbox"), "*.eml", "ann@example.com"));
        }
    }
}
