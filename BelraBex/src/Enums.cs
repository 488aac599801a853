/*
 * Gives the program's stored and compared numbers names, as enums and int constants nested in one
 * class that callers reach through the Enums name. Most enums list base members first, then
 * aliases that reuse one of their numbers, and often a block written out from 9001 that stays
 * apart from the members above it. Many enums copy another enum's numbers by cast, so such pairs
 * stay equal when the source member is renumbered. A member with no initializer takes the previous
 * member's value plus one, even when that previous member is an alias, which is why several
 * members are anchored with explicit values. The only mutable state is the static GarletorDB
 * field, and because enum members and const fields are compile-time constants, their values are
 * built into the code that uses them.
 */
using System;

namespace BelraBex
{
    /// <summary>
    /// The class has no instance fields, only nested enums, static classes and the static
    /// GarletorDB field, and static fields are not part of binary serialization, so the
    /// Serializable attribute carries no data of its own here.
    /// </summary>
    [Serializable]
    public class Enums { 
        #region "General Flags"

            /// <summary>
            /// Product through Levy take 0 to 4 by position, and each alias after them reuses one
            /// of those numbers, so byProduct equals Product. When a value has several names,
            /// Enum.ToString and Enum.GetName do not promise which one they return, so code that
            /// stores or matches names rather than numbers may meet any alias.
            /// </summary>
            public enum TypeSelectionConsts
            {
                Product,
                ProductType,
                PaymentType,
                ExpenseType,
                Levy,
                // the reports' (ZenviDex) names
                byProduct = Product,
                byPayment = PaymentType,
                PayType = PaymentType,
                byExpense = ExpenseType,
                byLevy = Levy,
                ProdType = ProductType
            }
            /// <summary>
            /// Unspecified is 0, so an unassigned TransType field reads as Unspecified; Invoice is
            /// 4 and TransTypeInvoice repeats that number.
            /// </summary>
            public enum TransType
            {
                Unspecified,
                Charge,
                Pay,
                Expense,
                Invoice,
                Reservation,
                Refund,
                // the desktop forms' (WelroVex) names
                TransTypeInvoice = Invoice
            }
            /// <summary>
            /// These department numbers start at 2 and are not bit values, unlike SalesDepartment
            /// below: Accommodation is 6 here and 1 there, so a cast between the two enums does not
            /// keep the name. With no member at 0, default(SalesDepartments) is a number without a
            /// name.
            /// </summary>
            public enum SalesDepartments
            {
                Conference = 2,
                OwnWebsite = 3,
                Restaurant = 4,
                HouseKeeping = 5,
                Accommodation = 6
            }
            /// <summary>
            /// Each member is a single bit, so departments combine with bitwise or: Accommodation |
            /// Conference is 3, and HasFlag(Conference) on 3 is true. The EnumMember attributes
            /// mark each member for data contract serialization.
            /// </summary>
            [Flags]
            public enum SalesDepartment
            {
                [System.Runtime.Serialization.EnumMember]
                Accommodation = 1,
                [System.Runtime.Serialization.EnumMember]
                Conference = 2,
                [System.Runtime.Serialization.EnumMember]
                Internet = 4,
            }
            /// <summary>
            /// Functions, Tables and Reports are written as 1 to 3, so no member is 0 and a default
            /// value of this enum has no name.
            /// </summary>
            public enum SecurityCategoryTypes
            {
                Functions = 1,
                Tables = 2,
                Reports = 3
            }
            /// <summary>
            /// Constants for Module database, also if modules of same type are to be redone and you need the database, add it to the top before the first type that it should be at
            /// </summary>
            public enum TableType
            {
                /// <summary>
                /// Members take 0 upward by position, so inserting one moves every later member: a
                /// new member placed before Contacts would make Contacts 4 instead of 3 and
                /// Housekeeping 12 instead of 11, which changes what any stored number means.
                /// </summary>
                Rooms,
                OtherProducts,
                Tables,
                Contacts,
                Accounts,
                CRM,
                Conference,
                Employees,
                DatabaseActivities,
                StockControl,
                Suppliers,
                Housekeeping
            }
            /// <summary>
            /// The first five members take 0 to 4 by position and the aliases reuse them; from
            /// AccountingSystem_Test on, every new number is written out, 5 to 8, then 13 to 18.
            /// AccountingSystems, AccountingPackage, ReportAccountingType, AccountingSystemTypes
            /// and SdlConstants.AccountingSystems copy numbers from here by cast, so renumbering a
            /// member changes theirs as well.
            /// </summary>
            public enum AccountingSystem
            {
                Other,
                SageOneAccounting,
                Xero,
                Sage200,
                Pastel,
                None = Other,
                AccountingSystem_Pastel = Pastel,
                AccountingSystem_Test = 5,
                QuickBooks = 6,
                Simply = 7,
                SimplySell = 8,
                PastelPartnerSage = 13,
                Sage = SageOneAccounting,
                QuickBooksOnline = QuickBooks,
                SagePastel = Pastel,
                MyOB = 14,
                AX2009 = 15,
                MicrosDGFile = 16,
                FpNav = 17,
                Navision = 18,
                // the reports' (ZenviDex) names
                CloudSeh = 9001,
                Sage50UK = 9002,
                SpecialAccounts = 9003
            }
            /// <summary>
            /// Product is 1 and the rest follow up to SubCategory at 6; GLCodeType restates all six
            /// numbers by cast under the GL grid's names.
            /// </summary>
            public enum GLType
            {
                Product = 1,
                Levy,
                PaymentType,
                ExpenseType,
                Category,
                SubCategory
            }
            /// <summary>
            /// Skin1 is 1 and Van, with no initializer, follows as 2; Standard is placed after Van
            /// as an alias of 1, so it does not shift Van's number.
            /// </summary>
            [Serializable]
            public enum SkinTypes
            {
                Skin1 = 1,
                // the desktop forms' (WelroVex) names
                Van,
                Standard = Skin1
            }
            /// <summary>
            /// MonthEnd to Journal take 1 to 4 and the 9001 block is written out; the three
            /// lowercase members take AccountingSystem's numbers 4, 1 and 2 by cast, and the last
            /// member goes back to the high range at 9012.
            /// </summary>
            public enum ReportAccountingType
            {
                MonthEnd = 1,
                DayEnd,
                CloseAndPost,
                Journal,
                // the reports' (ZenviDex) names
                ACC_EXPORT_HTML = 9001,
                AccrualStandard = 9002,
                Close = 9003,
                Export = 9004,
                PastelSage = 9005,
                Period = 9006,
                Reconciliation = 9007,
                SalesRecon = 9008,
                // the venue's AccountingSystem (AccountingSystem above, the venue form's list in its order)
                pastel = (int)AccountingSystem.Pastel,
                sage = (int)AccountingSystem.SageOneAccounting,
                xero = (int)AccountingSystem.Xero,
                xeroInvoices = 9012
            }
            /// <summary>
            /// Each member is one bit from 1 to 128, so several kinds of data combine with bitwise
            /// or, e.g. General | Address is 17. The enum has no Flags attribute, so ToString of
            /// such a combination gives the number 17 rather than a list of names.
            /// </summary>
            public enum ContactDataTypes
            {
                General = 1,
                Employee = 2,
                Family = 4,
                CommHist = 8,
                Address = 16,
                Profile = 32,
                Interest = 64,
                Tasks = 128
            }
            public enum RateNameIDConsts
            {
                Custom = 1
            }
            /// <summary>
            /// Active is 0, so a status field that was never set reads as Active; Transferred is 4.
            /// </summary>
            public enum TransactionStatus
            {
                Active = 0,
                InActive,
                Reversed,
                OnCreditNote,
                Transferred
            }
            /// <summary>
            /// Waitlist is 0 and None is 3, so a default value of this enum means Waitlist, not
            /// None; GroupFin is a second name for Reservation, 4.
            /// </summary>
            public enum WaitListTypeConsts
            {
                Waitlist = 0,
                Quote,
                Cancellation,
                None,
                Reservation,
                // the desktop forms' (WelroVex) names
                GroupFin = Reservation
            }
            /// <summary>
            /// Acc is 1 and the terminals count up to NoAllocation at 4; no member is 0.
            /// </summary>
            public enum DefaultTerminalNo
            {
                Acc = 1,
                Conf,
                POSAdmin,
                NoAllocation
            }
            /// <summary>
            /// The first eighteen documents take 0 to 17 by position, so default(HTMLDocType) is
            /// ProFormaInvoice, while Unknown is written out as -1 to stay apart from them.
            /// </summary>
            public enum HTMLDocType
            {
                ProFormaInvoice,
                TaxInvoice,
                DepositInvoice,
                Waitlist,
                Quotation,
                CasualProFormaInvoice,
                CasualTaxInvoice,
                QuickQuote,
                AutomateDepositInvoice,
                SelfServiceCheckIn,
                Custom,
                GuestStatement,
                CompanyStatement,
                PaymentReceipt,
                SelfServiceEGuest,
                DebtorInvoice,
                DebtorProforma,
                PurchaseOrder,
                ProForma = ProFormaInvoice,
                Quote = Quotation,
                SelfService = SelfServiceCheckIn,
                /// <summary>
                /// Debit has to be anchored at PurchaseOrder + 1, 18: the member just before it is
                /// the alias SelfService, 9, so without the initializer Debit would become 10 and
                /// equal Custom. Credit, Foreign and Split then follow as 19, 20 and 21.
                /// </summary>
                Debit = PurchaseOrder + 1,
                Credit,
                Foreign,
                Split,
                // the client's (DorraVan) names of the same documents
                Invoice = TaxInvoice,
                Proforma = ProFormaInvoice,
                ProformaInvoice = ProFormaInvoice,
                Deposit = DepositInvoice,
                CasualInvoice = CasualTaxInvoice,
                CasualProforma = CasualProFormaInvoice,
                CasualProForma = CasualProFormaInvoice,
                CasualPerforma = CasualProFormaInvoice,
                DebtorProForma = DebtorProforma,
                Waitlisting = Waitlist,
                Statement = GuestStatement,
                // the client's (DorraVan) other documents
                PreArrival = Split + 1,
                CasualSale,
                ProformaCasualLink,
                InvoiceCasualLink,
                InvoiceDeposit,
                CheckOutReg,
                CheckOut,
                WaitListGuest,
                QuoteGuest,
                Spec,
                DepositRequest,
                CashSale,
                Tax,
                Print,
                PaymentCard,
                Email,
                Account,
                Unknown = -1
            }
            /// <summary>
            /// SitDown is 0 and PosOrders 5; TakeOut is 3 here while PosTabTypeID.TakeOut is 2, so
            /// a cast between the two enums does not keep the name.
            /// </summary>
            public enum PosTableType
            {
                SitDown,
                InHouse,
                CasualSale,
                TakeOut,
                Delivery,
                PosOrders
            }
            /// <summary>
            /// Guest to PFAccount take 0 to 3; InvoiceType numbers the same names differently, with
            /// PFGuest at 3 there and 2 here.
            /// </summary>
            public enum GroupSkinInvoiceType
            {
                Guest,
                Account,
                PFGuest,
                PFAccount
            }
            /// <summary>
            /// All is 0 and is the default; None is not 0 but 9001, in the high block, so a default
            /// ReversalTypes value means All.
            /// </summary>
            public enum ReversalTypes
            {
                All,
                Charges,
                Levies,
                Expenses,
                // the reports' (ZenviDex) names
                Charge = Charges,
                ChargesOnly = Charges,
                ExpenseOnly = Expenses,
                Levy = Levies,
                LevyOnly = Levies,
                None = 9001,
                Payment_Cash = 9002
            }
            /// <summary>
            /// The first six members have the names, order and numbers of ReservationStatusConsts,
            /// 0 for Provisional to 5 for Blocked, so a status cast to this enum keeps its name;
            /// Arrivals, StayOvers and Departures follow as 6 to 8.
            /// </summary>
            public enum ReservationBreakdownType
            {
                Provisional,
                Confirmed,
                InHouse,
                CheckedOut,
                ActiveOut,
                Blocked,
                Arrivals,
                StayOvers,
                Departures
            }
            /// <summary>
            /// Percentage is 1 and perUnit 2, with Fixed as a second name for 2; no member is 0.
            /// </summary>
            public enum LevyAmountTypes
            {
                Percentage = 1,
                perUnit,
                // the desktop forms' (WelroVex) names
                Fixed = perUnit
            }
            /// <summary>
            /// The three rules are 1 to 3 and every alias maps onto one of them: Nightly equals
            /// DeductLevyFromRatePrice, Inhouse equals DeductAllFromRatePrice and Restaurant equals
            /// AddToRatePrice, so a switch can hold a case for only one name of each number.
            /// </summary>
            public enum LevyRateTypeEnum
            {
                DeductLevyFromRatePrice = 1,
                DeductAllFromRatePrice = 2,
                AddToRatePrice = 3,
                // the desktop forms' (WelroVex) names
                DeductLevyFromRate = DeductLevyFromRatePrice,
                DeductAllFromRate = DeductAllFromRatePrice,
                AddToRate = AddToRatePrice,
                Nightly = DeductLevyFromRatePrice,
                Inhouse = DeductAllFromRatePrice,
                Restaurant = AddToRatePrice
            }
            public enum AutomatedCorrespondenceType
            {
                None = 0,
                Automated,
                Reservations,
                Transactions
            }
            /// <summary>
            /// Reservation is 1 and the named categories count on to Warning at 29, with Products
            /// at 15 and CashUp at 21. The long alias list after Warning adds no new numbers; it
            /// folds each other name onto one of those categories, e.g. DebtorPayment onto Account
            /// (10). The reports' categories then start at 9001.
            /// </summary>
            public enum ActivityCategory
            {
                Reservation = 1,
                System,
                Transaction,
                Contact,
                Invoice,
                POS,
                Conference,
                Stock,
                Rates,
                Account,
                Reviews,
                Housekeeping,
                AutomatedCorrespondence,
                CustomDocuments,
                Products,
                // the cash-up's and stock take's (SharedUtils) categories
                Login,
                Ui,
                StockTake,
                Productivity,
                Printing,
                CashUp,
                // the desktop forms' (WelroVex) names
                Report,
                Security,
                Audit,
                Configuration,
                WebUpload,
                Notes,
                Hardware,
                Warning,
                Reservations = Reservation,
                A5_Reservation = Reservation,
                kReservation = Reservation,
                activityResBookSpecRemarkChanged = Reservation,
                Accommodation = Reservation,
                acGuest = Contact,
                Contacts = Contact,
                ContactsMerged = Contact,
                REGISTERED_CUST = Contact,
                search = Contact,
                Accounts = Account,
                ActivityAccounts = Account,
                DebtorPayment = Account,
                _Stock = Stock,
                GoodsReceived = Stock,
                StockIssueCategory = Stock,
                Recipe = Stock,
                Product = Products,
                RateName = Rates,
                Conferencing = Conference,
                Events = Conference,
                InvoiceCancel = Invoice,
                Financial = Transaction,
                PayIn = Transaction,
                IsSecurity = Security,
                PackageAccess = Security,
                Edited = Audit,
                Edit = Audit,
                eModifications = Audit,
                Modified_Records = Audit,
                UpdateItem = Audit,
                Administration = Configuration,
                PropertySettings = Configuration,
                SEMSETUP = Configuration,
                SettingsProtected = Configuration,
                Venue = Configuration,
                VenueMaintenance = Configuration,
                System_Update = System,
                CRS = WebUpload,
                Misc = System,
                eInformation = System,
                // the reports' (ZenviDex) names
                DayEnds = 9001,
                ReservationCharge = 9002,
                Setup = 9003
            }
            /// <summary>
            /// Reservation is 0 and None is 3, so General, an alias of None, is 3 and a default
            /// NoteEntity value means Reservation.
            /// </summary>
            public enum NoteEntity
            {
                Reservation = 0,
                Contact,
                Company,
                None,
                Quote,
                User,
                EmployeeGroups,
                // the desktop forms' (WelroVex) names
                Account = Company,
                EmployeeGroup = EmployeeGroups,
                General = None
            }
            public enum NoteEntityStatusTypes
            {
                Completed = 0,
                New,
                OverdueSingle,
                OverdueGroup
            }
            /// <summary>
            /// The ageing columns take 0 to 5, from current to totalDue; totAgeing below counts a
            /// different set of buckets, so days30 is 1 here but 2 there.
            /// </summary>
            public enum AgeingDays
            {
                current,
                days30,
                days60,
                days90plus,
                unallocPayments,
                totalDue
            }
            /// <summary>
            /// Adults is 0 and Unit 4, and each child member carries the digit of its name as its
            /// number.
            /// </summary>
            public enum GuestTypes
            {
                Adults = 0,
                Child1 = 1,
                Child2 = 2,
                Child3 = 3,
                Unit = 4
            }
            /// <summary>
            /// Each option is one bit from 1 to 32, so a replication set is an or of them, e.g.
            /// FrontDesk | Reservations | DayEnd is 38. The upper-case names are aliases of the
            /// same bits and carry no EnumMember attribute.
            /// </summary>
            [Flags]
            public enum ReplicateOptions
            {
                [System.Runtime.Serialization.EnumMember]
                SetupAdmin = 1,
                [System.Runtime.Serialization.EnumMember]
                FrontDesk = 2,
                [System.Runtime.Serialization.EnumMember]
                Reservations = 4,
                [System.Runtime.Serialization.EnumMember]
                StockControl = 8,
                [System.Runtime.Serialization.EnumMember]
                Accounting = 16,
                [System.Runtime.Serialization.EnumMember]
                DayEnd = 32,
                // the desktop forms' (WelroVex) names
                SETUP = SetupAdmin,
                FRONT_DESK = FrontDesk,
                SALES = Reservations,
                STOCK_CONTROL = StockControl,
                ACCOUNTING = Accounting,
                DAY_END = DayEnd
            };
            public enum  CashDenominationType
            {
                Note = 1,
                Coin
            }
            /// <summary>
            /// The ten month-end reports take 0 to 9 and each REP_ alias maps onto one of them,
            /// e.g. REP_TRIAL_BALANCE is TrialBalance (9); the other report names are written out
            /// in the 9001 range.
            /// </summary>
            public enum  ReportName
            {
                MonthlyMovement = 0,
                MonthEndBalance,
                IncomeAnalysis,
                Cashflow,
                CashflowSummary,
                PostingSummary,
                AccountPostingSummary,
                GLReconciliation,
                GLMovement,
                TrialBalance,
                // the reports' (ZenviDex) names
                Debtors = 9001,
                DepositsHeld = 9002,
                HouseStats = 9003,
                MonthEndGenericTotals = 9004,
                MonthEndSummary = 9005,
                REP_CASHFLOW_ANALY = Cashflow,
                REP_CASH_SUMMARY = CashflowSummary,
                REP_DEBT_MON_MOVE = MonthlyMovement,
                REP_GL_RECON = GLReconciliation,
                REP_GL_RECON_MON = GLMovement,
                REP_GL_SUMMARY = AccountPostingSummary,
                REP_INCOME_ANALY = IncomeAnalysis,
                REP_MONTH_END_BAL = MonthEndBalance,
                REP_POSTING_SUMMARY = PostingSummary,
                REP_TRIAL_BALANCE = TrialBalance,
                RoomAvailable = 9016,
                RoomByRoomStats = 9017,
                RoomStatistics = 9018,
                Transactions = 9019,
                VelroraMonthEnd = 9020
            }
            /// <summary>
            /// Unknown is 0, the default; the two other kinds are written as 2 and 3, and no member
            /// is 1.
            /// </summary>
            public enum BankswitchType
            {
                Unknown  = 0,
                VCS = 2,
                PayNow = 3
            }
            /// <summary>
            /// All is 0 and the report groups run from Custom at 1 to Stock at 8; the aliases land
            /// on those numbers, e.g. StockControl and Stock are both 8, and the remaining names
            /// are written out as 9001, 9002 and 9004.
            /// </summary>
            public enum ReportFilter
            {
                All = 0,
                Custom = 1,
                Reservations,
                FrontDesk,
                Debtors,
                Deposits,
                MonthEnd,
                Company,
                Stock,
                // the desktop forms' (WelroVex) names
                Reports_APPS_AccountTrack = Debtors,
                // the reports' (ZenviDex) names
                MonthEnds = MonthEnd,
                MonthEndAnalysis = MonthEnd,
                StockControl = Stock,
                CompanyReport = Company,
                Favourites = 9001,
                MgmtReports = 9002,
                R = 9004
            }
            public enum ReportType
            {
                AllOutstandingBalanceReport = 0,
                OutstandingBalanceReport,
                ForeCastingGroupsReport,
                // the reports' (ZenviDex) names
                AllBalances = 9001,
                BalancesForSpecifiedPeriod = 9002,
                ForecastingGroupReport = 9003,
                InHouseOutstanding = 9004,
                InHouseOutstandingCreditOnly = 9005,
                InHouseOutstandingDebitOnly = 9006
            }
            /// <summary>
            /// Backup to Documentation take 0 to 3, and PDF_BACKUP is a second name for
            /// Documentation, 3.
            /// </summary>
            public enum FTPFileType
            {
                Backup = 0,
                Download,
                Other,
                Documentation,
                // the desktop forms' (WelroVex) names
                PDF_BACKUP = Documentation
            }
            /// <summary>
            /// MSSQL is 0 and Access 1, the same numbers GarletorDBName gives the same names.
            /// </summary>
            public enum SdlDBName
            {
                MSSQL = 0,
                Access
            }
            /// <summary>
            /// OperatorType and ValueOption both count from 0, but their positions differ: Date is
            /// 4 here while DateValue is 2 in ValueOption, so a cast between them does not match
            /// names.
            /// </summary>
            public enum OperatorType
            {
                Lookup = 0,
                Int,
                Float,
                String,
                Date,
                Boolean,
                Profile
            }
            public enum ValueOption
            {
                NoValues = 0,
                UserValue,
                DateValue,
                BooleanValues,
                LookupValues,
                SearchValues,
                ProfileValues
            }
            public enum RecurrenceType
            {
                Daily = 1,
                Weekly,
                Monthly,
                Yearly
            }
            /// <summary>
            /// RunOrder is 1 and the setup kinds count on to Dietary at 11; no member is 0.
            /// </summary>
            public enum ShConfSetupTypes
            {
                RunOrder = 1,
                Setup,
                Technical,
                Flowers,
                Staff,
                Linen,
                Catering,
                Bar,
                Special,
                Other,
                Dietary
            }
        #endregion

        #region "Setup/Configuration Screens"

            /// <summary>
            /// Venue is 1 and the account kinds count up to DepositAccount at 12; NotAssigned is
            /// written as 0, so an unset account type has a name, and FITStay is a second name for
            /// Patron, 2. ContactTypeConsts gives similar kinds other numbers, e.g. DepositAccount
            /// is 11 there.
            /// </summary>
            public enum AccountTypeConsts
            {
                Venue=1,
                Patron,
                TravelAgent,
                TourOperator,
                Company,
                Other,
                Staff,
                PCO,
                Portal_Channel,
                IntTourOperator,
                Supplier,
                DepositAccount,
                // the reports' (ZenviDex) names
                NotAssigned = 0,
                FITStay = Patron
            }
            /// <summary>
            /// TravelAgent to InternetChannelOrWebsitePortal take 0 to 4 by position, and Customer
            /// and operators are written as 2 and 4. This numbering differs from AccountTypeConsts,
            /// where TravelAgent is 3, so the two enums do not convert into each other by cast.
            /// </summary>
            public enum AccountType
            {
                TravelAgent,
                TourOperator,
                IntTourOperator,
                CorporateCompany,
                InternetChannelOrWebsitePortal,
                Customer = 2,
                operators = 4,
                // the reports' (ZenviDex) names
                Agent = 9001,
                Ledger = 9002,
                RecurringSKA = 9003
            }
            public enum ProductTypeConsts
            {
                 System=1, 
                 Gratuity, 
                 SellingOptions 
            }
            /// <summary>
            /// Purchases is 1 and the types count on to WriteOff at 14; where a number is skipped
            /// the next member is written out, as DepositRefund is 9 because 8 is the number
            /// ExpenseType gives Transfer. GratuityDebit is 26 and BPayRefund 30.
            /// </summary>
            public enum ExpenseTypeConsts
            {
                Purchases = 1,
                Commissions,
                Promotions,
                Staff,
                Discount,
                CommissionsPaid,
                Refund,
                DepositRefund = 9,
                RefundCash,
                RefundCreditCard,
                RefundBankTransfer,
                RetainedCredit,
                WriteOff,
                GratuityPaidCash = 17,
                GratuityPaidCreditCard = 18,
                GratuityPaidBankTransfer = 19,
                DepositBalanceDue = 21,
                StaffSale,
                Consumable,
                CreditNoteSales,
                StockTakeVariance,
                GratuityDebit,
                EmployeeCommissionPos,
                EmployeeCommissionRes,
                EmployeeCommissionConf,
                BPayRefund,
                /// <summary>
                /// These members reuse numbers named above or fill gaps left there: CreditCard is
                /// RefundCreditCard (11) and Discrepancies is StockTakeVariance (25), while Returns
                /// (15), Shrinkage (16) and CushCheque (20) take numbers no earlier member used.
                /// </summary>
                CreditCard = RefundCreditCard,
                Returns = 15,
                Shrinkage = 16,
                CushCheque = 20,
                Discrepancies = StockTakeVariance,
                // the cash-up's (SharedUtils) names: the employee commissions, and its gratuity and rounding types
                // (ids after ExpenseType's, which share SdlExpenseTypes)
                POSCommission = EmployeeCommissionPos,
                ReservationsCommission = EmployeeCommissionRes,
                ConferenceCommission = EmployeeCommissionConf,
                /// <summary>
                /// PosGratuity is written as 42, one past ExpenseType's last cash-up member,
                /// ReplacedVoucher at 41; the gratuity and rounding types after it count on to
                /// Rounding at 46, and ExpenseTypeEnum continues from Rounding + 1.
                /// </summary>
                PosGratuity = 42,
                ConferenceGratuity,
                AccommodationGratuity,
                GratuityThresholdPOS,
                Rounding
            }
            /// <summary>
            /// Cash is 1 and the types count up to PostalOrder at 5; 6, 10, 11, 18, 19 and 21 have
            /// no member here, and DebitCard, InternetCC, PayOut and the last member are written as
            /// 7, 12, 20 and 22 to restart the count after each gap. ePaymentType gives 6 the name
            /// Cheque2.
            /// </summary>
            public enum PaymentTypeConsts
            {
                Cash = 1,
                CreditCard,
                Cheque,
                BankTransfer,
                PostalOrder,
                DebitCard=7,
                InternetTransfer,
                Transfer,
                InternetCC=12,
                Payment,
                ForexCash,
                ForexTravellersCheques,
                Change,
                mPay,
                PayOut=20,
                Zapper=22
            }
            /// <summary>
            /// Unallocated is 1 and the system products count up to DeliveryFee at 4; Product,
            /// SpecialProducts, SpecialCategoryProductID and ProductTypes restate some of these
            /// numbers by cast.
            /// </summary>
            public enum ProductConsts
            {
                Unallocated=1,
                GratuityDebit,
                CancellationFee,
                DeliveryFee
            }
            public enum DateSelectionConsts
            {
                Effective = 0,
                Capture
            }
            public enum RoundOption
            {
                None = 0,
                Whole=1,
                Tenth=10
            }
            public enum ChargePackageExtrasOn
            {
                AccomConference = 0,
                Accommodation,
                Conference
            }
            /// <summary>
            /// None is -1 and the three periods are 1 to 3, so the numbers are positions in the
            /// list, not day counts: FourteenDays is 2, not 14. No member is 0, so a default value
            /// has no name.
            /// </summary>
            public enum BackupSetting 
            {
                None=-1,
                SevenDays=1,
                FourteenDays,
                ThirtyDays
            }
            public enum UpdateDocsFieldsEnums
            {
                Custom,
                Deposit,
                Confirmation,
                PreCheckIn,
                EGuestSent,
                EGuestReceive,
                AutoCancelSent
            }
        #endregion

        #region "Rates"

            /// <summary>
            /// standard to all are written out as 0 to 4, then noRateReservation follows as 5 and
            /// RateConferenceOnly as 6. The upper-case aliases reuse those numbers, e.g. ALLRATES
            /// and RateExtEntity are both all (4) and Liability is rates (1).
            /// </summary>
            public enum RateConsts
            {
                standard = 0,
                rates = 1,
                packages = 2,
                internet = 3,
                all = 4,
                noRateReservation,
                // the desktop forms' (WelroVex) names
                RateConferenceOnly,
                ALLRATES = all,
                JUST_RATES = rates,
                JUST_PACKAGES = packages,
                ACCOMODATION = standard,
                Liability = rates,
                RateExtEntity = all
            }
            /// <summary>
            /// Unit, Volume and Weight are 0 to 2, and nearly every other name is an alias of one
            /// of them. mililiters has no initializer and follows the alias Kilogram (2), so it is
            /// 3, a number of its own; Fixed and Other are written as mililiters + 1, which is 4.
            /// </summary>
            public enum MeasurementTypes
            {
                Unit = 0,
                Volume,
                Weight,
                PerUnit = Unit,
                Litre = Volume,
                liters = Volume,
                Kilogram = Weight,
                mililiters,
                Volumes = Volume,
                Weights = Weight,
                Liquid = Volume,
                Units = Unit,
                Dry = Weight,
                // the desktop forms' (WelroVex) names
                Gram = Weight,
                GRAM = Weight,
                Kgs = Weight,
                MassBased = Weight,
                Millilitre = Volume,
                MILLILITRE = Volume,
                Litres = Volume,
                VolumeBased = Volume,
                None = Unit,
                NONE = Unit,
                NotSpecified = Unit,
                Unspecified = Unit,
                Fixed = mililiters + 1,
                Portion = Unit,
                Bulk = Weight,
                // the stock take's (SharedUtils) names
                Grams = Weight,
                Solid = Weight,
                Mls = Volume,
                Item = Unit,
                Other = mililiters + 1,
                // the desktop forms' (WelroVex) names
                ProductKG = Weight
            }
            /// <summary>
            /// do not change order or delete as it looks up the Rate type in database, Keep perUnit first
            /// </summary>
            public enum RateTypeConsts
            {
                /// <summary>
                /// perUnit is 0, perPerson 1 and Sliding 2; Constants.KRateTypeUnit,
                /// Constants.KRateTypepp and ProductRatingTypes copy 0 and 1 by cast, so they
                /// follow any renumbering here.
                /// </summary>
                perUnit = 0,
                perPerson,
                Sliding,
                // the desktop forms' (WelroVex) names
                kUnit = perUnit,
                kPerPerson = perPerson,
                kSlidingScale = Sliding
            }
            //The day names's integer value corresponds to the day_type value in sh_DayNameLookup
            public enum DayType
            {
                /// <summary>
                /// The numbers 0 for Sunday to 6 for Saturday are the ones System.DayOfWeek uses,
                /// so a DayOfWeek value cast to DayType keeps its day.
                /// </summary>
                Sunday=0,
                Monday=1,
                Tuesday=2,
                Wednesday=3,
                Thursday=4,
                Friday=5,
                Saturday=6
            }
            public enum BookingIntervals
            {
                /// <summary>
                /// Each member but None has the value its name spells out, 15 to 120, so the number
                /// can be used as it stands; None is 0.
                /// </summary>
                None = 0,
                Fifteen = 15,
                Thirty = 30,
                FortyFive = 45,
                Sixty = 60,
                OneTwenty = 120   
            }
            /// <summary>
            /// First to Forth take 0 to 3 by position and Last is 4.
            /// </summary>
            public enum OffsetType
            {
                First,
                Second,
                Third,
                Forth,
                Last
            }
            /// <summary>
            /// ApplyRate is 1 and the rule kinds count up to BuyProdsFromCatForPrice at 9; no
            /// member is 0.
            /// </summary>
            public enum POSRateRuleType
            {
                ApplyRate = 1,
                BuyGetFree,
                BuyGetDiscount,
                BuyGetFreeProduct,
                BuyCatGetDiscPerc,
                BuyCatGetDisc,
                BuyProdCatGetDiscPerc,
                BuyGetCheapestFree,
                BuyProdsFromCatForPrice
            }
            public enum KeyType
            {
                Data,
                Sequence,
                AutoInc
            }
            public enum ModifierRuleType
            {
                FirstFree = 1,
                MaxOrder,
                MaxOrderPerGroup,
                BuyGetDiscount,
                BuyGetDiscountPerc
            }
        #endregion

        #region "Finance"

            /// <summary>
            /// Each base date is written out from 0 to 3, so reordering the members does not change
            /// their numbers; FromResArrival, 0, is the default.
            /// </summary>
            public enum DepositDateType
            {
                FromResArrival = 0,
                FromResCreated = 1,
                FromFirstAccTransCaptured = 2,
                FromUserSelected = 3
            }
            /// <summary>
            /// The eight flows take 0 to 7; the CFL_ aliases cover only the first five, CommPaid to
            /// Refunds.
            /// </summary>
            public enum cashFlowTypes
            {
                CommPaid = 0,
                CommWriteOff,
                PayRec,
                DepRec,
                Refunds,
                UnpaidTips,
                Tips,
                RetainedTips,
                // the reports' (ZenviDex) names
                CFL_COMPAID = CommPaid,
                CFL_COMWOFF = CommWriteOff,
                CFL_PAYMENT = PayRec,
                CFL_DEPOSIT = DepRec,
                CFL_REFUND = Refunds
            }
            /// <summary>
            /// Unspecified is 0 and the others are 2 to 5, with nothing at 1. These are not the
            /// numbers of ReservationStatusConsts, where Provisional is 0 and Confirmed 1, so only
            /// Inhouse (2) matches a same-named status there.
            /// </summary>
            public enum functions
            {
                Unspecified = 0,
                Inhouse = 2,
                Provisional = 3,
                Confirmed = 4,
                Activeout = 5
            }
            public enum TaxLabels
            {
                A,
                B,
                C1,
                C2,
                C3,
                D,
                I,
                T
            }
            /// <summary>
            /// Reservations is 0 and Accounts 1; CasualSales is written as 3, leaving 2 without a
            /// name.
            /// </summary>
            public enum transactionType
            {
                Reservations = 0,
                Accounts,
                CasualSales = 3
            }
            public enum typeType
            {
                Accommodation = 0,
                NonAccommodation,
                ConferenceSetup
            }
            /// <summary>
            /// Unspecified is 0 and the debt kinds count up to ActiveOutRes at 6.
            /// </summary>
            public enum debtTypes
            {
                Unspecified = 0,
                Debtor,
                GuestDebtor,
                ProvisionalRes,
                ConfirmedRes,
                InhouseRes,
                ActiveOutRes
            }
            /// <summary>
            /// created to MealPlanCustomLayout1 take 0 to 23 by position, and each later report
            /// with a number of its own is written out between 9001 and 9059. The aliases mixed in,
            /// such as CancelRes (1) or NoShow (8), reuse a position number; since every non-alias
            /// after the first block carries an explicit value, their placement shifts nothing.
            /// </summary>
            public enum repType
            {
                created = 0,
                cancelled,
                current,
                DetailedCancelledReservations,
                PaxList,
                AvailabilityByProductType,
                ReservationsByProductType,
                DoubleBookings,
                NowShow,
                GroupPaxList,
                CancelledPercentage,
                IncomeByRoom,
                AvailabilityByProduct,
                MealPlan,
                CateringForecast,
                QuoteEmails,
                Quotes,
                ReservationContact,
                RoomTypeHF,
                ThreeMonthForecast,
                GuestOnlineComments,
                PayPercentage,
                BookingsAndCancellations,
                MealPlanCustomLayout1,
                // the reports' (ZenviDex) names
                AccListing = 9001,
                AccListingOriginalRates = 9002,
                ActivityFrequency = 9003,
                ArrivalsAndDepartures = 9004,
                AutoGeneratedEmails = 9005,
                AvailRooms = 9006,
                AvailRoomsProd = AvailabilityByProduct,
                Availability = 9007,
                AverageDay = 9008,
                AveragePerGuestPerNight = 9009,
                BookingAndCancellations = BookingsAndCancellations,
                BookingCancel = BookingsAndCancellations,
                BookingSummary = 9011,
                Bought_In = 9012,
                Bug26891 = 9013,
                BusinessSourceMethod = 9014,
                CRSDoubleBooking = 9015,
                CancelRes = cancelled,
                CanceledReservs = 9016,
                Cancelled = 9017,
                CancelledInquiries = 9018,
                CancelledReservation = 9019,
                CancelledReservations = 9020,
                CancelledTransaction = 9021,
                CanclePercentage = CancelledPercentage,
                CheckingInHistory = 9022,
                ConfListing = 9023,
                ConvertedInquiries = 9024,
                CurRes = current,
                Current = 9025,
                DetailedArrivals = 9026,
                DoubleResCheck = DoubleBookings,
                ExpectedOut = 9027,
                FrequencyReport = 9028,
                GOSServiceRequest = 9029,
                GOSServiceRequests = 9030,
                HistoryAndForecast = 9031,
                IncomeAnalysisByRoom = IncomeByRoom,
                InhouseReservationsandTVGuests = 9032,
                InquirySummary = 9033,
                ListByCountry = 9034,
                MealPlanCustomLayout = MealPlanCustomLayout1,
                ModifiedReservations = 9035,
                MonthlyBookingsByRoom = 9036,
                NewB = 9037,
                NewRes = created,
                NoShow = NowShow,
                NoShows = 9038,
                OOOInOut = 9039,
                OOOYearlyExp = 9040,
                OccupacyTimeline = 9041,
                PackagesByType = 9042,
                Paxlist = PaxList,
                PaymentPercentage = PayPercentage,
                PercPayment = 9043,
                ProductAvailability = 9044,
                RejoinedResScreen = 9045,
                ReservationActivityAccounting = 9046,
                ReservationRevenue = 9047,
                ReservationSponsor = 9048,
                ReservationsCustom1 = 9049,
                ReservationsCustom2 = 9050,
                ReservationsCustom3 = 9051,
                ReservationsCustom4 = 9052,
                ReservationsCustom5 = 9053,
                ReservationsListDaily = 9054,
                ReservationsWithComp = 9055,
                ReservsByProdType = ReservationsByProductType,
                RoomOccupancy = 9056,
                RoomTypeHistoryForecast = RoomTypeHF,
                RoomTypeSalesHistory = 9057,
                RoomsAvailable = 9058,
                RoomsSold = 9059
            }
            /// <summary>
            /// The buckets take 0 to 6, from current to balance; days7 sits at 1, so days30 is 2
            /// here.
            /// </summary>
            public enum totAgeing
            {
                current,
                days7,
                days30,
                days60,
                days90,
                days120,
                balance
            }
            /// <summary>
            /// sales to payments take 0 to 4; the INC_ aliases cover the first four, and payments
            /// has no alias.
            /// </summary>
            public enum incomeTypes
            {
                sales = 0,
                levies,
                expenses,
                reversals,
                payments,
                // the reports' (ZenviDex) names
                INC_CHARGES = sales,
                INC_LEVIES = levies,
                INC_EXPENSES = expenses,
                INC_REVERSALS = reversals
            }
            /// <summary>
            /// proforma is 1, invoice 2 and depositproforma 3; no member is 0.
            /// </summary>
            public enum invType
            {
                proforma = 1,
                invoice,
                depositproforma
            }
            public enum deleteType
            {
                Reservation = 0,
                Quote,
                QuoteConf
            }
            /// <summary>
            /// BookedBy, BusinessSource and Nationality are 0 to 2, and the ReportBy names are
            /// separate numbers, 9001 to 9003, not aliases, so ReportByNationality does not equal
            /// Nationality.
            /// </summary>
            public enum SuReservationAnalysisReportType
            {
                BookedBy = 0,
                BusinessSource,
                Nationality,
                // the reports' (ZenviDex) names
                ReportByBookedBy = 9001,
                ReportByBusinessSource = 9002,
                ReportByNationality = 9003
            }
            /// <summary>
            /// The six reports take 0 to 5 and the report names in the 9001 block are separate
            /// numbers, so ManageDept (9005) does not equal ManageByDept (5).
            /// </summary>
            public enum FennolioTransactionReportName
            {
                Transaction = 0,
                POSRevenue,
                RateOccupancy,
                IncomeBySalesType,
                CashFlowForecast,
                ManageByDept,
                // the reports' (ZenviDex) names
                AddToResBalance = 9001,
                AverageRate = 9002,
                EmployeeMeals = 9003,
                EmployeeMealsDetail = 9004,
                ManageDept = 9005,
                PropertySales = 9006,
                RatesForReservation = 9007,
                RevenueBySalesTypes = 9008,
                RevenueCentre = 9009,
                RoomTotals = 9010,
                TransactionLog = 9011
            }
            /// <summary>
            /// All is 0 and Reversals 5; MEF_ALL is a second name for All.
            /// </summary>
            public enum MonthEndFilter
            {
                All = 0,
                Charges,
                Levies,
                Expenses,
                Payments,
                Reversals,
                // the reports' (ZenviDex) names
                MEF_ALL = All
            }
            /// <summary>
            /// Each export kind is one bit from 1 to 16, so several combine with or, e.g. Debtors |
            /// Sales is 6; there is no Flags attribute, so ToString of a combination gives the
            /// number.
            /// </summary>
            public enum ShExportTypes
            {
                Creditors = 1,
                Debtors = 2,
                Sales = 4,
                Receipts = 8,
                CasualSales = 16
            }
        #endregion

        #region "Contact"

            /// <summary>
            /// With the Flags attribute, a combined value such as Email | PhoneCell (17) turns into
            /// a comma-separated list of names in ToString; Mobile is a second name for the
            /// PhoneCell bit, 16.
            /// </summary>
            [Flags]
            public enum CommunicationType 
            {
                Email = 1, 
                Mail = 2,             
                PhoneHome = 4,
                PhoneWork = 8,
                PhoneCell = 16,
                Fax = 32,
                // the desktop forms' (WelroVex) names
                Mobile = PhoneCell
            }
            /// <summary>
            /// Unknown is 0, so an unset card type reads as Unknown; the card kinds take 1 to 5,
            /// and the Constants enum copies the first four by cast.
            /// </summary>
            public enum CreditCardTypeConsts
            {
                Unknown = 0,
                MasterCard=1,
                Visa,
                AmericanExpress,
                DinersClub,
                Discovery
            }
            /// <summary>
            /// The dashboard items count from 1 up to ManagementAlerts at 13; no member is 0.
            /// </summary>
            public enum DashboardItems
            {
                AllReservations = 1,
                ArrivalsAndDepartures,
                IncomeAnalysis,
                Cashflow,
                ProjectedIncome,
                DepositAnalysis,
                OccupancyAnalysis,
                EmployeeTasksAnalysis,
                OwnTasks,
                BookingsAnalysis,
                DailyManagementStats,
                Revenue,
                ManagementAlerts
            }
            /// <summary>
            /// Pending, Completed and Cancelled are written as 3, 4 and 5; 0 to 2 have no name, so
            /// a default value of this enum is unnamed.
            /// </summary>
            public enum TaskStatusesConsts
            {
                Pending = 3,
                Completed = 4,
                Cancelled = 5
            }
            /// <summary>
            /// Customer is 1 and the kinds count up to Other at 6; PCO, IntTourOperator and
            /// DepositAccount are written as 8, 10 and 11, leaving 7 and 9 unnamed. Several kinds
            /// differ from AccountTypeConsts, e.g. Customer is 1 here and Patron 2 there, and
            /// ETableEntries.eTableId2 draws GuestContactType from this enum and
            /// CustomerAccountType from that one.
            /// </summary>
            public enum ContactTypeConsts
            {
                Customer = 1,
                Employee,
                TravelAgent,
                TourOperator,
                Company,
                Other,
                PCO = 8,
                IntTourOperator = 10,
                DepositAccount = 11
            }
            public enum DataTables
            {
                User = 1,
                ReservationReason,
                MarketCategory,
                CustomDocument,
                ReservationText3
            }
            /// <summary>
            /// Each member is one bit from 1 to 16, so they combine with or; there is no Flags
            /// attribute.
            /// </summary>
            public enum DataTypes
            {
                General = 1,
                BankDetails = 2,
                Contacts = 4,
                ContactDetails = 8,
                RateDetails = 16
            }
        #endregion

        #region "Tent"
            /// <summary>
            /// IsAccommodation is 0, so a default value of this enum is the accommodation kind, and
            /// most of the names below are aliases that map other code's spellings onto a small set
            /// of kinds.
            /// </summary>
            public enum ProductTypeTypes
            {
                IsAccommodation = 0,
                NonAccommodation,
                IsConference,
                IsNone,
                Accommodation = IsAccommodation,
                UseRooms = IsAccommodation,
                Normal = NonAccommodation,
                SessionRoom = IsConference,
                /// <summary>
                /// Rental has to be written as IsNone + 1, 4: the alias just before it,
                /// SessionRoom, is 2, so without the initializer Rental would become 3 and equal
                /// IsNone. IsCategory and Scales follow as 5 and 6.
                /// </summary>
                Rental = IsNone + 1,
                IsCategory,
                Scales,
                NORMAL = Normal,
                CATEGORY = IsCategory,
                /// <summary>
                /// RECIPE is anchored at Scales + 1, 7, because the alias before it, CATEGORY, is
                /// 5; Service, Membership and Loose then follow as 8, 9 and 10.
                /// </summary>
                RECIPE = Scales + 1,
                // the desktop forms' (WelroVex) names
                Service,
                Membership,
                Loose,
                ForConfiguration = IsCategory,
                Accom = IsAccommodation,
                Room = IsAccommodation,
                ROOM = IsAccommodation,
                Rooms = IsAccommodation,
                Conference = IsConference,
                Conferencing = IsConference,
                Category = IsCategory,
                Other = NonAccommodation,
                // the category form's third kind beside Accom and Conference (FennolioProducType's Other), and the POS rate
                // rules' categories: the non-accommodation ones (FennolioPOSRateRules)
                Activity = NonAccommodation,
                TicketType = NonAccommodation,
                Product = NonAccommodation,
                Sales = NonAccommodation,
                Inventory = NonAccommodation,
                PRODUCTLINE = NonAccommodation,
                Resource = Rental,
                AV = Rental,
                // the reports' (ZenviDex) names
                ConferenceRooms = IsConference,
                Standard = IsAccommodation,
                /// <summary>
                /// Extra to Levy are written out in the 9001 range except Function, which is
                /// IsConference (2); ProductTypeType.AccessoryWithStay takes Extra's 9001 by cast.
                /// </summary>
                Extra = 9001,
                Food = 9002,
                Function = IsConference,
                Ground = 9004,
                Hotel = 9005,
                Services = 9006,
                Levy = 9007
            }
        #endregion

        #region "Reservations"

            /// <summary>
            /// The four reports take 0 to 3; the names in the 9001 block are separate numbers, not
            /// aliases.
            /// </summary>
            public enum ReservationStatsReportType
            {
                ForwardBookingsAgainstLastYearActuals = 0,
                VarianceSummary,
                BookingsByStatus,
                BookingsByStatusDetail,
                // the reports' (ZenviDex) names
                Arrival = 9001,
                Booking = 9002,
                BookingsByStatusReportDetailed = 9003,
                Period = 9004,
                RejoinedbyMonth = 9005
            }
            public enum ReservationTypes
            {
                Normal = 0,
                Complimentary,
                Special,
                Staff,
                Educational,
                DayVisit,
                Cancelled,
                // the desktop forms' (WelroVex) names
                @short = DayVisit
            }
            /// <summary>
            /// Provisional to Blocked take 0 to 5, and the status enums further down restate these
            /// numbers by cast. Pending and Option are aliases of Provisional (0), and Reservation
            /// of Confirmed (1).
            /// </summary>
            public enum ReservationStatusConsts
            {
                Provisional = 0,
                Confirmed,
                InHouse,
                CheckedOut,
                ActiveOut,
                Blocked,
                Pending = Provisional,
                // the reports' (ZenviDex) names
                In_House = InHouse,
                Departed = CheckedOut,
                Option = Provisional,
                Reservation = Confirmed
            }
            public enum ReturnedTypes
            {
                None = 0,
                Empties,
                Returns,
                VoidStock
            }
            /// <summary>
            /// None is 0 and Allowed 3; IsAllowed_Skip_To_ChangeStatus follows Allowed as 4, and
            /// IsAllowed comes after it, so as an alias of 3 it changes no implicit number.
            /// </summary>
            public enum StatusChangeAllowed
            {
                None = 0,
                CheckOut,
                ActiveOut,
                Allowed,
                // the desktop forms' (WelroVex) names
                IsAllowed_Skip_To_ChangeStatus,
                IsAllowed = Allowed
            }

            public enum DiscountReasons
            {
                ZapperVoucher = 1
            }
        #endregion

        #region "Invoice"

            /// <summary>
            /// Guest is 0 and the invoice kinds count up to PFDepositAcc at 7, with Reservation as
            /// a second name for Guest.
            /// </summary>
            public enum InvoiceType
            {
                Guest =0,
                Account,
                Custom,
                PFGuest,
                PFAccount,
                PFCustom,
                PFDeposit,
                PFDepositAcc,
                // the desktop forms' (WelroVex) names
                Reservation = Guest,
                Adjustments,
                AccountAdjustments
            }
            /// <summary>
            /// Guest is 0 and GroupResponsible 6; all the aliases come after GroupResponsible, so
            /// they change no implicit number, and Proforma and LevGuest are both Guest (0).
            /// </summary>
            public enum InvoiceTypeConsts
            {
                Guest =0,
                Account,
                AccountOnly,
                GroupGuest,
                GroupAccount,
                Reservation,
                GroupResponsible,
                // the desktop forms' (WelroVex) names
                SimpleReservationInvoice = Guest,
                SimpleAccountInvoice = Account,
                GroupReservationInvoice = GroupGuest,
                GroupAccountInvoice = GroupAccount,
                Corporate = AccountOnly,
                LevGuest = Guest,
                LevAcco = Account,
                Proforma = Guest
            }
            /// <summary>
            /// Guest is 1, so no member is 0; Other is OtherGuest, 3.
            /// </summary>
            public enum InvResp
            {
                Guest = 1,
                Account,
                OtherGuest,
                Group,
                // the desktop forms' (WelroVex) names
                Other = OtherGuest
            }
            /// <summary>
            /// Version5Docs is 1 and PDF 4; Pdf and PDF are separate identifiers with the same
            /// value 4, and Doc and Word name 1 and 2.
            /// </summary>
            public enum InvoiceFormat
            {
                Version5Docs =1,
                NewTemplates,
                HTML,
                PDF,
                // the desktop forms' (WelroVex) names
                Doc = Version5Docs,
                Word = NewTemplates,
                Pdf = PDF
            }
            public enum ImportedDocTypes
            {
                Res = 0,
                Products,
                Contacts,
                Companies,
                Revenues
            }
            public enum InvoiceDisplay
            {
                Transaction=0,
                Product,
                ProductType,
                Custom
            }
            public enum InvoiceSummarise
            {
                None = 0,
                DayPrice,
                CategoryPrice,
                Single,
                CategoryOnly,
                ProductPrice,
                Day
            }
            /// <summary>
            /// ID, Main, Required and Visible are the bits 1, 2, 4 and 8, so a column's settings
            /// combine into one number, e.g. Main | Visible is 10; no Flags attribute is set.
            /// </summary>
            public enum ColumnFlag
            {
                ID = 1,
                Main = 2,
                Required = 4,
                Visible = 8
            }
        #endregion

        #region "Product"

            /// <summary>
            /// Every channel has a written-out number, so the order of declaration does not affect
            /// any of them; Channels and WebResChannels restate two of these numbers by cast.
            /// </summary>
            public enum ChannelID : int
            {
                Lordalia = 1,
                In1 = 11,
                eRes = 12,
                Staah = 42,
                JalvaNix = 52,
                BookVenues = 73,
                Lite = 76,
                BookingCom = 84,
                NBridge = 156,
                Expedia = 157,
                Agoda = 293,
                TripAdvisor = 494,
                Sabre = 493,
                MyAllocator = 492,
                TravelBook = 495,
                HostelWorld = 512,
                RoomPriceGenie = 535,
                IPMagix = 536,
                ExperienceHotel = 537,
                AirBNB = 545,
                TravelFindMe = 548,
                Su = 549,
                Tourvest = 556,
                MagixMobile = 557,
                EasyHotel = 558
            }

            /// <summary>
            /// Summary to Itemisation take 0 to 3; the aliases after them each pick one of these
            /// views, Reservation the invoice view (2) and every other alias the detailed view (1).
            /// </summary>
            public enum TransactionViewConsts
            {
                Summary = 0,
                Detailed,
                Invoice,
                Itemisation,
                // the client's (DorraVan) views: the invoice lines of a reservation, else every line
                Reservation = Invoice,
                Arrival = Detailed,
                ShowZeroValueLines = Detailed,
                TransactionViewConst_Folio = Detailed,
                ALL_TRANSACTIONS = Detailed,
                ConfBookingTransactions = Detailed
            }
            public enum MealCategoryTimes
            {
                Breakfast=1,
                Lunch,
                Dinner
            }
            public enum ShProductTypeGrading
            {
                Doubles = 0,
                Twins,
                Units,
                Singles,
                Suites,
                SpecialSuites
            }

        #endregion

        #region "CMS"

            public enum CMSCalendarViews
            {
                Month = 0,
                Week,
                Day
            }

        #endregion

        #region "Sql Milestone"

            /// <summary>
            /// This nested enum is named Environment, so inside the Enums class that simple name
            /// means this enum, and code here that wants System.Environment has to write it in
            /// full. Local is 1 and Beta 5.
            /// </summary>
            public enum Environment : int
            {
                Local = 1,
                Demo = 2,
                Debug = 3,
                Live = 4,
                Beta = 5
            }

            /// <summary>
            /// These device numbers, 1 to 5, begin a numbering the later device enums carry on:
            /// ESiDevices adds 6, InterfacesESD 7 and ESDDeviceTypes 8 and 9, while ESDDevices uses
            /// 9001.
            /// </summary>
            public enum ESDDevice : int
            {
                SignetPlus = 1,
                InspurIS100 = 2,
                DateCSFP700 = 3,
                EFRIS = 4,
                ZIMRA = 5
            }

            public enum SlipTypes : int
            {
                Order = 0,
                Docket = 1,
                Cashup = 2,
                Payout = 3,
                PlateControl = 4,
                CashDrawer = 5
            }

            /// <summary>
            /// ShTests is 0 and None is a second name for it; ShBOS to ShConvert and Housekeeping
            /// to SAOOS are single bits, 1 to 4096 and 16384 to 131072. The names after APIServer
            /// reuse numbers listed above, e.g. Res and PMS are RES (2) and GetSetUp is APIServer's
            /// 8227, and they carry no EnumMember attribute.
            /// </summary>
            [Flags]
            public enum ShAppTypes : int
            {
                [System.Runtime.Serialization.EnumMember]
                ShTests = 0,
                [System.Runtime.Serialization.EnumMember]
                ShBOS = 1,
                [System.Runtime.Serialization.EnumMember]
                RES = 2,
                [System.Runtime.Serialization.EnumMember]
                ShRESTORE = 4,
                [System.Runtime.Serialization.EnumMember]
                ShBANK = 8,
                [System.Runtime.Serialization.EnumMember]
                ShINT = 16,
                [System.Runtime.Serialization.EnumMember]
                DBMaint = 32,
                [System.Runtime.Serialization.EnumMember]
                ShCSales = 64,
                [System.Runtime.Serialization.EnumMember]
                CMS = 128,
                [System.Runtime.Serialization.EnumMember]
                CSS = 256,
                [System.Runtime.Serialization.EnumMember]
                ShServer = 512,
                [System.Runtime.Serialization.EnumMember]
                NB = 1024,
                [System.Runtime.Serialization.EnumMember]
                POS = 2048,
                [System.Runtime.Serialization.EnumMember]
                ShConvert = 4096,
                [System.Runtime.Serialization.EnumMember]
                POSAdmin = 8192,
                [System.Runtime.Serialization.EnumMember]
                WCF = 8193,
                [System.Runtime.Serialization.EnumMember]
                ACC = 8194,
                [System.Runtime.Serialization.EnumMember]
                CRS = 8195,
                [System.Runtime.Serialization.EnumMember]
                WEB = 8196,
                [System.Runtime.Serialization.EnumMember]
                LITE = 8197,
                [System.Runtime.Serialization.EnumMember]
                TEL = 8198,
                [System.Runtime.Serialization.EnumMember]
                SMS = 8199,
                [System.Runtime.Serialization.EnumMember]
                POSI_P = 8200,
                [System.Runtime.Serialization.EnumMember]
                POSI_G = 8201,
                [System.Runtime.Serialization.EnumMember]
                POSI_O = 8202,
                [System.Runtime.Serialization.EnumMember]
                DEMO = 8203,
                [System.Runtime.Serialization.EnumMember]
                GOA = 8204,
                [System.Runtime.Serialization.EnumMember]
                POSAPP = 8205,
                [System.Runtime.Serialization.EnumMember]
                CHECKIN = 8206,
                [System.Runtime.Serialization.EnumMember]
                CHECKOUT = 8207,
                [System.Runtime.Serialization.EnumMember]
                EGUESS = 8208,
                [System.Runtime.Serialization.EnumMember]
                EPAY = 8209,
                [System.Runtime.Serialization.EnumMember]
                MJEST = 8210,
                [System.Runtime.Serialization.EnumMember]
                MPAY = 8211,
                [System.Runtime.Serialization.EnumMember]
                PAS = 8212,
                [System.Runtime.Serialization.EnumMember]
                SAGEONE = 8213,
                [System.Runtime.Serialization.EnumMember]
                GREVUE = 8214,
                [System.Runtime.Serialization.EnumMember]
                REM = 8215,
                [System.Runtime.Serialization.EnumMember]
                SCHAN = 8216,
                [System.Runtime.Serialization.EnumMember]
                SITE = 8217,
                [System.Runtime.Serialization.EnumMember]
                STAAH = 8218,
                [System.Runtime.Serialization.EnumMember]
                Trevpar = 8219,
                [System.Runtime.Serialization.EnumMember]
                eGuest = 8220,
                [System.Runtime.Serialization.EnumMember]
                eRes = 8221,
                [System.Runtime.Serialization.EnumMember]
                HW = 8222,
                [System.Runtime.Serialization.EnumMember]
                RM = 8223,
                [System.Runtime.Serialization.EnumMember]
                REP = 8224,
                [System.Runtime.Serialization.EnumMember]
                LordaliaWeb = 8225,
                [System.Runtime.Serialization.EnumMember]
                BPay = 8226,
                [System.Runtime.Serialization.EnumMember]
                Housekeeping = 16384,
                [System.Runtime.Serialization.EnumMember]
                OOS = 32768,
                [System.Runtime.Serialization.EnumMember]
                ECOM = 65536,
                [System.Runtime.Serialization.EnumMember]
                SAOOS = 131072,
                [System.Runtime.Serialization.EnumMember]
                APIServer = 8227,
                // the desktop forms' (WelroVex) names
                GetSetUp = 8227,
                Pos = POS,
                Res = RES,
                Cms = CMS,
                ConferencenManagement = CMS,
                Accommodation = RES,
                Restaurant_Pub = POS,
                Desk = POS,
                None = ShTests,
                // the desktop forms' (WelroVex) names
                PMS = RES
            }

            /// <summary>
            /// None is 0 and the providers are written out from 1 to 5.
            /// </summary>
            public enum KeyCardProviders : int
            {
                None = 0,
                Salto = 1,
                Ving = 2,
                Adel = 3,
                Miwa = 4,
                HotelTronix = 5
            }
            public enum KeyCardUserGroups : int
            {
                Regular_Guest = 1
            }

        #endregion

        #region "POS"
            public enum ActivityProviders : int
            {
                None = 0,
                Activitar = 1
            }
        #endregion

        #region Payment Devices
            public enum PaymentDeviceModel : int
            {
                D220S920 = 1,
                S300 = 2
            }

        #endregion

        #region Payment Devices
            /// <summary>
            /// Sale is 1 and the others follow up to Reconciliation at 4; no member is 0.
            /// </summary>
            public enum PayBayTransactionType : int
            {
                Sale = 1,
                Refund,
                Reversal,
                Reconciliation
            }
        #endregion

        #region "Actual"
        /// <summary>
        /// Income is 0, Expense 1 and OpenBalance 2; nearly every other name, from Room onwards, is
        /// another name for 0, so any of them compares equal to Income, and txMisc is Expense, 1.
        /// </summary>
        public enum TransactionTypes
        {
            Income = 0,
            Expense,
            OpenBalance,
            Room = Income,
                // the desktop forms' (WelroVex) names
            NONE = Income,
            None = Income,
            kNone = Income,
            Charge = Income,
            UndefinedTransaction = Income,
            ANY = Income,
            Adjustment = Expense,
            Debit = Income,
            Normal = Income,
            Payment = Income,
            Primary = Income,
            Sales = Income,
            Sasha = Income,
            // the miscellaneous lines the desk saves with an expense type (write-offs, SuhExpense)
            txMisc = Expense
        }
        #endregion

        #region "Delivery-Start"
        /// <summary>
        /// NotCompleted is 0, the default, and the states count up to Cancelled at 3.
        /// </summary>
        public enum PurchaseOrderIndicator : int
        {
            NotCompleted = 0,
            PartialDelivery,
            Completed,
            Cancelled
        }
        #endregion

        #region "Front Desk"

        /// <summary>
        /// None is 0, Always 1 and DayEnd 2. True is a legal member name because the C# keyword is
        /// lower-case true, and like YesCharge it is another name for Always.
        /// </summary>
        public enum AutomateTransConsts
        {
            None = 0,
            Always = 1,
            DayEnd =2,
                // the desktop forms' (WelroVex) names
            Never = None,
            Constantly = Always,
            AtDayEnd = DayEnd,
            YesCharge = Always,
            AUTO_ROOMCHARGE = Always,
            Avatar = Always,
            // the reports' (ZenviDex) names
            True = Always
        }
        /// <summary>
        /// The four report kinds are written out as 1 to 4 and CANCEL follows as 5.
        /// </summary>
        public enum BookingComReportType
        {
            CCInvalid = 1,
            StayChanged = 2,
            NoShow = 3,
            CancelDueToInvalidCC = 4,
                // the desktop forms' (WelroVex) names
            CANCEL
        }
        public enum CorrespondenceMethod
        {
            Manual = 1,
            Automatic = 2
        }
        /// <summary>
        /// Every room type code is written out, with gaps, so the order of the members does not
        /// affect their numbers.
        /// </summary>
        public enum BDCRoomTypeCodes
        {
            Apartment = 1,
            Quadruple = 4,
            Suite = 5,
            Triple = 7,
            Twin = 8,
            Double = 9,
            Single = 10,
            Studio = 12,
            Family = 13,
            Dormitory_room = 25,
            Bed_in_Dormitory = 26,
            Bungalow = 27,
            Chalet = 28,
            Holiday_home = 29,
            Villa = 31,
            Mobile_home = 32,
            Tent = 33
        }

        #endregion

        #region "Interfaces"
        public enum TellephoneInterfaces
        {
            TellTrace
        }
        #endregion

        #region "Server codes"
            /// <summary>
            /// The database dialect the syntax table answers for; the server talks to SQL Server.
            /// </summary>
            public enum GarletorDBName
            {
                /// <summary>
                /// MSSQL is 0 and Access 1.
                /// </summary>
                MSSQL,
                Access
            }
            /// <summary>
            /// GarletorDB is a public static field, not a constant: it starts as MSSQL, any code
            /// may assign it, and all code that reads it afterwards sees the new dialect.
            /// </summary>
            public static GarletorDBName GarletorDB = GarletorDBName.MSSQL;

            /// <summary>
            /// The values of SdVenues.AccountingSystemType. Kept as int constants because callers
            /// compare them with the venue's int setting both with and without a cast. The first
            /// five share their numbers with AccountingSystem.
            /// </summary>
            public static class AccountingSystems
            {
                /// <summary>
                /// Being const int, these compare with an int setting without a cast, and their
                /// values are compiled into the callers, so a change here takes effect only when
                /// those callers are rebuilt. The three written-out constants take 9, 10 and 11,
                /// numbers AccountingSystem leaves unnamed.
                /// </summary>
                public const int None = (int)AccountingSystem.Other;
                public const int SageOne = (int)AccountingSystem.SageOneAccounting;
                public const int Pastel = (int)AccountingSystem.Pastel;
                public const int Sage300 = 9;
                public const int Sage50 = 10;
                public const int Paisley = 11;
                public const int FpNav = (int)AccountingSystem.FpNav;
            }
            public enum AccountingPackage
            {
                /// <summary>
                /// Its one member is 4, AccountingSystem's number for the same system.
                /// </summary>
                AccountingPackage_Pastel = (int)AccountingSystem.Pastel
            }
            public enum Pastel_AccountTypes
            {
                Sales = 1,
                Cost_of_Sales,
                Current_Liabilities
            }
            public enum Xero_AccountTypes
            {
                Sales = 1,
                Current_Liability
            }
            public enum LedgerTypes
            {
                /// <summary>
                /// Gift is written as 50 and Wages follows as 51.
                /// </summary>
                Gift = 50,
                Wages
            }
            /// <summary>
            /// Same numbers as GLType, named after the rows of the GL code grid.
            /// </summary>
            public enum GLCodeType
            {
                /// <summary>
                /// Stock and StockSubCategory carry GLType's Category (5) and SubCategory (6).
                /// </summary>
                Product = (int)GLType.Product,
                Levy = (int)GLType.Levy,
                Payment = (int)GLType.PaymentType,
                Expense = (int)GLType.ExpenseType,
                Stock = (int)GLType.Category,
                StockSubCategory = (int)GLType.SubCategory
            }

            /// <summary>
            /// Product type kinds (SdlProductTypes.ProductTypeType) as the Dashboard names them.
            /// Typed as ProductTypeTypes so they compare with SdhProductType.ProductTypeType.
            /// </summary>
            public static class RoomBookingType
            {
                /// <summary>
                /// Being const fields of type ProductTypeTypes, these compare with that enum
                /// without a cast; RoomCategory is 0, Non_Accomodation 1 and Venue 2.
                /// </summary>
                public const ProductTypeTypes RoomCategory = ProductTypeTypes.IsAccommodation;
                public const ProductTypeTypes Non_Accomodation = ProductTypeTypes.NonAccommodation;
                public const ProductTypeTypes Venue = ProductTypeTypes.IsConference;
            }
            public enum ProductCategory
            {
                Accommodation = (int)ProductTypeTypes.IsAccommodation
            }
            public enum eProductType
            {
                /// <summary>
                /// Accommodation is 0 and Conference 2, both taken from ProductTypeTypes.
                /// </summary>
                Accommodation = (int)ProductTypeTypes.IsAccommodation,
                // the reports' (ZenviDex) names
                Conference = (int)ProductTypeTypes.IsConference
            }
            public enum ProductTypeType
            {
                /// <summary>
                /// POS and Restaurant are 1, Room and Accommodation 0 and Conference 2, and
                /// AccessoryWithStay is 9001 through ProductTypeTypes.Extra.
                /// </summary>
                POS = (int)ProductTypeTypes.NonAccommodation,
                Room = (int)ProductTypeTypes.IsAccommodation,
                // the reports' (ZenviDex) names
                Accommodation = Room,
                Conference = (int)ProductTypeTypes.IsConference,
                Restaurant = POS,
                AccessoryWithStay = (int)ProductTypeTypes.Extra
            }
            // the desktop forms' (WelroVex) rights, expense and payment ids, by the names they use
            /// <summary>Rights of the group list menu (SdlAppSecurity ids).</summary>
            public static class ElementTypes
            {
                /// <summary>
                /// These group list rights are int constants 202, 205 and 206; the other rights in
                /// this class use 101 and 114 (ShMethods), 302 to 306 (ResMenus, UserResources,
                /// SecuDef), 503 (Actions) and 903 and 908 (SdhPermissionType).
                /// </summary>
                public const int Reservation_MakeMaster = 202;
                public const int Reservation_Reservation = 205;
                public const int Reservation_RemoveFromGroup = 206;
            }
            /// <summary>Rights the login and the cancelled-reservations list check (SdlAppSecurity ids).</summary>
            public static class ShMethods
            {
                public const int PerformDayEnd = 101;
                public const int MayLogin = 114;
            }
            public static class Actions
            {
                public const int WS_Initiation_CanRes = 503;
            }
            public enum ExpenseTypeEnum
            {
                /// <summary>
                /// CommPaid is 6, Cashup_Gratuity 26 and MisCharge_C_N 24; Cashup_ServiceFee is
                /// anchored at ExpenseTypeConsts.Rounding + 1, 47, and the two members after it are
                /// 48 and 49.
                /// </summary>
                CommPaid = ExpenseTypeConsts.CommissionsPaid,
                Cashup_Gratuity = ExpenseTypeConsts.GratuityDebit,
                MisCharge_C_N = ExpenseTypeConsts.CreditNoteSales,
                Cashup_ServiceFee = ExpenseTypeConsts.Rounding + 1,
                Cashup_TradingFee,
                MisCharge
            }
            public enum PaymentTypeEnum
            {
                /// <summary>
                /// Its one member is 20, PaymentTypeConsts.PayOut.
                /// </summary>
                PaymentType_PayOut_1 = PaymentTypeConsts.PayOut
            }
            public enum ReservationStatuses
            {
                /// <summary>
                /// Current is InHouse, 2; NoShow takes 7 from ReservationStatus, an enum declared
                /// further down, which C# allows because the order of declarations in a class does
                /// not matter.
                /// </summary>
                Current = ReservationStatusConsts.InHouse,
                // the reports' (ZenviDex) names
                NoShow = (int)ReservationStatus.NoShow
            }
            /// <summary>ISO 4217 numbers of the currencies the forms name.</summary>
            public enum FENNOLIOCurrencyCodes
            {
                ZAR = 710
            }
            /// <summary>
            /// System product type IDs (below 1000), and Room as the kind of an accommodation type.
            /// </summary>
            public static class ProductTypes
            {
                /// <summary>
                /// Room is typed ProductTypeTypes while the other constants are int;
                /// UnallocateTransfer and Mini_Bar are both 1, taken from ProductConsts and
                /// ProductTypeTypes respectively.
                /// </summary>
                public const ProductTypeTypes Room = ProductTypeTypes.IsAccommodation;
                public const int Accommodation = 4;
                public const int CharityDonation = 5;
                // the desktop forms' (WelroVex) name: the unallocated product's transfers
                public const int UnallocateTransfer = (int)ProductConsts.Unallocated;
                // the reports' (ZenviDex) name: the mini-bar's product type kind
                public const int Mini_Bar = (int)ProductTypeTypes.NonAccommodation;
            }
            /// <summary>
            /// System product IDs; they follow ProductConsts.
            /// </summary>
            public enum Product
            {
                /// <summary>
                /// Accommodation is 1, Gratuities 2 and AccommodationCancellationFee 3, copied from
                /// ProductConsts; ServiceCharge is another name for 2.
                /// </summary>
                Accommodation = (int)ProductConsts.Unallocated,
                Gratuities = (int)ProductConsts.GratuityDebit,
                AccommodationCancellationFee = (int)ProductConsts.CancellationFee,
                // the reports' (ZenviDex) name: the tipped product (A_GLReport: product 2 or expense 26)
                ServiceCharge = Gratuities
            }
            public enum SpecialProducts
            {
                Gratuities = (int)ProductConsts.GratuityDebit
            }
            public enum SpecialCategoryProductID
            {
                Accommodation = (int)ProductConsts.Unallocated
            }
            public enum ProductRatingTypes
            {
                /// <summary>
                /// Unit is 0 and Person 1, copied from RateTypeConsts.
                /// </summary>
                Unit = (int)RateTypeConsts.perUnit,
                Person = (int)RateTypeConsts.perPerson
            }
            public enum PackageExtrasRuleConsts
            {
                AccommExtras = 0,
                AccommNoExtras,
                ExtrasNoAccom
            }
            public enum RateName
            {
                Custom = (int)RateNameIDConsts.Custom
            }
            public enum RateLevyType
            {
                Accommodation = 1,
                Value
            }
            public enum LevyRateType
            {
                /// <summary>
                /// These three are 1 to 3, and LevyRateTypes and eLevyRateTypes continue the count
                /// with Composite at 4 and OnlyOnRate at 5.
                /// </summary>
                TaxExclusive = 1,
                Incent,
                MarkupPerTax
            }
            public enum LevyRateTypes
            {
                Composite = 4
            }
            public enum eLevyRateTypes
            {
                OnlyOnRate = 5
            }

            /// <summary>
            /// SdReservations.ReservationStatusID values, named as the callers name them. The stored
            /// statuses are those of ReservationStatusConsts (0 to 5); the rest are states a
            /// reservation row never stores, numbered past them.
            /// </summary>
            public enum ReservationStatus
            {
                /// <summary>
                /// The six stored statuses come from ReservationStatusConsts by cast, with
                /// RoomsOccupied and Block as extra names for 2 and 5. Cancelled is written as 6
                /// and Canceled repeats it, so NoShow, the next member without a value, is 7, and
                /// the states count on to ResInComplete at 12.
                /// </summary>
                Provisional = (int)ReservationStatusConsts.Provisional,
                Confirmed = (int)ReservationStatusConsts.Confirmed,
                InHouse = (int)ReservationStatusConsts.InHouse,
                RoomsOccupied = (int)ReservationStatusConsts.InHouse,
                CheckedOut = (int)ReservationStatusConsts.CheckedOut,
                Out = (int)ReservationStatusConsts.ActiveOut,
                Blocked = (int)ReservationStatusConsts.Blocked,
                Block = (int)ReservationStatusConsts.Blocked,
                Cancelled = 6,
                Canceled = Cancelled,
                NoShow,
                NotArrived,
                Waitlist,
                Quote,
                PaidCheckedOut,
                // the desktop forms' (WelroVex) names
                ResInComplete,
                /// <summary>
                /// These aliases come after ResInComplete, so they change no implicit number;
                /// Cancelled_NoShow is NoShow (7), not Cancelled.
                /// </summary>
                Active = Confirmed,
                ArrivedCheckedIn = InHouse,
                DepartedCheckedOut = CheckedOut,
                Checked_out = CheckedOut,
                Cancel = Cancelled,
                Cancelled_NoShow = NoShow,
                // the reports' (ZenviDex) names
                ActiveOut = Out,
                rsActiveOut = Out,
                BlockedRoom = Blocked,
                ConfirmedReservation = Confirmed,
                /// <summary>
                /// CancelPending, DepartOrNoShow and Transferred are 9001 to 9003, outside the
                /// stored 0 to 5.
                /// </summary>
                CancelPending = 9001,
                DepartOrNoShow = 9002,
                Transferred = 9003
            }
            public enum ReservationStatusType
            {
                /// <summary>
                /// Option is 0, DueOut carries Confirmed's 1, CheckedOut is 3, Forecast carries
                /// Blocked's 5 and Cancelled is 6.
                /// </summary>
                Option = (int)ReservationStatusConsts.Provisional,
                DueOut = (int)ReservationStatusConsts.Confirmed,
                CheckedOut = (int)ReservationStatusConsts.CheckedOut,
                Forecast = (int)ReservationStatusConsts.Blocked,
                Cancelled = (int)ReservationStatus.Cancelled,
                // the reports' (ZenviDex) names
                Unavailable = 9001
            }
            public enum ReservationStatusTypes
            {
                /// <summary>
                /// Cancelled is 6; InHouse and CheckedIn are both 2, and DepartedWithOutPayment is
                /// ActiveOut, 4.
                /// </summary>
                Cancelled = (int)ReservationStatus.Cancelled,
                // the desktop forms' (WelroVex) names
                InHouse = (int)ReservationStatusConsts.InHouse,
                CheckedIn = (int)ReservationStatusConsts.InHouse,
                DepartedWithOutPayment = (int)ReservationStatusConsts.ActiveOut
            }
            public enum ReservationSatus
            {
                Original = (int)ReservationStatusConsts.Provisional
            }
            public enum Status
            {
                /// <summary>
                /// InHouse is 2 and CheckedOut 3, and CheckedOutWithBalance is ActiveOut, 4.
                /// </summary>
                InHouse = (int)ReservationStatusConsts.InHouse,
                CheckedOut = (int)ReservationStatusConsts.CheckedOut,
                CheckedOutWithBalance = (int)ReservationStatusConsts.ActiveOut
            }
            public enum statuses
            {
                /// <summary>
                /// Provisional, Confirmed and Checkedin are 0 to 2 and Activeout is 4; there is no
                /// member for 3.
                /// </summary>
                Provisional = (int)ReservationStatusConsts.Provisional,
                Confirmed = (int)ReservationStatusConsts.Confirmed,
                Checkedin = (int)ReservationStatusConsts.InHouse,
                Activeout = (int)ReservationStatusConsts.ActiveOut
            }
            /// <summary>
            /// SdReservations.ResTypeID values; they follow ReservationTypes.
            /// </summary>
            // the desktop forms' (WelroVex) names; the forex cards and the B-Pay payment take new ids
            public enum PaymentTypes
            {
                /// <summary>
                /// Cash (1), CreditCard (2) and Change (16) come from PaymentTypeConsts; the two
                /// forex cards and the last payment are 9001 to 9003.
                /// </summary>
                Cash = PaymentTypeConsts.Cash,
                CreditCard = PaymentTypeConsts.CreditCard,
                Change = PaymentTypeConsts.Change,
                VisaForex = 9001,
                MasterCardForex = 9002,
                LordaliaBPay = 9003
            }
            /// <summary>SdReservations.ResTypeID: an accommodation booking is the normal reservation type.</summary>
            public enum ResTypeConsts
            {
                ACCOMMODATION = ReservationTypes.Normal
            }
            /// <summary>SdlVenue.CommAuthorised: a new venue's commission starts unauthorised (0).</summary>
            public enum ReservationAuthorisedStatus
            {
                Unauthorised = 0
            }
            /// <summary>Fiscal devices (SdlInterfaces.ESDDeviceID) beyond ESDDevice: the one that prints the RRP.</summary>
            public enum ESDDevices
            {
                DopplerUltraX = 9001
            }
            /// <summary>Expense types (SdTransactions.ExpenseTypeID) the invoices leave out.</summary>
            public enum ExpenseTypeIds
            {
                Floating = 9001
            }
            /// <summary>The system's own products (SdTransactions.ProductID): the sundry charge.</summary>
            public enum globalProductIds
            {
                Sundry = 9001
            }
            public enum ReservationType
            {
                /// <summary>
                /// Complimentary (1) and NoCharge (2) come from ReservationTypes, NoCharge taking
                /// Special's number; Group is DayVisit + 1, 6, and the two report names are 9001
                /// and 9002.
                /// </summary>
                Complimentary = (int)ReservationTypes.Complimentary,
                NoCharge = (int)ReservationTypes.Special,
                Group = (int)ReservationTypes.DayVisit + 1,
                // the reports' (ZenviDex) names
                Cancelled = 9001,
                NonDeduct = 9002
            }

            /// <summary>
            /// Expense type IDs as the folio code names them; they follow ExpenseTypeConsts.
            /// </summary>
            public enum ExpenseType
            {
                /// <summary>
                /// Commission (2), ManualCommission (6), PaymentToCard (11), WriteOffs (14) and
                /// Gratuity (26) come from ExpenseTypeConsts; Transfer is written as 8, the gap
                /// ExpenseTypeConsts leaves between Refund (7) and DepositRefund (9).
                /// </summary>
                Commission = (int)ExpenseTypeConsts.Commissions,
                ManualCommission = (int)ExpenseTypeConsts.CommissionsPaid,
                Transfer = 8,
                PaymentToCard = (int)ExpenseTypeConsts.RefundCreditCard,
                WriteOffs = (int)ExpenseTypeConsts.WriteOff,
                Gratuity = (int)ExpenseTypeConsts.GratuityDebit,
                Gratuities = (int)ExpenseTypeConsts.GratuityDebit,
                /// <summary>
                /// CommissionGroup is written as 31, one past BPayRefund (30) in ExpenseTypeConsts,
                /// and the cash-up types after it count on without values to ReplacedVoucher at 41,
                /// which ExpenseTypeConsts.PosGratuity (42) follows.
                /// </summary>
                CommissionGroup = 31,
                Adjustment,
                TrustCard,
                // the cash-up's (SharedUtils) expense types
                ChequePayment,
                AccountLoyaltyPoints,
                Breakages,
                VoucherPayments,
                VoucherRedeem,
                StaffFood,
                SalesRepresentative,
                ReplacedVoucher,
                // the reports' (ZenviDex) names
                DiscountAbsorbedRoom = 9001,
                ExcludedDiscount = 9002,
                OtherDiscount = 9003,
                Tips = Gratuity,
                TravelAgentCommission = 9005,
                SubAccountTransfer = Transfer,
                CalculatedVAT = (int)STransTypes.Vat,
                ServiceCharge = (int)ExpenseTypes.ServiceCharge1,
                ProductionLevyCommission = 9006,
                CalculatedDisplayVAT = 9007,
                ApplyAccommodationTax = 9008
            }
            public enum ExpenseTypes
            {
                /// <summary>
                /// The first names copy ExpenseTypeConsts: GRV 1, Commission 2, ChannelCommission
                /// 6, CreditResDeposit 9, ROC and DepositRetained 13, Writeoff 14, CreditNote 24
                /// and Gratuities 26. Change is written as 34 and the types after it count up to
                /// Levy at 41.
                /// </summary>
                GRV = (int)ExpenseTypeConsts.Purchases,
                Commission = (int)ExpenseTypeConsts.Commissions,
                ChannelCommission = (int)ExpenseTypeConsts.CommissionsPaid,
                CreditResDeposit = (int)ExpenseTypeConsts.DepositRefund,
                ROC = (int)ExpenseTypeConsts.RetainedCredit,
                DepositRetained = (int)ExpenseTypeConsts.RetainedCredit,
                Writeoff = (int)ExpenseTypeConsts.WriteOff,
                CreditNote = (int)ExpenseTypeConsts.CreditNoteSales,
                Gratuities = (int)ExpenseTypeConsts.GratuityDebit,
                Change = 34,
                Cancel,
                PaymentType,
                Sundry,
                Bartender,
                Chef,
                Driver,
                Levy,
                /// <summary>
                /// Write_Off to Gratuity reuse numbers already named, from ExpenseTypeConsts or
                /// ExpenseType.Transfer (8); the refund spellings map onto Refund (7),
                /// RefundCreditCard (11), RefundBankTransfer (12) and RetainedCredit (13).
                /// </summary>
                Write_Off = (int)ExpenseTypeConsts.WriteOff,
                Commission_Payment = (int)ExpenseTypeConsts.CommissionsPaid,
                AccountTransactions = (int)ExpenseType.Transfer,
                Refund = (int)ExpenseTypeConsts.Refund,
                Refund_to_Credit_Card = (int)ExpenseTypeConsts.RefundCreditCard,
                Refund_from_Credit_Card = (int)ExpenseTypeConsts.RefundCreditCard,
                RefundToVisa = (int)ExpenseTypeConsts.RefundCreditCard,
                RefundToEFT = (int)ExpenseTypeConsts.RefundBankTransfer,
                Refund_to_Client_Credit = (int)ExpenseTypeConsts.RetainedCredit,
                Gratuity = (int)ExpenseTypeConsts.GratuityDebit,
                /// <summary>
                /// Hotel_Directs is written as 82, past STransTypes.Vat (81), and the following
                /// types count up to Adjust_Prices at 89. The explicit ids from 60 to 89 are spread
                /// over several enums of this class: eExpType 60 to 63, iExpenseType 64 to 68,
                /// CyvaVelExpenseTypes 69 to 73, SdlExpenses.ExpenseTypes 75 to 78, STransTypes 79
                /// to 81 and this run.
                /// </summary>
                Hotel_Directs = 82,
                Bar_Close,
                RoomAssetSale,
                WriteoffSale,
                WriteoffAutoInv,
                WriteOnCollection,
                Adjust_Costs,
                Adjust_Prices,
                // the desktop forms' (WelroVex) names
                LordaliaECommerce = (int)ExpenseTypeConsts.BPayRefund,
                ActivityPayment,
                // the reports' (ZenviDex) names
                CashRefunded = 9001,
                CreditCardRefunded = 9002,
                EFTPOSRefunded = 9003,
                HRS = 9004,
                ProductCancellationFee = 9005,
                ServiceCharge1 = 9006,
                ServiceCharge2 = 9007,
                PABX = 9008
            }
            public enum eExpenseType
            {
                Commission = (int)ExpenseTypeConsts.Commissions
            }
            /// <summary>
            /// Refund is 7; the correction and top-up types are written out from 42 to 45.
            /// </summary>
            public enum SdlExpenseTypeIDs
            {
                Refund = (int)ExpenseTypeConsts.Refund,
                CreditCorrection = 42,
                DebitCorrection,
                EBTopup,
                EBRedemption
            }
            public enum BillType
            {
                CreditNotes = (int)ExpenseTypeConsts.CreditNoteSales
            }
            /// <summary>
            /// Refund is written as 30 and Voucher and CampusVisa follow as 31 and 32. The cash-up
            /// names copy PaymentTypeConsts (Cash 1 to DirectoryTransfer 4, PartialCashPayment 20),
            /// and PartialCreditCard is anchored at CampusVisa + 1, 33, since the member before it
            /// is 20 and it would otherwise be 21; the last member is 34.
            /// </summary>
            public enum PaymentType
            {
                Refund = 30,
                Voucher,
                CampusVisa,
                // the cash-up's (SharedUtils) names
                Cash = PaymentTypeConsts.Cash,
                CreditCard = PaymentTypeConsts.CreditCard,
                Chq = PaymentTypeConsts.Cheque,
                DirectoryTransfer = PaymentTypeConsts.BankTransfer,
                PartialCashPayment = PaymentTypeConsts.PayOut,
                PartialCreditCard = CampusVisa + 1,
                Nedbank
            }
            public enum SdlPaymentTypeIDs
            {
                InternetCC = (int)PaymentTypeConsts.InternetCC
            }
            public enum PaymentDeviceType
            {
                POSIntergrated = 1
            }
            public enum PaymentDeviceTypes
            {
                SPMS2 = 2
            }
            public enum ESiDevices
            {
                /// <summary>
                /// InspurESD and DateCSESD are 2 and 3 from ESDDevice, and IT4ESD is written as 6,
                /// one past ESDDevice's last number.
                /// </summary>
                InspurESD = (int)ESDDevice.InspurIS100,
                DateCSESD = (int)ESDDevice.DateCSFP700,
                IT4ESD = 6
            }
            public enum InterfacesESD
            {
                EASYPAY = 7
            }
            public enum Channels
            {
                BDC = (int)ChannelID.BookingCom
            }
            /// <summary>
            /// Channels whose bookings come in through a web service of their own.
            /// </summary>
            public enum WebResChannels
            {
                NightsBridgeWs = (int)ChannelID.NBridge
            }
            public enum OrderStates
            {
                /// <summary>
                /// Open is 0, the default, then Completed 1 and Cancelled 2; PurchaseOrderIndicator
                /// numbers its Cancelled 3.
                /// </summary>
                Open = 0,
                Completed,
                Cancelled
            }
            public enum PosTabTypeID
            {
                TakeOut = 2
            }

            /// <summary>
            /// Fixed IDs the CRS download uses for the rows it creates.
            /// </summary>
            public enum Constants
            {
                /// <summary>
                /// The first four take the card numbers 1 to 4, KRateTypeUnit is 0 and KRateTypepp
                /// 1, kCustomRate and kNormContact are 1, ktourOperator 4 and kCompanyBooker 5, so
                /// several names share a number while naming different kinds of row.
                /// </summary>
                KMASTRCard = (int)CreditCardTypeConsts.MasterCard,
                KVISACard = (int)CreditCardTypeConsts.Visa,
                KAMERCard = (int)CreditCardTypeConsts.AmericanExpress,
                KDINERCard = (int)CreditCardTypeConsts.DinersClub,
                KRateTypeUnit = (int)RateTypeConsts.perUnit,
                KRateTypepp = (int)RateTypeConsts.perPerson,
                kCustomRate = (int)RateNameIDConsts.Custom,
                kNormContact = (int)ContactTypeConsts.Customer,
                ktourOperator = (int)AccountTypeConsts.TourOperator,
                kCompanyBooker = (int)AccountTypeConsts.Company
            }
            public enum AccountTypes
            {
                /// <summary>
                /// STAFFACC is 7 (Staff) and Account is 2 (Patron), both from AccountTypeConsts.
                /// </summary>
                STAFFACC = (int)AccountTypeConsts.Staff,
                Account = (int)AccountTypeConsts.Patron
            }
            public enum ContactType
            {
                Guest = (int)ContactTypeConsts.Customer
            }
            [Flags]
            public enum ContactFlags
            {
                /// <summary>
                /// Guardian and Other are the bits 1 and 2 and may be set together, giving 3.
                /// </summary>
                Guardian = 1,
                Other = 2
            }
            /// <summary>
            /// The same bits as ContactDataTypes.
            /// </summary>
            public enum ContactTypeRequiredData
            {
                /// <summary>
                /// Each member is cast from ContactDataTypes, so a changed bit there carries over
                /// here.
                /// </summary>
                GeneralData = (int)ContactDataTypes.General,
                EmployeeData = (int)ContactDataTypes.Employee,
                FamilyData = (int)ContactDataTypes.Family,
                CommHistData = (int)ContactDataTypes.CommHist,
                AddressData = (int)ContactDataTypes.Address,
                ProfileData = (int)ContactDataTypes.Profile,
                InterestData = (int)ContactDataTypes.Interest,
                TasksData = (int)ContactDataTypes.Tasks
            }
            /// <summary>
            /// Menu IDs checked with UserMayExecute.
            /// </summary>
            public enum ResMenus
            {
                CheckInInvoice = 302
            }
            public enum UserResources
            {
                /// <summary>
                /// ALLOW_EMPLOYEE_PRICE_MENU is written as 303 and the next right follows as 304.
                /// </summary>
                ALLOW_EMPLOYEE_PRICE_MENU = 303,
                ALLOW_NON_STAFF_EMPLOYEE_PRICE_MENU
            }
        #endregion

        #region "Codes named by the folio, cash-up, export and device code"
            /// <summary>
            /// Payment methods of the online accounting API (Sage One); AccountTransactions is the
            /// PMS payment type of transfers between accounts, which is not exported.
            /// </summary>
            public enum PaymentMethods
            {
                /// <summary>
                /// Cash to EFT are written as 1 to 4, which differs from PaymentTypeConsts after 1:
                /// Cheque is 2 here but 3 there and CreditCard 3 here but 2 there, so a cast
                /// between the two enums does not keep the meaning. AccountTransactions is
                /// Transfer, 9.
                /// </summary>
                Cash = 1,
                Cheque = 2,
                CreditCard = 3,
                EFT = 4,
                AccountTransactions = (int)PaymentTypeConsts.Transfer
            }
            /// <summary>
            /// SdlPaymentTypes.PaymentTypeID; the same numbers as PaymentTypeConsts. Cheque2 is the
            /// second cheque type (6).
            /// </summary>
            public enum ePaymentType
            {
                /// <summary>
                /// Each member except Cheque2 is cast from PaymentTypeConsts, so the two enums
                /// agree number for number; PaymentTypeConsts' Payment (13), PayOut (20) and 22
                /// have no name here.
                /// </summary>
                Cash = (int)PaymentTypeConsts.Cash,
                CreditCard = (int)PaymentTypeConsts.CreditCard,
                Cheque = (int)PaymentTypeConsts.Cheque,
                BankTransfer = (int)PaymentTypeConsts.BankTransfer,
                PostalOrder = (int)PaymentTypeConsts.PostalOrder,
                Cheque2 = 6,
                DebitCard = (int)PaymentTypeConsts.DebitCard,
                InternetTransfer = (int)PaymentTypeConsts.InternetTransfer,
                Transfer = (int)PaymentTypeConsts.Transfer,
                InternetCC = (int)PaymentTypeConsts.InternetCC,
                ForexCash = (int)PaymentTypeConsts.ForexCash,
                ForexTravellersCheque = (int)PaymentTypeConsts.ForexTravellersCheques,
                Change = (int)PaymentTypeConsts.Change,
                mPay = (int)PaymentTypeConsts.mPay
            }
            /// <summary>
            /// SdlExpenseTypes.ExpenseTypeID of the month-end expense columns.
            /// </summary>
            public enum eExpType
            {
                /// <summary>
                /// Discount (5) and CreditNote (24) come from ExpenseTypeConsts; Rooms is written
                /// as 60 and the others follow to CreditCardTransFee at 63.
                /// </summary>
                Discount = (int)ExpenseTypeConsts.Discount,
                CreditNote = (int)ExpenseTypeConsts.CreditNoteSales,
                Rooms = 60,
                HouseKeeping,
                Maintenance,
                CreditCardTransFee
            }
            /// <summary>
            /// Expense type IDs of the export's cash and float movements. Constants, so that
            /// ToString gives the number the SQL needs.
            /// </summary>
            public static class iExpenseType
            {
                /// <summary>
                /// PaymentRefund is 7, ExpenseTypeConsts.Refund; the cash and float ids are written
                /// out from 64 to 68, one past eExpType's last.
                /// </summary>
                public const int PaymentRefund = (int)ExpenseTypeConsts.Refund;
                public const int CancellationFee = 64;
                public const int PettyCash = 65;
                public const int PettyCashVariance = 66;
                public const int FloatIN = 67;
                public const int FloatOut = 68;
            }
            /// <summary>
            /// Expense type IDs of bank and cash transfers, advances and claims that the export
            /// leaves out of sales.
            /// </summary>
            public enum CyvaVelExpenseTypes
            {
                /// <summary>
                /// XType_Discount is 5; XType_CInTransfer is written as 69 and the others follow to
                /// XType_SDClaim at 73.
                /// </summary>
                XType_Discount = (int)ExpenseTypeConsts.Discount,
                XType_CInTransfer = 69,
                XType_CAdvance,
                XType_Cash2Bank,
                XType_Bank2Cash,
                XType_SDClaim
            }
            /// <summary>
            /// Expense type IDs the accounting export keeps apart from the other expenses.
            /// </summary>
            public enum STransTypes
            {
                /// <summary>
                /// Account_Transfer_In is ExpenseType.Transfer (8) and CreditNote 24;
                /// Account_Transfer_Out is written as 79, and CreditCard_Transfer and Vat follow as
                /// 80 and 81, the number ExpenseType.CalculatedVAT reuses.
                /// </summary>
                Account_Transfer_In = (int)ExpenseType.Transfer,
                CreditNote = (int)ExpenseTypeConsts.CreditNoteSales,
                Account_Transfer_Out = 79,
                CreditCard_Transfer,
                Vat
            }
            public enum ExpensesTypeIDs
            {
                Transfer = (int)ExpenseType.Transfer
            }
            /// <summary>
            /// Expense type IDs of the deposit and damage charges that are not mapped as sales.
            /// </summary>
            public static class SdlExpenses
            {
                /// <summary>
                /// This enum sits inside a static class, so callers write SdlExpenses.ExpenseTypes,
                /// which keeps it apart from the outer class's ExpenseTypes. RetainedCredit is 13,
                /// Deposit 21, and the cleaning and damage types are 75 to 78.
                /// </summary>
                public enum ExpenseTypes
                {
                    RetainedCredit = (int)ExpenseTypeConsts.RetainedCredit,
                    Deposit = (int)ExpenseTypeConsts.DepositBalanceDue,
                    MainCleaning = 75,
                    BlanketCleaning,
                    RoomDamage,
                    Compensation
                }
            }
            public static class SdlConstants
            {
                /// <summary>
                /// TYPE_ACCOMMODATION is 0 from ProductTypeTypes and typed as that enum;
                /// RetainedComm in the enum below is written as 74.
                /// </summary>
                public const ProductTypeTypes TYPE_ACCOMMODATION = ProductTypeTypes.IsAccommodation;
                public enum AccountTypes
                {
                    RetainedComm = 74
                }
                /// <summary>The accounts the agents' tax screen lists (SdAccounts.AccountTypeID).</summary>
                public enum AccountType
                {
                    /// <summary>
                    /// Inside SdlConstants the simple name AccountType means this nested enum, so
                    /// Agent has to name the outer one as Enums.AccountType to take its 9001;
                    /// System, Product and Tax are 9004 to 9006.
                    /// </summary>
                    Agent = Enums.AccountType.Agent,
                    System = 9004,
                    Product = 9005,
                    Tax = 9006
                }
                public enum AccountingSystems
                {
                    /// <summary>
                    /// The first member is 4 from AccountingSystem, and the second is written as
                    /// 12, a number AccountingSystem does not name.
                    /// </summary>
                    Pastel = (int)AccountingSystem.Pastel,
                    Dynamics = 12
                }
                /// <summary>
                /// What an image sent to the web site belongs to.
                /// </summary>
                public enum ImageSendType
                {
                    /// <summary>
                    /// Product is 1 and VenueGeneral 5; no member is 0.
                    /// </summary>
                    Product = 1,
                    ProductType,
                    ExtraProduct,
                    VenueMainLogo,
                    VenueGeneral
                }
            }
            /// <summary>
            /// The venue's AccountingSystem as int constants (the callers compare them with the int). Pastel is the online
            /// system the venue form lists as Sage One Accounting, whose IDs the code keeps under Pastel names (PastelCompanyID,
            /// Pastel_InternalID): its callers show the GL codes' Update Accounting that makes them and build its JSON post.
            /// </summary>
            public static class AccountingSystemTypes
            {
                /// <summary>
                /// The two constants are 2 and 1; the second name is 4 in AccountingSystems, so the
                /// two classes give that name different numbers.
                /// </summary>
                public const int Xero = (int)AccountingSystem.Xero;
                public const int Pastel = (int)AccountingSystem.SageOneAccounting;
            }
            /// <summary>The supplier documents of the accounting exports (SdTransactions.ExpenseTypeID), as the reports (ZenviDex) name them.</summary>
            public enum enumExpenseTypes
            {
                /// <summary>
                /// Purchase_Invoice is 1, Credit_Note 24 and Commission_Invoice 2, from
                /// ExpenseTypeConsts; Rental_Invoice is 9001.
                /// </summary>
                Purchase_Invoice = ExpenseTypeConsts.Purchases,
                Credit_Note = ExpenseTypeConsts.CreditNoteSales,
                Commission_Invoice = ExpenseTypeConsts.Commissions,
                Rental_Invoice = 9001
            }
            public static class SdlEnums
            {
                // the reports' (ZenviDex) names: account types (SdAccounts.AccountTypeID) and contact types (SdContacts.ContactTypeID)
                public enum AccountType
                {
                    /// <summary>
                    /// Venue to Supplier copy AccountTypeConsts 1 to 11 under the reports' names,
                    /// Customer being Patron (2) and InternetChannel being Portal_Channel (9); Bank
                    /// is 9001.
                    /// </summary>
                    Venue = AccountTypeConsts.Venue,
                    Customer = AccountTypeConsts.Patron,
                    TravelAgent = AccountTypeConsts.TravelAgent,
                    TourOperator = AccountTypeConsts.TourOperator,
                    Company = AccountTypeConsts.Company,
                    Other = AccountTypeConsts.Other,
                    Staff = AccountTypeConsts.Staff,
                    PCO = AccountTypeConsts.PCO,
                    InternetChannel = AccountTypeConsts.Portal_Channel,
                    IntTourOperator = AccountTypeConsts.IntTourOperator,
                    Supplier = AccountTypeConsts.Supplier,
                    Bank = 9001
                }
                public enum ContactType
                {
                    /// <summary>
                    /// Guest is ContactTypeConsts.Customer (1) and the rest keep ContactTypeConsts'
                    /// numbers, up to PCO at 8 and IntTourOperator at 10.
                    /// </summary>
                    Guest = ContactTypeConsts.Customer,
                    Employee = ContactTypeConsts.Employee,
                    TravelAgent = ContactTypeConsts.TravelAgent,
                    TourOperator = ContactTypeConsts.TourOperator,
                    Company = ContactTypeConsts.Company,
                    Other = ContactTypeConsts.Other,
                    PCO = ContactTypeConsts.PCO,
                    IntTourOperator = ContactTypeConsts.IntTourOperator
                }
                public enum EProductType
                {
                    Accommodation = (int)ProductTypeTypes.IsAccommodation,
                    Conference = (int)ProductTypeTypes.IsConference
                }
                // the desktop forms' (WelroVex) goods-received list: its rights (SdlAppSecurity ids), the supplier
                // accounts, and its reports with the stored procedures that give their data
                public enum SdhPermissionType
                {
                    GrvsDelete = 903,
                    GrvsView = 908
                }
                public enum SdhAccountType
                {
                    Supplier = AccountTypeConsts.Supplier
                }
                public enum SdhReportType
                {
                    /// <summary>
                    /// The first four reports are 1 to 4, the numbers SdhReportStoreProcedure gives
                    /// its four procedures in the same order; GoodsReceivedGoodsReturned is 5.
                    /// </summary>
                    GoodsReceived = 1,
                    GoodsReceivedCategory,
                    GoodsReceivedPerSupplier,
                    GoodsReturned,
                    GoodsReceivedGoodsReturned
                }
                public enum SdhReportStoreProcedure
                {
                    SproStockListSummaryEnhanced = 1,
                    SproReportGetGRVPerCategory,
                    SproReportGetGRVPerSupplier,
                    SproReportGoodsReturned
                }
            }
            /// <summary>
            /// ProductType_CBook is the kind of the conference booking types; Gratuity is the
            /// gratuity product.
            /// </summary>
            public enum ProductType
            {
                /// <summary>
                /// ProductType_CBook is 2 through ProductTypeTypes.IsConference and Gratuity is 2
                /// through ProductConsts.GratuityDebit, so the two names share a number from
                /// different sources; Accommodation and Hotel are 0 and Pay is 9001.
                /// </summary>
                ProductType_CBook = (int)ProductTypeTypes.IsConference,
                Gratuity = (int)ProductConsts.GratuityDebit,
                // the reports' (ZenviDex) names
                Accommodation = (int)ProductTypeTypes.IsAccommodation,
                Hotel = (int)ProductTypeTypes.IsAccommodation,
                Pay = 9001
            }
            /// <summary>
            /// SdReservations.ReservationStatusID as the group code names them.
            /// </summary>
            public enum ReservationStatusIDs
            {
                /// <summary>
                /// Provisional to CheckedOut are 0 to 3 from ReservationStatusConsts, and NoShow
                /// (7) and Waiting (9) come from ReservationStatus.
                /// </summary>
                Provisional = (int)ReservationStatusConsts.Provisional,
                Confirmed = (int)ReservationStatusConsts.Confirmed,
                CheckedIn = (int)ReservationStatusConsts.InHouse,
                CheckedOut = (int)ReservationStatusConsts.CheckedOut,
                NoShow = (int)ReservationStatus.NoShow,
                Waiting = (int)ReservationStatus.Waitlist
            }
            public enum RateNameIDs
            {
                /// <summary>
                /// Standard is RateNameIDConsts.Custom + 1, 2.
                /// </summary>
                Standard = (int)RateNameIDConsts.Custom + 1
            }
            /// <summary>
            /// Menu IDs of the group functions checked with UserMayExecute.
            /// </summary>
            public enum SecuDef
            {
                /// <summary>
                /// Make_Master_Room is written as 305 and Remove_From_Group follows as 306, after
                /// ResMenus' 302 and UserResources' 303 and 304.
                /// </summary>
                Make_Master_Room = 305,
                Remove_From_Group
            }
            /// <summary>
            /// Fiscal devices of the interface settings (ESDDeviceID), after ESDDevice and ESiDevices.
            /// </summary>
            public enum ESDDeviceTypes
            {
                /// <summary>
                /// ISA is written as 8, one past InterfacesESD's 7, and K3 follows as 9.
                /// </summary>
                ISA = 8,
                K3
            }
            /// <summary>
            /// SdlAccountTypes.AccountTypeID and SdlContactTypes.ContactTypeID of the setup lists;
            /// the same numbers as AccountTypeConsts and ContactTypeConsts.
            /// </summary>
            public static class ETableEntries
            {
                /// <summary>
                /// eTableId2 mixes both numberings: GuestContactType and PCOContactType come from
                /// ContactTypeConsts (1 and 8) and the rest from AccountTypeConsts, so PCOAccount
                /// and PCOContactType are both 8, while DepositAccount is the account number 12,
                /// not the contact number 11.
                /// </summary>
                public enum eTableId2
                {
                    GuestContactType = (int)ContactTypeConsts.Customer,
                    CustomerAccountType = (int)AccountTypeConsts.Patron,
                    TravelAgent = (int)AccountTypeConsts.TravelAgent,
                    TourOperator = (int)AccountTypeConsts.TourOperator,
                    Company = (int)AccountTypeConsts.Company,
                    Other = (int)AccountTypeConsts.Other,
                    EmployeeAccount = (int)AccountTypeConsts.Staff,
                    PCOAccount = (int)AccountTypeConsts.PCO,
                    PCOContactType = (int)ContactTypeConsts.PCO,
                    InternetBooking = (int)AccountTypeConsts.Portal_Channel,
                    Int_TourOperator = (int)AccountTypeConsts.IntTourOperator,
                    SupplierAccount = (int)AccountTypeConsts.Supplier,
                    DepositAccount = (int)AccountTypeConsts.DepositAccount
                }
            }
            /// <summary>
            /// Command codes and frame bytes of the Datecs fiscal printer protocol
            /// (frame: 01 LEN SEQ CMD DATA 05 BCC 03).
            /// </summary>
            public static class GlobalConstants
            {
                /// <summary>
                /// Each member has a written-out hexadecimal value, so their order does not affect
                /// them; the enum's underlying type is int, so putting a member into a byte frame
                /// takes an explicit cast.
                /// </summary>
                public enum ESDCommands
                {
                    StartOfPackage = 0x01,
                    EndOfTransmission = 0x03,
                    EndOfText = 0x05,
                    SetTransaction = 0x30,
                    SetItem = 0x31,
                    SetSubTotal3 = 0x33,
                    SetTender_EFT = 0x35,
                    ClearTransaction = 0x38,
                    SetDate = 0x3D,
                    OrderNumber = 0x71
                }
            }
            /// <summary>
            /// Table and column names of SdTransactions, for SQL built from names.
            /// </summary>
            public static class Sdd
            {
                /// <summary>
                /// Each constant is the exact text of a table or column name, and const strings are
                /// compiled into the code that uses them, so a change here reaches that code only
                /// once it is rebuilt.
                /// </summary>
                public const string sdTransactions = "SdTransactions";
                public const string fTransactionID = "TransactionID";
                public const string fComments = "Comments";
                public const string fChangeReason = "ChangeReason";
                public const string fCancel_TransactionID = "Cancel_TransactionID";
                public const string fForexSymbol = "ForexSymbol";
                public const string fInvRecp = "InvRecp";
                public const string fIsStockProcessed = "IsStockProcessed";
                public const string fLevyID = "LevyID";
                public const string fLevySource_TransactionID = "LevySource_TransactionID";
                public const string fModifier_TransactionID = "Modifier_TransactionID";
                public const string fPOSComment = "POSComment";
                public const string fPOSReceipt = "POSReceipt";
                public const string fPosTabID = "PosTabID";
                public const string fTransferedFrom_ReservationID = "TransferedFrom_ReservationID";
            }
        #endregion
    }
}
