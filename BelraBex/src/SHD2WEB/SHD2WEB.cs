namespace BelraBex.SHD2WEB {
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4084.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="SHD2WEBSoap", Namespace="http://internal.lordalia.co.za/")]
    public partial class SHD2WEB : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private AuthenticationHeader authenticationHeaderValueField;
        
        private System.Threading.SendOrPostCallback SendHTMLEmailOperationCompleted;
        
        private System.Threading.SendOrPostCallback IsAdministratorOperationCompleted;
        
        private System.Threading.SendOrPostCallback IsAgentOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadUserStatusesOperationCompleted;
        
        private System.Threading.SendOrPostCallback TicketsReportOperationCompleted;
        
        private System.Threading.SendOrPostCallback SRSReportOperationCompleted;
        
        private System.Threading.SendOrPostCallback InvoiceReportOperationCompleted;
        
        private System.Threading.SendOrPostCallback AccountReportOperationCompleted;
        
        private System.Threading.SendOrPostCallback ProductsSalesReportOperationCompleted;
        
        private System.Threading.SendOrPostCallback ClientByDateReportOperationCompleted;
        
        private System.Threading.SendOrPostCallback AnnualIncreaseReportOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetClientsActiveSHDProductsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProductsForSerialOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetClientsWCFConnectionStringOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetClientBackupsFileNamesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetClientBackupsFileDetailsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetLatestClientBackupDetailsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetClientDocumentationOperationCompleted;
        
        private System.Threading.SendOrPostCallback BankingActiveOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetBankingTypeOperationCompleted;
        
        private System.Threading.SendOrPostCallback IsLordaliaMerchantOperationCompleted;
        
        private System.Threading.SendOrPostCallback IsLordaliaBpayClientOperationCompleted;
        
        private System.Threading.SendOrPostCallback MayRefundOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveTicketWebOperationCompleted;
        
        private System.Threading.SendOrPostCallback BidvestSaveTransactionOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadTicketContactMethodsOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadTicketStatusesOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadTicketPrioritiesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetUserWebOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveUserWebOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveUserProfilePicOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteLeadOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteActionOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteProspectActionOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadContactTypesOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveMessageWebOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveProductLeadOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveProspectMessageWebOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadActionsOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadProspectActionsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSerialOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadAllUsersOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadUserSupportAreasOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadSupportAreasOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadAllTicketsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSupportAreaOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetUserDetailsWebOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoginAuthenticateOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadClientProductsOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadProspectProductsOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadProductLeadsWebOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadUserLeadsOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadAllVenuesOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadAllProductsOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadAllProspectsOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadAllVenuesNamesOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadClientWebOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveClientWebOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveProspectWebOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveRemarkWebOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveProspectRemarkOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetIncomeSplitClassOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveNewProductWebOperationCompleted;
        
        private System.Threading.SendOrPostCallback VenueAuthorisedForProductWebOperationCompleted;
        
        private System.Threading.SendOrPostCallback TicketFeedBackOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProspectIDOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetTicketFilesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetNextValueOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveTicketOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveUserAreasOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveIncomSplitsOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveRemarksOperationCompleted;
        
        private System.Threading.SendOrPostCallback ConvertProductsOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveNewProductOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveProspectProductsOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveNewProductLeadOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateProductsOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateProductLeadsOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateAllowedDevicesOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteProductsOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteSHDProductsOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteProspectProductsOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteProductLeadsOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveCreatedProductOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateSHDProductsOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveClientOperationCompleted;
        
        private System.Threading.SendOrPostCallback ConvertProspectOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveProspectOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveRemarkOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveProspectRemarksOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateClientFromPMSOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateClientFromPMS1OperationCompleted;
        
        private System.Threading.SendOrPostCallback GetAgentsDetailsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetBankingDetailsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetBankingDetailsWebOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveSMSOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadAttachmentOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveAttachmentOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveMessageOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveProspectMessageOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveMessagesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetMessageClientIDOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProspectMessageClientIDOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetMessageClientNameOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProspectMessageClientNameOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveSupportAreaOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveUserOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveActivityOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteClientOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteProspectOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteRemarkOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteProspectRemarkOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteAreaOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteUserOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteAttachmentOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteMessageOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteProspectMessageOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetEmailClientDetailsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetUserOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetUserLinkedIncomesplitsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSMSsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSummarySMSsOperationCompleted;
        
        private System.Threading.SendOrPostCallback CalcTicketsOperationCompleted;
        
        private System.Threading.SendOrPostCallback CountRowsOperationCompleted;
        
        private System.Threading.SendOrPostCallback CountRowsSDateOperationCompleted;
        
        private System.Threading.SendOrPostCallback CountRowsSDateEDateOperationCompleted;
        
        private System.Threading.SendOrPostCallback CheckVersionOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetVersionNumberOperationCompleted;
        
        private System.Threading.SendOrPostCallback MessagesDueOperationCompleted;
        
        private System.Threading.SendOrPostCallback ProspectMessagesDueOperationCompleted;
        
        private System.Threading.SendOrPostCallback VenueMessagesDueOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveBidvestTransactionOperationCompleted;
        
        private System.Threading.SendOrPostCallback DoRemindersOperationCompleted;
        
        private System.Threading.SendOrPostCallback DoOpenTicketsOperationCompleted;
        
        private System.Threading.SendOrPostCallback UserExistOperationCompleted;
        
        private System.Threading.SendOrPostCallback UsernameExistOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateGlobalMessageOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetGlobalMessageOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetClientsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProspectsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCompanyGroupListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetClientStructOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProspectStructOperationCompleted;
        
        private System.Threading.SendOrPostCallback SearchClientsOperationCompleted;
        
        private System.Threading.SendOrPostCallback SearchProspectsOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadContactMethodsCacheOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadTicketPrioritiesCacheOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadTicketStatusesCacheOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadVenueStatusesCacheOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadCurrenciesCacheOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadProspectStatusesCacheOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadContactTypesCacheOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadProductsCacheOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadStatusesCacheOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadIncomeSplitOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadProspectProductOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadProductLeadsOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadIncomeSplitsOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadAddedProductsOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadUsersCacheOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadStatusesOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadSupportAreasCacheOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadCountriesCacheOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadPaymentMethodsCacheOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadPartnersCacheOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadTicketsOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadTicketOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadUserOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadMessageOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadProspectMessageOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadActivityOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadMessagesOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadProspectMessagesOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadSupportAreaOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadDivisionsOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadCitiesOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadClientOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadProspectOperationCompleted;
        
        private System.Threading.SendOrPostCallback HasTicketsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetClientContactNameOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetClientContactTelOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetClientContactEmailOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetClientContactFaxOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetClientResponsibleUserIDOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetClientNameOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProspectNameOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetClientWebsiteOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetClientIDOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        /// <remarks/>
        public SHD2WEB() {
            this.Url = global::BelraBex.Properties.Settings.Default.BelraBex_SHD2WEB_SHD2WEB;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
        public AuthenticationHeader AuthenticationHeaderValue {
            get {
                return this.authenticationHeaderValueField;
            }
            set {
                this.authenticationHeaderValueField = value;
            }
        }
        
        /// <remarks/>
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
        public event SendHTMLEmailCompletedEventHandler SendHTMLEmailCompleted;
        
        /// <remarks/>
        public event IsAdministratorCompletedEventHandler IsAdministratorCompleted;
        
        /// <remarks/>
        public event IsAgentCompletedEventHandler IsAgentCompleted;
        
        /// <remarks/>
        public event LoadUserStatusesCompletedEventHandler LoadUserStatusesCompleted;
        
        /// <remarks/>
        public event TicketsReportCompletedEventHandler TicketsReportCompleted;
        
        /// <remarks/>
        public event SRSReportCompletedEventHandler SRSReportCompleted;
        
        /// <remarks/>
        public event InvoiceReportCompletedEventHandler InvoiceReportCompleted;
        
        /// <remarks/>
        public event AccountReportCompletedEventHandler AccountReportCompleted;
        
        /// <remarks/>
        public event ProductsSalesReportCompletedEventHandler ProductsSalesReportCompleted;
        
        /// <remarks/>
        public event ClientByDateReportCompletedEventHandler ClientByDateReportCompleted;
        
        /// <remarks/>
        public event AnnualIncreaseReportCompletedEventHandler AnnualIncreaseReportCompleted;
        
        /// <remarks/>
        public event GetClientsActiveSHDProductsCompletedEventHandler GetClientsActiveSHDProductsCompleted;
        
        /// <remarks/>
        public event GetProductsForSerialCompletedEventHandler GetProductsForSerialCompleted;
        
        /// <remarks/>
        public event GetClientsWCFConnectionStringCompletedEventHandler GetClientsWCFConnectionStringCompleted;
        
        /// <remarks/>
        public event GetClientBackupsFileNamesCompletedEventHandler GetClientBackupsFileNamesCompleted;
        
        /// <remarks/>
        public event GetClientBackupsFileDetailsCompletedEventHandler GetClientBackupsFileDetailsCompleted;
        
        /// <remarks/>
        public event GetLatestClientBackupDetailsCompletedEventHandler GetLatestClientBackupDetailsCompleted;
        
        /// <remarks/>
        public event GetClientDocumentationCompletedEventHandler GetClientDocumentationCompleted;
        
        /// <remarks/>
        public event BankingActiveCompletedEventHandler BankingActiveCompleted;
        
        /// <remarks/>
        public event GetBankingTypeCompletedEventHandler GetBankingTypeCompleted;
        
        /// <remarks/>
        public event IsLordaliaMerchantCompletedEventHandler IsLordaliaMerchantCompleted;
        
        /// <remarks/>
        public event IsLordaliaBpayClientCompletedEventHandler IsLordaliaBpayClientCompleted;
        
        /// <remarks/>
        public event MayRefundCompletedEventHandler MayRefundCompleted;
        
        /// <remarks/>
        public event SaveTicketWebCompletedEventHandler SaveTicketWebCompleted;
        
        /// <remarks/>
        public event BidvestSaveTransactionCompletedEventHandler BidvestSaveTransactionCompleted;
        
        /// <remarks/>
        public event LoadTicketContactMethodsCompletedEventHandler LoadTicketContactMethodsCompleted;
        
        /// <remarks/>
        public event LoadTicketStatusesCompletedEventHandler LoadTicketStatusesCompleted;
        
        /// <remarks/>
        public event LoadTicketPrioritiesCompletedEventHandler LoadTicketPrioritiesCompleted;
        
        /// <remarks/>
        public event GetUserWebCompletedEventHandler GetUserWebCompleted;
        
        /// <remarks/>
        public event SaveUserWebCompletedEventHandler SaveUserWebCompleted;
        
        /// <remarks/>
        public event SaveUserProfilePicCompletedEventHandler SaveUserProfilePicCompleted;
        
        /// <remarks/>
        public event DeleteLeadCompletedEventHandler DeleteLeadCompleted;
        
        /// <remarks/>
        public event DeleteActionCompletedEventHandler DeleteActionCompleted;
        
        /// <remarks/>
        public event DeleteProspectActionCompletedEventHandler DeleteProspectActionCompleted;
        
        /// <remarks/>
        public event LoadContactTypesCompletedEventHandler LoadContactTypesCompleted;
        
        /// <remarks/>
        public event SaveMessageWebCompletedEventHandler SaveMessageWebCompleted;
        
        /// <remarks/>
        public event SaveProductLeadCompletedEventHandler SaveProductLeadCompleted;
        
        /// <remarks/>
        public event SaveProspectMessageWebCompletedEventHandler SaveProspectMessageWebCompleted;
        
        /// <remarks/>
        public event LoadActionsCompletedEventHandler LoadActionsCompleted;
        
        /// <remarks/>
        public event LoadProspectActionsCompletedEventHandler LoadProspectActionsCompleted;
        
        /// <remarks/>
        public event GetSerialCompletedEventHandler GetSerialCompleted;
        
        /// <remarks/>
        public event LoadAllUsersCompletedEventHandler LoadAllUsersCompleted;
        
        /// <remarks/>
        public event LoadUserSupportAreasCompletedEventHandler LoadUserSupportAreasCompleted;
        
        /// <remarks/>
        public event LoadSupportAreasCompletedEventHandler LoadSupportAreasCompleted;
        
        /// <remarks/>
        public event LoadAllTicketsCompletedEventHandler LoadAllTicketsCompleted;
        
        /// <remarks/>
        public event GetSupportAreaCompletedEventHandler GetSupportAreaCompleted;
        
        /// <remarks/>
        public event GetUserDetailsWebCompletedEventHandler GetUserDetailsWebCompleted;
        
        /// <remarks/>
        public event LoginAuthenticateCompletedEventHandler LoginAuthenticateCompleted;
        
        /// <remarks/>
        public event LoadClientProductsCompletedEventHandler LoadClientProductsCompleted;
        
        /// <remarks/>
        public event LoadProspectProductsCompletedEventHandler LoadProspectProductsCompleted;
        
        /// <remarks/>
        public event LoadProductLeadsWebCompletedEventHandler LoadProductLeadsWebCompleted;
        
        /// <remarks/>
        public event LoadUserLeadsCompletedEventHandler LoadUserLeadsCompleted;
        
        /// <remarks/>
        public event LoadAllVenuesCompletedEventHandler LoadAllVenuesCompleted;
        
        /// <remarks/>
        public event LoadAllProductsCompletedEventHandler LoadAllProductsCompleted;
        
        /// <remarks/>
        public event LoadAllProspectsCompletedEventHandler LoadAllProspectsCompleted;
        
        /// <remarks/>
        public event LoadAllVenuesNamesCompletedEventHandler LoadAllVenuesNamesCompleted;
        
        /// <remarks/>
        public event LoadClientWebCompletedEventHandler LoadClientWebCompleted;
        
        /// <remarks/>
        public event SaveClientWebCompletedEventHandler SaveClientWebCompleted;
        
        /// <remarks/>
        public event SaveProspectWebCompletedEventHandler SaveProspectWebCompleted;
        
        /// <remarks/>
        public event SaveRemarkWebCompletedEventHandler SaveRemarkWebCompleted;
        
        /// <remarks/>
        public event SaveProspectRemarkCompletedEventHandler SaveProspectRemarkCompleted;
        
        /// <remarks/>
        public event GetIncomeSplitClassCompletedEventHandler GetIncomeSplitClassCompleted;
        
        /// <remarks/>
        public event SaveNewProductWebCompletedEventHandler SaveNewProductWebCompleted;
        
        /// <remarks/>
        public event VenueAuthorisedForProductWebCompletedEventHandler VenueAuthorisedForProductWebCompleted;
        
        /// <remarks/>
        public event TicketFeedBackCompletedEventHandler TicketFeedBackCompleted;
        
        /// <remarks/>
        public event GetProspectIDCompletedEventHandler GetProspectIDCompleted;
        
        /// <remarks/>
        public event GetTicketFilesCompletedEventHandler GetTicketFilesCompleted;
        
        /// <remarks/>
        public event GetNextValueCompletedEventHandler GetNextValueCompleted;
        
        /// <remarks/>
        public event SaveTicketCompletedEventHandler SaveTicketCompleted;
        
        /// <remarks/>
        public event SaveUserAreasCompletedEventHandler SaveUserAreasCompleted;
        
        /// <remarks/>
        public event SaveIncomSplitsCompletedEventHandler SaveIncomSplitsCompleted;
        
        /// <remarks/>
        public event SaveRemarksCompletedEventHandler SaveRemarksCompleted;
        
        /// <remarks/>
        public event ConvertProductsCompletedEventHandler ConvertProductsCompleted;
        
        /// <remarks/>
        public event SaveNewProductCompletedEventHandler SaveNewProductCompleted;
        
        /// <remarks/>
        public event SaveProspectProductsCompletedEventHandler SaveProspectProductsCompleted;
        
        /// <remarks/>
        public event SaveNewProductLeadCompletedEventHandler SaveNewProductLeadCompleted;
        
        /// <remarks/>
        public event UpdateProductsCompletedEventHandler UpdateProductsCompleted;
        
        /// <remarks/>
        public event UpdateProductLeadsCompletedEventHandler UpdateProductLeadsCompleted;
        
        /// <remarks/>
        public event UpdateAllowedDevicesCompletedEventHandler UpdateAllowedDevicesCompleted;
        
        /// <remarks/>
        public event DeleteProductsCompletedEventHandler DeleteProductsCompleted;
        
        /// <remarks/>
        public event DeleteSHDProductsCompletedEventHandler DeleteSHDProductsCompleted;
        
        /// <remarks/>
        public event DeleteProspectProductsCompletedEventHandler DeleteProspectProductsCompleted;
        
        /// <remarks/>
        public event DeleteProductLeadsCompletedEventHandler DeleteProductLeadsCompleted;
        
        /// <remarks/>
        public event SaveCreatedProductCompletedEventHandler SaveCreatedProductCompleted;
        
        /// <remarks/>
        public event UpdateSHDProductsCompletedEventHandler UpdateSHDProductsCompleted;
        
        /// <remarks/>
        public event SaveClientCompletedEventHandler SaveClientCompleted;
        
        /// <remarks/>
        public event ConvertProspectCompletedEventHandler ConvertProspectCompleted;
        
        /// <remarks/>
        public event SaveProspectCompletedEventHandler SaveProspectCompleted;
        
        /// <remarks/>
        public event SaveRemarkCompletedEventHandler SaveRemarkCompleted;
        
        /// <remarks/>
        public event SaveProspectRemarksCompletedEventHandler SaveProspectRemarksCompleted;
        
        /// <remarks/>
        public event UpdateClientFromPMSCompletedEventHandler UpdateClientFromPMSCompleted;
        
        /// <remarks/>
        public event UpdateClientFromPMS1CompletedEventHandler UpdateClientFromPMS1Completed;
        
        /// <remarks/>
        public event GetAgentsDetailsCompletedEventHandler GetAgentsDetailsCompleted;
        
        /// <remarks/>
        public event GetBankingDetailsCompletedEventHandler GetBankingDetailsCompleted;
        
        /// <remarks/>
        public event GetBankingDetailsWebCompletedEventHandler GetBankingDetailsWebCompleted;
        
        /// <remarks/>
        public event SaveSMSCompletedEventHandler SaveSMSCompleted;
        
        /// <remarks/>
        public event LoadAttachmentCompletedEventHandler LoadAttachmentCompleted;
        
        /// <remarks/>
        public event SaveAttachmentCompletedEventHandler SaveAttachmentCompleted;
        
        /// <remarks/>
        public event SaveMessageCompletedEventHandler SaveMessageCompleted;
        
        /// <remarks/>
        public event SaveProspectMessageCompletedEventHandler SaveProspectMessageCompleted;
        
        /// <remarks/>
        public event SaveMessagesCompletedEventHandler SaveMessagesCompleted;
        
        /// <remarks/>
        public event GetMessageClientIDCompletedEventHandler GetMessageClientIDCompleted;
        
        /// <remarks/>
        public event GetProspectMessageClientIDCompletedEventHandler GetProspectMessageClientIDCompleted;
        
        /// <remarks/>
        public event GetMessageClientNameCompletedEventHandler GetMessageClientNameCompleted;
        
        /// <remarks/>
        public event GetProspectMessageClientNameCompletedEventHandler GetProspectMessageClientNameCompleted;
        
        /// <remarks/>
        public event SaveSupportAreaCompletedEventHandler SaveSupportAreaCompleted;
        
        /// <remarks/>
        public event SaveUserCompletedEventHandler SaveUserCompleted;
        
        /// <remarks/>
        public event SaveActivityCompletedEventHandler SaveActivityCompleted;
        
        /// <remarks/>
        public event DeleteClientCompletedEventHandler DeleteClientCompleted;
        
        /// <remarks/>
        public event DeleteProspectCompletedEventHandler DeleteProspectCompleted;
        
        /// <remarks/>
        public event DeleteRemarkCompletedEventHandler DeleteRemarkCompleted;
        
        /// <remarks/>
        public event DeleteProspectRemarkCompletedEventHandler DeleteProspectRemarkCompleted;
        
        /// <remarks/>
        public event DeleteAreaCompletedEventHandler DeleteAreaCompleted;
        
        /// <remarks/>
        public event DeleteUserCompletedEventHandler DeleteUserCompleted;
        
        /// <remarks/>
        public event DeleteAttachmentCompletedEventHandler DeleteAttachmentCompleted;
        
        /// <remarks/>
        public event DeleteMessageCompletedEventHandler DeleteMessageCompleted;
        
        /// <remarks/>
        public event DeleteProspectMessageCompletedEventHandler DeleteProspectMessageCompleted;
        
        /// <remarks/>
        public event GetEmailClientDetailsCompletedEventHandler GetEmailClientDetailsCompleted;
        
        /// <remarks/>
        public event GetUserCompletedEventHandler GetUserCompleted;
        
        /// <remarks/>
        public event GetUserLinkedIncomesplitsCompletedEventHandler GetUserLinkedIncomesplitsCompleted;
        
        /// <remarks/>
        public event GetSMSsCompletedEventHandler GetSMSsCompleted;
        
        /// <remarks/>
        public event GetSummarySMSsCompletedEventHandler GetSummarySMSsCompleted;
        
        /// <remarks/>
        public event CalcTicketsCompletedEventHandler CalcTicketsCompleted;
        
        /// <remarks/>
        public event CountRowsCompletedEventHandler CountRowsCompleted;
        
        /// <remarks/>
        public event CountRowsSDateCompletedEventHandler CountRowsSDateCompleted;
        
        /// <remarks/>
        public event CountRowsSDateEDateCompletedEventHandler CountRowsSDateEDateCompleted;
        
        /// <remarks/>
        public event CheckVersionCompletedEventHandler CheckVersionCompleted;
        
        /// <remarks/>
        public event GetVersionNumberCompletedEventHandler GetVersionNumberCompleted;
        
        /// <remarks/>
        public event MessagesDueCompletedEventHandler MessagesDueCompleted;
        
        /// <remarks/>
        public event ProspectMessagesDueCompletedEventHandler ProspectMessagesDueCompleted;
        
        /// <remarks/>
        public event VenueMessagesDueCompletedEventHandler VenueMessagesDueCompleted;
        
        /// <remarks/>
        public event SaveBidvestTransactionCompletedEventHandler SaveBidvestTransactionCompleted;
        
        /// <remarks/>
        public event DoRemindersCompletedEventHandler DoRemindersCompleted;
        
        /// <remarks/>
        public event DoOpenTicketsCompletedEventHandler DoOpenTicketsCompleted;
        
        /// <remarks/>
        public event UserExistCompletedEventHandler UserExistCompleted;
        
        /// <remarks/>
        public event UsernameExistCompletedEventHandler UsernameExistCompleted;
        
        /// <remarks/>
        public event UpdateGlobalMessageCompletedEventHandler UpdateGlobalMessageCompleted;
        
        /// <remarks/>
        public event GetGlobalMessageCompletedEventHandler GetGlobalMessageCompleted;
        
        /// <remarks/>
        public event GetClientsCompletedEventHandler GetClientsCompleted;
        
        /// <remarks/>
        public event GetProspectsCompletedEventHandler GetProspectsCompleted;
        
        /// <remarks/>
        public event GetCompanyGroupListCompletedEventHandler GetCompanyGroupListCompleted;
        
        /// <remarks/>
        public event GetClientStructCompletedEventHandler GetClientStructCompleted;
        
        /// <remarks/>
        public event GetProspectStructCompletedEventHandler GetProspectStructCompleted;
        
        /// <remarks/>
        public event SearchClientsCompletedEventHandler SearchClientsCompleted;
        
        /// <remarks/>
        public event SearchProspectsCompletedEventHandler SearchProspectsCompleted;
        
        /// <remarks/>
        public event LoadContactMethodsCacheCompletedEventHandler LoadContactMethodsCacheCompleted;
        
        /// <remarks/>
        public event LoadTicketPrioritiesCacheCompletedEventHandler LoadTicketPrioritiesCacheCompleted;
        
        /// <remarks/>
        public event LoadTicketStatusesCacheCompletedEventHandler LoadTicketStatusesCacheCompleted;
        
        /// <remarks/>
        public event LoadVenueStatusesCacheCompletedEventHandler LoadVenueStatusesCacheCompleted;
        
        /// <remarks/>
        public event LoadCurrenciesCacheCompletedEventHandler LoadCurrenciesCacheCompleted;
        
        /// <remarks/>
        public event LoadProspectStatusesCacheCompletedEventHandler LoadProspectStatusesCacheCompleted;
        
        /// <remarks/>
        public event LoadContactTypesCacheCompletedEventHandler LoadContactTypesCacheCompleted;
        
        /// <remarks/>
        public event LoadProductsCacheCompletedEventHandler LoadProductsCacheCompleted;
        
        /// <remarks/>
        public event LoadStatusesCacheCompletedEventHandler LoadStatusesCacheCompleted;
        
        /// <remarks/>
        public event LoadIncomeSplitCompletedEventHandler LoadIncomeSplitCompleted;
        
        /// <remarks/>
        public event LoadProspectProductCompletedEventHandler LoadProspectProductCompleted;
        
        /// <remarks/>
        public event LoadProductLeadsCompletedEventHandler LoadProductLeadsCompleted;
        
        /// <remarks/>
        public event LoadIncomeSplitsCompletedEventHandler LoadIncomeSplitsCompleted;
        
        /// <remarks/>
        public event LoadAddedProductsCompletedEventHandler LoadAddedProductsCompleted;
        
        /// <remarks/>
        public event LoadUsersCacheCompletedEventHandler LoadUsersCacheCompleted;
        
        /// <remarks/>
        public event LoadStatusesCompletedEventHandler LoadStatusesCompleted;
        
        /// <remarks/>
        public event LoadSupportAreasCacheCompletedEventHandler LoadSupportAreasCacheCompleted;
        
        /// <remarks/>
        public event LoadCountriesCacheCompletedEventHandler LoadCountriesCacheCompleted;
        
        /// <remarks/>
        public event LoadPaymentMethodsCacheCompletedEventHandler LoadPaymentMethodsCacheCompleted;
        
        /// <remarks/>
        public event LoadPartnersCacheCompletedEventHandler LoadPartnersCacheCompleted;
        
        /// <remarks/>
        public event LoadTicketsCompletedEventHandler LoadTicketsCompleted;
        
        /// <remarks/>
        public event LoadTicketCompletedEventHandler LoadTicketCompleted;
        
        /// <remarks/>
        public event LoadUserCompletedEventHandler LoadUserCompleted;
        
        /// <remarks/>
        public event LoadMessageCompletedEventHandler LoadMessageCompleted;
        
        /// <remarks/>
        public event LoadProspectMessageCompletedEventHandler LoadProspectMessageCompleted;
        
        /// <remarks/>
        public event LoadActivityCompletedEventHandler LoadActivityCompleted;
        
        /// <remarks/>
        public event LoadMessagesCompletedEventHandler LoadMessagesCompleted;
    }
}
