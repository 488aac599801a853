namespace BelraBex.PMS2WEB {
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4084.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="PMS2WEBSoap", Namespace="http://services.lordalia.co.za/crs/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(object[]))]
    public partial class PMS2WEB : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private AuthenticationHeader authenticationHeaderValueField;
        
        private System.Threading.SendOrPostCallback GetBDCOpportunitiesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetBDCOpportunities1OperationCompleted;
        
        private System.Threading.SendOrPostCallback GetChannelDiscountsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetRoomTypeDescriptionsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetRoomTypeExpectationsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetLanguagesOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadOpportunityOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadChannelDiscountsOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadRoomTypeDescriptionsOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadRoomTypeExpectationsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetBookingComCAPIAuthorisedOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCAPIAuthorisedOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetBDCPropertyScoresOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetBDCGuestReviewsOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadBDCGuestReviewOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetLordaliaChannelAgentsOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadLordaliaChannelAgentsOperationCompleted;
        
        private System.Threading.SendOrPostCallback VenueAuthorisedOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetChannelRoomRatesOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteVenueRoomTypeOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteVenueRatesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetVenueChannelCurrencyNumberOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetVenueChannelsIsCurrencyInUseOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetVenueChannelsSaveCommsOperationCompleted;
        
        private System.Threading.SendOrPostCallback DownloadVenueChannelsOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadVenueChannelsOperationCompleted;
        
        private System.Threading.SendOrPostCallback DownloadIntegratorChannelsOperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveContractAgreementOperationCompleted;
        
        private System.Threading.SendOrPostCallback CRSCompareOperationCompleted;
        
        private System.Threading.SendOrPostCallback AuthoriseVenueOperationCompleted;
        
        private System.Threading.SendOrPostCallback DownloadVenueProductsOperationCompleted;
        
        private System.Threading.SendOrPostCallback DownloadSpecialsOperationCompleted;
        
        private System.Threading.SendOrPostCallback DownloadVenueSpecialsOperationCompleted;
        
        private System.Threading.SendOrPostCallback DownloadChannelVenueSpecialOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadChannelVenueSpecialsOperationCompleted;
        
        private System.Threading.SendOrPostCallback DownloadImageOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateChannelVenueRateInfoNewOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateChannelVenueRateInfoOwnWebsiteOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateChannelVenueRateInfoOwnWebsiteV2OperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateChannelManagerRateInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateChannelManagerRateInfo1OperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateChannelManagerRateInfo2OperationCompleted;
        
        private System.Threading.SendOrPostCallback RemoveChannelManagementRatesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetRateDescriptionOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetRatesLinkedToChannelOperationCompleted;
        
        private System.Threading.SendOrPostCallback RemoveChannelManagementRates2OperationCompleted;
        
        private System.Threading.SendOrPostCallback RemoveChannelPropertyOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdatePropertyHotelcodeOperationCompleted;
        
        private System.Threading.SendOrPostCallback RemoveChannelManagementRateCodesOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateChannelVenueRateInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback DownloadAvailableVenuesOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateGroupFromPMSOperationCompleted;
        
        private System.Threading.SendOrPostCallback CheckIfCRSGroupIDExistsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetDepositPercentageOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetReservationsForInvoiceDetailedReportOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetReservationsForInvoiceReportOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetRateNameIDOperationCompleted;
        
        private System.Threading.SendOrPostCallback DownloadInfoToPMSOperationCompleted;
        
        private System.Threading.SendOrPostCallback DownloadRatesToPMSOperationCompleted;
        
        private System.Threading.SendOrPostCallback SetRateUpdatedOperationCompleted;
        
        private System.Threading.SendOrPostCallback DownloadVenueOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadRateRulesOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadGroupBookingComReportsOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadBookingComReportsOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadBookingComReportsNewOperationCompleted;
        
        private System.Threading.SendOrPostCallback CancelChannelReservationOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetAirBNBCancelReasonsOperationCompleted;
        
        private System.Threading.SendOrPostCallback LinkRoomToChannelOperationCompleted;
        
        private System.Threading.SendOrPostCallback LinkRoomToChannel1OperationCompleted;
        
        private System.Threading.SendOrPostCallback RemoveWebRoomsFromChannelOperationCompleted;
        
        private System.Threading.SendOrPostCallback RemoveWebRoomsFromChannel1OperationCompleted;
        
        private System.Threading.SendOrPostCallback GetWebRoomProductIdsLinkedToChannelOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetChannelRoomsLinkedToChannelOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetChannelRoomTypesOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoadChannelRoomTypeImagesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetAllRoomTypeFacilitiesOperationCompleted;
        
        private System.Threading.SendOrPostCallback ProductTypeExistsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetChannelPropertyIDOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadProductTypeInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetHotelCodeOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetHotelCode1OperationCompleted;
        
        private System.Threading.SendOrPostCallback GetLegalEntityIDOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetRateCodeInfosOperationCompleted;
        
        private System.Threading.SendOrPostCallback IsRateOnlineOperationCompleted;
        
        private System.Threading.SendOrPostCallback IsRoomOnlineOperationCompleted;
        
        private System.Threading.SendOrPostCallback IsRateLinkedToChannelOperationCompleted;
        
        private System.Threading.SendOrPostCallback IsRateLinkedToChannelsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetVenueAttractionsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetVenueAttractions1OperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveVenueAttractionsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetVenueFeePoliciesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetVenueFeePolicies1OperationCompleted;
        
        private System.Threading.SendOrPostCallback SaveVenueFeePoliciesOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadVenueFeePoliciesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetVenueNamesFromSHDOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetVenueRateChannelsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetPolicySetupsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetPolicySetups1OperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadPolicySetupsOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadPolicySetups1OperationCompleted;
        
        private System.Threading.SendOrPostCallback GetBDCPromotionsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetBDCPromotions1OperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadBDCPromotionsOperationCompleted;
        
        private System.Threading.SendOrPostCallback MustUpgradeOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetVersionOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadVenueInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadVenueInfoNewOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadVenueRestaurantOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadVenueRestaurant1OperationCompleted;
        
        private System.Threading.SendOrPostCallback GetVenueRestaurantOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetVenueRestaurant1OperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadBookingComVenueInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadBookingComVenueInfoNewOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadBookingComVenueInfo1OperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadChannelPropertyInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback DownloadChannelPropertyInfo1OperationCompleted;
        
        private System.Threading.SendOrPostCallback DownloadChannelPropertyInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback PullBookingComHotelOperationCompleted;
        
        private System.Threading.SendOrPostCallback CheckBookingComVenueStatusOperationCompleted;
        
        private System.Threading.SendOrPostCallback CheckBookingComVenueStatus1OperationCompleted;
        
        private System.Threading.SendOrPostCallback CheckBookingComVenueStatus2OperationCompleted;
        
        private System.Threading.SendOrPostCallback OpenChannelRoomsOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadChannelRoomTypeFacilitiesOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadChannelBedSetupsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetVenueChannelRateRulesOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteRateRulesOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpDateRoomsOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadRoomInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadRoomTypeInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadRoomTypeInfo1OperationCompleted;
        
        private System.Threading.SendOrPostCallback RemoveRoomTypeFromPropertyOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadBookingComRoomTypeInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadBookingComRoomTypeInfoNewOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeactivateBDCRoomsOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeactivateBDCRooms1OperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadRoomTypeInfoFromChannelOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadRoomTypeInfoFromChannel1OperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadProductInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadRateInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadRateNameOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadRateInfo1OperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadBookingComRateInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadBookingComRateInfoNewOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadBookingComRateInfo1OperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadChannelRateInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadReservationInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadContactInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback DownloadReservationInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteVenueInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteAllReservationsOperationCompleted;
        
        private System.Threading.SendOrPostCallback ResetAvailabilityOperationCompleted;
        
        private System.Threading.SendOrPostCallback ResetAvailabilityNewOperationCompleted;
        
        private System.Threading.SendOrPostCallback ResendAvailabilityOperationCompleted;
        
        private System.Threading.SendOrPostCallback DownloadRoomsOperationCompleted;
        
        private System.Threading.SendOrPostCallback DownloadRoomTypesOperationCompleted;
        
        private System.Threading.SendOrPostCallback DownloadChannelRoomTypesOperationCompleted;
        
        private System.Threading.SendOrPostCallback DownloadTransactionsOperationCompleted;
        
        private System.Threading.SendOrPostCallback DownloadContactInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback DownloadBilkerImagesOperationCompleted;
        
        private System.Threading.SendOrPostCallback SearchBilkersOperationCompleted;
        
        private System.Threading.SendOrPostCallback DownloadBilkerInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback DownloadBilkerInfo2OperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadBilkerInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadBilkerInfo1OperationCompleted;
        
        private System.Threading.SendOrPostCallback DownloadReservationsOperationCompleted;
        
        private System.Threading.SendOrPostCallback SetWebUpdatedOperationCompleted;
        
        private System.Threading.SendOrPostCallback SetWebUpdated1OperationCompleted;
        
        private System.Threading.SendOrPostCallback SetWebUpdated2OperationCompleted;
        
        private System.Threading.SendOrPostCallback ResetWebUpdatedOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteVenueRoomsOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteVenueProductsOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadImageInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadImageInfoNewOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteImageInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadGalleryImageInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadGalleryImageInfo1OperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadGalleryImageInfoNewOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadGalleryImagesOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadGalleryImagesToChannelOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadRoomTypeImagesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetGalleryImagesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetGalleryImageOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteGalleryImageInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteGalleryImageInfosOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteVenueRoomOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        public PMS2WEB() {
            this.Url = global::BelraBex.Properties.Settings.Default.BelraBex_PMS2WEB_PMS2WEB;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public AuthenticationHeader AuthenticationHeaderValue {
            get {
                return this.authenticationHeaderValueField;
            }
            set {
                this.authenticationHeaderValueField = value;
            }
        }
        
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
        
        public event GetBDCOpportunitiesCompletedEventHandler GetBDCOpportunitiesCompleted;
        
        public event GetBDCOpportunities1CompletedEventHandler GetBDCOpportunities1Completed;
        
        public event GetChannelDiscountsCompletedEventHandler GetChannelDiscountsCompleted;
        
        public event GetRoomTypeDescriptionsCompletedEventHandler GetRoomTypeDescriptionsCompleted;
        
        public event GetRoomTypeExpectationsCompletedEventHandler GetRoomTypeExpectationsCompleted;
        
        public event GetLanguagesCompletedEventHandler GetLanguagesCompleted;
        
        public event UploadOpportunityCompletedEventHandler UploadOpportunityCompleted;
        
        public event UploadChannelDiscountsCompletedEventHandler UploadChannelDiscountsCompleted;
        
        public event UploadRoomTypeDescriptionsCompletedEventHandler UploadRoomTypeDescriptionsCompleted;
        
        public event UploadRoomTypeExpectationsCompletedEventHandler UploadRoomTypeExpectationsCompleted;
        
        public event GetBookingComCAPIAuthorisedCompletedEventHandler GetBookingComCAPIAuthorisedCompleted;
        
        public event GetCAPIAuthorisedCompletedEventHandler GetCAPIAuthorisedCompleted;
        
        public event GetBDCPropertyScoresCompletedEventHandler GetBDCPropertyScoresCompleted;
        
        public event GetBDCGuestReviewsCompletedEventHandler GetBDCGuestReviewsCompleted;
        
        public event UploadBDCGuestReviewCompletedEventHandler UploadBDCGuestReviewCompleted;
        
        public event GetLordaliaChannelAgentsCompletedEventHandler GetLordaliaChannelAgentsCompleted;
        
        public event UploadLordaliaChannelAgentsCompletedEventHandler UploadLordaliaChannelAgentsCompleted;
        
        public event VenueAuthorisedCompletedEventHandler VenueAuthorisedCompleted;
        
        public event GetChannelRoomRatesCompletedEventHandler GetChannelRoomRatesCompleted;
        
        public event DeleteVenueRoomTypeCompletedEventHandler DeleteVenueRoomTypeCompleted;
        
        public event DeleteVenueRatesCompletedEventHandler DeleteVenueRatesCompleted;
        
        public event GetVenueChannelCurrencyNumberCompletedEventHandler GetVenueChannelCurrencyNumberCompleted;
        
        public event GetVenueChannelsIsCurrencyInUseCompletedEventHandler GetVenueChannelsIsCurrencyInUseCompleted;
        
        public event GetVenueChannelsSaveCommsCompletedEventHandler GetVenueChannelsSaveCommsCompleted;
        
        public event DownloadVenueChannelsCompletedEventHandler DownloadVenueChannelsCompleted;
        
        public event UploadVenueChannelsCompletedEventHandler UploadVenueChannelsCompleted;
        
        public event DownloadIntegratorChannelsCompletedEventHandler DownloadIntegratorChannelsCompleted;
        
        public event SaveContractAgreementCompletedEventHandler SaveContractAgreementCompleted;
        
        public event CRSCompareCompletedEventHandler CRSCompareCompleted;
        
        public event AuthoriseVenueCompletedEventHandler AuthoriseVenueCompleted;
        
        public event DownloadVenueProductsCompletedEventHandler DownloadVenueProductsCompleted;
        
        public event DownloadSpecialsCompletedEventHandler DownloadSpecialsCompleted;
        
        public event DownloadVenueSpecialsCompletedEventHandler DownloadVenueSpecialsCompleted;
        
        public event DownloadChannelVenueSpecialCompletedEventHandler DownloadChannelVenueSpecialCompleted;
        
        public event UploadChannelVenueSpecialsCompletedEventHandler UploadChannelVenueSpecialsCompleted;
        
        public event DownloadImageCompletedEventHandler DownloadImageCompleted;
        
        public event UpdateChannelVenueRateInfoNewCompletedEventHandler UpdateChannelVenueRateInfoNewCompleted;
        
        public event UpdateChannelVenueRateInfoOwnWebsiteCompletedEventHandler UpdateChannelVenueRateInfoOwnWebsiteCompleted;
        
        public event UpdateChannelVenueRateInfoOwnWebsiteV2CompletedEventHandler UpdateChannelVenueRateInfoOwnWebsiteV2Completed;
        
        public event UpdateChannelManagerRateInfoCompletedEventHandler UpdateChannelManagerRateInfoCompleted;
        
        public event UpdateChannelManagerRateInfo1CompletedEventHandler UpdateChannelManagerRateInfo1Completed;
        
        public event UpdateChannelManagerRateInfo2CompletedEventHandler UpdateChannelManagerRateInfo2Completed;
        
        public event RemoveChannelManagementRatesCompletedEventHandler RemoveChannelManagementRatesCompleted;
        
        public event GetRateDescriptionCompletedEventHandler GetRateDescriptionCompleted;
        
        public event GetRatesLinkedToChannelCompletedEventHandler GetRatesLinkedToChannelCompleted;
        
        public event RemoveChannelManagementRates2CompletedEventHandler RemoveChannelManagementRates2Completed;
        
        public event RemoveChannelPropertyCompletedEventHandler RemoveChannelPropertyCompleted;
        
        public event UpdatePropertyHotelcodeCompletedEventHandler UpdatePropertyHotelcodeCompleted;
        
        public event RemoveChannelManagementRateCodesCompletedEventHandler RemoveChannelManagementRateCodesCompleted;
        
        public event UpdateChannelVenueRateInfoCompletedEventHandler UpdateChannelVenueRateInfoCompleted;
        
        public event DownloadAvailableVenuesCompletedEventHandler DownloadAvailableVenuesCompleted;
        
        public event CreateGroupFromPMSCompletedEventHandler CreateGroupFromPMSCompleted;
        
        public event CheckIfCRSGroupIDExistsCompletedEventHandler CheckIfCRSGroupIDExistsCompleted;
        
        public event GetDepositPercentageCompletedEventHandler GetDepositPercentageCompleted;
        
        public event GetReservationsForInvoiceDetailedReportCompletedEventHandler GetReservationsForInvoiceDetailedReportCompleted;
        
        public event GetReservationsForInvoiceReportCompletedEventHandler GetReservationsForInvoiceReportCompleted;
        
        public event GetRateNameIDCompletedEventHandler GetRateNameIDCompleted;
        
        public event DownloadInfoToPMSCompletedEventHandler DownloadInfoToPMSCompleted;
        
        public event DownloadRatesToPMSCompletedEventHandler DownloadRatesToPMSCompleted;
        
        public event SetRateUpdatedCompletedEventHandler SetRateUpdatedCompleted;
        
        public event DownloadVenueCompletedEventHandler DownloadVenueCompleted;
        
        public event UploadRateRulesCompletedEventHandler UploadRateRulesCompleted;
        
        public event UploadGroupBookingComReportsCompletedEventHandler UploadGroupBookingComReportsCompleted;
        
        public event UploadBookingComReportsCompletedEventHandler UploadBookingComReportsCompleted;
        
        public event UploadBookingComReportsNewCompletedEventHandler UploadBookingComReportsNewCompleted;
        
        public event CancelChannelReservationCompletedEventHandler CancelChannelReservationCompleted;
        
        public event GetAirBNBCancelReasonsCompletedEventHandler GetAirBNBCancelReasonsCompleted;
        
        public event LinkRoomToChannelCompletedEventHandler LinkRoomToChannelCompleted;
        
        public event LinkRoomToChannel1CompletedEventHandler LinkRoomToChannel1Completed;
        
        public event RemoveWebRoomsFromChannelCompletedEventHandler RemoveWebRoomsFromChannelCompleted;
        
        public event RemoveWebRoomsFromChannel1CompletedEventHandler RemoveWebRoomsFromChannel1Completed;
        
        public event GetWebRoomProductIdsLinkedToChannelCompletedEventHandler GetWebRoomProductIdsLinkedToChannelCompleted;
        
        public event GetChannelRoomsLinkedToChannelCompletedEventHandler GetChannelRoomsLinkedToChannelCompleted;
        
        public event GetChannelRoomTypesCompletedEventHandler GetChannelRoomTypesCompleted;
        
        public event LoadChannelRoomTypeImagesCompletedEventHandler LoadChannelRoomTypeImagesCompleted;
        
        public event GetAllRoomTypeFacilitiesCompletedEventHandler GetAllRoomTypeFacilitiesCompleted;
        
        public event ProductTypeExistsCompletedEventHandler ProductTypeExistsCompleted;
        
        public event GetChannelPropertyIDCompletedEventHandler GetChannelPropertyIDCompleted;
        
        public event UploadProductTypeInfoCompletedEventHandler UploadProductTypeInfoCompleted;
        
        public event GetHotelCodeCompletedEventHandler GetHotelCodeCompleted;
        
        public event GetHotelCode1CompletedEventHandler GetHotelCode1Completed;
        
        public event GetLegalEntityIDCompletedEventHandler GetLegalEntityIDCompleted;
        
        public event GetRateCodeInfosCompletedEventHandler GetRateCodeInfosCompleted;
        
        public event IsRateOnlineCompletedEventHandler IsRateOnlineCompleted;
        
        public event IsRoomOnlineCompletedEventHandler IsRoomOnlineCompleted;
        
        public event IsRateLinkedToChannelCompletedEventHandler IsRateLinkedToChannelCompleted;
        
        public event IsRateLinkedToChannelsCompletedEventHandler IsRateLinkedToChannelsCompleted;
        
        public event GetVenueAttractionsCompletedEventHandler GetVenueAttractionsCompleted;
        
        public event GetVenueAttractions1CompletedEventHandler GetVenueAttractions1Completed;
        
        public event SaveVenueAttractionsCompletedEventHandler SaveVenueAttractionsCompleted;
        
        public event GetVenueFeePoliciesCompletedEventHandler GetVenueFeePoliciesCompleted;
        
        public event GetVenueFeePolicies1CompletedEventHandler GetVenueFeePolicies1Completed;
        
        public event SaveVenueFeePoliciesCompletedEventHandler SaveVenueFeePoliciesCompleted;
        
        public event UploadVenueFeePoliciesCompletedEventHandler UploadVenueFeePoliciesCompleted;
        
        public event GetVenueNamesFromSHDCompletedEventHandler GetVenueNamesFromSHDCompleted;
        
        public event GetVenueRateChannelsCompletedEventHandler GetVenueRateChannelsCompleted;
        
        public event GetPolicySetupsCompletedEventHandler GetPolicySetupsCompleted;
        
        public event GetPolicySetups1CompletedEventHandler GetPolicySetups1Completed;
        
        public event UploadPolicySetupsCompletedEventHandler UploadPolicySetupsCompleted;
        
        public event UploadPolicySetups1CompletedEventHandler UploadPolicySetups1Completed;
        
        public event GetBDCPromotionsCompletedEventHandler GetBDCPromotionsCompleted;
        
        public event GetBDCPromotions1CompletedEventHandler GetBDCPromotions1Completed;
        
        public event UploadBDCPromotionsCompletedEventHandler UploadBDCPromotionsCompleted;
        
        public event MustUpgradeCompletedEventHandler MustUpgradeCompleted;
        
        public event GetVersionCompletedEventHandler GetVersionCompleted;
        
        public event UploadVenueInfoCompletedEventHandler UploadVenueInfoCompleted;
        
        public event UploadVenueInfoNewCompletedEventHandler UploadVenueInfoNewCompleted;
        
        public event UploadVenueRestaurantCompletedEventHandler UploadVenueRestaurantCompleted;
        
        public event UploadVenueRestaurant1CompletedEventHandler UploadVenueRestaurant1Completed;
        
        public event GetVenueRestaurantCompletedEventHandler GetVenueRestaurantCompleted;
        
        public event GetVenueRestaurant1CompletedEventHandler GetVenueRestaurant1Completed;
        
        public event UploadBookingComVenueInfoCompletedEventHandler UploadBookingComVenueInfoCompleted;
        
        public event UploadBookingComVenueInfoNewCompletedEventHandler UploadBookingComVenueInfoNewCompleted;
        
        public event UploadBookingComVenueInfo1CompletedEventHandler UploadBookingComVenueInfo1Completed;
        
        public event UploadChannelPropertyInfoCompletedEventHandler UploadChannelPropertyInfoCompleted;
        
        public event DownloadChannelPropertyInfo1CompletedEventHandler DownloadChannelPropertyInfo1Completed;
        
        public event DownloadChannelPropertyInfoCompletedEventHandler DownloadChannelPropertyInfoCompleted;
        
        public event PullBookingComHotelCompletedEventHandler PullBookingComHotelCompleted;
        
        public event CheckBookingComVenueStatusCompletedEventHandler CheckBookingComVenueStatusCompleted;
        
        public event CheckBookingComVenueStatus1CompletedEventHandler CheckBookingComVenueStatus1Completed;
        
        public event CheckBookingComVenueStatus2CompletedEventHandler CheckBookingComVenueStatus2Completed;
        
        public event OpenChannelRoomsCompletedEventHandler OpenChannelRoomsCompleted;
        
        public event UploadChannelRoomTypeFacilitiesCompletedEventHandler UploadChannelRoomTypeFacilitiesCompleted;
        
        public event UploadChannelBedSetupsCompletedEventHandler UploadChannelBedSetupsCompleted;
        
        public event GetVenueChannelRateRulesCompletedEventHandler GetVenueChannelRateRulesCompleted;
        
        public event DeleteRateRulesCompletedEventHandler DeleteRateRulesCompleted;
        
        public event UpDateRoomsCompletedEventHandler UpDateRoomsCompleted;
        
        public event UploadRoomInfoCompletedEventHandler UploadRoomInfoCompleted;
        
        public event UploadRoomTypeInfoCompletedEventHandler UploadRoomTypeInfoCompleted;
        
        public event UploadRoomTypeInfo1CompletedEventHandler UploadRoomTypeInfo1Completed;
        
        public event RemoveRoomTypeFromPropertyCompletedEventHandler RemoveRoomTypeFromPropertyCompleted;
        
        public event UploadBookingComRoomTypeInfoCompletedEventHandler UploadBookingComRoomTypeInfoCompleted;
        
        public event UploadBookingComRoomTypeInfoNewCompletedEventHandler UploadBookingComRoomTypeInfoNewCompleted;
    }
}
