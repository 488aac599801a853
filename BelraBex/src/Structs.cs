/*
 * Declares the program's plain data records, all nested in Structs and named from outside as
 * Structs.X. Most members are public fields with no checks, so each record holds whatever its
 * creator assigns, and default(T) leaves every field zero, false, null or its type's zero value,
 * such as DateTime.MinValue. Only a few types have behaviour: ToString overrides that let list
 * controls show a name, ReportStruct's methods that build a new list on each change,
 * ActivityDetails.InitAll, and DebtorInvoice's computed balance. Most types are structs and copy
 * by value, but a List, array or class field inside them is shared between copies, so a change
 * made through one copy is seen by all of them. A few types are classes, and the enums
 * InventoryType and Expenses take their values from Enums constants.
 */
using BelraBex;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Drawing;
using System.Runtime.InteropServices;

namespace BelraBex
{
    /// <summary>
    /// Serializable applies to Structs itself only; nested types are not covered by it.
    /// RecipeStruct, RecipeProductDetails and ReservationManagementStruct carry their own attribute,
    /// while the other nested types have none.
    /// </summary>
    [Serializable()]
    [Guid("78355736-A3CB-4088-86B1-E5DA8D59F94D")]
    public class Structs
    {
        /// <summary>
        /// Shown through ToString, so a list or combo box displaying this record shows DisplayText;
        /// a null DisplayText shows as blank.
        /// </summary>
        [System.Serializable]
        public struct BillAccount
        {
            /// <summary>
            /// ContactID and AccountID travel with the display text. Code that reads back a
            /// selected list item can unbox it to BillAccount and take both IDs, but the unboxed
            /// value is a copy, so changing it leaves the item held by the control unchanged.
            /// </summary>
            public int ContactID;
            public int AccountID;
            public string DisplayText;

            public override string ToString()
            {
                return this.DisplayText;
            }
        }

        /// <summary>
        /// This is a value type whose methods change its own fields. Calling AddReport or
        /// RemoveReport on a copy, such as a list element read through its indexer or a foreach
        /// variable, changes only that copy. Write the struct back afterwards.
        /// </summary>
        public struct ReportStruct
        {
            public int mReportFavoriteID;
            /// <summary>
            /// Copying the struct shares this list reference. AddReport and RemoveReport always
            /// assign a new list rather than editing the shared one, so other copies keep the
            /// contents they had.
            /// </summary>
            public List<int> mReports;
            public string mName;

            /// <summary>
            /// Adds pReportID once; an ID already present is left alone. Always returns true,
            /// whether or not anything changed.
            /// </summary>
            public bool AddReport(int pReportID)
            {
                // A null list and an empty list are treated alike: both are replaced by a new list
                // holding only pReportID.
                if (mReports == null || mReports.Count <= 0)
                {
                    mReports = new List<int>();
                    mReports.Add(pReportID);
                }
                else {
                    // A linear scan, so the duplicate check makes one comparison per stored ID.
                    // For example, with [3, 7, 9] and pReportID 7 the loop returns at i = 1 and
                    // builds no new list.
                    for (int i = 0; i < mReports.Count; i++)
                    {
                        // Duplicate found, so nothing is added and mReports keeps the same list
                        // instance.
                        if (mReports[i] == pReportID) return true;
                    }
                    // Builds a fresh list instead of calling Add on the existing one, so copies of
                    // this struct that share the old list are not changed.
                    List<int> repTmp = new List<int>();
                    // Copies every existing ID in order and then appends, so [3, 9] plus 7 becomes
                    // [3, 9, 7]. The new ID always goes at the end, not into sorted position.
                    for (int i = 0; i < mReports.Count; i++)
                    {
                        repTmp.Add(mReports[i]);
                    }
                    repTmp.Add(pReportID);
                    mReports = repTmp;
                }
                return true;
            }

            /// <summary>
            /// Removes every occurrence of pReportID, not just the first. Always returns true, even
            /// when the ID was absent or the list was null or empty.
            /// </summary>
            public bool RemoveReport(int pReportID)
            {
                // The early return leaves mReports exactly as it was, so a null list stays null
                // rather than becoming empty.
                if (mReports == null || mReports.Count <= 0) return true;
                // A single remaining entry equal to pReportID leaves mReports null, not empty. If
                // the list held the ID several times and nothing else, the loop below leaves an
                // empty list instead, so callers must handle both null and Count == 0.
                if (mReports.Count == 1 && mReports[0] == pReportID)
                {
                    mReports = null;
                    return true;
                }
                int ii = 0;
                // A new list is built rather than removing in place, so copies that share the old
                // list are not changed.
                List<int> repTmp = new List<int>();
                // Keeps every entry that differs, in its original order. For example, [4, 2, 4, 5]
                // with pReportID 4 gives [2, 5]. [8] with pReportID 4 skips the single-entry
                // branch and yields a new list [8], although nothing was removed.
                for (int i = 0; i < mReports.Count; i++)
                {
                    if (mReports[i] != pReportID)
                    {
                        repTmp.Add(mReports[i]);
                        ii++;
                    }
                }
                // A new list is assigned even when pReportID was absent, so every call that
                // reaches here changes the reference. Comparing the old and new list references
                // cannot tell whether anything was actually removed.
                mReports = repTmp;
                return true;
            }
        }

        /// <summary>
        /// Without InitAll, a value made with new holds UserID 0, Tag 0, a null UserName and
        /// Description, and ActionDate DateTime.MinValue. None of these match the markers InitAll
        /// sets, so call it before relying on -1, "Unknown" or an empty description.
        /// </summary>
        public struct ActivityDetails
        {
            public int UserID;
            public string Description;
            public DateTime ActionDate;
            public string UserName;
            public int Category;
            public int Tag;
            /// <summary>
            /// Resets every field to its "no value" marker: -1 for IDs and the tag, and "Unknown"
            /// for the user name.
            /// </summary>
            public void InitAll()
            {
                this.UserID = -1;
                this.UserName = "Unknown";
                // SqlDateTime.MinValue is the earliest date a SQL Server datetime column accepts.
                // DateTime.MinValue would fall outside that range if this value were written to
                // such a column.
                this.ActionDate = SqlDateTime.MinValue.Value;
                // An empty string rather than null, so after InitAll, code can read
                // Description.Length or concatenate it without a null check.
                this.Description = "";
                // The default category is Miscellaneous, cast to int because Category is stored as
                // a plain int.
                this.Category = (int)ClassCategory.ENUMClassCategory.Miscellaneous;
                // Tag uses the same -1 marker as UserID, so a Tag of 0 in a value that has been
                // through InitAll was assigned after the call.
                this.Tag = -1;
            }
        };

        public struct DebtorInvoice
        {
            public int mInvoiceID;
            public int mReservationID;
            public string mDescription;
            public string mGuestName;
            public string mPayResp;
            /// <summary>
            /// All three dates start at DateTime.MinValue in a new value. That is earlier than the
            /// SqlDateTime.MinValue floor that ActivityDetails.InitAll uses, so an unassigned date
            /// here falls outside the range a SQL Server datetime column accepts.
            /// </summary>
            public DateTime mDate;
            public DateTime mDateDeparture;
            public DateTime mArrivalDate;
            /// <summary>
            /// mTotal takes no part in balance, so the two can disagree. For example, mCharges 500,
            /// mPayments -500 and mExpenses 0 read back a balance of 0, whatever mTotal holds.
            /// </summary>
            public decimal mTotal;
            public decimal mCharges;
            public decimal mPayments;
            public decimal mExpenses;
            public string mVoucher;
            public int mCreditNoteTransID;
            /// <summary>
            /// Derived on every read by a plain sum, so payments and expenses must already carry
            /// their own sign. For example, charges 1000, payments -600 and expenses 0 give 400. If
            /// payments were stored as positive values, they would add to the balance instead of
            /// reducing it.
            /// </summary>
            public decimal balance
            {
                get
                {
                    return this.mCharges + this.mPayments + this.mExpenses;
                }
                // Assignments are accepted but discarded, so the value read back is always the sum
                // of the three fields.
                set
                {
                }
            }
        };

        /// <summary>
        /// The default ValueType.Equals compares all four fields, so Contains or IndexOf on a list
        /// of TypeStruct matches only when TypeID, TypeName and both flags are all equal, not on
        /// TypeID alone.
        /// </summary>
        public struct TypeStruct
        {
            public int TypeID;
            public string TypeName;
            public bool IsGhostRoom;
            public bool Is24HourRoom;

            /// <summary>
            /// Lets list and combo controls show the room type by name.
            /// </summary>
            public override string ToString()
            {
                return this.TypeName;
            }
        };

        /// <summary>
        /// A null Name makes ToString return null, and list controls show that as a blank entry, so
        /// devices are told apart in a list only once each has a name.
        /// </summary>
        public struct PaymentDevice
        {
            public string Name;
            public int DeviceID;

            /// <summary>
            /// Lets list and combo controls show the device by name.
            /// </summary>
            public override string ToString()
            {
                return this.Name;
            }
        }

        public struct ComboStruct
        {
            public int ID;
            public string Text;
            /// <summary>
            /// ToString does not use IsActive, so an inactive entry displays exactly like an active
            /// one unless the code filling the combo box skips or marks it.
            /// </summary>
            public bool IsActive;

            /// <summary>
            /// Combo boxes display Text. ID is the value to read back from the selected item.
            /// </summary>
            public override string ToString()
            {
                return this.Text;
            }
        };

        /// <summary>
        /// Despite the name this is a class. Assigning it to another variable or adding it to two
        /// lists shares one object, so a change made through any reference is visible through all
        /// of them.
        /// </summary>
        public class InvoiceViewStruct
        {
            public int InvoiceID;
            /// <summary>
            /// IssueDate is a string, not a DateTime, so sorting rows by it compares characters
            /// rather than calendar order unless the text format happens to sort that way.
            /// </summary>
            public string IssueDate;
            public string Comments;
            public string InvoiceTo;
            public decimal Amount;
            public bool IsCancelled;
            public decimal CreditNote;
            public decimal WriteOff;
            public decimal Allocations;
            /// <summary>
            /// Balance is a stored field here, unlike DebtorInvoice.balance, so nothing in this
            /// class keeps it in line with Amount, CreditNote, WriteOff and Allocations.
            /// </summary>
            public decimal Balance;
        };

        /// <summary>
        /// A class with public fields, so an instance placed in a list can be edited through the
        /// indexer without writing it back, unlike the struct rows elsewhere in Structs.
        /// </summary>
        public class AllocInvoiceTransDetail
        {
            public decimal Amount;
            public int TransactionID;

            /// <summary>
            /// ReservationID, DateCreated and accountID are strings, while TransactionID and
            /// InvoiceID are ints. Comparing ReservationID with an integer ID needs a parse, and
            /// int.Parse throws on an empty or non-numeric string.
            /// </summary>
            public string ReservationID;
            public string DateCreated;
            public string Description;
            public string accountID;
            /// <summary>
            /// Expense, Payment and Charge are three separate bools. Nothing here forces exactly
            /// one of them to be true, so a row may have none or several set, and code that
            /// branches on them must choose which it tests first.
            /// </summary>
            public bool Expense;
            public bool Payment;
            public bool Charge;
            public int InvoiceID;
        };

        public class AllocDetail
        {
            public decimal Amount;
            public int TransactionID;
            public int ExpenseTypeID;
            /// <summary>
            /// DateCreated is a DateTime here, while AllocInvoiceTransDetail holds its DateCreated
            /// as a string, so moving a value between the two needs a conversion in one direction
            /// or the other.
            /// </summary>
            public DateTime DateCreated;
            public string Description;
        };

        public class ReservationMoveDetail
        {
            public string Firstname;
            public int ReservationID;


        }
        /// <summary>
        /// Being a class, a new instance starts with a null ProductDisplayName and prodID 0, and a
        /// variable of this type that was never assigned is itself null. That is unlike the struct
        /// types here, which always hold a value.
        /// </summary>
        public class LoadRoomsDataTable
        {
            public string ProductDisplayName;
            public int prodID;


        }
        public class UpdateInvoiceTransactionDate
        {
            /// <summary>
            /// Holds a reference to an AllocInvoiceTransDetail class instance, so changes made
            /// through it are seen by every holder of that instance.
            /// </summary>
            public Structs.AllocInvoiceTransDetail Invoice;
            /// <summary>
            /// Date is held alongside the shared Invoice reference. Assigning it changes nothing in
            /// Invoice, whose own DateCreated is a string.
            /// </summary>
            public DateTime Date;
        }

        /// <summary>
        /// Named as a struct but declared as a class, so a method given an instance can change
        /// InvoiceID or NewIssueDate for its caller as well.
        /// </summary>
        public class UpdateInvoiceDateStruct
        {
          public  int InvoiceID;
          public DateTime NewIssueDate;
        }

        /// <summary>
        /// UnitsOnHand is a decimal, so fractional quantities such as 2.5 are kept exactly. Being a
        /// class, an instance in a list can be changed in place through the indexer.
        /// </summary>
        public class UnitsInStorageAreaStruct
        {
            public int StorageAreaID;
            public decimal UnitsOnHand;
        }

        
        public class ResExchangeCurrencyInfo
        {
            public int CurrencyNumber;
            /// <summary>
            /// CurrencyRate is a decimal, so multiplying an amount by it, for example 100 by 0.055
            /// to give 5.5, stays in decimal arithmetic without binary rounding. CurrencyNumber,
            /// CurrencySymbol and CurrencyName are separate fields that nothing here keeps
            /// consistent.
            /// </summary>
            public decimal CurrencyRate;
            public DateTime CurrencyDateTime;
            public string CurrencySymbol;
            public string CurrencyName;
        }
        /// <summary>
        /// Auto-properties on a struct: assigning a property on a copy, such as a list element read
        /// through its indexer, does not change the stored element.
        /// </summary>
        public struct SHDBankingTransaction
        {
            public int TransactionID { get; set; }
            public int AccountID { get; set; }
            public int ReservationID { get; set; }
            public int ContactID { get; set; }
            public int VenueID { get; set; }
            public int Source_VenueID { get; set; }
            public decimal Amount { get; set; }
            public string CreditCardReference { get; set; }
            public string VenueName { get; set; }
            public DateTime DateCreated { get; set; }
            public string Comments { get; set; }
            /// <summary>
            /// SemperPerc is a float, while Amount and ExchangeRate are decimals, so combining them
            /// needs an explicit cast, and a float keeps only about seven significant digits.
            /// </summary>
            public float SemperPerc { get; set; }
            public string CurrencyCode { get; set; }
            public decimal ExchangeRate { get; set; }
            public bool Downloaded { get; set; }
            public int BankingProductID { get; set; }
        }

        public struct APIInfo
        {
            public string Title;
            /// <summary>
            /// Arrival and Departure are independent fields. Nothing here checks that Departure
            /// comes after Arrival, and an unset one is DateTime.MinValue.
            /// </summary>
            public DateTime Arrival;
            public DateTime Departure;
            public int ContactID;
            public string FirstName;
            public string LastName;
            public string CellNo;
            public string Email;
            public string Room;
            public int Folio;
            public string ContactText1;
            public string ContactText2;
        }

        public struct AccountContactDetails
        {
            /// <summary>
            /// Every contact field below is a string that starts null, so code that builds an
            /// address or a display line from these parts must treat null and empty alike.
            /// </summary>
            public int AccountID;
            public string AccountName;
            public int ContactID;
            public string ContactName;
            public string ContactEmail;
            public string ContactTelNo;
            public string ContactMobile;
            public string ContactFax;
            public string ContactCountry;
            public string ContactProv;
            public string ContactCity;
            public string ContactAddress;
            public string ContactCode;

        }

        public struct AccountRatesInfo
        {
            public int mAgentRateID;
            public int mAccountID;
            public int mRateNameID;
            public bool mCommDeducted;
            /// <summary>
            /// mCommission is a double, so applying it to a decimal amount needs a cast, and values
            /// such as 0.1 are not exact in binary. mCommDeducted is a separate flag and does not
            /// alter mCommission.
            /// </summary>
            public double mCommission;
            public bool mIsDefaultRate;
            public string mName;
        }

        public struct AccountingCategory
        {
            public string Description;
            public int ID;
        }

        /// <summary>
        /// Copying this struct shares the Transactions list with the original.
        /// </summary>
        public struct AccountingDebtorStruct
        {
            public String Debtor;
            public List<AccountingTransStruct> Transactions;
            /// <summary>
            /// Balance is stored rather than summed from Transactions, so adding a transaction to
            /// the shared list leaves Balance unchanged until it is assigned again.
            /// </summary>
            public decimal Balance;
        }

        public struct AccountingExportBalances
        {
            public String Debtor;
            public decimal OpeningBalance;
            public decimal ClosingBalance;
            public DateTime CloseDate;
            public DateTime PrevCloseDate;
            /// <summary>
            /// When unassigned, ReportAccountingType holds the value 0 of
            /// Enums.ReportAccountingType, which may or may not be a named member of that enum.
            /// </summary>
            public Enums.ReportAccountingType ReportAccountingType;
        }

        public struct AccountingExportData
        {
            public int AccountingExportID;
            public DateTime DateClosed;
            public decimal OpenBalance;
            public decimal Sales;
            public decimal Payments;
            public decimal Expenses;
            /// <summary>
            /// CloseBalance is stored apart from OpenBalance, Sales, Payments and Expenses. The
            /// struct does no arithmetic, so the figures agree only if the code that fills it makes
            /// them agree.
            /// </summary>
            public decimal CloseBalance;
            public DateTime DateExported;
            public int UserID;
            public string Username;
        }

        /// <summary>
        /// Transactions and GRVInvoices are shared references when this struct is copied; Balances
        /// is copied by value.
        /// </summary>
        public struct AccountingExportStruct
        {
            public List<AccountingTransStruct> Transactions;
            public AccountingExportBalances Balances;
            public List<AccountingGRVInvoices> GRVInvoices;
            public DateTime ExportDate;
        }

        public struct AccountingGRVInvoices
        {
            public String SupplierName;
            public String SupplierCode;
            public String GLCode;
            public String Reference;
            public String OrderNumber;
            public decimal Amount;
            public decimal DeliveryFee;
            public decimal Discount;
            public decimal DeliveryFeeTax;
            /// <summary>
            /// DiscountIncTax is only a flag. Discount is a single decimal, so whether that amount
            /// includes tax is known only from this flag.
            /// </summary>
            public Boolean DiscountIncTax;
            public decimal TaxAmount;
            /// <summary>
            /// TaxPerc is a decimal here, while DetailsStruct.TaxPercentage on the lines in Details
            /// is a double, so comparing or combining the two needs a conversion.
            /// </summary>
            public decimal TaxPerc;
            public DateTime InvoiceDate;
            /// <summary>
            /// Details is a shared list reference; copies of this invoice see the same line items.
            /// </summary>
            public List<DetailsStruct> Details;
            public int SupplierID;
            public int AccID;
        }

        public struct AccountingLineItem
        {
            public String Debtor;
            public String GLCode;
            public String GLDescription;
            public Int32 Folio;
            public DateTime EffectiveDate;
            public DateTime BankDate;
            public DateTime DateCreated;
            /// <summary>
            /// The three amounts are separate stored fields, so nothing here checks that AmountExl
            /// plus TaxAmount equals Amount. For example, 100, 15 and 120 can sit side by side.
            /// TaxPerc is a double, so mixing it with these decimals needs an explicit cast.
            /// </summary>
            public decimal AmountExl;
            public decimal TaxAmount;
            public decimal Amount;
            public double TaxPerc;
            public decimal TotalCredit;
            public Int32 TaxID;
            public Int32 TaxTypeID;
            public String TaxTypeCode;
            public Int32 ExpenseTypeID;
            public Boolean IsRefund;
            public Boolean IsReturns;
            public Boolean IsWriteOff;
            public Boolean IsCreditNote;
            public Int32 Pastel_InternalID;
            public Guid InternalGuid;
            /// <summary>
            /// TransIds is a shared list reference when the line item is copied.
            /// </summary>
            public List<int> TransIds;
            /// <summary>
            /// These Is flags are independent bools, so one line item can carry several at once,
            /// such as both IsPayment and IsRefund. Code that picks a posting path from them
            /// decides the outcome by the order in which it tests them.
            /// </summary>
            public Boolean IsAllocation;
            public Boolean IsSupplierPayment;
            public bool IsDepositPayment;
            public bool IsPaymentMade;
            public bool IsPayment;
            public int PosRevenueID;
            public int ProductID;
            public int LevyID;
        }

        public struct AccountingPostData
        {
            /// <summary>
            /// LineItems holds struct elements, so editing one means reading it out, changing the
            /// copy and assigning it back to the same index.
            /// </summary>
            public List<AccountingLineItem> LineItems;
            public Int32 ExportID;
            public DateTime ExportDate;
            public Enums.ReportAccountingType ReportAccountingType;
        }

        public struct AccountingReconStruct
        {
            public Int32 ReconID;
            public Int32 MinReconID;
            public DateTime ReconDate;
            public DateTime PrevReconDate;
            public Boolean IsMonthEnd;
            public decimal DepositLedgerOpening;
            public decimal InHouseLedgerOpening;
            public decimal DebtorLedgerOpening;
            public decimal DebtorLedgerClosing;
            /// <summary>
            /// OpeningBalance and ClosingBalance are stored beside the three ledger openings and
            /// DebtorLedgerClosing. Nothing here sums them, so they agree only if the code that
            /// fills the struct makes them agree.
            /// </summary>
            public decimal OpeningBalance;
            public decimal ClosingBalance;
            public List<AccountingTransStruct> Transactions;
            /// <summary>
            /// Guests and Accounts hold struct elements, so changing an element read from either
            /// list requires writing it back.
            /// </summary>
            public List<AccountingDebtorStruct> Guests;
            public List<AccountingDebtorStruct> Accounts;
        }

        /// <summary>
        /// With more than thirty fields, this struct is copied in full on every assignment,
        /// by-value argument and list read, so each element access on a large list of it costs one
        /// whole copy.
        /// </summary>
        public struct AccountingTransStruct
        {
            public String GLCode;
            public String GLDescription;
            public String Description;
            public decimal Amount;
            public decimal TaxAmount;
            public double TaxPercentage;
            public Int32 TransactionID;
            public Int32 ExpenseTypeID;
            public int PaymentTypeID;
            public Int32 ProductID;
            public Int32 CategoryID;
            public Int32 SubCategoryID;
            public Int32 LevyID;
            public Int32 ReconID;
            public Int32 ReverseReconID;
            public Int32 AccountID;
            public Int32 InvoiceID;
            public Boolean IsReversal;
            public DateTime EffectiveDate;
            public Int32 CreditNoteID;
            public Boolean IsReFund;
            public DateTime InvoiceDate;
            public Boolean AdjustNegativeAmount;
    public DateTime BankDate ;
    public DateTime CreatedDate;
    public int ReservationID;
public string GuestName;
public string CompanyName;
public bool ExcludeFromOthers;
public int DebtorsDayEnd;
public int InHouseDayEnd;
public string PaymentTypeDescription;
/// <summary>
/// ReturnedDate and IsReturned are set independently, so a value with IsReturned true still shows
/// DateTime.MinValue as ReturnedDate unless both were assigned.
/// </summary>
public DateTime ReturnedDate;
public bool IsReturned;
public int TaxID;
public int PosRevenueID;

        }

        public struct AccountsStruct
        {
            public int mAccountID;
            public int mAccountTypeID;
            public String mName;
            public Boolean mTaxed;
            public Boolean mIsActive;
            /// <summary>
            /// mDepositPerc is a float, so working out a deposit from a decimal total needs a cast,
            /// and the float keeps only about seven significant digits.
            /// </summary>
            public float mDepositPerc;
            public bool mExcludeGratuities;
        }

        public struct ActivateDataTableItem
        {
            public Enums.DataTables Type;
            /// <summary>
            /// One Type and one IsActive apply to every ID in the list. IDs is null in a default
            /// value, so it has to be created or checked before it is iterated.
            /// </summary>
            public List<int> IDs;
            public bool IsActive;
        }

        public struct ActiveOutReservations
        {
            public int Folio;
            public string GuestName;
            public string Room;
            public DateTime ArrivalDate;
            public DateTime DepartureDate;
            public decimal Amount;
        }

        public struct ActiveTerminalInfo
        {
            public Int32 POSTerminalID;
            public String TerminalNo;
        }

        public struct Address
        {
            /// <summary>
            /// A default Address has CountryID 0 and every text field null. CountryID is numeric,
            /// while the other parts are free text.
            /// </summary>
            public Int32 CountryID;
            public String Province;
            public String City;
            public String StreetAddress;
            public String Code;
        }

        public struct AgentDetails
        {
            public string Name;
            public string Number;
            public string Cell;
            public string Email;
            public string Skype;
        }

        public struct AllAvailableRooms
        {
            /// <summary>
            /// Count and Rooms are separate, so nothing ties Count to the number of rooms named in
            /// the Rooms string. Here Rooms is a single string, unlike AvailableProductType, which
            /// holds its rooms as a list.
            /// </summary>
            public Int32 Count;
            public String Rooms;
            public String Description;
            public Int32 ProductID;
        }

        public struct AllAvailableWizardRooms
        {
            public int Count;
            public string Rooms;
            public string Description;
            public int ProductID;
            public int ProductTypeID;
            public bool Is24Hour;
        }

        public struct AllDebtors
        {
            public int mResID;
            public int mAccountID;
            public String mGuestName;
            public String mAccountName;
            public DateTime mArrivalDate;
            public DateTime mDepartureDate;
            public decimal mAmount;
            /// <summary>
            /// The status is held twice, as mResStatusID and as the text mResStatus, and nothing
            /// here keeps the two in step.
            /// </summary>
            public int mResStatusID;
            public String mResStatus;
        }

        public struct AllResersTransactionsStruct
        {
            public int ReservationStatusID;
            public String ReservationStatusName;
            public int ReservationsCount;
            public decimal AmountDuo;
        }

        public struct AllocatePaymentToInvoiceStruct
        {
            public DateTime DateCreated;
            public int ReservationID;
            /// <summary>
            /// Invoice is a struct, so updating an element's Balance requires writing it back into
            /// this list.
            /// </summary>
            public List<Invoice> Invoices;
            public int TransactionID;
            /// <summary>
            /// Balance and AmountToAllocate are separate stored values. For example, Balance 300
            /// with AmountToAllocate 500 is not rejected here, so any limit on allocation is up to
            /// the code that uses this struct.
            /// </summary>
            public decimal Balance;
            public decimal AmountToAllocate;
        }

        public struct AllocationAccountStruct
        {
            public int mAccountID;
            public String mName;
            public Boolean mIsLocked;
        }

        public struct AnalysisCategory
        {
            public string Description;
            public int ID;
            /// <summary>
            /// AnalysisTypeID is a string, while AnalysisType.ID is an int, so matching a category
            /// to its type needs a conversion. InternalGUID is also a string, not a Guid.
            /// </summary>
            public string AnalysisTypeID;
            public int PosRevenueID;
            public string InternalGUID;
        }

        public struct AnalysisMappings
        {
            /// <summary>
            /// A category can appear in this list and also inside an AnalysisType's own
            /// AnalysisCategories. Being structs, each list holds its own copy, so an edit to one
            /// copy does not reach the other.
            /// </summary>
            public List<AnalysisType> AnalysisTypes;
            public List<AnalysisCategory> AnalysisCategories;
        }

        public struct AnalysisType
        {
            public string Description;
            public int ID;
            public bool Active;
            public List<AnalysisCategory> AnalysisCategories;
        }

        public struct AnniversariesStruct
        {
            public int ContactID;
            public string GuestName;
            public DateTime AnniversaryDate;
            public int Age;
            public string EmailAddress;
            /// <summary>
            /// BlackListed is a string rather than a bool, so testing it means comparing text.
            /// BirthdaysStruct uses the same field types and names.
            /// </summary>
            public string BlackListed;
            public DateTime LastVisitDate;
            public int Visits;
        }

        public struct AppSecurityInfo
        {
            public Int32 mAppSecuretyID;
            public String mName;
            public String mDescription;
            public String mHeader;
        }

        public struct ArrivalDepartureDateStruct
        {
            /// <summary>
            /// A default value has both dates at DateTime.MinValue, so an unset pair looks like a
            /// zero-length range on that date rather than an empty one.
            /// </summary>
            public DateTime ArrivalDate;
            public DateTime DepartureDate;
        }

        public struct AutomateEntry
        {
            public bool Active;
            /// <summary>
            /// SendSMS and SendDOC are separate switches from the content fields, so SMSText,
            /// DOCName and DOCID keep their values when the matching switch is false.
            /// </summary>
            public bool SendSMS;
            public bool SendDOC;
            public int RuleValue;
            public string SMSText;
            public string DOCName;
            public int DOCID;
        }

        public struct AvailResetStruct
        {
            public int CRS_ReservationID;
            public int PMS_ReservationID;
        }

        public struct AvailableProductType
        {
            /// <summary>
            /// ProductID and Rooms are parallel lists. Nothing here guarantees they have equal
            /// length or that index i of one matches index i of the other, and Count is stored
            /// apart from both.
            /// </summary>
            public List<int> ProductID;
            public int Count;
            public List<string> Rooms;
            public string Description;
            public int ProductTypeID;
        }

        public struct AvailableProductsStruct
        {
            public int ProductID;
            public string ProductName;
            public string ProductDescription;
            public int ProductTypeID;
            public string ProductTypeName;
            public bool Is24Hours;
        }

        public struct BankTerminalInfo
        {
            public string mTermName;
            public string mTermID;
            public Enums.BankswitchType mTermType;
            /// <summary>
            /// mPort is a plain int with no range check, and a new value holds 0. A TCP port must
            /// lie between 0 and 65535, so a larger value cannot be used to open a socket.
            /// </summary>
            public int mPort;
            public string mTermURL;
        }

        public struct BankTransaction
        {
            public int BankTransactionID;
            public string Desctioption;
            public DateTime TransactionDate;
            /// <summary>
            /// Quantity and Amount are stored separately, and Amount is not derived here from
            /// Quantity.
            /// </summary>
            public int Quantity;
            public decimal Amount;
            public int ContactID;
            public string ContactName;
            public int AccountID;
        }

        public struct BillingAccountDetails
        {
            public int ID;
            public decimal Balance;
            public bool IsAllInvoiced;
            public bool IsContact;
        }

        public struct BirthdaysStruct
        {
            public int ContactID;
            public string GuestName;
            public DateTime BirthDate;
            public int Age;
            public string EmailAddress;
            public string BlackListed;
            public DateTime LastVisitDate;
            public int Visits;
        }

        public struct BlockedReservation
        {
            public int ProductID;
            public int ReservationID;
            public string Name;
            public string Description;
            public DateTime DateArrival;
            public DateTime DateDeparture;
            public string Remarks;
        }

        public struct CalculateDepositAmount
        {
            public decimal Amount;
            public DateTime FirstAccomDateCreated;
        }

        public struct CalculateProdRatesItem
        {
            public string ProductName;
            public string ProductDescription;
            public string MeasurementStr;
            /// <summary>
            /// Cost, profit and selling prices are all stored, and nothing here works one out from
            /// another. For example, CostPriceExcl 60 and SellingPriceExcl 100 match a GrossProfit
            /// of 40 only if the filling code sets it so.
            /// </summary>
            public decimal CostPriceExcl;
            public decimal GrossProfit;
            public decimal GrossProfitPercentage;
            public decimal SellingPriceExcl;
            public decimal SellingPriceIncl;
            public decimal SellingPriceInclChild1;
            public decimal SellingPriceInclChild2;
            public decimal SellingPriceInclChild3;
            public int MonthRateID;
            public int ProductTypeID;
            public int SubCategoryID;
            public int ProductID;
            public bool IsTaxable;
            public decimal TaxPercentage;
            public bool IsStockItem;
            public bool IsRecipe;
            public Enums.RateTypeConsts RateType;
        }

        public struct CancelledReservations
        {
            public int ReservationID;
            public int RestoredReservationID;
            public string GuestName;
            public String GroupName;
            public int Pax;
            public DateTime DateArrival;
            public DateTime DateDeparture;
            public DateTime CancelledDate;
            public string CancelledBy;
            public string CancelledReason;
        }

        public struct CashDenomination
        {
            public int CashDenominationID;
            public int CashDenominationType;
            public decimal Value;
            public bool IsActive;
        }

        public struct CashUpResponseStruct
        {
            public Int32 ID;
            /// <summary>
            /// UserIDs is null in a default response, so code that reads it must check for null
            /// before taking Count or iterating.
            /// </summary>
            public List<Int32> UserIDs;
            public bool Result; //used for if the save was a specific function
            public string CaptionText;
            public string MessageText;
        }

        /// <summary>
        /// Unlike ComboStruct, this type has no ToString override, so a list control bound to it
        /// without a DisplayMember shows the type name BelraBex.Structs+CategoriesComboStructs for
        /// every entry.
        /// </summary>
        public struct CategoriesComboStructs
        {
            public int CategoryID;
            public int ProductTypeID;
            public string Text;
            public bool IsActive;
        }

        public struct CategoryStoragePrinter
        {
            public int CategoryID;
            public Int32 StorageAreaID;
            public String Printer;
            public string Printer2;
            public bool CombinedPrint;
            public bool UseRecipeStorageArea;
        }

        /// <summary>
        /// Reservation is shared by reference when this response is copied.
        /// </summary>
        public struct ChangeResStatusResponse
        {
            public SdhReservation Reservation;
            public bool Result; //used for if the save was a specific function
            public string ErrMessage;
        }

        public struct ChangeTransResponsibleStruct
        {
            public SdhReservation Reservation;
            public int OldAccountID;
            /// <summary>
            /// int and Int32 are the same type, so OldAccountID and NewAccountID have the same
            /// range despite the different spelling.
            /// </summary>
            public Int32 NewAccountID;
            public int ActiveUserID;
        }

        public struct ChargeInfo
        {
            public bool IsFromCasualSaleWizard;
            //Options
            public bool DoSave;

            //Reservation rates data
            public bool IsQuote;
            public bool IsConfRoom;
            public Int32 Adults;
            /// <summary>
            /// Child1 to Child3 are Int16, so each holds at most 32767. Adding them to the Int32
            /// Adults promotes the sum to int, so the total does not wrap at the Int16 limit.
            /// </summary>
            public Int16 Child1;
            public Int16 Child2;
            public Int16 Child3;
            public Int32 ProductID;
            public Int32 ConfResID;
            public bool ChargeConference;
            public Int32 RateNameID;
            public Int32 CustomRateID;
            public Int32 ChargeTo_AccountID;
            public Int32 ChargeTo_ReservationID;
            public Int32 Original_ReservationID;
            public DateTime DateArrival;
            public DateTime DateDeparture;
            public bool IsTempStorage;
            public bool ForceLongStayRule;
            /// <summary>
            /// ReservationRates is a shared list reference when ChargeInfo is copied.
            /// </summary>
            public List<ReservationRates> ReservationRates;
            public DateTime EffectiveDate;
            public bool ApplyExchangeRate;
            /// <summary>
            /// A default ChargeInfo has ApplyExchangeRate false and ExchangeRate 0. Multiplying an
            /// amount by that default rate gives 0.
            /// </summary>
            public decimal ExchangeRate;
        }

        public struct ChargeProductTransStruct
        {
            public Int32 QuoteID;
            public Int32 ReservationID;
            public Int32 ProductID;
            public Int32 PackageID;
            public Int32 LevyID;
            public Int32 ExpenseTypeID;
            public DateTime EffectiveDate;
            public String Comments;
            public Int32 Quantity;
            public decimal Amount;
            /// <summary>
            /// Adults is Int16 here but Int32 in ChargeInfo, so copying ChargeInfo.Adults into this
            /// field needs a narrowing cast.
            /// </summary>
            public Int16 Adults;
            public Int16 Child1;
            public Int16 Child2;
            public Int16 Child3;
            public Int32 RateNameID;
            public Int32 StorageAreaID;
            public bool IsMiniBarProduct;
            public Int32 CategoryID;
            public Int32 SubCategoryID;
            /// <summary>
            /// AmountInclLevies is stored next to Amount, and nothing here works out the levies or
            /// checks the difference between the two.
            /// </summary>
            public decimal AmountInclLevies;
            public int PaymentTypeID;

            public String BuyerRegName;
            public String BuyerLPONumber;
            public String BuyerTPIN;
            public String BuyerTaxAccName;
            public String BuyerAddress;

            public Int32 Tip_UserID;
            public Int32 Tip_AccountID;
        }

        public struct CheckOutTagInfo
        {
            public Int32 ResID;
            public Int32 ContactID;
            public Int32 AccountID;
            public String Name;
            public String Room;
            public String Group;
            public Boolean IsConference;
            public DateTime Arrival;
            public DateTime Departure;
            public decimal Balance;
        }

        public struct CheckedInReservationContacts
        {
            public int ReservationID;
            public int ContactID;
            public DateTime PreCheckInSent;
            public DateTime PreCheckInCompleted;
            /// <summary>
            /// Additional1 to Additional10 are ten fixed fields rather than an array, so code that
            /// walks them must name each one. A default value has all ten null.
            /// </summary>
            public string Additional1;
            public string Additional2;
            public string Additional3;
            public string Additional4;
            public string Additional5;
            public string Additional6;
            public string Additional7;
            public string Additional8;
            public string Additional9;
            public string Additional10;
        }

        public struct ChildTexts
        {
            public string Child1Text;
            public string Child2Text;
            public string Child3Text;
        }

        public struct CleanableContacts
        {
            public int ContactID;
            public string Firstname;
            public string Lastname;
            public string CompanyName;
            public int AccountID;
            /// <summary>
            /// Selected is a field of a struct, so ticking an entry held in a list changes only a
            /// copy unless the changed value is written back.
            /// </summary>
            public Boolean Selected;
        }

        public struct CommFixTax
        {
            public int mTransactionID;
            public int mAccountID;
            public String mComments;
            public decimal mAmount;
        }

        public struct CommTransactions
        {
            public int mTransactionID;
            public int mReservationID;
            public DateTime mEffectiveDate;
            public String mAccountName;
            public int mAccountID;
            public decimal mAmount;
        }

        public struct ConfListStruct
        {
            public int ReservationID;
            public string GroupName;
            public string DateArrival;
            public string DateDepart;
        }

        public struct ContactResHistory
        {
            public int Folio;
            public string ProductName;
            public DateTime DateArrival;
            public DateTime DateDepart;
            public decimal AmountSpent;
            public string Remarks;
        }

        public struct ContactSearchCriteria
        {
            public int TitleID;
            public string FirstName;
            public string LastName;
            public string CellNumber;
            public string TelNumber;
            public string EmailAddress;
            /// <summary>
            /// Address is an embedded struct, so criteria.Address.City can be assigned directly on
            /// a local variable. When the criteria value is itself read from a list indexer, the
            /// compiler rejects that nested assignment.
            /// </summary>
            public Address Address;
        }

        public struct ContactTexts
        {
            public string ContactText1;
            public string ContactText2;
        }

        public struct ContactsSearchOptions
        {
            public List<Enums.ContactTypeConsts> ContactTypes;

            /// <summary>
            /// Declaring several fields in one statement changes nothing about them: each is a
            /// separate int that defaults to 0.
            /// </summary>
            public int ContactText1ID, ContactText2ID, ClassID,
                InstanceID;

            public Boolean OnlyBlackListedContacts;

            public Boolean UseAddress;
            /// <summary>
            /// Contact is a reference shared by every copy of these options.
            /// </summary>
            public SdlContact Contact;

            /// <summary>
            /// UseReservationDates and UseArrivalDate are independent flags, and StartDate and
            /// EndDate hold their values whatever the flags say. An unset range is
            /// DateTime.MinValue at both ends.
            /// </summary>
            public Boolean UseReservationDates;
            public Boolean UseArrivalDate;
            public DateTime StartDate, EndDate;
        }

        public struct ContextMenuItems
        {
            public int mAccountTypeID;
            public bool mIsBookBy;
            public String mName;
        }

        public struct CreditNoteReservations
        {
            public int ResID;
            public String GuestName;
            public String RoomName;
        }

        public struct Criteria
        {
            public int mInvoiceID;
            public int mReservationID;
            public int mAccountID;
            public String mFirstName;
            public String mLastName;
            public Boolean mOnDate;
            public DateTime mFromDate;
            public DateTime mToDate;
        }

        public struct CurrentPaxNumber
        {
            public int ResID;
            /// <summary>
            /// Child counts are int here but Int16 in ChargeInfo and PriceParamsStruct, so copying
            /// them across needs a narrowing cast. In an unchecked context that cast wraps a large
            /// count, for example 40000 becomes -25536.
            /// </summary>
            public int Adult;
            public int Child1;
            public int Child2;
            public int Child3;
        }

        public struct CustomInvoiceProformaTransaction
        {
            public int TransactionID;
            public int ReservationID;
            public int AccountID;
            public int ProductID;
            public int PaymentTypeID;
            public int ExpenseTypeID;
            public int LevyID;
            public DateTime DateEffective;
            public decimal Amount;
            public decimal Tax1;
            public string Code;
            public string Description;
        }

        public struct CustomRateExtraProductDisplay
        {
            public Int32 ProductID;
            public String Name;
            public Decimal Ammount;
            public Decimal ChildrenAmount;
            public Boolean Selected;
        }

        public struct DBParam
        {
            public string Name;
            public System.Data.DbType DBType;
            /// <summary>
            /// Value is object, so assigning an int, decimal or DateTime boxes it. DBType is set
            /// separately, and nothing here checks that it matches the type of the boxed value.
            /// </summary>
            public object Value;
        }

        public struct DBScriptInfo
        {
            public Int32 mScriptID;
            public Boolean mExecuted;
            public Boolean mWritten;
            public Boolean mReplicationOnly;
            public String mName;
            public String mScript;
            public String mErrorMessage;
            public DateTime mDateExecuted;
        }

        public struct DashboardItem
        {
            public int DashboardItemID;
            public string Name;
            public string Description;
            /// <summary>
            /// DisplayIndex is stored per item, and nothing here keeps it unique, so two items may
            /// share an index and their relative order is then decided by whatever sorts them.
            /// </summary>
            public int DisplayIndex;
        }

        /// <summary>
        /// It wraps a single DateTime but has no ToString override, so a combo box holding these
        /// values shows the type name rather than the date unless a display format is supplied
        /// elsewhere.
        /// </summary>
        public struct DateComboStruct
        {
            public DateTime Date;
        }

        public struct DebtorAgeing
        {
            public int accountID;
            public int accountTypeID;
            public int reservationID;
            public int contactID;
            public string debtorName;
            public string groupName;
            /// <summary>
            /// The ageing buckets and balance are all stored fields. For example, current 100,
            /// days30 50 and days60 25 give a balance of 175 only if the filling code sets balance
            /// that way, since nothing here adds them.
            /// </summary>
            public decimal current;
            public decimal days7;
            public decimal days30;
            public decimal days60;
            public decimal days90;
            public decimal days120;
            public decimal balance;
            public DateTime arrival;
            public string comments;
            /// <summary>
            /// Arrays are shared references when this row is copied; editing an element changes it
            /// for all copies.
            /// </summary>
            public string[] InvoiceIDs;
            /// <summary>
            /// ReservationIDs holds IDs as strings, so matching them against integer reservation
            /// IDs needs a parse.
            /// </summary>
            public string[] ReservationIDs;
            public string ContactDisplayText;
        }

        public struct DebtorCommTrans
        {
            public bool mIsPaid;
            public string mDescription;
            public decimal mAmount;
            /// <summary>
            /// mIsPaid and mDatePaid are independent, and an entry created with new still carries
            /// DateTime.MinValue in mDatePaid.
            /// </summary>
            public DateTime mDate;
            public DateTime mDatePaid;
        }

        public struct DebtorInvoices
        {
            public int mAccountID;
            public int mInvoiceID;
            public DateTime mDate;
            public string mDescription;
            public decimal mAmount;
            public decimal mCommission;
            public decimal mPayments;
        }

        public struct DebtorReservationsByStatus
        {
            public int ReservationID;
            public string GuestName;
            public string ProductName;
            public DateTime DateArrival;
            public DateTime DateDepart;
            public decimal Amount;
            public int ReservationStatusID;
        }

        public struct DebtorTrans
        {
            public int mInvoiceID;
            public int mExpenseTypeID;
            public int mPaymentTypeID;
            public int mTransactionID;
            public int mReservationID;
            public bool mCreditNotePaid;
            public Enums.TransType mType;
            public string mDescription;
            public DateTime mDate;
            public decimal mAmount;
        }

        public struct DebtorUninvoicedReservations
        {
            public int ResID;
            public String DebtorName;
            public decimal Balance;
            public DateTime Arrival;
        }
        public struct DebtorUninvoicedReservationsStruct
        {
            /// <summary>
            /// RunningTotal is stored beside the list and is not recalculated when
            /// DebtorReservations changes. For example, balances of 200 and 300 give 500 only if
            /// the filling code adds them.
            /// </summary>
            public decimal RunningTotal;
            public List<DebtorUninvoicedReservations> DebtorReservations;
        }
        public struct DebtorUninvoicedTransactions
        {
            public int TransactionID;
            public DateTime DateEffective;
            public string ProductDesc;
            /// <summary>
            /// Each Is flag pairs with its own description field. Nothing here makes the pairs
            /// exclusive, so more than one may be set on one row.
            /// </summary>
            public Boolean IsProduct;
            public string PaymentDesc;
            public Boolean IsPayment;
            public string LevyDesc;
            public Boolean IsLevy;
            public string Comments;
            public Boolean IsComment;
            public decimal Amount;
            public bool Selected;
        }

        public struct Debtors
        {
            public int mAccountID;
            public string mName;
        }

        public struct DebtorsBasedOnTransactionsItem
        {
            public int ReservationID;
            public int AccountID;
            public int ContactID;
            public string Name;
            /// <summary>
            /// Charges, Expenses, Refunds and Payments are kept apart, and no balance is derived
            /// from them here, unlike DebtorInvoice.balance.
            /// </summary>
            public decimal Charges;
            public decimal Expenses;
            public decimal Refunds;
            public decimal Payments;
        }

        public struct DebtorsUnallocatedStruct
        {
            public int TransactionID;
            public string CompanyName;
            public DateTime DateEffective;
            public DateTime BankDate;
            public DateTime DateCreated;
            public string Comments;
            /// <summary>
            /// Nothing here checks that UnallocatedAmount is no greater than TotalAmountReceived.
            /// Both are plain decimals.
            /// </summary>
            public decimal UnallocatedAmount;
            public decimal TotalAmountReceived;
        }

        public struct DeletedProductsList
        {
            public int ID;
            public string Name;
        }

        public struct DeliveryContact
        {
            public Int32 ContactID;
            public String Title;
            public String FirstName;
            public String LastName;
            public String IDNo;
            public String CellNo;
            public String TelNo;
            public String Email;
            public String StreetAddress;
            public Boolean BlackListed;
            public DateTime PreviousOrder;
            public String AddressProv;
            public String AddresseCode;
            public String AddressCity;
            public Int32 AddressCntryID;
            public String AddressCntry;
            public Int32 TitleID;
            public Boolean PersonalAuth;
        }

        public struct DepositsPaid
        {
            public int Folio;
            public string GuestName;
            public string CompanyName;
            public DateTime ArrivalDate;
            public DateTime DepartureDate;
            public decimal Sales;
            public decimal DespositPaid;
        }

        public struct DetailsStruct
        {
            public string OrderNumber;
            public int ProductID;
            public Int32 CategoryID;
            public Int32 SubCategoryID;
            /// <summary>
            /// UnitsReceived, UnitsReturned, TotalUnits and TotalGoodsOnHand are stored separately,
            /// and none is derived from the others here.
            /// </summary>
            public decimal UnitsReceived;
            public decimal UnitsReturned;
            public decimal UnitPrice;
            public double TaxPercentage;
            public Int32 MeasurementID;
            public decimal TotalUnits;
            public decimal TotalGoodsOnHand;
            /// <summary>
            /// GoodsID is nullable, so null is distinct from 0 here and must be checked before the
            /// value is read.
            /// </summary>
            public int? GoodsID;
            public decimal Discount;
            public Boolean IsGeneralExpense;
        }

        public struct DiscountReasons
        {
            public Int32 ID;
            public String Reason;
        }

        public struct DocumentWithVariables
        {
            public int HTMLDocID;
            public int ReservationID;
            public int ContactID;
            public int AccountID;
            public int InvoiceID;
            public int ActiveUserID;
            public Enums.HTMLDocType HTMLDocType;
            public Enums.InvoiceType InvoiceType;
            public bool UseGroupPax;
            public bool Email;
            public int TranID;
            public SdhHTMLDoc.StatementType StatementType;
            public DateTime EndDate;
        }

        /// <summary>
        /// Structure object for sending and email with optional attachments
        /// </summary>
        public struct Email
        {
            public string Body;
            public string Subject;
            /// <summary>
            /// Every recipient and attachment list starts null in a new Email, so each must be
            /// created before Add is called on it or before it is iterated.
            /// </summary>
            public List<string> TO;
            public List<string> CC;
            public List<string> BCC;
            public List<string> AttachFile;
            /// <summary>
            /// AttachHTML holds document objects, while AttachFile holds plain strings.
            /// </summary>
            public List<SdhHTMLDoc> AttachHTML;

        }
        public struct EmployeeCommStruct
        {
            public decimal Sales;
            public decimal Expenses;
            public decimal Commissionable;
            public decimal Commission;
            public decimal CCFees;
            public decimal CommissionDue;

        }

        public struct ExtraProduct
        {
            public int ProductID;
            public Decimal Unit;
            public Decimal ChildrenAmount;
            public Boolean Selected;
        }

        public struct ForecastingGroupStruct
        {
            public int Folio;
            public int GroupID;
            public string GroupName;
            public string BookedBy;
            public string Paymentresposibility;
            public DateTime DateArrival;
            public DateTime DateDeparture;
            public int Adults;
            public int children;
            public string Remarks;
            public decimal BalanceGuest;
            public decimal BalanceCompany;
            /// <summary>
            /// TotOutstanding is stored beside BalanceGuest and BalanceCompany. For example, 120
            /// and 80 add up to 200, but nothing here performs that sum.
            /// </summary>
            public decimal TotOutstanding;
        }

        public struct Function
        {
            public Enums.functions mFunction;
            public string mDescription;
            public int mCount;
            public decimal mAmount;
        }
        public struct GLTransaction
        {
            public int ReservationID;
            public DateTime DateArrival;
            public DateTime DateDepart;
            public string Guest;
            public string Company;
            public string TransCompany;
            public decimal Amount;
            public Int32 PaymentTypeID;
            public Int32 ExpenseTypeID;
            public Int32 ProductID;
            /// <summary>
            /// TipPaid and TipPaid_TransactionID are set independently, so a value with TipPaid
            /// true may still hold 0 as the transaction ID.
            /// </summary>
            public bool TipPaid;
            public int TipPaid_TransactionID;
            public Int32 LevyID;
            public DateTime DateEffective;
            public DateTime BankDate;
            public int MonthEndID;
            public int AccountID;
            public bool CommissionPaid;
            public bool IsRefund;
        }

        public struct GOSWebLinkData
        {
            public string VenueActivationText;
            public string WebLink;
        }

        public struct GoodsReturnDetailsStruct
        {
            /// <summary>
            /// GoodsID is a plain int here, while DetailsStruct.GoodsID is int?. Copying from
            /// DetailsStruct needs .Value or a fallback, and .Value throws when the nullable holds
            /// null.
            /// </summary>
            public int GoodsID;
            public string OrderNumber;
            public int ProductID;
            public decimal UnitsReturned;
            public decimal UnitPrice;
            public double TaxPercentage;
            public int MeasurementID;
            public decimal TotalGoodsOnHand;
            public int StorageAreaID;
        }

        public struct GroupDetailsSaveData
        {
            public string GroupName;
            public string Voucher;
            public string Remarks;
            public int ReservationTypeID;
            public int ReservationReasonID;
            public int ReferalID;
            public int CountryID;
            public int IntTourOperatorID;
        }

        public struct GroupInfo
        {
            public int mGroupReservationID;
            public string mGroupName;
            public DateTime mArrivalDate;
            public DateTime mDepartureDate;
        }

        public struct GuestAgeing
        {
            public int mResID;
            public String mResName;
            public decimal mTotal;
            public int mResStatus;
        }

        public struct GuestInfo
        {
            public String Name;
            public String Cell;
            public String Tel;
            public String ContactText1;
            public String ContactText2;
            public String CarReg1No;
            public String CarReg2No;
            public String Email;
            public String Nationality;
            /// <summary>
            /// Visits is a string, not a number, so counting or ordering guests by it needs a
            /// parse.
            /// </summary>
            public String Visits;
            public String IDNumber;
            public String Passport;
            public String AddressHomeAddress;
            public String AddressHomeProv;
            public String AddressHomeCity;
            public String AddressHomeCode;
        }

        public struct GuestListStruct
        {
            public Int32 ContactID;
            public Int32 ReservationID;
        }

        public struct GuestSurveyList
        {
            public String Guest;
            public DateTime CompletedDate;
            public Int32 ReservationID;
            /// <summary>
            /// The reservation number is held twice, as ReservationID and as ReservationIDStr, and
            /// nothing here keeps the two in step.
            /// </summary>
            public String ReservationIDStr;
            public String Result1;
            public String Result2;
            public String Result3;
            public String Link;
            public String BDCReviewID;
            public String Source;
            public String Reply;
            public String Positive;
            public String Negative;
            /// <summary>
            /// Black, Red, Orange and Green are four separate bools, so more than one can be true
            /// or none at all, and code that picks a single colour must decide which one wins.
            /// </summary>
            public bool Black;
            public bool Red;
            public bool Orange;
            public bool Green;

        }

        public struct HistoryTransaction
        {
            public int TransactionID;
            public int ReservationID;
            public string Description;
            public DateTime EffectiveDate;
            public DateTime BankDate;
            public string Comments;
            public DateTime ActionDate;
            public decimal Amount;
            /// <summary>
            /// The creating user and the changing user each have an ID and a name, and nothing here
            /// checks that a name matches its ID.
            /// </summary>
            public int CreatedUserID;
            public string CreatedUserName;
            public int ChangeUserID;
            public string ChangeUserName;
            public string ChangeReason;
            public int ProductID;
            public int ExpenseTypeID;
            public int PaymentTypeID;
            public int LevyID;
            public bool IsCancelled;
        }

        public struct ImageTagStruct
        {
            public Int32 BDCTagID;
            public Boolean IsMain;
        }

        public struct ImportedProductsStruct
        {
            /// <summary>
            /// Both lists hold SdhProduct references, so the same product object could be placed in
            /// both, and a change to it would then show through either list.
            /// </summary>
            public List<SdhProduct> AddedProducts;
            public List<SdhProduct> ExistingProducts;
        }

        public struct IncompleteStockTakes
        {
            public string StorageArea;
            public DateTime ScheduledDate;
            public DateTime StockListCreatedDate;
            public string StockListEmployee;
            public DateTime StockTakeDate;
            public string StockTakeEmployee;
        }

        public struct InterfaceAccountsPostStruct
        {
            public String AccountNumber;
            public String Name;
            public Int32 AccountID;
        }

        public struct InterfaceResersPostStruct
        {
            public Int32 ReservationID;
            public String Firstname;
            public String Lastname;
            public String Name;
            public DateTime DateArrival;
            public DateTime DateDepart;
        }

        public struct Invoice
        {
            public Int32 ID;
            public decimal Balance;
        }

        public struct InvoiceAmount
        {
            public decimal Amount;
            public decimal TaxAmount;
            public Int32 TaxID;
        }

        public struct InvoiceDetailsStruct
        {
            public Int32 InvoiceID;
            public decimal Payments;
            public decimal Expenses;
            /// <summary>
            /// Total and Charges are stored separately, and no balance is derived here, unlike
            /// DebtorInvoice.
            /// </summary>
            public decimal Total;
            public decimal Charges;
        }

        public struct InvoiceLayoutInfo
        {
            public Int32 mInvoiceLayoutID;
            public Int32 mProductID;
            public Int32 mProductTypeID;
        }

        public struct InvoiceList
        {
            public Int32 mInvoiceID;
            public DateTime mDate;
            public String mDescription;
        }

        public struct InvoiceSaveResponseStruct
        {
            /// <summary>
            /// A default response has both ErrorMessage and Invoice null, so a caller has to test
            /// them before use.
            /// </summary>
            public string ErrorMessage;
            public SdhInvoice Invoice;
        }

        public struct IssueStockStruct
        {
            public int ProductID;
            public decimal Quantity;
            public int StorageAreaID;
            public string Measurement;
            public int RecipeID;
        }

        public struct KeyStatsGraphItem
        {
            public string Name;
            public decimal Amount;
        }

        public struct KeyStatsGraphReportData
        {
            public List<KeyStatsGraphItem> Graph1Items;
            public List<KeyStatsGraphItem> Graph2Items;
            public List<KeyStatsGraphTableItem> TableItems;
        }

        public struct KeyStatsGraphTableItem
        {
            public string ReportType;
            public int RoomNights;
            public int BedNights;
            public int AdultsPerNight;
            public int Child1PerNight;
            public int Child2PerNight;
            public int Child3PerNight;
            public int ReturnGuest;
            public decimal AccValue;
        }

        public struct LevyInfo
        {
            public Int32 mLevyID;
            public Int32 mVenueID;
            public String mName;
            public String mDescription;
            public Enums.LevyAmountTypes mAmountType;
            /// <summary>
            /// mAmount is a double, so applying it to decimal charges needs a cast. mAmountType is
            /// a separate enum field held beside it.
            /// </summary>
            public Double mAmount;
            public Boolean mAccomOnly;
            public Boolean mIsActive;
            public Boolean mTransExist;
        }

        public struct LoadSelectedReservationsRoomsModel
        {
            public int Folio;
            public string Guest;
            public string Room;
            public int ProductTypeID;
            public DateTime Arrive;
            public DateTime Depart;
        }

        public struct ManageGroupRow
        {
            public int GroupReservationID;
            public DateTime DateArrival;
            public string GroupName;
            public string BookedByName;
            public string PaymentResponsibleName;
        }

        public struct MarketingContact
        {
            public int ContactID;
            public string TitleName;
            public string FirstName;
            public string LastName;
            public string EmailAddress;
            public string CellNumber;
            public int NumberOfVisits;
            public string AddressCountryName;
            public string AddressPostalProv;
            public string AddressPostalCity;
            public string AddressPostalCode;
            public int ContactFlag;
            public bool IsBlacklisted;
        }

        public struct Measurements
        {
            public Int32 ID;
            public Int32 Amount;
            public String Name;
            public bool IsActive;
        }

        public struct MerchantInfo
        {
            public string mMerchantID;
            public string mTerminalID;
        }

        public struct MergableAccounts
        {
            public int AccountID;
            public string AccountName;
            public string CompanyName;
            public string AccountNumber;
            public string TelNumber;
            public string Address;
            public bool Selected;
        }

        public struct MergableContacts
        {
            public int ContactID;
            public string Firstname;
            public string Lastname;
            public string IDNumber;
            public string TelNumber;
            public string Address;
            public bool Selected;
        }

        public struct MergedProducts
        {
            public int ProductID;
            public string Name;
            public string Description;
            /// <summary>
            /// StartTime, EndTime and TimeString are strings, so comparing or ordering times needs
            /// a parse.
            /// </summary>
            public string StartTime;
            public string EndTime;
            public string TimeString;
        }

        public struct MessagesResponseStruct
        {
            /// <summary>
            /// Messages is null in a default value, so a response built without creating the list
            /// cannot be iterated until it is checked.
            /// </summary>
            public List<string> Messages;
            public bool Result;
        }

        public struct MoveReservationStruct
        {
            public Int32 ProductID;
            public Int32 ReservationID;
            public DateTime DateArrival;
            public DateTime DateDeparture;
            public bool ApplyTargetRate;
            public bool NoLongStay;
        }

        public struct NewReservationWizardDetails
        {
            public int ReservationID;
            public int GroupReservationFolio;
            public int ActiveUserID;
            public int ContactID;
            public DateTime StartDate;
            public DateTime EndDate;
            /// <summary>
            /// Account and PayByAccount are AccountsStruct values, so each is a full copy. Changing
            /// the account elsewhere after it is stored here does not update these fields.
            /// </summary>
            public Structs.AccountsStruct Account;
            public Structs.AccountsStruct PayByAccount;
            public string GroupName;
            /// <summary>
            /// SelectedRooms holds struct elements, so a room's Adults or Child counts are changed
            /// by reading the element out, editing it and assigning it back.
            /// </summary>
            public List<SelectedRoomsDetails> SelectedRooms;
            public int RateNameID;
            public int CustomRateNameID;
            public bool ChargedMaster;
            public bool NoLongStay;
            public bool Is24Hours;
            public string StartTime;
            public string EndTime;
        }

        public struct NoShowReservations
        {
            public int ReservationID;
            public string Room;
            public string Name;
            public string GroupName;
            public DateTime Arrival;
            public DateTime Departure;
            public int ReservationStatusID;
            public string Status;
            public decimal Charges;
            public decimal Expenses;
            public decimal Payments;
            public decimal Balance;
        }

        public struct OccGraphItem
        {
            public DateTime Date;
            public double OccupancyPercentage;
        }
        public struct OccGraphReportData
        {
            public List<OccGraphItem> BedItems;
            public List<OccGraphItem> RoomItems;
            public List<OccGraphTableItem> TableItems;
        }
        public struct OccGraphTableItem
        {
            public string Date;
            public int RoomNights;
            public int BedNights;
            public int AdultsPerNight;
            public int Child1PerNight;
            public int Child2PerNight;
            public int Child3PerNight;
            /// <summary>
            /// RoomNightsPerc and BedNightsPerc are strings, so they must be parsed before any
            /// arithmetic, while the counts beside them are ints.
            /// </summary>
            public string RoomNightsPerc;
            public string BedNightsPerc;
            public decimal AccValue;
            public int TotalRooms;
            public int TotalPax;
        }

        public struct OutstandingBalanceReportData
        {
            public int ReservationID;
            public string ProductName;
            public DateTime DateArrival;
            public DateTime DateDepart;
            public string GuestName;
            public string Company;
            public decimal BalanceGuest;
            public decimal BalanceCompany;
            public bool IsConference;
            public bool IsGroup;
        }

        public struct POSEditTransStruct
        {
            public POSTenderedStruct Tendered;
            /// <summary>
            /// IsQty and IsQtyAndPrice can both be true, since nothing here makes them exclusive.
            /// Tendered is an embedded POSTenderedStruct and is copied along with this struct.
            /// </summary>
            public Boolean IsQty;
            public Boolean IsQtyAndPrice;
            /// <summary>
            /// TranIDs is a shared list reference when this struct is copied.
            /// </summary>
            public List<int> TranIDs;
            public decimal NewVal;
            public Int32 PosTabID;
            public Int32 SupervisorUserID;
            public Int32 PosTabTypeID;
        }

        public struct POSInterfaceStruct
        {
            public DateTime DateEffective;
            public Int32 ReservationID;
            public String PostedToStr;
            public String From;
            public Int32 AccountID;
            public String Comments;
            public decimal Amount;
            public String PosName;
            public Boolean IsPosted;
            public Int32 PosTransactionID;
            public Int32 Tag;
        }

        public struct POSItem
        {
            public int ID;
            public string Name;
        }

        public struct POSNightsBridgeClient
        {
            public int ClientID;
            public string FirstName;
            public string Lastname;
            public string FullName;
        }

        public struct POSNightsBridgeInHouseRoom
        {
            public int BookingID;
            public int AccountID;
            public int RoomID;
            public string RoomName;
            public DateTime ArrivalDate;
            public DateTime DepartureDate;
            public List<POSNightsBridgeClient> Clients;
        }

        public struct POSPaymentStruct
        {
            public Int32 PaymentTypeID;
            /// <summary>
            /// Tendered, Balance, Gratuity and Change are stored separately. For example, 200
            /// tendered against a balance of 150 with no gratuity suggests change of 50, but
            /// nothing here computes or checks it.
            /// </summary>
            public decimal Tendered;
            public decimal Balance;
            public decimal Gratuity;
            public decimal Change;
            public Int32 PosTabID;
            public Int32 PaymentDeviceID;
            public Int32 TipUserID;
            public Int32 TipAccountID;
            public String PosTerminalID;
            public Int32 PosTabUserID;

            public string BuyerLPONumber;

            public int TableTypeID;
        }

        public struct POSPrintDetails
        {
            public int PosTabId;
            public bool IsVoid;
            public SdhTerminal PosTerminal;
            public List<SdhTransaction> Trans;
            public bool ProcessWithMessage;
            public List<POSProductsPerPrinter> PosProductsPerPrinterList;
            public string TableName;
            public Int32 UserId;
            public string CombinedPrinter;
            public List<PosTransactionListViewDetails> TransactionListViewDetails;
            public bool EnablePlateControl;
            public bool UsingLocalPrinting;
            public Int32 ActiveUserID;
            /// <summary>
            /// PosTerminalID is an int here, while POSPaymentStruct.PosTerminalID and
            /// PosRateRulesStruct.POSTerminalID are strings, so passing a terminal between them
            /// needs a conversion.
            /// </summary>
            public int PosTerminalID;
            public List<POSReturnStock> ReturnsStruct;
        }

        public struct POSPrinterMessages
        {
            public string mMessage;
            public string mPrinterName;
        }

        public struct POSProductsPerPrinter
        {
            public int mId;
            public string mPrinter;
            public string mPrinter2;
            public string mComment;
            public List<ProductForPrint> mProducts;
        }

        public struct POSRemoteRes
        {
            public String IPAddressString;
            public Boolean PostCasualSales;
            public Int32 IPPort;
        }

        public struct POSRemoteResAccount
        {
            public String AccountNumber;
            public String AccountName;
            public String Address;
            /// <summary>
            /// POSLimit and DebtorBalance are doubles, unlike the decimal money fields elsewhere.
            /// Comparing them with a decimal amount needs a cast and can show binary rounding, for
            /// example 0.1 + 0.2 does not equal 0.3 exactly.
            /// </summary>
            public Double POSLimit;
            public Double DebtorBalance;
        }

        public struct POSRemoteResInHouseGuests
        {
            public Int32 ReservationID;
            public Int32 GroupReservationID;
            public String RoomName;
            public String ReservationStatus;
            public String LastName;
            public Int32 ContactID;
            public Int32 AccountID;
            public DateTime DateArrival;
            public DateTime DateDepart;
            /// <summary>
            /// Products holds struct elements, so editing a product line means writing it back into
            /// the list.
            /// </summary>
            public List<ReservationProductDetails> Products;
        }

        public struct POSResponseStruct
        {
            public bool Result;
            public string ResponseMessage;
        }

        public struct POSReturnStock
        {
            public int TransID;
            public int ProductID;
            public bool BringBack;
            public string ReturnReason;
        }

        public struct POSTenderedStruct
        {
            public decimal Amount;
            /// <summary>
            /// Amount and Percentage are both stored, and nothing here derives one from the other.
            /// </summary>
            public decimal Percentage;
            public string Name;
            public int TipUserID;
            public int TipAccountID;
        }

        public struct POSVoidResponseStruct
        {
            public string VoidLog;
            public List<SdhTransaction> Trans;
        }

        public struct POSupplierDetails
        {
            public Int32 SupplierContactID;
            public Int32 SupplierID;

        }

        public struct PayDeviceSocketStruct
        {
            public int Port;
            public int DeviceID;
            /// <summary>
            /// Handler and Listener are object references, so every copy of this struct points at
            /// the same socket and listener. Closing either one through any copy closes it for all
            /// copies.
            /// </summary>
            public System.Net.Sockets.Socket Handler;
            public System.Net.Sockets.TcpListener Listener;
        }

        public struct PayGateStruct
        {
            public int VenueID;
            public SdlContact Contact;
            public string Email;
            public decimal Amount;
            public string Currency;
            public string Reference;
            public string PayGateToken;
        }

        public struct PaymentResponsibility
        {
            public int PaymentResponsibilityID;
            public int ContactID;
        }

        public struct PosAccount
        {
            public int AccountID;
            public string Name;
            public string Number;
            public int AccountTypeID;
        }

        public struct PosPlateDetails
        {
            public Int32 PosTabID;
            public SdhTerminal PosTerminal;
            /// <summary>
            /// Both lists hold SdhTransaction references. A transaction object placed in both
            /// TransToPlate and AllTrans is one object, so a change through either list shows in
            /// the other.
            /// </summary>
            public List<SdhTransaction> TransToPlate;
            public List<SdhTransaction> AllTrans;
            public Int32 ActiveUserID;
        }

        public struct PosProcessStruct
        {
            public Int32 TransactionID;
            public Int32 CategoryID;
            public Int32 Qty;
            public String Comments;
            public String ProcessMessage;
            public List<String> POSComments;
        }

        public struct PosRateNames
        {
            public int RateNameID;
            public string RateName;
        }

        public struct PosRateRuleRechargeStruct
        {
            public int ProductID;
            public int TransactionID;
            public int Qty;
            public decimal Amount;
        }

        public struct PosRateRulesStruct
        {
            public int PosTabID;
            public DateTime DateEffective;
            public string POSTerminalID;
            /// <summary>
            /// The single CategoryID sits beside the CategoryIDs and SubCategoryIDs lists, and
            /// nothing here ties the single ID to the lists.
            /// </summary>
            public int CategoryID;
            public List<Int32> CategoryIDs;
            public List<Int32> SubCategoryIDs;
            public int AccountID;
            public int ReservationID;
            public bool IsCashSale;
            public int ActiveUserID;

            /// <summary>
            /// PosRateRules is shared by reference when this struct is copied.
            /// </summary>
            public List<SdlPOSRateRules> PosRateRules;
        }

        public struct PosRulesTabDetails
        {
            public int TransactionID;
            public decimal Amount;
            /// <summary>
            /// The counts are stored beside ChargedProducts and DiscountsApplied, and nothing here
            /// keeps CountChargedProducts equal to ChargedProducts.Count.
            /// </summary>
            public int CountFreeProducts;
            public int CountChargedProducts;
            public int CountDiscounts;
            public List<PosRulesTransDetails> ChargedProducts;
            public List<PosRulesTransDetails> DiscountsApplied;
        }

        public struct PosRulesTransDetails
        {
            public int TransactionID;
            public int PosRuleCategoryID;
            /// <summary>
            /// Quantity is a short, so it holds at most 32767, while
            /// ChargeProductTransStruct.Quantity is Int32, and assigning that value here needs a
            /// narrowing cast.
            /// </summary>
            public short Quantity;
            public decimal Amount;
            public int ProductID;
        }

        public struct PosTransactionListViewDetails
        {
            public string Text;
            public bool IsProcessed;
            public int TransactionId;
            public int Quantity;
            public int SubItemsCount;
        }

        public struct PreCheckInGuestListStruct
        {
            public int ReservationID;
            public int ContactID;
            public string RoomName;
            public string FirstName;
            public string LastName;
            public string GuestName;
            public string Email;
            public string Cell;
            /// <summary>
            /// The Disable flags and the Selected flags are independent, so a guest can be marked
            /// both EmailSelected and DisableEmail at once.
            /// </summary>
            public bool DisableEmail;
            public bool DisableSMS;
            public bool EmailSelected;
            public bool SMSSelected;

        }

        public struct PreviousBedNightDetails
        {
            public int Year;
            public int BedNights;
        }

        public struct PriceParamsStruct
        {
            public string ActiveTerminalID;
            public Int32 RateNameID;
            public Int32 ProductID;
            public DateTime EffectiveDate;
            public Int32 Adults;
            public Int16 Child1;
            public Int16 Child2;
            public Int16 Child3;
            public Int32 ReservationID;
            public Int32 CustomRateID;
            public bool IsFromCasualSaleWizard;
        }

        public struct ProcessCancellationStruct
        {
            public SdhReservation Res;
            public Int32 ActiveUserID;
            public String CancelReason;
            public String TerminalID;
            /// <summary>
            /// Refunds and fees come in two numbered sets held as separate fields. A default value
            /// has both RefundTypeID fields 0, both amounts 0 and both PayNow flags false.
            /// </summary>
            public Int32 RefundTypeID1;
            public decimal RefundAmmount1;
            public Boolean PayNow1;
            public Int32 RefundTypeID2;
            public decimal RefundAmmount2;
            public Boolean PayNow2;
            public decimal CancellationFee1;
            public decimal CancellationFee2;
        }

        public struct ProductCategories
        {
            public List<CategoriesComboStructs> MainCategory;
            public List<CategoriesComboStructs> SubCategories2;
            public List<CategoriesComboStructs> SubCategories3;
            public List<CategoriesComboStructs> SubCategories4;
            public List<CategoriesComboStructs> SubCategories5;
        }

        public struct ProductCostPrices
        {
            public Int32 ProductID;
            public decimal AverageCostPrice;
            public decimal TotalCostPrice;
        }

        public struct ProductDisplaySequence
        {
            public int ProductID;
            public string Name;
            public string Description;
            public bool Selected;
            public int Index;
        }

        public struct ProductForPrint
        {
            public int ProductID;
            public int CategoryID;
            public String Comment;
            public int Amount;
            public int Quantity;
        }

        public struct ProductInfo
        {
            public Int32 ProductID;
            public String Name;
            public String Description;
        }

        public struct ProductSelectParamStruct
        {
            /// <summary>
            /// ExcludeIDs starts null in a new value, so code calling Contains on it must allow for
            /// a null list.
            /// </summary>
            public List<Int32> ExcludeIDs;
            public int CategoryID;
            public int SubCategoryID;
            public bool GoodsReceived;
            public bool StockControl;
            public bool StockTake;
            public int StorageAreaID;
        }

        public struct ProductTypeInfo
        {
            public Int32 ProductTypeID;
            public String Name;
            public String Description;
        }

        public struct ProductsList
        {
            public Int32 ProductID;
            public String Name;
            public String Description;
            public Int32 CategoryID;
            public String CategoryName;
            public Int32 SubCategoryID;
            public String SubCategoryName;
            /// <summary>
            /// Sell, Purchase, Issue, Stock, Bulk and Recipe are independent flags, so one product
            /// can carry any combination of them.
            /// </summary>
            public bool Sell;
            public bool Purchase;
            public bool Issue;
            public bool Stock;
            public bool Bulk;
            public bool Recipe;
            public Int32 MeasurementTypeID;
            public Int32 MasterProductID;
            public bool IsSmallProduct;
            public bool IsActive;
        }

        public struct ProductsRatesListItemStruct
        {
            public int RateNameID;
            public bool IsDefaultVenue;
            public bool IsDefaultConference;
            public bool IsDefaultReservation;
            public String Name;
            public string Description;
            public List<string> Products;
            public DateTime ExpiryDate;
        }

        public struct PurchaseOrderDetailsStruct
        {
            public Int32 GoodsID;
            public string OrderNumber;
            public Int32 ProductID;
            public Int32 MeasurementID;
            /// <summary>
            /// UnitsOrdered and UnitsReceived are separate decimals, and nothing here stops
            /// UnitsReceived from exceeding UnitsOrdered.
            /// </summary>
            public decimal UnitsOrdered;
            public decimal UnitsReceived;
            public decimal PriceIncl;
            public DateTime DateTimeRecieved;
            public Int32 EmployeeID;
            public string Remarks;
            public bool IsCancelled;
            public DateTime DateTimeCancelled;
            public Int32 CancelledEmployeeID;
            public bool ExcludeTax;
        }

        public struct PurchaseOrderInfo
        {
            public string SupplierRef;
            public string InternalRef;
            public DateTime DeliveryDate;
            /// <summary>
            /// TaxPercentage is a string here, while the tax percentages on the detail structs are
            /// numeric, so it has to be parsed before it can be used in a calculation.
            /// </summary>
            public string TaxPercentage;
            public Decimal SupplierDiscount;
            public Decimal DeliveryCharges;
            public string VenueAccount;
            public Int32 SupplierID;
            public Int32 SupplierContactID;
            public string ContactTel;
            public string ContactCell;
            public string Employee;
            public Boolean DiscountInclusiveTax;
            public Boolean DeliveryInclusiveTax;
            //For goods returned
            public Int32 StorageAreaID;
            public Int32 UserID;
        }

        public struct PurchaseOrderTableInfo
        {
            public Int32 GoodsID;
            public Int32 ProductID;
            public Int32 ProductTypeID;
            public Int32 SubCategoryID;
            public string Product;
            public string Description;
            public string MeasurementType;
            public string Measurement;
            public decimal UnitsOrdered;
            /// <summary>
            /// The unit prices and totals are all stored. For example, 10 units at a UnitPriceIncl
            /// of 11.50 give a TotalIncl of 115 only if the filling code sets it so, since nothing
            /// here multiplies.
            /// </summary>
            public decimal UnitPriceIncl;
            public decimal UnitPriceExcl;
            public decimal TotalIncl;
            public decimal TaxAmount;
            public decimal TotalExcl;
            public string Remarks;
            public decimal UnitsRecieved;
            public decimal UnitsOutstanding;
            public Boolean ExclVat;
            public Boolean Visible;
        }

        public struct PurchaseOrdersStruct
        {
            public string Reference;
            public DateTime CaptureDate;
            public string SupplierName;
            public string InternalReference;
            public Decimal Amount;
            public string Employee;
            public Enums.PurchaseOrderIndicator OrderIndicator;
            /// <summary>
            /// Amount and TotalOrderAmount are separate decimals that nothing here relates to each
            /// other.
            /// </summary>
            public decimal TotalOrderAmount;
        }

        public struct QRCodeStruct
        {
            public List<SdhTransaction> Transactions;
            public decimal BalanceDue;
            /// <summary>
            /// SiteID is a long, so assigning it to an int field elsewhere needs a narrowing cast.
            /// </summary>
            public long SiteID;
        }

        public struct RateAmmountValuesStruct
        {
            public decimal Adult;
            public decimal Child1;
            public decimal Child2;
            public decimal Child3;
        }

        public struct RateDisplayDetails
        {
            public Enums.RateTypeConsts RateType;
            public DateTime Date;
            /// <summary>
            /// Adult1 to Adult8 and Adult9p are nine separate fields rather than an array, so
            /// picking one by a computed index needs explicit mapping.
            /// </summary>
            public decimal Adult1;
            public decimal Adult2;
            public decimal Adult3;
            public decimal Adult4;
            public decimal Adult5;
            public decimal Adult6;
            public decimal Adult7;
            public decimal Adult8;
            public decimal Adult9p;
            public decimal Child1;
            public decimal Child2;
            public decimal Child3;
            public decimal Adultpp;
            public decimal Child1pp;
            public decimal Child2pp;
            public decimal Child3pp;
            public decimal Unit;
        }

        public struct RateLevyInfo
        {
            /// <summary>
            /// mLevyInfo is an embedded LevyInfo copied by value, while mTaxes is a shared list
            /// reference, so copying a RateLevyInfo gives an independent levy but the same tax
            /// list.
            /// </summary>
            public LevyInfo mLevyInfo;
            public List<TaxInfo> mTaxes;
            public int mLevyRateType;
        }

        public struct RatesSetup
        {
            public int RateNameID;
            public String RateName;
            public int PublictRateID;
            public string IncludedPriceText;
        }

        public struct ReAllocateTransData
        {
            public int ReservationID;
            public int ContactID;
            public int AccountID;
            public bool IsConference;
            public List<int> TransactionIDs;
        }

        public struct ReadyForCheckInReservations
        {
            public int ReservationID;
            public int ProductID;
            public string RoomName;
            public int ContactID;
            public string FirstName;
            public string LastName;
            public string Remarks;
            public string GroupName;
            public DateTime ArrivalDate;
            public DateTime DepartureDate;
            public DateTime PreCheckIn;
            public DateTime PreCheckInSent;
        }

        public struct ReadyForCheckOutReservations
        {
            public int ReservationID;
            public string Room;
            public string Name;
            public int ContactID;
            public int AccountID;
            public string Group;
            public DateTime ArrivalDate;
            public DateTime DepartureDate;
            public decimal Balance;
        }

        /// <summary>
        /// Unlike BillAccount, this type has no ToString override, so a list control shows its type
        /// name rather than DisplayText unless a DisplayMember is set, and DisplayMember binding
        /// needs a property, not a field.
        /// </summary>
        public struct RecentFolioInfo
        {
            public int ReservationID;
            public string DisplayText;
        }

        public struct RecipeCostingsResult
        {
            public Boolean Saved;
            public String ResultMessage;
        }

        public struct RecipeCostingsStruct
        {
            public Int32 RecipeID;
            public String RecipeName;
            public decimal CostPrice;
            public Int32 ProductTypeID;
            public decimal SellingPrice;
            public Boolean IsTaxable;

            public decimal ProfitMarginPercent;
            public decimal SellingPriceExcl;
            public decimal Profit;
            /// <summary>
            /// Recipe is a whole RecipeStruct held by value, yet its Products list is still shared
            /// with the recipe it was copied from.
            /// </summary>
            public RecipeStruct Recipe;
        }

        public struct RecipeProdListStruct
        {
            public int ProductID;
            public String Product;
        }

        [Serializable()]
        public struct RecipeProductDetails
        {
            public int ProductId;
            public int ProductTypeId;
            /// <summary>
            /// Qty and Units are separate decimals, and nothing here relates one to the other.
            /// </summary>
            public decimal Qty;
            public decimal Units;
            public decimal CostPrice;
            public DateTime CostPriceDate;
            public int MeasurementTypeId;
            public string Measurement;
            public bool IsRecipe;
            public int RecipeId;
        }

        /// <summary>
        /// Marked Serializable separately, because the outer attribute does not reach nested types.
        /// Products must hold serializable elements for serialization to succeed.
        /// </summary>
        [Serializable()]
        public struct RecipeStruct
        {
            public Int32 RecipeID;
            public String Name;
            public Int32 ProductTypeID;
            public List<RecipeProductDetails> Products;
            /// <summary>
            /// CostPrice is stored on the recipe and is not summed here from the CostPrice of each
            /// entry in Products.
            /// </summary>
            public decimal CostPrice;
            public DateTime CostPriceDate;
            public Boolean NeverSold;
            public Boolean CanBeSoldAsDouble;
            public Boolean NeverIssued;
        }

        public struct RefundReservations
        {
            public decimal Balance;
            public int ReservationID;
            public int ConferenceID;
            public int ContactID;
            public int AccountID;
            public string PaymentBy;
        }

        public struct RefundTransactions
        {
            public decimal Balance;
            public int TransactionID;
            public int ContactID;
            public int AccountID;
            public string PaymentBy;
            public string Description;
            public int PaymentTypeID;
        }

        public struct ReportDetails
        {
            public int ReservationID;
            public int ProductID;
            public string Description;
            public int BedNights;
            public int RoomNights;
            public decimal NetAmount;
            public List<PreviousBedNightDetails> PreviousYearsBedNights;
        }

        public struct ReportInfo
        {
            public int mReportID;
            public String mName;
            public String mDescription;
            public String mHeader;
        }

        public struct ResInfo
        {
            public Int32 ResID;
            public Int32 AccID;
            public Int32 ContactID;
            public String ProdName;
            public String Name;
            public Boolean IsConference;
            public Int32 ReservationStatusID;
        }

        public struct ResRatePriceStruct
        {
            public decimal RateTotal;
            public string Name;
        }

        public struct ResTrans
        {
            public int mReservationID;
            public string mResDetails;
            public int mResStatusID;
            public int mTransactionID;
            public Enums.TransType mType;
            public string mDescription;
            public DateTime mDate;
            public decimal mAmount;
        }

        public struct ReserCopyResponseStruct
        {
            public List<Int32> IDs;
            public bool Result; //used for if the save was a specific function
            public string CaptionText;
            public string MessageText;
        }

        /// <summary>
        /// Shares many field names and types with ChargeInfo, such as Int16 Child1 to Child3 and
        /// RateNameID, but the two are unrelated types, so moving data between them is a
        /// field-by-field copy.
        /// </summary>
        public struct ReserInfo
        {
            //Options
            public Boolean IsConference;
            public Boolean Is24Hours;

            //Reservation rates data
            public Boolean IsConfRoom;
            public Int32 Adults;
            public Int16 Child1;
            public Int16 Child2;
            public Int16 Child3;
            public Int32 ProductID;
            public Int32 ConfResID; //parent conference reservation
            public Int32 RateNameID;
            public Int32 CustomRateID;
            public Int32 AgentID;
            public Int32 ReservationID;
            public DateTime DateArrival;
            public DateTime DateDeparture;
            public bool IsTempStorage;
            public bool ChargeMaster;
            public List<ReservationRates> ReservationRates;
        }

        public struct ReserTagInfo
        {
            public Int32 ResID;
            public Int32 ContactID;
            public Int32 AccountID;
            public String Name;
            public String Room;
            public Boolean IsConference;
            public DateTime Arrival;
            public DateTime Departure;
            public Int32 ProductCount;
        }

        public struct ReservationAllocateDetails
        {
            /// <summary>
            /// DebtorInvoices holds DebtorInvoice values whose balance is recomputed on every read,
            /// so changing mPayments on an element and writing the element back is enough for its
            /// balance to follow.
            /// </summary>
            public List<DebtorInvoice> DebtorInvoices;
            public List<DebtorTrans> DebtorPayments;
            public List<DebtorCommTrans> DebtorCommisionsPaid;
            public List<DebtorTrans> DebtorExpenses;
            public List<DebtorTrans> PaymentAllocations;
            public bool IsStatement;

        }

        public struct ReservationBalances
        {
            public decimal GuestBalance;
            public decimal AccountBalance;
            /// <summary>
            /// TotalBalance is stored. For example, GuestBalance 150 and AccountBalance 350 make
            /// 500 only if the filling code sets it so.
            /// </summary>
            public decimal TotalBalance;
        }

        public struct ReservationCheckInOutSearchStruct
        {
            public String RoomNumber;
            public Int32 FolioNumber;
            public String WebReference;
            public String GuestLastName;
        }

        public struct ReservationCopySaveParams
        {
            /// <summary>
            /// The dates are strings here, while ReservationCopyloadParams holds the same two dates
            /// as DateTime, so passing them from one to the other needs formatting and parsing.
            /// </summary>
            public string ArrivalDate;
            public string DepartureDate;

            public List<int> ReserIDs;
        }

        public struct ReservationCopyloadParams
        {
            public DateTime ArrivalDate;
            public DateTime DepartureDate;
        }

        public struct ReservationDepositValues
        {
            public int ReservationID;
            public DateTime DepositDate;
            /// <summary>
            /// DepositPercentage is a float, while DepositAmount is a decimal, so working one out
            /// from the other needs a cast.
            /// </summary>
            public float DepositPercentage;
            public decimal DepositAmount;
            public bool CustomDeposit;
            public int VenueID;
            public int DepositDateType;
            public int DepositNoDays;
        }

        public struct ReservationDetails
        {
            public int ReservationID;
            public int AccountID;
            public int ContactID;
            public string RoomName;
        }

        public struct ReservationManagementFilterStruct
        {
            public DateTime StartDate;
            public DateTime EndDate;
            public int ChannelID;
            public string SearchQuery;
            public int ReservationStatusID;
            public bool ByArrival;
            public int AccountID;
            public bool DepositsOverdue;
            public bool ConferenceOnly;
            public bool ExcludeCanceledReservations;
        }

        /// <summary>
        /// Marked Serializable separately, because the outer attribute does not reach nested types.
        /// </summary>
        [Serializable()]
        public struct ReservationManagementStruct
        {
            public int ReservationID;
            public int GroupReservationID;
            public string WebNo;
            public DateTime Arrive;
            public DateTime Depart;
            public DateTime DateCreated;
            /// <summary>
            /// DaysToArrival and DepositOverdue are stored values, so they reflect the moment the
            /// row was filled and do not change as time passes.
            /// </summary>
            public int DaysToArrival;
            public string Guest;
            public string BookedBy;
            public int ChannelID;
            public string ChannelName;
            public int Adults;
            public int Children;
            public decimal Total;
            public int ReservationStatusID;
            public string ReservationStatus;
            public bool Selected;
            //Virtual cards
            public decimal DepositRequired;
            public decimal DepositPaid;
            public bool HasVirtualCardPayment;
            public string VirtualCC_CardNumber;
            public decimal VirtualCC_MaxAmount;
            public decimal VirtualCC_ChargedAmount;
            public string VirtualCC_CVV;
            public string VirtualCC_ExpireMonth;
            public string VirtualCC_ExpireYear;
            public DateTime VirtualCC_ChargeStartDate;
            public DateTime VirtualCC_ChargeEndDate;
            public string CVV;
            public string CardType;
            public DateTime DepositDate;
            public bool DepositOverdue;
            public bool DepositInvoiceSent;
            public bool ConfirmationSent;
            public bool eGuestSent;
            public bool eGuestRecieved;
            public bool AutoCancelWarningSent;
            public Int32 AutoCancelDaysRemaining;
            public bool IsCancelled;
            public string GuestEmail;
            public int ContactID;
            public Int32 PayByAccID;
            public Int32 BookedByAccID;
            public Int32 CorrespondenceSentTotal;

            public string ReservationLength;
            /// <summary>
            /// Pax is stored beside Adults and Children, and nothing here checks that it equals
            /// their sum.
            /// </summary>
            public int Pax;
            public DateTime DepositInvoiceSentDate;
            public DateTime ConfirmationSentDate;
            public DateTime EGuestSentDate;
            public DateTime EGuestReceivedDate;
            public DateTime PreCheckInSentDate;
            public DateTime PreCheckInReceiveDate;

        }

        public struct ReservationProductDetails
        {
            public Int32 ProductID;
            public Int32 ReservationID;
            public Int32 Quantity;
            public Int32 TransactionID;
            /// <summary>
            /// UnitPrice and TotalPrice are stored separately. For example, Quantity 3 at UnitPrice
            /// 40 suggests a TotalPrice of 120, but nothing here computes it.
            /// </summary>
            public decimal UnitPrice;
            public decimal TotalPrice;
            public DateTime EffectiveDate;
            public Int32 AccountID;
            public Int32 ContactID;
            public String RoomName;
            public String ProductName;

            public Boolean BlockPOS;
            public Boolean IsPOSPrinted;
            public String ProductTypeName;
            public Boolean AlreadyConsumed;

            public Boolean MaySwopInPos;
        }

        public struct ReservationTexts
        {
            public string ReservationText1;
            public string ReservationText2;
            public string ReservationText3;
            public string ReservationText4;
        }

        public struct ReservationTransCanceledStruct
        {
            public bool Canceled;
            /// <summary>
            /// CanceledTransactionIDs is null in a default value and is not tied to the Canceled
            /// flag, so each has to be checked on its own.
            /// </summary>
            public List<int> CanceledTransactionIDs;
            public string Message;
        }

        public struct Reservations
        {
            public int mReservationID;
            public String mGuestName;
            public String mProductDetails;
            public DateTime mArrival;
            public DateTime mDeparture;
            public decimal mAmount;
        }

        public struct ResponseStruct
        {
            public Int32 ID;
            public bool Result; //used for if the save was a specific function
            public string CaptionText;
            public string MessageText;
        }

        public struct ReturnMessage
        {
            public Boolean mSuccessfull;
            public String mMessage;
        }

        public struct RevenueDetails
        {
            public int PosRevenueID;
            public string Name;
            public bool IsAccom;
            public bool IsConf;
            public bool IsPos;
            public bool IsActive;
        }

        public struct RoomRateInfo
        {
            public int ProductTypeID;
            public string ProductTypeName;
            public int RateNameID;
            public string RateName;
        }

        public struct RoomRatesListItemStruct
        {
            public Int32 RateNameID;
            public Boolean IsDefaultVenue;
            public Boolean IsDefaultConference;
            public Boolean IsDefaultReservation;
            public String Name;
            public String Description;
            /// <summary>
            /// RoomTypes, Extras and Channels are separate string lists that start null and are
            /// shared by every copy of this item.
            /// </summary>
            public List<string> RoomTypes;
            public List<string> Extras;
            public DateTime ExpiryDate;
            public List<string> Channels;
            public Int32 LinkedRateID;
            public String LinkedRateName;
            public string RateRule;
            public Boolean IsPackage;
        }

        public struct RoomStatusStruct
        {
            public Int32 ProductID;
            public String ProductName;
            public String ProductDescription;
            public String ProductTypeName;
            public String ProductTypeDescription;
            public Int32 ProductStatusID;
            public String ProductStatusName;
            /// <summary>
            /// Color is a value type, so each copy carries its own foreground and background
            /// colour.
            /// </summary>
            public Color ProductStatusForeColor;
            public Color ProductStatusBackColor;
        }

        public struct RoomTypeImageStruct
        {
            public int ProductTypeID;
            /// <summary>
            /// Four fixed image slots rather than a list, so any of them may be null, and adding a
            /// fifth image is not possible with this shape.
            /// </summary>
            public SdlImage Image1;
            public SdlImage Image2;
            public SdlImage Image3;
            public SdlImage Image4;
        }

        public struct RoomTypeMaxPax
        {
            public int RoomTypeID;
            public int MaxPax;
        }

        public struct RoomingListDataStruct
        {
            public int ProductID;
            public int ProductTypeID;
            public int ReservationID;
            public string RoomName;
            public string RoomType;
            public string FirstName;
            public string LastName;
            public string ArrivalDate;
            public string DepartureDate;
            public int Adults;
            public int Child1;
            public int Child2;
            public int Child3;
            public string Remarks;
            public string UserField1;
            public int ReservationText3ID;
            public string UserField3;
            public int MarketCategoryID;
            public decimal GuestBalance;
            public decimal CompanyBalance;
            public decimal TotalBalance;

            /// <summary>
            /// HasDayRates is a separate flag from DayRates, so DayRates may be null or empty
            /// whatever the flag says, and both should be checked before iterating.
            /// </summary>
            public bool HasDayRates;
            public List<ReservationRates> DayRates;
        }

        public struct RoomingListSaveData
        {
            /// <summary>
            /// RoomingListData holds struct rows, each with its own shared DayRates list, so
            /// editing a row's scalar fields needs a write-back, while changes to its DayRates
            /// contents do not.
            /// </summary>
            public List<RoomingListDataStruct> RoomingListData;
            public int MasterResID;
            public bool ReverseDayRates;
            public string TerminalNo;
            public int ActiveUserID;

        }

        public struct SavedContactIntanceStruct
        {
            public List<int> OldInstances;
            public List<int> NewInstances;
        }

        public struct ScaleSetupListItem
        {
            public int ProductCode;
            public string Description;
            public string Measurement;
            public decimal Price;
            public int FontSizeLine1;
            public int FontSizeLine2;
        }

        public struct SdlOneRefresh
        {
            public System.DateTime refreshStamp;
            public Int32 refreshID;
        }

        public struct SdlRevenueStruct
        {
            public DateTime RevenueDate;
            /// <summary>
            /// These arrays are shared references when the struct is copied.
            /// </summary>
            public decimal[] ConfirmedAmounts;
            public decimal[] ProvisionalAmounts;
            /// <summary>
            /// The totals are stored beside the arrays and are not summed from them here.
            /// </summary>
            public decimal ConfirmedTotal;
            public decimal ProvisionalTotal;
        }

        public struct SearchInvoicesStruct
        {
            public int InvoiceID;
            public DateTime InvoiceDate;
            public DateTime CreatedDate;
            /// <summary>
            /// CancelledDate and IsCancelled are set independently, so a cancelled invoice may
            /// still show DateTime.MinValue as CancelledDate.
            /// </summary>
            public DateTime CancelledDate;
            public string Comments;
            public string InvoiceTo;
            public string User;
            public bool IsCancelled;
            public int ReservationID;
        }

        public struct SelectedRoomsDetails
        {
            public int ProductID;
            public string Room;
            public string Desctiption;
            public int Adults;
            public int Child1;
            public int Child2;
            public int Child3;
        }

        public struct SemperSpecial
        {
            public Int32 SpecialID;
            public String Description;
        }

        public struct SplitTransData
        {
            public int ReservationID;
            /// <summary>
            /// BillAccounts holds nested struct values, so changing a SplitValue means reading the
            /// element out, editing it and assigning it back.
            /// </summary>
            public List<SplitBillAccounts> BillAccounts;
            /// <summary>
            /// When true, SplitValue is read as a percentage rather than an amount.
            /// </summary>
            public bool Percentage;
            public List<int> TransactionIDs;

            /// <summary>
            /// Nested inside SplitTransData, so it is referred to from outside as
            /// SplitTransData.SplitBillAccounts.
            /// </summary>
            public struct SplitBillAccounts
            {
                public int ContactID;
                public int AccountID;
                /// <summary>
                /// Nothing here checks that the SplitValue entries add up. With Percentage true,
                /// values of 60 and 30 are accepted as they stand.
                /// </summary>
                public decimal SplitValue;

            }

        }

        public struct StockOnHandListItem
        {
            public string StorageArea;
            public int ProductID;
            public string ProductName;
            public string Description;
            public string FullMasterUnits;
            public string SmallerUnits;
            public string TotalSmallerUnits;
            public decimal TotalValue;
            public decimal AverageCost;
            public bool NegativeStock;
            public bool ReOrderedStock;
            public decimal FullMasterBalance;
        }

        public struct StockPlannerProduct
        {
            public int ProductID;
            public string ProductName;
            public string ProductDescription;
            public int ProductTypeID;
            public string ProductTypeName;
            /// <summary>
            /// ReOrderLevel is an int while ReOrderLevelUnits and OrderQty are decimals, so
            /// comparing them needs a conversion.
            /// </summary>
            public int ReOrderLevel;
            public decimal ReOrderLevelUnits;
            public decimal OrderQty;
            public string MeasurementString;
            public List<StockPlannerStorageAreaInfo> StorageAreas;
        }

        public struct StockPlannerStorageAreaInfo
        {
            public int StorageAreaID;
            public string StorageAreaName;
            public decimal StockOnHand;
            /// <summary>
            /// StockOnHand and StockOnHandDB are held side by side, and nothing here keeps them
            /// equal, so a difference between them survives until one is reassigned.
            /// </summary>
            public decimal StockOnHandDB;
        }

        public struct StockTransferInfo
        {
            public int UserID;
            public int ProductID;
            public decimal Units;
            /// <summary>
            /// Nothing here rejects a FromStorageAreaID equal to ToStorageAreaID, or a negative or
            /// zero Units.
            /// </summary>
            public int FromStorageAreaID;
            public int ToStorageAreaID;
            public DateTime TransferDate;
        }

        public struct StockVerifyDetails
        {
            public int ProductID;
            /// <summary>
            /// StockOnHand is stored beside the movements that feed it, and nothing here checks it
            /// against GoodsReceived, Sales, Issued and the other fields.
            /// </summary>
            public decimal StockOnHand;
            public decimal GoodsReceived;
            public decimal Sales;
            public decimal Issued;
            public decimal StockTakeVariance;
            public decimal StockLoss;
            public decimal ReversedProcess;
        }

        public struct SupportContact
        {
            public String mName;
            public String mTelNumber;
        }

        public struct Survey
        {
            public int SurveyID;
            public int VenueID;
            public int ContactID;
            public int ReservationID;
            public DateTime CompletedDate;
            /// <summary>
            /// Result1 to Result3 are ints and the scores are floats, while GuestSurveyList holds
            /// its results as strings, so moving values there needs formatting.
            /// </summary>
            public int Result1;
            public int Result2;
            public int Result3;
            public float ReviewScore; //Semper
            public float ValueScore; // Semper
            public float CleanScore; //Semper
            public float FacilitiesScore; //Semper
            public float LocationScore; //Semper
            public float ServiceScore; //Semper
            public float StaffScore; //Semper
            public float ComfortScore; // Semper
            //Start - For booking.com
            public string BDCReviewID;
            public string Link;
            public string Reply;
            public DateTime DateReplied;
            public int RepliedUserID;
            public string Source;
            public string Reviewer;
            public string ReviewHeader;
            public string Positive;
            public string Negative;
            public bool ReviewerIsGenius;
            public string HotelCode;
            //End - For booking.com
        }

        public struct SuspenseDetails
        {
            public int SuspenseID;
            public int MonthEndID;
            public int ReservationID;
            public int PosTabID;
            public int ContactID;
            public int AccountID;
            public decimal Deposits;
            public decimal Payments;
            public decimal CreditNotes;
            public decimal DebtorsBalance;
            public DateTime DateEffective;
        }

        public struct TBLedgerBalances
        {
            /// <summary>
            /// Three opening balances are held side by side, and nothing here relates them.
            /// </summary>
            public decimal TBOpeningBalance;
            public decimal HotelOpeningBalance;
            public decimal OpeningBalance;
            public decimal Charges;
            /// <summary>
            /// Each movement is paired with its own reversal field, and nothing here nets a
            /// movement against its reversal, so a net figure has to be worked out by whatever
            /// reads the struct.
            /// </summary>
            public decimal ChargeReversals;
            public decimal Expenses;
            public decimal ExpenseReversals;
            public decimal Payments;
            public decimal PaymentReversals;
            public decimal Deposits;
            public decimal ARAllocatedPayments;
            public decimal ARUnAllocatedPayments;
        }

        /// <summary>
        /// POSInterfaceStruct declares the same fields in the same order, but the two are distinct
        /// types, so a value of one cannot be assigned to the other without copying field by field.
        /// </summary>
        public struct TELInterfaceStruct
        {
            public DateTime DateEffective;
            public Int32 ReservationID;
            public String PostedToStr;
            public String From;
            public Int32 AccountID;
            public String Comments;
            public decimal Amount;
            public String PosName;
            public Boolean IsPosted;
            public Int32 PosTransactionID;
            public Int32 Tag;
        }

        public struct TableSetup
        {
            public int ID;
            public string Field1;
            public string Field2;
            public string Field3;
            public string Field4;
            public string Field5;
        }

        public struct TaxInfo
        {
            // properties, so that a list bound to taxes finds them (ValueMember "mTaxID", DisplayMember "mName")
            public Int32 mTaxID { get; set; }
            /// <summary>
            /// The members from here on are plain fields, so data binding by member name reaches
            /// only mTaxID and mName. Those two, being auto-properties, cannot be passed by ref,
            /// unlike the fields.
            /// </summary>
            public Int32 mVenueID;
            public Int32 mRuleDays;
            public String mName { get; set; }
            public String mDescription;
            public String mTaxNumber;
            /// <summary>
            /// mPercentage and mRulePercentage are doubles, so applying them to decimal amounts
            /// needs a cast.
            /// </summary>
            public Double mPercentage;
            public Double mRulePercentage;
            public Boolean mIsActive;
            public Boolean mRuleActive;
            public Int32 mRuleRefNumber;
            public Boolean mRuleInclPackages;
        }

        public struct TimerSpeedStruct
        {
            public Int32 mInterval;
            public String mDescription;
        }

        public struct TipInfo
        {
            public Int32 ReservationID;
            public Int32 TransactionID;
            public DateTime DateEffective;
            public String POSTerminal;
            public decimal Amount;
            public String StaffMember;
            /// <summary>
            /// TipPaid and TipPaidTransactionID are set independently, so a value with TipPaid true
            /// can still hold 0 as the transaction ID.
            /// </summary>
            public bool TipPaid;
            public Int32 TipPaidTransactionID;
        }

        public struct TransactionsReversalDetail
        {
            public int ReservationID;
            public string Reason;
            public DateTime Date;
        }

        public struct TransactionsVerifyStruct
        {
            public bool pVerifyZeroValueAccom;
            public bool pPayments;
            public bool pExpenses;
            public DateTime pStartDate;
            public DateTime pEndDate;
        }

        /// <summary>
        /// Holds the same account pair and ActiveUserID as ChangeTransResponsibleStruct, but a
        /// ResID int in place of an SdhReservation reference, so copies share no object.
        /// </summary>
        public struct TransferAccTransStruct
        {
            public int ResID;
            public int OldAccountID;
            public Int32 NewAccountID;
            public int ActiveUserID;
        }

        public struct TransferProductStruct
        {
            public int ProductID;
            public int StorageAreaID;
            public decimal BalanceAvail;
            public decimal CurrentBalanceInAllStorageAreas;
        }

        public struct TransferProductTableDisplay
        {
            public int ProductID;
            public int SmallUnitsProductID;
            public int StorageAreaID;
            public decimal BalanceAvail;
            public decimal CurrentBalanceInAllStorageAreas;
            public String ProductName;
            public String ProductDescription;
            public decimal CostPricePerUnit;
            public decimal TotalCost;
            /// <summary>
            /// CategoryIDs and SubCategoryIDs hold IDs as strings, so comparing them with integer
            /// category IDs needs a parse.
            /// </summary>
            public List<String> CategoryIDs;
            public List<String> SubCategoryIDs;
            public Boolean IsBulkProduct;
            public decimal SalesQty;
            /// <summary>
            /// MeasurementTypeID is a string here, while ProductsList.MeasurementTypeID is an
            /// Int32.
            /// </summary>
            public String MeasurementTypeID;
            public int MasterUnitsToTransfer;
            public int SmallerUnitsToTransfer;
            public int UnitsToTransfer;
            public decimal UnitsToTransferTag;
            public String MasterUnitsOnHandDisplay;
            public decimal MasterUnitsOnHand;
            public String SmallUnitsAvalableDisplay;
            public decimal SmallUnitsAvalable;
            public decimal AverageUnitPrice;
            public decimal TotalAverageCost;
            public Boolean Visible;
        }

        public struct TrialBalanceStruct
        {
            public List<AccountingTransStruct> Transactions;
            /// <summary>
            /// LedgerBalances is an embedded struct copied with this one, while Transactions is
            /// shared between copies.
            /// </summary>
            public TBLedgerBalances LedgerBalances;
        }

        public struct UnAllocatedPayExp
        {
            public string Account;
            public int Folio;
            public string Type;
            public decimal Amount;
        }

        public struct UnInvoicedCheckedOutReservations
        {

            public int Folio;
            public string GuestName;
            public string Room;
            public DateTime ArrivalDate;
            public DateTime DepartureDate;
            public decimal Amount;
            public string GroupName;
            public int ReservationStatusID;
            public string ReservationStatus;
            public int AgentAccountID;
        }

        public struct UnallocatedPayment
        {
            public int mTransactionID;
            public bool mIsPayment;
            public DateTime mDateCreated;
            public String mComments;
            public decimal mAmount;
        }

        /// <summary>
        /// UnallocatedPayment declares the same fields in the same order, but the two are distinct
        /// types, so a value of one cannot be assigned to the other directly.
        /// </summary>
        public struct UnallocatedPayments
        {
            public int mTransactionID;
            public bool mIsPayment;
            public DateTime mDateCreated;
            public String mComments;
            public decimal mAmount;
        }

        public struct UnprocessedConfirmedProvisional
        {
            public int Folio;
            public string GuestName;
            public string Room;
            public DateTime ArrivalDate;
            public DateTime DepartureDate;
            public decimal Amount;
        }

        public struct UpdateStockVairanceData
        {
            public int ScheduleID;
            public int StorageAreaID;
            public int ActiveUserID;
            /// <summary>
            /// Items holds struct rows, so changing a variance means writing the edited row back
            /// into the list.
            /// </summary>
            public List<UpdateStockVairanceItem> Items;
        }
        public struct UpdateStockVairanceItem
        {
            public int ProductID;
            /// <summary>
            /// Variance and SmallVariance are separate decimals, and nothing here converts one into
            /// the other.
            /// </summary>
            public decimal Variance;
            public decimal SmallVariance;
            public decimal NewCostPrice;
            public string Reason;
        }

        public struct UploadVenueChannelModel
        {
            public Int32 ChannelID;
            public Boolean CommDeducted;
            public Boolean SaveComms;
            /// <summary>
            /// CommPerc is a decimal here, unlike the float and double percentages in other types,
            /// so it needs no cast when applied to decimal amounts.
            /// </summary>
            public Decimal CommPerc;
            public String CurrenceySymbol;
            public int CurrencyNumber;
            //Notifications
            public Boolean SMSVenue;
            public Boolean SMSGuest;
            public Boolean EmailVenue;
            public Boolean EmailGuest;
            public String MobileNo;
            public String Emails;
        }

        public struct UserCashupPayments
        {
            public int PaymentTypeID;
            public string Name;
            public decimal Amount;
        }

        public struct UserSecInfo
        {
            public Int32 mUserID;
            public String mUserName;
        }

        public struct VenueDepositDetails
        {
            /// <summary>
            /// DepositPercentage and ConfDepositPercentage are floats, so a deposit worked out from
            /// a decimal total needs a cast.
            /// </summary>
            public float DepositPercentage;
            public Int32 DepositDue;
            public Boolean ForceDeposit;
            public Boolean ForceDepositPayment;
            public float ConfDepositPercentage;
            public Int32 DepositDateType;
            public Int32 DepositAccType;
            public Boolean DepositLessComm;
            public String DepositMessage;
            public String DepositHeader;
            public Boolean DepositBanking;
            public Boolean DepositCancel;
            public Boolean DepositAccomOnly;
            public Boolean ConfDepositAccomConfOnly;
            public Int32 ConfDepositDue;
            public Boolean DepositPackage;
            public String PastelDepositCode;
            public String PastelDepositDescription;

            public Boolean SecurityDeposit; //Venue Setting
            public decimal SecurityDepositAmount; //Venue Setting
            public Int32 DepositFormat; //Venue Setting
            public Int32 WordDepositTemplate; //Venue Setting
            public string SecurityDepositCollectMethod; //Venue Setting
            public string SecurityDepositCollectWhen; //Venue Setting
            public int SecurityDepositCollectNumDays; //Venue Setting
            public string SecurityDepositReturnMethod; //Venue Setting
            public string SecurityDepositReturnWhen; //Venue Setting

        }

        public struct VenueGOATextStruct
        {
            public String VenueGOAText;
        }

        public struct VenueImageSaveStruct
        {
            public Int32 ImageID;
            public Int32 FileSize;
            /// <summary>
            /// FileData is a string and FileSize a separate int, and nothing here checks one
            /// against the other.
            /// </summary>
            public String FileData;
            /// <summary>
            /// Kept as a Guid here, although the database column holds it as a string.
            /// </summary>
            public Guid WebGUIDno; //Saved as string in the database because precent guid is cencored as null when casting to guid
            public Boolean IsGalleryImage;
            public Int32 BDCTagID;
            public Boolean IsMain;
            public Boolean ImageChanged;
        }

        public struct VenueImageStruct
        {
            public Int32 mImageID;
            public String mImage;
            public Guid mWebGUID;
            public Boolean mIsGalleryImage;
            public Int32 mBDCTagID;
        }

        public struct VerifyTransactionsStruct
        {
            public int ReservationID;
            public string DebtorName;
            public string ReservationType;
            public decimal AmountDuo;
            public int StatusID;
            public string Status;
            public int Reservations;
        }

        public struct WebAutoamtedCorrespondenceStruct
        {
            public Enums.AutomatedCorrespondenceType AutomatedType;
            /// <summary>
            /// OldRes and NewRes are references. If both point at the same SdhReservation object,
            /// there is no before-and-after difference to see, so a comparison needs two separate
            /// objects.
            /// </summary>
            public SdhReservation OldRes;
            public SdhReservation NewRes;
            public SdhTransaction Trans;
        }

        /// <summary>
        /// Carries RecipeStruct's scalar fields without its Products list, so converting a
        /// RecipeStruct to this type drops the product lines.
        /// </summary>
        public struct WebRecipeStruct
        {
            public int RecipeID;
            public string Name;
            public int ProductTypeID;
            public decimal CostPrice;
            public DateTime CostPriceDate;
            public bool NeverSold;
            public bool CanBeSoldAsDouble;
            public bool NeverIssued;
        }
        public struct WizardRoom
        {
            public int ProductID;
            public string ProductName;
            public string ProductDescription;
        }

        public struct WizardRoomTypeSelect
        {
            public int ProductTypeID;
            public string ProductTypeName;
            public string ProductTypeDescription;
            public int MaxPax;
            /// <summary>
            /// Available is stored beside the Rooms list, and nothing here keeps it equal to
            /// Rooms.Count.
            /// </summary>
            public int Available;
            public List<WizardRoom> Rooms;
        }

        public struct WriteOff
        {
            public decimal Amount;
            public decimal WriteOffAmount;
            public double TaxPerc;
        }

        public struct availProdTypes
        {
            public int Count;
            public int ProductTypeID;
        }


        public struct cashFlowReportRow
        {
            public int reservationID;
            public int accountID;
            public DateTime arrive;
            public DateTime depart;
            public string guest;
            public string account;
            public string description;
            /// <summary>
            /// Every money column is stored, and nothing here derives one column from another.
            /// </summary>
            public decimal CommPaid;
            public decimal CommWriteOff;
            public decimal PayRec;
            public decimal DepRec;
            /// <summary>
            /// Refunds and Tips are shared list references when a row is copied.
            /// </summary>
            public List<Structs.expenseType> Refunds;
            public decimal UnpaidTips;
            public decimal RetainedTips;
            public List<Structs.expenseType> Tips;
        }

        public struct dateStruct
        {
            /// <summary>
            /// mMonth and mYear are plain ints with no range check, so a month of 13 or 0 is stored
            /// as given. mIsValid is a separate flag and does not test them.
            /// </summary>
            public int mMonth;
            public int mYear;
            public bool mIsValid;
            public bool mLinkDays;
        }

        /// <summary>
        /// Used as the element type of cashFlowReportRow's Refunds and Tips lists, so editing an
        /// amount means writing the element back into its list.
        /// </summary>
        public struct expenseType
        {
            public int expTypeID;
            public decimal amount;
        }

        public struct groupDetails
        {
            public int mResID;
            public int mProductID;
        }

        public struct mARTrans
        {
            public int ARTransactionID;
            public int AccountID;
            public int InvoiceID;
            public int PayTypeID;
            public int UserID;
            public DateTime DateCreated;
            public decimal Amount;
            public string Descrip;
        };

        public struct mAgeing
        {
            public int AccID;
            public String AccName;
            /// <summary>
            /// Total is stored, not summed. For example, Current 100, Days30 40, Days60 0 and
            /// Days90 10 suggest a Total of 150, but nothing here adds them.
            /// </summary>
            public decimal Total;
            public decimal Current;
            public decimal Days30;
            public decimal Days60;
            public decimal Days90;
        }

        public struct mPayments
        {
            public int LinkID;
            public int InvID;
            public DateTime DateCreated;
            public decimal Amount;
        }

        public struct mUnallocPay
        {
            public int TranID;
            public int PayTypeID;
            public DateTime DateCreated;
            public string Desc;
            public decimal Amount;
        }

        public struct reportRow
        {
            public int reservationID;
            public int accountID;
            public DateTime arrive;
            public DateTime depart;
            public string guest;
            public string account;
            public string description;
            /// <summary>
            /// sales, canFee, expenses and levies are stored independently, and nothing here
            /// derives any of them from the others.
            /// </summary>
            public decimal sales;
            public decimal canFee;
            public decimal expenses;
            public decimal levies;
            public decimal GP;
        }

        public struct toStruct
        {
            public int mReservationID;
            public int mAccountID;
            public String mName;
        }

        public struct zeroAccomReservations
        {
            public String Name;
            public Int32 Reservations;
            /// <summary>
            /// TotalDue is an Int32, unlike the decimal amounts elsewhere, so a fractional amount
            /// has to be rounded or truncated before it is stored.
            /// </summary>
            public Int32 TotalDue;
        }

        /// <summary>
        /// The category of an activity that belongs to no other category; the other categories
        /// are those of Enums.ActivityCategory, which start at 1.
        /// </summary>
        public class ClassCategory
        {
            public enum ENUMClassCategory
            {
                /// <summary>
                /// Because Miscellaneous is 0, an ActivityDetails created with new already has this
                /// category before InitAll runs, and casting its unassigned Category of 0 back to
                /// ENUMClassCategory gives Miscellaneous.
                /// </summary>
                Miscellaneous = 0
            }
        }

        /// <summary>
        /// The table behind one setup list: its name, key column, display column and the name of
        /// its entries used in messages.
        /// </summary>
        public struct TableData
        {
            /// <summary>
            /// A default TableData has all four names null, so it names no table or column until
            /// each field is assigned.
            /// </summary>
            public string mTableName;
            public string mFieldNameID;
            public string mDisplay1FieldName;
            public string mDataName;
        }

        /// <summary>
        /// The kind of a product type (SdlProductTypes.ProductTypeType); Room is an accommodation
        /// type.
        /// </summary>
        public enum InventoryType : byte
        {
            /// <summary>
            /// The cast to byte is part of a constant expression, which the compiler checks, so a
            /// value of Enums.ProductTypeTypes.IsAccommodation outside 0 to 255 would fail to
            /// compile instead of wrapping.
            /// </summary>
            Room = (byte)Enums.ProductTypeTypes.IsAccommodation
        }

        /// <summary>
        /// Commission expense type IDs of a debtor's statement; they follow Enums.ExpenseType.
        /// </summary>
        public enum Expenses
        {
            /// <summary>
            /// Each member takes its value from an Enums.ExpenseType member, two of them with
            /// different names, so the two enums match by value, not by name. Casting through int
            /// maps SplitPayment to ManualCommission and AdjCommission to CommissionGroup.
            /// </summary>
            Commission = (int)Enums.ExpenseType.Commission,
            SplitPayment = (int)Enums.ExpenseType.ManualCommission,
            AdjCommission = (int)Enums.ExpenseType.CommissionGroup
        }
    }
}
