// The parts of the SHD2WEB SOAP client proxy that its generated code names:
// the *CompletedEventHandler delegates and *CompletedEventArgs classes, in the shape wsdl.exe gives them.
namespace BelraBex.SHD2WEB {

    /// <summary>
    /// Handlers of this delegate get the base AsyncCompletedEventArgs, so they learn only whether
    /// the call failed (Error), whether it was cancelled (Cancelled) and which caller object it
    /// carries (UserState). No value produced by the operation reaches them through these
    /// arguments.
    /// </summary>
    public delegate void LoadProspectMessagesCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// Because the second parameter is the base args type, one handler method declared as (object,
    /// AsyncCompletedEventArgs) converts to this delegate and to every other plain-args delegate
    /// here. A single completion routine can therefore be attached to many operations.
    /// </summary>
    public delegate void LoadSupportAreaCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// Each delegate here is its own type even where signatures match. An instance of
    /// LoadDivisionsCompletedEventHandler cannot be assigned to a LoadCitiesCompletedEventHandler
    /// variable, though the same method group converts to either.
    /// </summary>
    public delegate void LoadDivisionsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// Error holds the exception the call ended with, or null when it did not fail. A handler of a
    /// plain-args completion should test it before acting on the call's outcome.
    /// </summary>
    public delegate void LoadCitiesCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// These delegates are multicast. Several handlers may be attached and they run in the order
    /// they were added. An exception thrown by one handler stops the handlers after it from
    /// running.
    /// </summary>
    public delegate void LoadClientCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// UserState returns the object the args were constructed with. A handler attached once can use
    /// it to tell apart several outstanding calls of the same operation.
    /// </summary>
    public delegate void LoadProspectCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// Unlike IsAdministrator further down, this delegate is declared with the base args type, so a
    /// handler of it has no Result property to read.
    /// </summary>
    public delegate void HasTicketsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// The GetClientContact delegates for name, telephone, email and fax share one signature but
    /// are distinct types. A variable of one cannot hold an instance of another without wrapping it
    /// in a new delegate.
    /// </summary>
    public delegate void GetClientContactNameCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void GetClientContactTelCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void GetClientContactEmailCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void GetClientContactFaxCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void GetClientResponsibleUserIDCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void GetClientNameCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void GetProspectNameCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void GetClientWebsiteCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void GetClientIDCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// Cancelled and Error are separate properties. A cancelled call can leave Error null, so
    /// checking Error alone does not prove that the call ran to completion.
    /// </summary>
    public delegate void SendHTMLEmailCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// This typed delegate lets a handler read the call's return value from e.Result rather than
    /// just its outcome. By parameter contravariance, a method declared with the base
    /// AsyncCompletedEventArgs parameter still converts to it, but such a method cannot see Result
    /// without a cast.
    /// </summary>
    public delegate void IsAdministratorCompletedEventHandler(object sender, IsAdministratorCompletedEventArgs e);

    public partial class IsAdministratorCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Holds the call's values by position: slot 0 is the return value, and in the report-style
        /// classes below slot 1 is the next value. The array reference is stored as passed, so
        /// later changes to that array show through the properties.
        /// </summary>
        private object[] results;

        /// <summary>
        /// Internal, so code in other assemblies cannot create these args unless this assembly
        /// grants friend access. The exception, cancelled and userState arguments go to the base
        /// class, which exposes them as Error, Cancelled and UserState.
        /// </summary>
        internal IsAdministratorCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        /// <summary>
        /// Each read first calls RaiseExceptionIfNecessary. That throws TargetInvocationException
        /// wrapping Error when Error is set, and InvalidOperationException when Cancelled is true.
        /// Only then is slot 0 unboxed: a null slot throws NullReferenceException and a boxed value
        /// of another type throws InvalidCastException.
        /// </summary>
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    /// <summary>
    /// IsAgent uses the same typed shape as IsAdministrator: one boolean return value in slot 0 and
    /// nothing else.
    /// </summary>
    public delegate void IsAgentCompletedEventHandler(object sender, IsAgentCompletedEventArgs e);

    public partial class IsAgentCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// With one slot in use, an array of length one is enough. A null array passes the error
        /// check and then fails on dereference, and an empty one fails with
        /// IndexOutOfRangeException.
        /// </summary>
        private object[] results;

        /// <summary>
        /// Nothing is validated here. A null or short results array is accepted and fails only when
        /// a property is read.
        /// </summary>
        internal IsAgentCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        /// <summary>
        /// The getter caches nothing. Every read repeats the error check, the cancellation check
        /// and the unboxing, so after a failed call each read of Result throws again.
        /// </summary>
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    /// <summary>
    /// These completion args expose only a boolean in slot 0. No collection of statuses is carried
    /// in them.
    /// </summary>
    public delegate void LoadUserStatusesCompletedEventHandler(object sender, LoadUserStatusesCompletedEventArgs e);

    public partial class LoadUserStatusesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal LoadUserStatusesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        /// <summary>
        /// Worked case: results {true}, no exception, not cancelled gives Result true. The same
        /// array with cancelled set throws InvalidOperationException before slot 0 is touched.
        /// </summary>
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    /// <summary>
    /// From here the report-style args carry two slots. Slot 0 holds the boolean return and slot 1
    /// holds a second value with its own property.
    /// </summary>
    public delegate void TicketsReportCompletedEventHandler(object sender, TicketsReportCompletedEventArgs e);

    public partial class TicketsReportCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <summary>
        /// The constructor does not check that results has two elements. The length is only tested
        /// implicitly when the slot 1 property indexes into the array.
        /// </summary>
        internal TicketsReportCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        /// <summary>
        /// Result and pTicketsDetails are independent reads. Neither needs the other to be read
        /// first, and both run the same error and cancellation check.
        /// </summary>
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        /// <summary>
        /// Slot 1 is unboxed as a single byte, which requires the boxed value to be exactly a byte.
        /// A boxed int 7 throws InvalidCastException even though 7 fits, whereas results {true,
        /// (byte)7} gives Result true and 7 here.
        /// </summary>
        public byte pTicketsDetails { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[1])); } }
    }

    /// <summary>
    /// SRSReport repeats the TicketsReport shape; only the name of the slot 1 property differs.
    /// </summary>
    public delegate void SRSReportCompletedEventHandler(object sender, SRSReportCompletedEventArgs e);

    public partial class SRSReportCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal SRSReportCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        /// <summary>
        /// Because the error check runs before any indexing, a failed call surfaces its exception
        /// wrapped in TargetInvocationException. An index or cast error from the slots cannot mask
        /// it.
        /// </summary>
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        /// <summary>
        /// If results has length one, this read throws IndexOutOfRangeException once the error
        /// check passes, while Result on the same args still returns normally.
        /// </summary>
        public byte pSRSDetails { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[1])); } }
    }

    /// <summary>
    /// The InvoiceReport args mirror the two report classes above: a boolean in slot 0 and one byte
    /// in slot 1.
    /// </summary>
    public delegate void InvoiceReportCompletedEventHandler(object sender, InvoiceReportCompletedEventArgs e);

    public partial class InvoiceReportCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal InvoiceReportCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        /// <summary>
        /// The TargetInvocationException thrown here keeps the original failure in InnerException.
        /// A caller catching it should look there for the exception the call actually ended with.
        /// </summary>
        public byte pInvoiceDetails { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[1])); } }
    }

    public delegate void AccountReportCompletedEventHandler(object sender, AccountReportCompletedEventArgs e);

    public partial class AccountReportCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal AccountReportCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        /// <summary>
        /// After a cancelled call this read throws InvalidOperationException even if slot 1 holds a
        /// value. When both Error and Cancelled are set, the Error check runs first and wins.
        /// </summary>
        public byte pAccountsDetails { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[1])); } }
    }

    public delegate void ProductsSalesReportCompletedEventHandler(object sender, ProductsSalesReportCompletedEventArgs e);

    public partial class ProductsSalesReportCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal ProductsSalesReportCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        /// <summary>
        /// This property has the same name as the slot 1 property of
        /// AccountReportCompletedEventArgs. The two are separate members of separate classes, and
        /// each reads only its own array.
        /// </summary>
        public byte pAccountsDetails { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[1])); } }
    }

    public delegate void ClientByDateReportCompletedEventHandler(object sender, ClientByDateReportCompletedEventArgs e);

    public partial class ClientByDateReportCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal ClientByDateReportCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        /// <summary>
        /// reportInfo starts in lower case, unlike most slot 1 properties here. C# member names are
        /// case-sensitive, so callers must match this exact spelling.
        /// </summary>
        public byte reportInfo { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[1])); } }
    }

    public delegate void AnnualIncreaseReportCompletedEventHandler(object sender, AnnualIncreaseReportCompletedEventArgs e);

    public partial class AnnualIncreaseReportCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal AnnualIncreaseReportCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        /// <summary>
        /// This is the same two-slot read as ClientByDateReport. A handler method taking
        /// ClientByDateReportCompletedEventArgs still does not convert to this class's delegate,
        /// because the parameter types differ.
        /// </summary>
        public byte reportInfo { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[1])); } }
    }

    public delegate void GetClientsActiveSHDProductsCompletedEventHandler(object sender, GetClientsActiveSHDProductsCompletedEventArgs e);

    public partial class GetClientsActiveSHDProductsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetClientsActiveSHDProductsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public byte pProductsList { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[1])); } }
    }

    /// <summary>
    /// Here the return value is not a boolean but a LanteLio.SdlSerialProductsDTO object, carried
    /// whole in slot 0.
    /// </summary>
    public delegate void GetProductsForSerialCompletedEventHandler(object sender, GetProductsForSerialCompletedEventArgs e);

    public partial class GetProductsForSerialCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetProductsForSerialCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        /// <summary>
        /// Slot 0 is cast to a reference type, so a null there yields null rather than an
        /// exception, and the handler must test for it. A slot 0 holding some other type throws
        /// InvalidCastException.
        /// </summary>
        public LanteLio.SdlSerialProductsDTO Result { get { this.RaiseExceptionIfNecessary(); return ((LanteLio.SdlSerialProductsDTO)(this.results[0])); } }
    }

    public delegate void GetClientsWCFConnectionStringCompletedEventHandler(object sender, GetClientsWCFConnectionStringCompletedEventArgs e);

    public partial class GetClientsWCFConnectionStringCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetClientsWCFConnectionStringCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        /// <summary>
        /// The string cast passes null through, so a call with no error can still give a null
        /// Result. An empty string is a distinct outcome that the caller must handle separately.
        /// </summary>
        public string Result { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[0])); } }
    }

    public delegate void GetClientBackupsFileNamesCompletedEventHandler(object sender, GetClientBackupsFileNamesCompletedEventArgs e);

    public partial class GetClientBackupsFileNamesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetClientBackupsFileNamesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        public byte pBackupsFileNamesList { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[1])); } }
    }

    /// <summary>
    /// PMS2SHD's latest-backup method calls GetClientBackupsFileDetails synchronously with an out
    /// byte[] buffer and does not go through this delegate. A handler of this delegate gets its
    /// values from the args class below instead.
    /// </summary>
    public delegate void GetClientBackupsFileDetailsCompletedEventHandler(object sender, GetClientBackupsFileDetailsCompletedEventArgs e);

    public partial class GetClientBackupsFileDetailsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetClientBackupsFileDetailsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
        /// <summary>
        /// Reading this when Error is set throws before slot 1 is reached. A handler that wants to
        /// avoid catching TargetInvocationException should test e.Error first.
        /// </summary>
        public byte pBackupDetailsList { get { this.RaiseExceptionIfNecessary(); return ((byte)(this.results[1])); } }
    }

    /// <summary>
    /// The latest-backup completion carries only the base args. PMS2SHD instead finds the newest
    /// backup itself, ordering the details by LastWriteTime descending and taking the first.
    /// </summary>
    public delegate void GetLatestClientBackupDetailsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// A handler can tell success from failure without any exception by testing e.Error and
    /// e.Cancelled directly; only the typed Result-style properties throw.
    /// </summary>
    public delegate void GetClientDocumentationCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// Like HasTickets, this delegate is declared with the base args, so no answer to the call
    /// reaches a handler through e.
    /// </summary>
    public delegate void BankingActiveCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void GetBankingTypeCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void IsLordaliaMerchantCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void IsLordaliaBpayClientCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void MayRefundCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// The sender parameter is typed object, so a handler that needs the sending instance must cast
    /// it; nothing in the signature fixes its type.
    /// </summary>
    public delegate void SaveTicketWebCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void BidvestSaveTransactionCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void LoadTicketContactMethodsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void LoadTicketStatusesCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void LoadTicketPrioritiesCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void GetUserWebCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void SaveUserWebCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void SaveUserProfilePicCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void DeleteLeadCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void DeleteActionCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void DeleteProspectActionCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// One args object is shared by every handler attached to the same delegate instance. If a
    /// handler changes the object held in UserState, the handlers after it see that change.
    /// </summary>
    public delegate void LoadContactTypesCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void SaveMessageWebCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void SaveProductLeadCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void SaveProspectMessageWebCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void LoadActionsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void LoadProspectActionsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void GetSerialCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void LoadAllUsersCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void LoadUserSupportAreasCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void LoadSupportAreasCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void LoadAllTicketsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void GetSupportAreaCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void GetUserDetailsWebCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// Error is typed System.Exception, so a handler that must react to a particular kind of
    /// failure has to test the runtime type of the exception.
    /// </summary>
    public delegate void LoginAuthenticateCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void LoadClientProductsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void LoadProspectProductsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void LoadProductLeadsWebCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void LoadUserLeadsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void LoadAllVenuesCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void LoadAllProductsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void LoadAllProspectsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void LoadAllVenuesNamesCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void LoadClientWebCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void SaveClientWebCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void SaveProspectWebCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void SaveRemarkWebCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void SaveProspectRemarkCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void GetIncomeSplitClassCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void SaveNewProductWebCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void VenueAuthorisedForProductWebCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void TicketFeedBackCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void GetProspectIDCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void GetTicketFilesCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void GetNextValueCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void SaveTicketCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void SaveUserAreasCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// SaveIncomSplits is spelled this way in the type name and must be matched exactly wherever
    /// the delegate is referenced.
    /// </summary>
    public delegate void SaveIncomSplitsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void SaveRemarksCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void ConvertProductsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void SaveNewProductCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void SaveProspectProductsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// This delegate takes typed args, while SaveNewProduct just above uses the base args. Only
    /// this one hands a boolean back to its handlers.
    /// </summary>
    public delegate void SaveNewProductLeadCompletedEventHandler(object sender, SaveNewProductLeadCompletedEventArgs e);

    public partial class SaveNewProductLeadCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal SaveNewProductLeadCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        /// <summary>
        /// A successful call with results {false} returns false without throwing. Exceptions are
        /// reserved for a failed or cancelled call, not for a false answer.
        /// </summary>
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    /// <summary>
    /// The Update, Delete, Save and Convert args from here down to SaveProspectRemarks all share
    /// the single-slot boolean shape. Each is a distinct type, so handlers are only interchangeable
    /// across them if written for the base args.
    /// </summary>
    public delegate void UpdateProductsCompletedEventHandler(object sender, UpdateProductsCompletedEventArgs e);

    public partial class UpdateProductsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal UpdateProductsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    public delegate void UpdateProductLeadsCompletedEventHandler(object sender, UpdateProductLeadsCompletedEventArgs e);

    public partial class UpdateProductLeadsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal UpdateProductLeadsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    public delegate void UpdateAllowedDevicesCompletedEventHandler(object sender, UpdateAllowedDevicesCompletedEventArgs e);

    public partial class UpdateAllowedDevicesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal UpdateAllowedDevicesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        /// <summary>
        /// Unboxing to bool requires a boxed bool in slot 0. A boxed integer 1 there throws
        /// InvalidCastException rather than reading as true.
        /// </summary>
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    public delegate void DeleteProductsCompletedEventHandler(object sender, DeleteProductsCompletedEventArgs e);

    public partial class DeleteProductsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal DeleteProductsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    public delegate void DeleteSHDProductsCompletedEventHandler(object sender, DeleteSHDProductsCompletedEventArgs e);

    public partial class DeleteSHDProductsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal DeleteSHDProductsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    public delegate void DeleteProspectProductsCompletedEventHandler(object sender, DeleteProspectProductsCompletedEventArgs e);

    public partial class DeleteProspectProductsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal DeleteProspectProductsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        /// <summary>
        /// Each of these classes keeps its own private results field and its own getter; no shared
        /// base holds the array. A change to how results are read must therefore be repeated in
        /// every class.
        /// </summary>
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    public delegate void DeleteProductLeadsCompletedEventHandler(object sender, DeleteProductLeadsCompletedEventArgs e);

    public partial class DeleteProductLeadsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal DeleteProductLeadsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    public delegate void SaveCreatedProductCompletedEventHandler(object sender, SaveCreatedProductCompletedEventArgs e);

    public partial class SaveCreatedProductCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal SaveCreatedProductCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    public delegate void UpdateSHDProductsCompletedEventHandler(object sender, UpdateSHDProductsCompletedEventArgs e);

    public partial class UpdateSHDProductsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal UpdateSHDProductsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    public delegate void SaveClientCompletedEventHandler(object sender, SaveClientCompletedEventArgs e);

    public partial class SaveClientCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal SaveClientCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        /// <summary>
        /// Result holds only what the call put in slot 0. These args keep no record of which client
        /// the call was about, so a handler needing that can only recover it from UserState.
        /// </summary>
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    public delegate void ConvertProspectCompletedEventHandler(object sender, ConvertProspectCompletedEventArgs e);

    public partial class ConvertProspectCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal ConvertProspectCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    public delegate void SaveProspectCompletedEventHandler(object sender, SaveProspectCompletedEventArgs e);

    public partial class SaveProspectCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal SaveProspectCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    public delegate void SaveRemarkCompletedEventHandler(object sender, SaveRemarkCompletedEventArgs e);

    public partial class SaveRemarkCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal SaveRemarkCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    public delegate void SaveProspectRemarksCompletedEventHandler(object sender, SaveProspectRemarksCompletedEventArgs e);

    public partial class SaveProspectRemarksCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal SaveProspectRemarksCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    /// <summary>
    /// PMS2SHD.UpdateVenueInfo calls UpdateClientFromPMS synchronously and returns its boolean
    /// directly. This delegate and its args are the shape that operation's completion takes when it
    /// is delivered as an event.
    /// </summary>
    public delegate void UpdateClientFromPMSCompletedEventHandler(object sender, UpdateClientFromPMSCompletedEventArgs e);

    public partial class UpdateClientFromPMSCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal UpdateClientFromPMSCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        /// <summary>
        /// Worked case on the event path: results {true}, no exception, not cancelled gives true.
        /// With an exception set, the same read throws TargetInvocationException and the true in
        /// slot 0 is never returned.
        /// </summary>
        public bool Result { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[0])); } }
    }

    /// <summary>
    /// UpdateClientFromPMS1 is a separate operation with its own delegate and args. Its result is a
    /// string, not the boolean of UpdateClientFromPMS.
    /// </summary>
    public delegate void UpdateClientFromPMS1CompletedEventHandler(object sender, UpdateClientFromPMS1CompletedEventArgs e);

    public partial class UpdateClientFromPMS1CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal UpdateClientFromPMS1CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        /// <summary>
        /// Unlike the boolean Result above, this read cannot fail on a null slot 0. It fails only
        /// on error, cancellation, a missing slot, or a slot holding a non-string value.
        /// </summary>
        public string Result { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[0])); } }
    }

    /// <summary>
    /// From here to the end, every delegate takes the base args again, so each of these completions
    /// reports its outcome only.
    /// </summary>
    public delegate void GetAgentsDetailsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void GetBankingDetailsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void GetBankingDetailsWebCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void SaveSMSCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void LoadAttachmentCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void SaveAttachmentCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void SaveMessageCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void SaveProspectMessageCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// RaiseExceptionIfNecessary is protected, so a plain-args handler cannot call it on e. To
    /// propagate a failure, the handler must throw or wrap e.Error itself.
    /// </summary>
    public delegate void SaveMessagesCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void GetMessageClientIDCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void GetProspectMessageClientIDCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void GetMessageClientNameCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void GetProspectMessageClientNameCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void SaveSupportAreaCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void SaveUserCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void SaveActivityCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void DeleteClientCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void DeleteProspectCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void DeleteRemarkCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void DeleteProspectRemarkCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void DeleteAreaCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void DeleteUserCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void DeleteAttachmentCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void DeleteMessageCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void DeleteProspectMessageCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void GetEmailClientDetailsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void GetUserCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void GetUserLinkedIncomesplitsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void GetSMSsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void GetSummarySMSsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void CalcTicketsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void CountRowsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void CountRowsSDateCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void CountRowsSDateEDateCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// PMS2SHD sends the program version as four numbers read from the executing assembly. This
    /// delegate reports only how the version-check call ended and carries no version value.
    /// </summary>
    public delegate void CheckVersionCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void GetVersionNumberCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void MessagesDueCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void ProspectMessagesDueCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void VenueMessagesDueCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void SaveBidvestTransactionCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void DoRemindersCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void DoOpenTicketsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void UserExistCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void UsernameExistCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void UpdateGlobalMessageCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void GetGlobalMessageCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void GetClientsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void GetProspectsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void GetCompanyGroupListCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void GetClientStructCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void GetProspectStructCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void SearchClientsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void SearchProspectsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// All the cache-load completions share one args type, so a handler attached to several of them
    /// at once must use sender or UserState to tell which load finished.
    /// </summary>
    public delegate void LoadContactMethodsCacheCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void LoadTicketPrioritiesCacheCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void LoadTicketStatusesCacheCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void LoadVenueStatusesCacheCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void LoadCurrenciesCacheCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void LoadProspectStatusesCacheCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void LoadContactTypesCacheCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void LoadProductsCacheCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void LoadStatusesCacheCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void LoadIncomeSplitCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void LoadProspectProductCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void LoadProductLeadsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void LoadIncomeSplitsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void LoadAddedProductsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void LoadUsersCacheCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void LoadStatusesCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void LoadSupportAreasCacheCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void LoadCountriesCacheCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void LoadPaymentMethodsCacheCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void LoadPartnersCacheCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// LoadTickets here and LoadTicket just below are separate delegate types whose names differ by
    /// one letter. Attaching a handler to the wrong one still compiles, because their signatures
    /// match.
    /// </summary>
    public delegate void LoadTicketsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void LoadTicketCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void LoadUserCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void LoadMessageCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void LoadProspectMessageCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void LoadActivityCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// As with every plain-args delegate here, a handler invoked after a failed call receives the
    /// exception in e.Error and should not assume the operation produced anything.
    /// </summary>
    public delegate void LoadMessagesCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

}
