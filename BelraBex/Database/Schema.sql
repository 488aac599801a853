-- Lordalia database schema (SQL Server T-SQL).
-- The tables and columns that the suite's SQL reads and writes (BelraBex and Base), with the types its
-- readers expect: int for SQLGetId/GetInt32, smallint/tinyint for GetInt16/GetByte, bit for GetBoolean,
-- decimal/money for GetDecimal, float for GetDouble, datetime for GetDateTime, uniqueidentifier for GetGuid.
-- Row IDs come from SsSequences (SdlSequence.GetNextValue), so most keys are plain int primary keys; tables whose
-- INSERTs leave out the key take it from IDENTITY.
-- Batches are separated by GO. Runs on SQL Server as it is; on Linux scripts/start-db.sh creates it on PostgreSQL
-- through the SQL Server stand-in (stubs/SqlServerStandIn), which keeps the stored procedures as T-SQL and runs
-- them itself, and turns the two functions (RETURN <expression> / RETURNS TABLE AS RETURN (<query>)) into
-- PostgreSQL SQL functions.

CREATE TABLE [dbo].[SsSequences] (
    [TableName] nvarchar(128) NOT NULL PRIMARY KEY,
    [NextValue] int NOT NULL DEFAULT (1),
    [Increment] int NOT NULL DEFAULT (1)
)
GO

CREATE TABLE [dbo].[Pre-Defined Tables] (
    [TableID] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(255) NULL,
    [IsActive] bit NOT NULL DEFAULT (0)
)
GO

CREATE TABLE [dbo].[AutoCancelReservations] (
    [AutoCancelID] int NULL,
    [ByCreatedDate] bit NOT NULL DEFAULT (0),
    [CancelDays] int NULL,
    [CancelEmail] bit NOT NULL DEFAULT (0),
    [CancelMessage] nvarchar(max) NULL,
    [CancelSMS] bit NOT NULL DEFAULT (0),
    [CancelSubject] nvarchar(255) NULL,
    [WarningDays] int NULL,
    [WarningEmail] bit NOT NULL DEFAULT (0),
    [WarningMessage] nvarchar(max) NULL,
    [WarningSMS] bit NOT NULL DEFAULT (0),
    [WarningSubject] nvarchar(255) NULL
)
GO
CREATE TABLE [dbo].[DashboardItems] (
    [DashboardItemID] int NOT NULL PRIMARY KEY,
    [ItemDescription] nvarchar(max) NULL,
    [ItemName] nvarchar(255) NULL
)
GO
CREATE TABLE [dbo].[Devices] (
    [AppType] int NULL,
    [MacAddress] nvarchar(max) NULL,
    [PrimaryID] int NULL
)
GO
CREATE TABLE [dbo].[GOAActivations] (
    [ContactID] int NULL,
    [ReservationID] int NULL
)
GO
CREATE TABLE [dbo].[GuestOnlineComments] (
    [ActionedByUserID] int NULL,
    [ActionedDate] datetime NULL,
    [CommentID] int NULL,
    [Comments] nvarchar(max) NULL,
    [ContactID] int NULL,
    [DateCreated] datetime NULL,
    [IsActive] bit NOT NULL DEFAULT (0),
    [ReservationID] int NULL
)
GO
CREATE TABLE [dbo].[LinkedRateRule] (
    [FixedAmount] money NULL DEFAULT (0),
    [IsActive] bit NOT NULL DEFAULT (0),
    [Percentage] money NULL DEFAULT (0),
    [RoundOption] int NULL,
    [RuleID] int NULL
)
GO
CREATE TABLE [dbo].[OnlineOrderingOperatingHours] (
    [FriClosed] bit NOT NULL DEFAULT (0),
    [FriFromTime] nvarchar(255) NULL,
    [FriToTime] nvarchar(255) NULL,
    [MonClosed] bit NOT NULL DEFAULT (0),
    [MonFromTime] nvarchar(255) NULL,
    [MonToTime] nvarchar(255) NULL,
    [SatClosed] bit NOT NULL DEFAULT (0),
    [SatFromTime] nvarchar(255) NULL,
    [SatToTime] nvarchar(255) NULL,
    [SunClosed] bit NOT NULL DEFAULT (0),
    [SunFromTime] nvarchar(255) NULL,
    [SunToTime] nvarchar(255) NULL,
    [ThurClosed] bit NOT NULL DEFAULT (0),
    [ThurFromTime] nvarchar(255) NULL,
    [ThurToTime] nvarchar(255) NULL,
    [TueClosed] bit NOT NULL DEFAULT (0),
    [TueFromTime] nvarchar(255) NULL,
    [TueToTime] nvarchar(255) NULL,
    [WedClosed] bit NOT NULL DEFAULT (0),
    [WedFromTime] nvarchar(255) NULL,
    [WedToTime] nvarchar(255) NULL
)
GO
CREATE TABLE [dbo].[OnlineOrderingProducts] (
    [OnlineOrderingProductID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [HasModifier] bit NOT NULL DEFAULT (0),
    [ImageID] int NULL,
    [IsActive] bit NOT NULL DEFAULT (0),
    [Price] decimal(18,4) NULL DEFAULT (0),
    [ProductDescription] nvarchar(max) NULL,
    [ProductID] int NULL,
    [ProductName] nvarchar(255) NULL,
    [SelectOnlyOneModifier] bit NOT NULL DEFAULT (0)
)
GO
CREATE TABLE [dbo].[OnlineOrderingSetup] (
    [OnlineOrderingSetupID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [BackGroundImageID] int NULL,
    [BITLIT] nvarchar(255) NULL,
    [CardOnDelivery] bit NOT NULL DEFAULT (0),
    [CashOnDelivery] bit NOT NULL DEFAULT (0),
    [CollectionOrderMessage] nvarchar(max) NULL,
    [CustomerDetailsOption] bit NOT NULL DEFAULT (0),
    [DeliveryFee] decimal(18,4) NULL DEFAULT (0),
    [DeliveryOrderMessage] nvarchar(max) NULL,
    [DisplayName] nvarchar(255) NULL,
    [DisplayTip] bit NOT NULL DEFAULT (0),
    [EmailNotificationAddress] nvarchar(max) NULL,
    [GroupID] int NULL,
    [ImageID] int NULL,
    [MainScreenOption] bit NOT NULL DEFAULT (0),
    [OnlineOrderingActive] bit NOT NULL DEFAULT (0),
    [OnlinePayment] bit NOT NULL DEFAULT (0),
    [Other] bit NOT NULL DEFAULT (0),
    [PaymentOnCollection] bit NOT NULL DEFAULT (0),
    [RateNameID] int NULL,
    [ResponsibleEmpID] int NULL,
    [SMSNotificationDetailed] bit NOT NULL DEFAULT (0),
    [SMSNotificationNumber] nvarchar(255) NULL,
    [SupportsCollection] bit NOT NULL DEFAULT (0),
    [SupportsDelivery] bit NOT NULL DEFAULT (0),
    [TerminalID] int NULL,
    [VenueClosedMessage] nvarchar(max) NULL
)
GO
CREATE TABLE [dbo].[OnlineOrderingSupportedAreas] (
    [Cities] nvarchar(255) NULL,
    [Countries] nvarchar(255) NULL,
    [Provinces] nvarchar(255) NULL,
    [Suburbs] nvarchar(255) NULL
)
GO
CREATE TABLE [dbo].[OnlineOrderProducts] (
    [OnlineOrderProductID] int NOT NULL PRIMARY KEY,
    [Modifiers] nvarchar(255) NULL,
    [OrderID] int NULL,
    [Price] decimal(18,4) NULL DEFAULT (0),
    [ProductID] int NULL,
    [Quantity] int NULL,
    [SpecialInstruction] nvarchar(255) NULL
)
GO
CREATE TABLE [dbo].[PaymentDevices] (
    [PaymentDeviceID] int NOT NULL PRIMARY KEY,
    [ModelID] int NULL,
    [Name] nvarchar(255) NULL,
    [PortNumber] int NULL
)
GO
CREATE TABLE [dbo].[ReservationDocuments] (
    [ReservationDocumentsID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [AutoCancelWarningDateSent] datetime NULL,
    [AutoCancelWarningSent] bit NOT NULL DEFAULT (0),
    [ConfirmationDateSent] datetime NULL,
    [ConfirmationSent] bit NOT NULL DEFAULT (0),
    [DepositInvoiceDateSent] datetime NULL,
    [DepositInvoiceSent] bit NOT NULL DEFAULT (0),
    [eGuestDateRecieved] datetime NULL,
    [eGuestDateSent] datetime NULL,
    [eGuestRecieved] bit NOT NULL DEFAULT (0),
    [eGuestSent] bit NOT NULL DEFAULT (0),
    [ReservationID] int NULL
)
GO
CREATE TABLE [dbo].[SdAccounts] (
    [AccountID] int NOT NULL PRIMARY KEY,
    [AccountNumber] nvarchar(255) NULL,
    [AccountTypeID] int NULL,
    [AddressPostalAddress] nvarchar(max) NULL,
    [AddressPostalCity] nvarchar(max) NULL,
    [AddressPostalCntryID] int NULL,
    [AddressPostalCode] nvarchar(max) NULL,
    [AddressPostalProv] nvarchar(max) NULL,
    [AddressWorkAddress] nvarchar(max) NULL,
    [AddressWorkCity] nvarchar(max) NULL,
    [AddressWorkCntryID] int NULL,
    [AddressWorkCode] nvarchar(max) NULL,
    [AddressWorkProv] nvarchar(max) NULL,
    [AddrWebURL] nvarchar(max) NULL,
    [BankAccountHolder] nvarchar(255) NULL,
    [BankAccountNumber] nvarchar(255) NULL,
    [BankAccountTypeID] int NULL,
    [BankBranchCode] nvarchar(255) NULL,
    [BankBranchName] nvarchar(255) NULL,
    [BankID] int NULL,
    [BankName] nvarchar(255) NULL,
    [BankSwiftCode] nvarchar(255) NULL,
    [BlockPos] bit NOT NULL DEFAULT (0),
    [BuyerAddress] nvarchar(max) NULL,
    [BuyerLPONumber] nvarchar(255) NULL,
    [BuyerRegName] nvarchar(255) NULL,
    [BuyerTaxAccName] nvarchar(255) NULL,
    [BuyerTPIN] nvarchar(255) NULL,
    [CCardCVVCode] nvarchar(255) NULL,
    [CCardExpMonth] int NULL,
    [CCardExpYear] int NULL,
    [CCardHolderName] nvarchar(255) NULL,
    [CCardID] int NULL,
    [CCardNumber] nvarchar(255) NULL,
    [CCardTypeID] int NULL,
    [Comment] nvarchar(max) NULL,
    [CompanyName] nvarchar(255) NULL,
    [CompanyRegNo] nvarchar(255) NULL,
    [ContactID] int NULL,
    [CountryID] int NULL,
    [CreditLimit] decimal(18,4) NULL DEFAULT (0),
    [DepositRequired] real NULL,
    [Description] nvarchar(max) NULL,
    [Email] nvarchar(255) NULL,
    [ExcludeGratuities] bit NOT NULL DEFAULT (0),
    [FaxNumberWork] nvarchar(255) NULL,
    [GroupCode] nvarchar(255) NULL,
    [HasCreditLimit] bit NOT NULL DEFAULT (0),
    [IsActive] bit NOT NULL DEFAULT (0),
    [IsCreditor] bit NOT NULL DEFAULT (0),
    [IsDebtor] bit NOT NULL DEFAULT (0),
    [MerchantNumber] nvarchar(255) NULL,
    [Name] nvarchar(255) NULL,
    [PosAccIsActive] bit NOT NULL DEFAULT (0),
    [PosAccPercIncrement] money NULL DEFAULT (0),
    [PosAccRateNameID] int NULL,
    [PosAccRoundOption] int NULL,
    [PosAccUseCostPrice] bit NOT NULL DEFAULT (0),
    [RateNameID] int NULL,
    [RealTime_RateNameID] int NULL,
    [RedFlag] bit NOT NULL DEFAULT (0),
    [Responsible_UserID] int NULL,
    [SpecialAutoDisplay] bit NOT NULL DEFAULT (0),
    [SpecialText] nvarchar(max) NULL,
    [Taxed] bit NOT NULL DEFAULT (0),
    [TelNumberCell] nvarchar(255) NULL,
    [TelNumberWork] nvarchar(255) NULL,
    [VATRegNo] nvarchar(255) NULL,
    [VenueID] int NULL,
    [VenueReference] nvarchar(255) NULL,
    [WebGUIDno] uniqueidentifier NULL
)
GO
CREATE TABLE [dbo].[SdActivities] (
    [ActivityID] int NOT NULL PRIMARY KEY,
    [ActionDate] datetime NULL,
    [Category] int NULL,
    [Description] nvarchar(max) NULL,
    [Tag] int NULL,
    [UserID] int NULL
)
GO
CREATE TABLE [dbo].[SdAllocations] (
    [AllocationID] int NOT NULL PRIMARY KEY,
    [AccountID] int NULL,
    [AllocationDays] int NULL,
    [day] int NULL,
    [FromDate] datetime NULL,
    [Locked] datetime NULL,
    [ProductID] int NULL,
    [ToDate] datetime NULL,
    [VenueID] int NULL
)
GO
CREATE TABLE [dbo].[SdAvailability] (
    [AvailabilityID] int NOT NULL PRIMARY KEY,
    [ReservationID] int NULL
)
GO
CREATE TABLE [dbo].[SdCashupPayments] (
    [CashUpPaymentID] int NOT NULL PRIMARY KEY,
    [Amount] decimal(18,4) NULL DEFAULT (0),
    [CashUpID] int NULL,
    [PaymentTypeID] int NULL
)
GO
CREATE TABLE [dbo].[SdClosingStock] (
    [ClosingStockID] int NOT NULL PRIMARY KEY,
    [ClosingStockListID] int NULL,
    [DateClosed] datetime NULL,
    [DayEndID] int NULL,
    [ProductID] int NULL
)
GO
CREATE TABLE [dbo].[SdClosingStockList] (
    [ClosingStockListID] int NOT NULL PRIMARY KEY,
    [CloseDate] datetime NULL,
    [CreatedUserID] int NULL,
    [SalesReconID] int NULL
)
GO
CREATE TABLE [dbo].[SdClosingStockOnHandData] (
    [AverageCostPriceExcl] decimal(18,4) NULL DEFAULT (0),
    [ClosingStockDataID] int NULL,
    [ClosingStockListID] int NULL,
    [GrossProfitExcl] decimal(18,4) NULL DEFAULT (0),
    [GrossProfitPerc] decimal(18,4) NULL DEFAULT (0),
    [GrossProfitPercSmallerUnit] decimal(18,4) NULL DEFAULT (0),
    [GrossProfitSmallerUnitExcl] decimal(18,4) NULL DEFAULT (0),
    [LastCostPriceExcl] decimal(18,4) NULL DEFAULT (0),
    [MasterUnits] decimal(18,4) NULL DEFAULT (0),
    [ProductID] int NULL,
    [SellingPriceExcl] decimal(18,4) NULL DEFAULT (0),
    [SmallerUnits] decimal(18,4) NULL DEFAULT (0),
    [StorageAreaID] int NULL,
    [TotalCostPriceExcl] decimal(18,4) NULL DEFAULT (0),
    [TotalMasterAndSmallerUnits] decimal(18,4) NULL DEFAULT (0)
)
GO
CREATE TABLE [dbo].[SdConferenceReservations] (
    [ConferenceReservationID] int NOT NULL PRIMARY KEY,
    [Adults] smallint NULL,
    [Agent_AccountID] int NULL,
    [Child1] smallint NULL,
    [Child2] smallint NULL,
    [Child3] smallint NULL,
    [Conf_ReservationID] int NULL,
    [DateArrival] datetime NULL,
    [DateCreated] datetime NULL,
    [DateDepart] datetime NULL,
    [EndTime] nvarchar(255) NULL,
    [IsActive] bit NOT NULL DEFAULT (0),
    [IsConfRoom] bit NOT NULL DEFAULT (0),
    [Other_AccountID] int NULL,
    [ProductID] int NULL,
    [RateNameID] int NULL,
    [StartTime] nvarchar(255) NULL,
    [UserID] int NULL,
    [VenueID] int NULL
)
GO
CREATE TABLE [dbo].[SdConfInvoiceSetup] (
    [AccomCustomDescription] nvarchar(max) NULL,
    [AccomDetailedDesc] bit NOT NULL DEFAULT (0),
    [AccomDisplayInvoiceLineAs] nvarchar(255) NULL,
    [AccomPackagesExclLevy] bit NOT NULL DEFAULT (0),
    [AccomPackagesSummariseBy] nvarchar(255) NULL,
    [AccomShowRateNameIfPackage] bit NOT NULL DEFAULT (0),
    [AccomSummariseBy] nvarchar(255) NULL,
    [ConfCustomDescription] nvarchar(max) NULL,
    [ConfDetailedDesc] bit NOT NULL DEFAULT (0),
    [ConfDisplayInvoiceLineAs] nvarchar(255) NULL,
    [ConfPackagesExclLevy] bit NOT NULL DEFAULT (0),
    [ConfPackagesSummariseBy] nvarchar(255) NULL,
    [ConfShowRateNameIfPackage] bit NOT NULL DEFAULT (0),
    [ConfSummariseBy] nvarchar(255) NULL,
    [NonAccomCustomDescription] nvarchar(max) NULL,
    [NonAccomDisplayInvoiceLineAs] nvarchar(255) NULL,
    [NonAccomShowRateNameIfPackage] bit NOT NULL DEFAULT (0),
    [NonAccomSummariseBy] nvarchar(255) NULL,
    [PayExpDisplayInvoiceLineAs] nvarchar(255) NULL,
    [PayExpSummariseBy] nvarchar(255) NULL,
    [PDFShowCustomHeader] bit NOT NULL DEFAULT (0),
    [PDFShowSubTotal] bit NOT NULL DEFAULT (0),
    [PDFShowSummary] bit NOT NULL DEFAULT (0),
    [SetupID] int NULL,
    [SummarisePOSTrans] bit NOT NULL DEFAULT (0)
)
GO
CREATE TABLE [dbo].[SdContacts] (
    [ContactID] int NOT NULL PRIMARY KEY,
    [AccountID] int NULL,
    [AddressHomeAddress] nvarchar(max) NULL,
    [AddressHomeCity] nvarchar(max) NULL,
    [AddressHomeCntryID] int NULL,
    [AddressHomeCode] nvarchar(max) NULL,
    [AddressHomeProv] nvarchar(max) NULL,
    [AddressPostalAddress] nvarchar(max) NULL,
    [AddressPostalCity] nvarchar(max) NULL,
    [AddressPostalCntryID] int NULL,
    [AddressPostalCode] nvarchar(max) NULL,
    [AddressPostalProv] nvarchar(max) NULL,
    [AddressWorkAddress] nvarchar(max) NULL,
    [AddressWorkCity] nvarchar(max) NULL,
    [AddressWorkCntryID] int NULL,
    [AddressWorkCode] nvarchar(max) NULL,
    [AddressWorkProv] nvarchar(max) NULL,
    [AnniversaryDate] datetime NULL,
    [BankAccountHolder] nvarchar(255) NULL,
    [BankAccountNumber] nvarchar(255) NULL,
    [BankAccountTypeID] int NULL,
    [BankBranchCode] nvarchar(255) NULL,
    [BankBranchName] nvarchar(255) NULL,
    [BankID] int NULL,
    [BankName] nvarchar(255) NULL,
    [BankSwiftCode] nvarchar(255) NULL,
    [Birthdate] datetime NULL,
    [BlockFromPOS] bit NOT NULL DEFAULT (0),
    [BuyerAddress] nvarchar(max) NULL,
    [BuyerLPONumber] nvarchar(255) NULL,
    [BuyerRegName] nvarchar(255) NULL,
    [BuyerTaxAccName] nvarchar(255) NULL,
    [BuyerTPIN] nvarchar(255) NULL,
    [CarRegistration1] nvarchar(255) NULL,
    [CarRegistration2] nvarchar(255) NULL,
    [CCardCVVCode] nvarchar(255) NULL,
    [CCardExpMonth] int NULL,
    [CCardExpYear] int NULL,
    [CCardHolderName] nvarchar(255) NULL,
    [CCardID] int NULL,
    [CCardNumber] nvarchar(255) NULL,
    [CCardTypeID] int NULL,
    [ChannelEmailAddress] nvarchar(max) NULL,
    [Comment] nvarchar(max) NULL,
    [CompanyName] nvarchar(255) NULL,
    [ContactFlag] tinyint NULL,
    [ContactText1ID] int NULL,
    [ContactText2ID] int NULL,
    [ContactTypeID] int NULL,
    [CountryID] int NULL,
    [CRSContactID] int NULL,
    [DateCreated] datetime NULL,
    [eGuestSpecialReq1] nvarchar(255) NULL,
    [eGuestSpecialReq10] nvarchar(255) NULL,
    [eGuestSpecialReq2] nvarchar(255) NULL,
    [eGuestSpecialReq3] nvarchar(255) NULL,
    [eGuestSpecialReq4] nvarchar(255) NULL,
    [eGuestSpecialReq5] nvarchar(255) NULL,
    [eGuestSpecialReq6] nvarchar(255) NULL,
    [eGuestSpecialReq7] nvarchar(255) NULL,
    [eGuestSpecialReq8] nvarchar(255) NULL,
    [eGuestSpecialReq9] nvarchar(255) NULL,
    [EmailAddress] nvarchar(max) NULL,
    [EthnicityID] int NULL,
    [FaxNumberHome] nvarchar(255) NULL,
    [FaxNumberWork] nvarchar(255) NULL,
    [Firstname] nvarchar(255) NULL,
    [GPSLatitude] float NULL,
    [GPSLongitude] float NULL,
    [GuestConsent] bit NOT NULL DEFAULT (0),
    [IDNo] nvarchar(255) NULL,
    [ImageID] int NULL,
    [IsActive] bit NOT NULL DEFAULT (0),
    [IsCRSContact] bit NOT NULL DEFAULT (0),
    [IsMale] bit NOT NULL DEFAULT (0),
    [LanguageID] int NULL,
    [Lastname] nvarchar(255) NULL,
    [MarketCategoryID] int NULL,
    [Nickname] nvarchar(255) NULL,
    [PassportNo] nvarchar(255) NULL,
    [PersonalAuth] bit NOT NULL DEFAULT (0),
    [RedFlag] bit NOT NULL DEFAULT (0),
    [RelationshipTypeID] int NULL,
    [ReligionID] int NULL,
    [ResidentialStatus] bit NULL,
    [Second_LanguageID] int NULL,
    [StatusComment] nvarchar(max) NULL,
    [StatusID] int NULL,
    [TelNumberCell] nvarchar(255) NULL,
    [TelNumberHome] nvarchar(255) NULL,
    [TelNumberWork] nvarchar(255) NULL,
    [TitleID] int NULL,
    [VenueID] int NULL,
    [WebGUIDno] uniqueidentifier NULL
)
GO
CREATE TABLE [dbo].[SdCreditNotes] (
    [CreditNoteID] int NOT NULL PRIMARY KEY,
    [Comments] nvarchar(max) NULL,
    [DateCreated] datetime NULL,
    [InvoiceID] int NULL,
    [UserID] int NULL,
    [VenueID] int NULL
)
GO
CREATE TABLE [dbo].[SdCustomProductRates] (
    [CustomProductRateID] int NOT NULL PRIMARY KEY,
    [ChildrenAmount] decimal(18,4) NULL DEFAULT (0),
    [CustomRateID] int NULL,
    [ProductID] int NULL,
    [Selected] bit NOT NULL DEFAULT (0),
    [Unit] decimal(18,4) NULL DEFAULT (0)
)
GO
CREATE TABLE [dbo].[SdCustomRates] (
    [CustomRateID] int NOT NULL PRIMARY KEY,
    [Adult1] decimal(18,4) NULL DEFAULT (0),
    [Adult2] decimal(18,4) NULL DEFAULT (0),
    [Adult3] decimal(18,4) NULL DEFAULT (0),
    [Adult4] decimal(18,4) NULL DEFAULT (0),
    [Adult5] decimal(18,4) NULL DEFAULT (0),
    [Adult6] decimal(18,4) NULL DEFAULT (0),
    [Adult7] decimal(18,4) NULL DEFAULT (0),
    [Adult8] decimal(18,4) NULL DEFAULT (0),
    [Adult9p] decimal(18,4) NULL DEFAULT (0),
    [Adultpp] decimal(18,4) NULL DEFAULT (0),
    [Child1] decimal(18,4) NULL DEFAULT (0),
    [Child1pp] decimal(18,4) NULL DEFAULT (0),
    [Child2] decimal(18,4) NULL DEFAULT (0),
    [Child2pp] decimal(18,4) NULL DEFAULT (0),
    [Child3] decimal(18,4) NULL DEFAULT (0),
    [Child3pp] decimal(18,4) NULL DEFAULT (0),
    [IsPackage] bit NOT NULL DEFAULT (0),
    [PackageName] nvarchar(255) NULL,
    [Quantity] int NULL,
    [RateType] tinyint NULL,
    [Unit] decimal(18,4) NULL DEFAULT (0)
)
GO
CREATE TABLE [dbo].[SdFileAttachments] (
    [AccountID] int NULL,
    [AttachmentID] int NULL,
    [ContactID] int NULL,
    [Data] varbinary(max) NULL,
    [DataLength] int NULL,
    [DateCreated] datetime NULL,
    [FileName] nvarchar(255) NULL,
    [PosTabID] int NULL,
    [ReservationID] int NULL,
    [UserID] int NULL
)
GO
CREATE TABLE [dbo].[SdHTMLDocs] (
    [HTMLDocID] int NOT NULL PRIMARY KEY,
    [HTMLDocType] int NULL,
    [HTMLText] nvarchar(max) NULL,
    [Name] nvarchar(255) NULL
)
GO
CREATE TABLE [dbo].[SdImages] (
    [ImageID] int NOT NULL PRIMARY KEY,
    [BDCTagID] int NULL,
    [FileData] varbinary(max) NULL,
    [FileSize] int NULL,
    [IsGalleryImage] bit NOT NULL DEFAULT (0),
    [IsMain] bit NOT NULL DEFAULT (0),
    [WebGUIDno] uniqueidentifier NULL
)
GO
-- The web site's (CRS) image id of a product's image slot (1..4) once it is uploaded (SdlImageMap, AddImagesMap).
CREATE TABLE [dbo].[SdImagesMap] (
    [ProductID] int NOT NULL,
    [ImageIndex] int NOT NULL,
    [CRSImageID] int NOT NULL
)
GO
CREATE TABLE [dbo].[SdInvoices] (
    [InvoiceID] int NOT NULL PRIMARY KEY,
    [AccountID] int NULL,
    [BuyerAddress] nvarchar(max) NULL,
    [BuyerLPONumber] nvarchar(255) NULL,
    [BuyerRegName] nvarchar(255) NULL,
    [BuyerTaxAccName] nvarchar(255) NULL,
    [BuyerTPIN] nvarchar(255) NULL,
    [Cancel_UserID] int NULL,
    [CancelDate] datetime NULL,
    [CancelReason] nvarchar(max) NULL,
    [Comments] nvarchar(max) NULL,
    [Conf_ReservationID] int NULL,
    [ContactID] int NULL,
    [DateCreated] datetime NULL,
    [ESD_Printed] bit NOT NULL DEFAULT (0),
    [ESDInvoiceCode] nvarchar(255) NULL,
    [ESDInvoiceNumber] nvarchar(255) NULL,
    [ESDVerificationCode] nvarchar(255) NULL,
    [FiscalCode] nvarchar(255) NULL,
    [IsCancelled] bit NOT NULL DEFAULT (0),
    [IssueDate] datetime NULL,
    [Pastel_ExportID] int NULL,
    [PrintCount] int NULL,
    [ReservationID] int NULL,
    [UseGroupPax] bit NOT NULL DEFAULT (0),
    [UserID] int NULL,
    [VenueID] int NULL
)
GO
CREATE TABLE [dbo].[SdlAccountingExports] (
    [AccountingExportID] int NOT NULL PRIMARY KEY,
    [CloseBalance] decimal(18,4) NULL DEFAULT (0),
    [DateClosed] datetime NULL,
    [DateExported] datetime NULL,
    [Expenses] decimal(18,4) NULL DEFAULT (0),
    [OpenBalance] decimal(18,4) NULL DEFAULT (0),
    [Payments] decimal(18,4) NULL DEFAULT (0),
    [Sales] decimal(18,4) NULL DEFAULT (0),
    [UserID] int NULL
)
GO
CREATE TABLE [dbo].[SdlAccountTypes] (
    [AccountTypeID] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(255) NULL
)
GO
CREATE TABLE [dbo].[SdlAgentRates] (
    [AgentRateID] int NOT NULL PRIMARY KEY,
    [AccountID] int NULL,
    [CommDeducted] bit NOT NULL DEFAULT (0),
    [Commission] real NULL,
    [IsDefaultRate] bit NOT NULL DEFAULT (0),
    [IsDefaultRealTimeRate] bit NOT NULL DEFAULT (0),
    [RateNameID] int NULL
)
GO
CREATE TABLE [dbo].[SdlAttractions] (
    [AttractionID] int NOT NULL PRIMARY KEY,
    [Distance] decimal(18,4) NULL DEFAULT (0),
    [DistanceUnit] nvarchar(255) NULL,
    [IsActive] bit NOT NULL DEFAULT (0),
    [Name] nvarchar(255) NULL,
    [Type] nvarchar(255) NULL
)
GO
CREATE TABLE [dbo].[SdlAutomateEntries] (
    [AutomateEntryID] int NOT NULL PRIMARY KEY,
    [Active] bit NOT NULL DEFAULT (0),
    [DOCID] int NULL,
    [DOCName] nvarchar(255) NULL,
    [RuleValue] int NULL,
    [SendDOC] bit NOT NULL DEFAULT (0),
    [SendSMS] bit NOT NULL DEFAULT (0),
    [SMSText] nvarchar(max) NULL
)
GO
CREATE TABLE [dbo].[SdlBankAccountTypes] (
    [BankAccountTypeID] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(255) NULL,
    [IsActive] bit NOT NULL DEFAULT (1)
)
GO
CREATE TABLE [dbo].[SdlBudgets] (
    [TypeID] int NULL
)
GO
CREATE TABLE [dbo].[SdlCashDenominations] (
    [CashDenominationID] int NOT NULL PRIMARY KEY,
    [CashDenominationType] int NULL,
    [IsActive] bit NOT NULL DEFAULT (0),
    [Value] decimal(18,4) NULL DEFAULT (0)
)
GO
CREATE TABLE [dbo].[SdlCCardTypes] (
    [CCardTypeID] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(255) NULL,
    [IsActive] bit NOT NULL DEFAULT (1)
)
GO
CREATE TABLE [dbo].[SdlChangedRooms] (
    [DateChanged] datetime NULL,
    [NewProductID] int NULL,
    [OldProductID] int NULL,
    [ReservationID] int NULL
)
GO
CREATE TABLE [dbo].[SdlCities] (
    [CityID] int NOT NULL PRIMARY KEY,
    [CountryID] int NULL,
    [Name] nvarchar(255) NULL,
    [ProvinceID] int NULL
)
GO
CREATE TABLE [dbo].[SdlConferenceSetups] (
    [ConferenceSetupID] int NOT NULL PRIMARY KEY,
    [ConferenceSetupTypeID] int NULL,
    [Description] nvarchar(max) NULL,
    [IsActive] bit NOT NULL DEFAULT (0),
    [QTY] int NULL,
    [StartTime] nvarchar(255) NULL
)
GO
CREATE TABLE [dbo].[SdlConferenceTypes] (
    [ConferenceTypeID] int NOT NULL PRIMARY KEY,
    [IsActive] bit NOT NULL DEFAULT (0),
    [Name] nvarchar(255) NULL,
    [VenueID] int NULL
)
GO
CREATE TABLE [dbo].[SdlContactText1s] (
    [ContactText1ID] int NOT NULL PRIMARY KEY,
    [IsActive] bit NOT NULL DEFAULT (0),
    [Name] nvarchar(255) NULL
)
GO
CREATE TABLE [dbo].[SdlContactText2s] (
    [ContactText2ID] int NOT NULL PRIMARY KEY,
    [IsActive] bit NOT NULL DEFAULT (0),
    [Name] nvarchar(255) NULL
)
GO
CREATE TABLE [dbo].[SdlContactTypes] (
    [ContactTypeID] int NOT NULL PRIMARY KEY,
    [DataFlag] int NULL,
    [DisplayFlag] int NULL,
    [Name] nvarchar(255) NULL
)
GO
CREATE TABLE [dbo].[SdlCurrencies] (
    [CurrencyID] int NOT NULL PRIMARY KEY,
    [CurrencyNumber] int NULL,
    [Description] nvarchar(max) NULL,
    [ExchangeRate] decimal(18,4) NULL DEFAULT (0),
    [Name] nvarchar(255) NULL,
    [Symbol] nvarchar(255) NULL
)
GO
CREATE TABLE [dbo].[SdlDiscountReasons] (
    [DiscountReasonID] int NOT NULL PRIMARY KEY,
    [DiscountReason] nvarchar(max) NULL
)
GO
CREATE TABLE [dbo].[SdlEmployeeGroups] (
    [EmployeeGroupID] int NOT NULL PRIMARY KEY,
    [GroupName] nvarchar(255) NULL,
    [IsActive] bit NOT NULL DEFAULT (0),
    [RespUserID] int NULL
)
GO
CREATE TABLE [dbo].[SdlEthnicities] (
    [EthnicityID] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(255) NULL,
    [IsActive] bit NOT NULL DEFAULT (1)
)
GO
CREATE TABLE [dbo].[SdlExpenseTypes] (
    [ExpenseTypeID] int NOT NULL PRIMARY KEY,
    [Description] nvarchar(max) NULL,
    [DisplayForStockVariance] bit NOT NULL DEFAULT (0),
    [IsActive] bit NOT NULL DEFAULT (0),
    [IsCredit] bit NOT NULL DEFAULT (0),
    [IsTaxable] bit NOT NULL DEFAULT (0),
    [Name] nvarchar(255) NULL,
    [RepByEffDate] bit NOT NULL DEFAULT (0),
    [ShowRefund] bit NOT NULL DEFAULT (0),
    [TaxID] int NULL
)
GO
CREATE TABLE [dbo].[SdlFeePolicies] (
    [Amount] decimal(18,4) NULL DEFAULT (0),
    [ChargeFrequency] decimal(18,4) NULL DEFAULT (0),
    [Code] int NULL,
    [Condition] nvarchar(255) NULL,
    [Coverage] nvarchar(255) NULL,
    [Name] nvarchar(255) NULL,
    [PolicyType] nvarchar(max) NULL,
    [Reserve] nvarchar(255) NULL,
    [Type] nvarchar(255) NULL
)
GO
CREATE TABLE [dbo].[SdlGLCodes] (
    [GLCodeID] int NOT NULL PRIMARY KEY,
    [AccountingSystem] nvarchar(255) NULL,
    [CategoryID] int NULL,
    [Created] datetime NULL,
    [DefaultAccount] nvarchar(255) NULL,
    [ExpenseTypeID] int NULL,
    [GenerateReversal] bit NOT NULL DEFAULT (0),
    [GLAccount] nvarchar(255) NULL,
    [GLAccountDescription] nvarchar(max) NULL,
    [GLAccountType] int NULL,
    [GLAccountTypeID] int NULL,
    [LevyID] int NULL,
    [PaymentTypeID] int NULL,
    [PosRevenueID] int NULL,
    [ProductID] int NULL,
    [Purchase_CategoryID] int NULL,
    [Purchase_ProductID] int NULL,
    [Purchase_SubCategoryID] int NULL,
    [ReverseAccount] nvarchar(255) NULL,
    [SubCategoryID] int NULL,
    [VenueID] int NULL
)
GO
CREATE TABLE [dbo].[SdlGoodsOnHand] (
    [BalanceAvail] decimal(18,4) NULL DEFAULT (0),
    [DateTimeReceived] datetime NULL,
    [GoodsID] int NULL,
    [NumUnitsReceived] decimal(18,4) NULL DEFAULT (0),
    [NumUnitsTransferred] decimal(18,4) NULL DEFAULT (0),
    [OrderNumber] nvarchar(255) NULL,
    [ProductID] int NULL,
    [ReceivingUserID] int NULL,
    [StockTransferID] int NULL,
    [StorageAreaID] int NULL,
    [TaxPerc] float NULL,
    [TransferDateTime] datetime NULL,
    [TransferUserID] int NULL,
    [UnitPrice] decimal(18,4) NULL DEFAULT (0)
)
GO
CREATE TABLE [dbo].[SdlGoodsReceivedDetail] (
    [Discount] decimal(18,4) NULL DEFAULT (0),
    [GoodsID] int NULL,
    [GoodsOnHand] nvarchar(255) NULL,
    [MeasurementID] int NULL,
    [NumUnitsReceived] decimal(18,4) NULL DEFAULT (0),
    [NumUnitsReturned] decimal(18,4) NULL DEFAULT (0),
    [OrderNumber] nvarchar(255) NULL,
    [ProductID] int NULL,
    [TaxPerc] float NULL,
    [TotUnitsReceived] decimal(18,4) NULL DEFAULT (0),
    [UnitPrice] decimal(18,4) NULL DEFAULT (0)
)
GO
CREATE TABLE [dbo].[SdlGoodsReceivedHeader] (
    [GoodsReceivedHeaderID] int NOT NULL PRIMARY KEY,
    [CurrencyNumber] int NULL,
    [DateTimeReceived] datetime NULL,
    [DeliveryCost] decimal(18,4) NULL DEFAULT (0),
    [DeliveryCostInclTax] bit NOT NULL DEFAULT (0),
    [DeliveryCostTaxAmount] decimal(18,4) NULL DEFAULT (0),
    [DiscountAmount] decimal(18,4) NULL DEFAULT (0),
    [DiscountIncTax] bit NOT NULL DEFAULT (0),
    [ForeignRate] decimal(18,4) NULL DEFAULT (0),
    [InvoiceAmount] decimal(18,4) NULL DEFAULT (0),
    [InvoiceInclTax] bit NOT NULL DEFAULT (0),
    [InvoiceNumber] nvarchar(255) NULL,
    [InvoiceTaxPerc] decimal(18,4) NULL DEFAULT (0),
    [InvTaxTotal] decimal(18,4) NULL DEFAULT (0),
    [OrderNumber] nvarchar(255) NULL,
    [Pastel_ExportID] int NULL,
    [ReceivingUserID] int NULL,
    [StorageAreaID] int NULL,
    [SupplierContactCellNo] nvarchar(255) NULL,
    [SupplierContactID] int NULL,
    [SupplierContactTelNo] nvarchar(255) NULL,
    [SupplierID] int NULL,
    [VenueAccountNumber] nvarchar(255) NULL
)
GO
CREATE TABLE [dbo].[SdlGoodsReturnedDetail] (
    [DateReturned] datetime NULL,
    [GoodsID] int NULL,
    [GoodsOnHand] nvarchar(255) NULL,
    [MeasurementID] int NULL,
    [NumUnitsReturned] decimal(18,4) NULL DEFAULT (0),
    [OrderNumber] nvarchar(255) NULL,
    [ProductID] int NULL,
    [ReturnID] int NULL,
    [StorageAreaID] int NULL,
    [TaxPerc] float NULL,
    [TotUnitsReturned] decimal(18,4) NULL DEFAULT (0),
    [UnitPrice] decimal(18,4) NULL DEFAULT (0)
)
GO
CREATE TABLE [dbo].[SdlHousekeepingLocations] (
    [IsActive] bit NOT NULL DEFAULT (0),
    [LocationID] int NULL,
    [Name] nvarchar(255) NULL
)
GO
CREATE TABLE [dbo].[SdlInterfaces] (
    [ActiveCampaignAccName] nvarchar(255) NULL,
    [ActiveCampaignActive] bit NOT NULL DEFAULT (0),
    [ActiveCampaignAPIKey] nvarchar(255) NULL,
    [ActivityProvider] int NULL,
    [ActivityResellerID] nvarchar(255) NULL,
    [AllowDuplicateKeyCards] bit NOT NULL DEFAULT (0),
    [AutoMoveTempBookings] bit NOT NULL DEFAULT (0),
    [BDCReviewUserID] int NULL,
    [CRSAddress] nvarchar(max) NULL,
    [CRSSync] bit NOT NULL DEFAULT (0),
    [CRSTimerSpeed] int NULL,
    [eGuestSurvActive] bit NOT NULL DEFAULT (0),
    [eGuestSurvPDW] nvarchar(255) NULL,
    [eGuestSurvUID] int NULL,
    [ESDActive] bit NOT NULL DEFAULT (0),
    [ESDDeviceID] int NULL,
    [ESDHostName] nvarchar(255) NULL,
    [ESDPort] int NULL,
    [ESDPortName] nvarchar(255) NULL,
    [ESDPosSerialNumber] nvarchar(255) NULL,
    [ESDPosVendor] nvarchar(255) NULL,
    [ESDStartDate] datetime NULL,
    [ESDTerminalID] nvarchar(255) NULL,
    [EstID] int NULL,
    [EverlyticActive] bit NOT NULL DEFAULT (0),
    [EverlyticAPIKey] nvarchar(255) NULL,
    [EverlyticUserName] nvarchar(255) NULL,
    [GOSEmailDocument] bit NOT NULL DEFAULT (0),
    [GOSHTMLDocID] int NULL,
    [GOSHTMLText] nvarchar(max) NULL,
    [GuestRevuActive] bit NOT NULL DEFAULT (0),
    [GuestRevuManual] bit NOT NULL DEFAULT (0),
    [KeyCardApplicationName] nvarchar(255) NULL,
    [KeyCardDeviceID] nvarchar(255) NULL,
    [KeyCardHostName] nvarchar(255) NULL,
    [KeyCardLicenseCode] nvarchar(255) NULL,
    [KeyCardPortNumber] int NULL,
    [KeyCardProvider] int NULL,
    [KeyCardTrackOnly] bit NOT NULL DEFAULT (0),
    [KeyCardUserGroup] nvarchar(255) NULL,
    [KeyCardUserType] nvarchar(255) NULL,
    [MajesticActive] bit NOT NULL DEFAULT (0),
    [PreventNonZeroCutCard] bit NOT NULL DEFAULT (0),
    [RevinateActive] bit NOT NULL DEFAULT (0),
    [RevinatePassword] nvarchar(255) NULL,
    [RevinateUsername] nvarchar(255) NULL,
    [SurveyEmailAddress] nvarchar(max) NULL,
    [ThirdPartyServer] nvarchar(255) NULL,
    [TorqueActive] bit NOT NULL DEFAULT (0),
    [VenueID] int NULL
)
GO
CREATE TABLE [dbo].[SdlIssuedStock] (
    [CostPrice] decimal(18,4) NULL DEFAULT (0),
    [DateIssued] datetime NULL,
    [IssueID] int NULL,
    [Measurement] nvarchar(255) NULL,
    [ProductID] int NULL,
    [ProductName] nvarchar(255) NULL,
    [Quantity] int NULL,
    [Reason] nvarchar(max) NULL,
    [ReceivingUserID] int NULL,
    [RecipeID] int NULL,
    [StorageAreaID] int NULL,
    [UserIDIssued] bit NOT NULL DEFAULT (0)
)
GO
CREATE TABLE [dbo].[SdlIssueReasons] (
    [IsActive] bit NOT NULL DEFAULT (0),
    [Reason] nvarchar(max) NULL,
    [ReasonID] int NULL
)
GO
CREATE TABLE [dbo].[SdlLanguages] (
    [LanguageID] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(255) NULL,
    [IsActive] bit NOT NULL DEFAULT (1)
)
GO
CREATE TABLE [dbo].[SdlLevies] (
    [LevyID] int NOT NULL PRIMARY KEY,
    [AccomOnly] bit NOT NULL DEFAULT (0),
    [Amount] float NULL DEFAULT (0),
    [AmountType] tinyint NULL,
    [Description] nvarchar(max) NULL,
    [IsActive] bit NOT NULL DEFAULT (0),
    [Name] nvarchar(255) NULL,
    [VenueID] int NULL
)
GO
CREATE TABLE [dbo].[SdlMarketCategories] (
    [MarketCategoryID] int NOT NULL PRIMARY KEY,
    [IsActive] bit NOT NULL DEFAULT (0),
    [Name] nvarchar(255) NULL
)
GO
CREATE TABLE [dbo].[SdlMealCategory] (
    [MealCategoryID] int NOT NULL PRIMARY KEY,
    [ChargeOnArrival] bit NOT NULL DEFAULT (0),
    [Description] nvarchar(max) NULL,
    [IsActive] bit NOT NULL DEFAULT (0)
)
GO
CREATE TABLE [dbo].[SdlModifierRules] (
    [ModifierRuleID] int NOT NULL PRIMARY KEY,
    [RuleDescription] nvarchar(max) NULL
)
GO
CREATE TABLE [dbo].[SdlMonthEnds] (
    [MonthEndID] int NOT NULL PRIMARY KEY,
    [CloseBalance] decimal(18,4) NULL DEFAULT (0),
    [DateCreated] datetime NULL,
    [DateExported] datetime NULL,
    [DepStillToAllocate] decimal(18,4) NULL DEFAULT (0),
    [GLCloseBalance] decimal(18,4) NULL DEFAULT (0),
    [GLDateCreated] datetime NULL,
    [GLOpenBalance] decimal(18,4) NULL DEFAULT (0),
    [MonthEndDate] datetime NULL,
    [OpenBalance] decimal(18,4) NULL DEFAULT (0),
    [TB_Closing] decimal(18,4) NULL DEFAULT (0),
    [TB_GuestLedgerClosingBalance] decimal(18,4) NULL DEFAULT (0),
    [TB_GuestLedgerOpeningBalance] decimal(18,4) NULL DEFAULT (0),
    [TB_HotelClosingBalance] decimal(18,4) NULL DEFAULT (0),
    [TB_HotelOpeningBalance] decimal(18,4) NULL DEFAULT (0),
    [TB_Opening] decimal(18,4) NULL DEFAULT (0),
    [TB_Revenue] decimal(18,4) NULL DEFAULT (0),
    [UserID] int NULL
)
GO
CREATE TABLE [dbo].[SdlMonthlySuspense] (
    [AccountID] int NULL,
    [ContactID] int NULL,
    [CreditNotes] decimal(18,4) NULL DEFAULT (0),
    [DateEffective] datetime NULL,
    [DebtorsBalance] decimal(18,4) NULL DEFAULT (0),
    [Deposits] decimal(18,4) NULL DEFAULT (0),
    [MonthEndID] int NULL,
    [Payments] decimal(18,4) NULL DEFAULT (0),
    [PosTabID] int NULL,
    [ReservationID] int NULL,
    [SuspenseID] int NULL
)
GO
CREATE TABLE [dbo].[SdlPastelMappings] (
    [AccountID] int NULL,
    [AccountNumber] nvarchar(255) NULL,
    [CategoryID] int NULL,
    [CloseID] int NULL,
    [contactid] int NULL,
    [ExpenseTypeID] int NULL,
    [GLAccount] nvarchar(255) NULL,
    [InternalCode] nvarchar(255) NULL,
    [InternalGuid] uniqueidentifier NULL,
    [InvoiceID] int NULL,
    [IsAllocated] bit NOT NULL DEFAULT (0),
    [IsDeposit] bit NOT NULL DEFAULT (0),
    [LevyID] int NULL,
    [Link_TransactionID] int NULL,
    [MappingID] int NULL,
    [Name] nvarchar(255) NULL,
    [OrderNumber] nvarchar(255) NULL,
    [Pastel_InternalID] int NULL,
    [Pastel_Supplier_InternalGUID] uniqueidentifier NULL,
    [Pastel_Supplier_InternalID] int NULL,
    [PaymentTypeID] int NULL,
    [PosRevenueID] int NULL,
    [Post_InvoiceID] int NULL,
    [ProductID] int NULL,
    [Purchase_CategoryID] int NULL,
    [Purchase_ProductID] int NULL,
    [Purchase_SubCategoryID] int NULL,
    [ReservationID] int NULL,
    [SubCategoryID] int NULL,
    [TaxID] int NULL,
    [TransactionID] int NULL
)
GO
CREATE TABLE [dbo].[SdlPaymentTypes] (
    [PaymentTypeID] int NOT NULL PRIMARY KEY,
    [Description] nvarchar(max) NULL,
    [DispSelection] bit NOT NULL DEFAULT (0),
    [IsActive] bit NOT NULL DEFAULT (0),
    [Name] nvarchar(255) NULL,
    [PosSelectable] bit NOT NULL DEFAULT (0)
)
GO
CREATE TABLE [dbo].[SdlPayoutReasons] (
    [IsActive] bit NOT NULL DEFAULT (0),
    [PayoutID] int NULL,
    [Reason] nvarchar(max) NULL
)
GO
CREATE TABLE [dbo].[SdlPOSComments] (
    [POSCommentID] int NOT NULL PRIMARY KEY,
    [GroupID] int NULL,
    [IsActive] bit NOT NULL DEFAULT (0),
    [OnlineModifierDescription] nvarchar(max) NULL,
    [POSComment] nvarchar(max) NULL,
    [Price] decimal(18,4) NULL DEFAULT (0),
    [ProductID] int NULL,
    [Quantity] int NULL
)
GO
CREATE TABLE [dbo].[SdlPOSRateRules] (
    [POSRateRuleID] int NOT NULL PRIMARY KEY,
    [RuleDescription] nvarchar(max) NULL
)
GO
CREATE TABLE [dbo].[SdlPOSRevenueCentres] (
    [Accomodation] bit NOT NULL DEFAULT (0),
    [Conference] bit NOT NULL DEFAULT (0),
    [IsActive] bit NOT NULL DEFAULT (0),
    [Name] nvarchar(255) NULL,
    [POS] bit NOT NULL DEFAULT (0),
    [POSRevenueID] int NULL
)
GO
CREATE TABLE [dbo].[SdlPOSVoidReasons] (
    [IsActive] bit NOT NULL DEFAULT (0),
    [POSVoidReason] nvarchar(max) NULL
)
GO
CREATE TABLE [dbo].[SdlProducts] (
    [ProductID] int NOT NULL PRIMARY KEY,
    [BarCode] nvarchar(255) NULL,
    [BookingIntervalID] int NULL,
    [CanBePurchased] bit NOT NULL DEFAULT (0),
    [CanBeSoldAsDouble] bit NOT NULL DEFAULT (0),
    [CanBeSoldAsPortion] bit NOT NULL DEFAULT (0),
    [CanBeSoldSmallerUnits] bit NOT NULL DEFAULT (0),
    [CategoryID2] int NULL,
    [CategoryID3] int NULL,
    [CategoryID4] int NULL,
    [CategoryID5] int NULL,
    [ColBackB] tinyint NULL,
    [ColBackG] tinyint NULL,
    [ColBackR] tinyint NULL,
    [ColForeB] tinyint NULL,
    [ColForeG] tinyint NULL,
    [ColForeR] tinyint NULL,
    [CostPerc] decimal(18,4) NULL DEFAULT (0),
    [CostPrice] decimal(18,4) NULL DEFAULT (0),
    [CostPriceDate] datetime NULL,
    [DateCreated] datetime NULL,
    [Description] nvarchar(max) NULL,
    [DispSequence] int NULL,
    [EndTime] nvarchar(255) NULL,
    [ExcludeFromSurveys] bit NOT NULL DEFAULT (0),
    [Image1ID] int NULL,
    [Image2ID] int NULL,
    [Image3ID] int NULL,
    [Image4ID] int NULL,
    [ImageIndex] int NULL,
    [IntBlocked] bit NOT NULL DEFAULT (0),
    [IsActive] bit NOT NULL DEFAULT (0),
    [IsBulkProduct] bit NOT NULL DEFAULT (0),
    [IsCustomRatePackage] bit NOT NULL DEFAULT (0),
    [IsDummy] bit NOT NULL DEFAULT (0),
    [IsHidden] bit NOT NULL DEFAULT (0),
    [IsPortioned] bit NOT NULL DEFAULT (0),
    [IsRecipe] bit NOT NULL DEFAULT (0),
    [IsSmallProduct] bit NOT NULL DEFAULT (0),
    [IsTaxable] bit NOT NULL DEFAULT (0),
    [LocationID] int NULL,
    [MasterProductID] int NULL,
    [MaySwopForActivity] bit NOT NULL DEFAULT (0),
    [MaySwopInPos] bit NOT NULL DEFAULT (0),
    [MealCategoryID] int NULL,
    [MeasurementID] int NULL,
    [MeasurementTypeID] int NULL,
    [MiniBarCategoryID] int NULL,
    [MiniBarStorageAreaID] int NULL,
    [Name] nvarchar(255) NULL,
    [NeverIssued] bit NOT NULL DEFAULT (0),
    [NeverSold] bit NOT NULL DEFAULT (0),
    [NeverSoldAsPortion] bit NOT NULL DEFAULT (0),
    [NeverSoldSmallerUnits] bit NOT NULL DEFAULT (0),
    [NumUnitsInPackage] int NULL,
    [OnlineOrdering] bit NOT NULL DEFAULT (0),
    [OnlySoldAsPortion] bit NOT NULL DEFAULT (0),
    [OnlySoldSmallerUnits] bit NOT NULL DEFAULT (0),
    [OwnWebsiteProduct] bit NOT NULL DEFAULT (0),
    [PackageName] nvarchar(255) NULL,
    [PackagesOnHand] nvarchar(255) NULL,
    [PermitWithinRecipe] bit NOT NULL DEFAULT (0),
    [PortionedProductID] int NULL,
    [Portions] int NULL,
    [Postings] nvarchar(255) NULL,
    [Price] decimal(18,4) NULL DEFAULT (0),
    [ProductStatusID] int NULL,
    [ProductTypeID] int NULL,
    [ProfitMargin] nvarchar(255) NULL,
    [ReOrderLevel] int NULL,
    [ReOrderResponsible_UserID1] int NULL,
    [ReOrderResponsible_UserID2] int NULL,
    [Responsible_UserID] int NULL,
    [RRP] nvarchar(255) NULL,
    [SalesQuantity] decimal(18,4) NULL DEFAULT (0),
    [Scale_Price] decimal(18,4) NULL DEFAULT (0),
    [Scale_ProductID] int NULL,
    [ScaleFont1] nvarchar(255) NULL,
    [ScaleFont2] nvarchar(255) NULL,
    [SellingOptions] nvarchar(255) NULL,
    [SmallUnitProductID] int NULL,
    [SoldViaScale] bit NOT NULL DEFAULT (0),
    [StartTime] nvarchar(255) NULL,
    [StockItem] bit NOT NULL DEFAULT (0),
    [StorageAreas] nvarchar(255) NULL,
    [SubCategoryID] int NULL,
    [SubCategoryID2] int NULL,
    [SubCategoryID3] int NULL,
    [SubCategoryID4] int NULL,
    [SubCategoryID5] int NULL,
    [TransferPackageOnly] bit NOT NULL DEFAULT (0),
    [VenueID] int NULL
)
GO
CREATE TABLE [dbo].[SdlProductStatuses] (
    [ProductStatusID] int NOT NULL PRIMARY KEY,
    [Code] nvarchar(255) NULL,
    [ColBackB] tinyint NULL,
    [ColBackG] tinyint NULL,
    [ColBackR] tinyint NULL,
    [ColForeB] tinyint NULL,
    [ColForeG] tinyint NULL,
    [ColForeR] tinyint NULL,
    [Description] nvarchar(max) NULL,
    [IsActive] bit NOT NULL DEFAULT (0),
    [OnCheckIn] bit NOT NULL DEFAULT (0),
    [OnCheckOut] bit NOT NULL DEFAULT (0),
    [ResetDaily] bit NOT NULL DEFAULT (0)
)
GO
CREATE TABLE [dbo].[SdlProductTypes] (
    [ProductTypeID] int NOT NULL PRIMARY KEY,
    [AlwaysVisible] bit NOT NULL DEFAULT (0),
    [BlockPOS] bit NOT NULL DEFAULT (0),
    [ChildPolicy] nvarchar(max) NULL,
    [CustomReportPath] nvarchar(max) NULL,
    [DateCreated] datetime NULL,
    [Description] nvarchar(max) NULL,
    [DisplayDateTime] datetime NULL,
    [eResRoomCode] nvarchar(255) NULL,
    [Grading] smallint NULL,
    [Image1ID] int NULL,
    [Image2ID] int NULL,
    [Image3ID] int NULL,
    [Image4ID] int NULL,
    [ImageIndex] int NULL,
    [In1RoomCode] nvarchar(255) NULL,
    [IntBlocked] bit NOT NULL DEFAULT (0),
    [IntDesc] nvarchar(max) NULL,
    [Is24Hours] bit NOT NULL DEFAULT (0),
    [IsActive] bit NOT NULL DEFAULT (0),
    [IsConferenceRoom] bit NOT NULL DEFAULT (0),
    [IsGhostRoom] bit NOT NULL DEFAULT (0),
    [IsMiniBar] bit NOT NULL DEFAULT (0),
    [IsReturnedCategory] bit NOT NULL DEFAULT (0),
    [MaxPax] smallint NULL,
    [Name] nvarchar(255) NULL,
    [OnlineOrderingDisplayIndex] int NULL,
    [PlateControl] bit NOT NULL DEFAULT (0),
    [Printer] nvarchar(255) NULL,
    [ProductTypeType] tinyint NULL,
    [SalesDepartments] nvarchar(255) NULL,
    [StorageAreas] nvarchar(255) NULL,
    [UseCustomReport] bit NOT NULL DEFAULT (0),
    [VenueID] int NULL,
    [VideoLink] nvarchar(255) NULL,
    [WebGUIDno] uniqueidentifier NULL
)
GO
CREATE TABLE [dbo].[SdlProductVolumes] (
    [AmountInML] decimal(18,4) NULL DEFAULT (0),
    [IsActive] bit NOT NULL DEFAULT (0),
    [Name] nvarchar(255) NULL,
    [VolumeID] int NULL
)
GO
CREATE TABLE [dbo].[SdlProductWeights] (
    [AmountInMG] decimal(18,4) NULL DEFAULT (0),
    [IsActive] bit NOT NULL DEFAULT (0),
    [Name] nvarchar(255) NULL,
    [WeightID] int NULL
)
GO
CREATE TABLE [dbo].[SdlProfileClasses] (
    [ProfileClassID] int NOT NULL PRIMARY KEY,
    [MultipleSelect] bit NOT NULL DEFAULT (0),
    [Name] nvarchar(255) NULL
)
GO
CREATE TABLE [dbo].[SdlProfileInstances] (
    [ProfileInstanceID] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(255) NULL,
    [ProfileClassID] int NULL
)
GO
CREATE TABLE [dbo].[SdlProvinces] (
    [ProvinceID] int NOT NULL PRIMARY KEY,
    [CountryID] int NULL,
    [Name] nvarchar(255) NULL
)
GO
CREATE TABLE [dbo].[SdlPurchaseOrderDetail] (
    [CancelledEmployeeID] int NULL,
    [DateTimeCancelled] datetime NULL,
    [DateTimeRecieved] datetime NULL,
    [EmployeeID] int NULL,
    [ExcludeVat] bit NOT NULL DEFAULT (0),
    [GoodsID] int NULL,
    [IsCancelled] bit NOT NULL DEFAULT (0),
    [MeasurementID] int NULL,
    [OrderNumber] nvarchar(255) NULL,
    [PriceIncl] decimal(18,4) NULL DEFAULT (0),
    [ProductID] int NULL,
    [Remarks] nvarchar(max) NULL,
    [UnitsOrdered] decimal(18,4) NULL DEFAULT (0),
    [UnitsReceived] decimal(18,4) NULL DEFAULT (0)
)
GO
-- in the column order of GarletorPurchaseOrderHeader.Save's INSERT, which names no columns; PurchaseOrderID takes
-- the INSERT's number from SsSequences 'SdlPurchaseOrderHeader'
CREATE TABLE [dbo].[SdlPurchaseOrderHeader] (
    [OrderNumber] nvarchar(255) NULL,
    [InternalOrderNumber] nvarchar(255) NULL,
    [CaptureDateTime] datetime NULL,
    [DeliveryDateTime] datetime NULL,
    [TaxPercent] decimal(18,4) NULL DEFAULT (0),
    [DiscountAmount] decimal(18,4) NULL DEFAULT (0),
    [DiscountInclTax] bit NOT NULL DEFAULT (0),
    [DeliveryCost] decimal(18,4) NULL DEFAULT (0),
    [DeliveryCostInclTax] bit NOT NULL DEFAULT (0),
    [VenueAccountName] nvarchar(255) NULL,
    [SupplierID] int NULL,
    [SupplierContactID] int NULL,
    [SupplierContacTelNo] nvarchar(255) NULL,
    [SupplierContacCellNo] nvarchar(255) NULL,
    [UserID] int NULL,
    [CompletedIndicator] int NULL,
    [TotalAmount] money NULL DEFAULT (0),
    [TotalTax] money NULL DEFAULT (0),
    [StorageAreaID] int NULL,
    [PurchaseOrderID] int NULL,
    [TotalOrderAmount] money NULL DEFAULT (0)
)
GO
CREATE TABLE [dbo].[SdlRateNames] (
    [RateNameID] int NOT NULL PRIMARY KEY,
    [ConfOnlyRate] bit NOT NULL DEFAULT (0),
    [Description] nvarchar(max) NULL,
    [HasChanged] bit NOT NULL DEFAULT (0),
    [IsActive] bit NOT NULL DEFAULT (0),
    [IsChargeMonthlyRate] bit NOT NULL DEFAULT (0),
    [IsInternet] bit NOT NULL DEFAULT (0),
    [IsMonthRate] bit NOT NULL DEFAULT (0),
    [IsPackage] bit NOT NULL DEFAULT (0),
    [IsPackageInclusive] bit NOT NULL DEFAULT (0),
    [LinkedRateID] int NULL,
    [LinkedWithRuleID] int NULL,
    [Name] nvarchar(255) NULL,
    [PackageDetails] nvarchar(max) NULL,
    [ProductIDs] nvarchar(255) NULL,
    [ProductTypeIDs] nvarchar(255) NULL,
    [VenueID] int NULL,
    [WebGUIDno] uniqueidentifier NULL
)
GO
CREATE TABLE [dbo].[SdlRecipeProductsQty] (
    [AppliedDate] datetime NULL,
    [CostPrice] decimal(18,4) NULL DEFAULT (0),
    [IsActive] bit NOT NULL DEFAULT (0),
    [LinkID] int NULL,
    [ProductID] int NULL,
    [Quantity] decimal(18,4) NULL DEFAULT (0),
    [RecipeID] int NULL
)
GO
CREATE TABLE [dbo].[SdlReferals] (
    [ReferalID] int NOT NULL PRIMARY KEY,
    [IsActive] bit NOT NULL DEFAULT (0),
    [Name] nvarchar(255) NULL
)
GO
CREATE TABLE [dbo].[SdlRelationshipTypes] (
    [RelationshipTypeID] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(255) NULL,
    [IsActive] bit NOT NULL DEFAULT (1)
)
GO
CREATE TABLE [dbo].[SdlReligions] (
    [ReligionID] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(255) NULL,
    [IsActive] bit NOT NULL DEFAULT (1)
)
GO
CREATE TABLE [dbo].[SdlReportFavorites] (
    [ReportFavoriteID] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(255) NULL,
    [Reports] nvarchar(255) NULL,
    [UserID] int NULL
)
GO
-- The report menu's list (GetReportsList, SuhReportForm): a report's id (the case of SuhReportForm.runReport that opens it),
-- its name and the header (group) it is listed under; the menu's filters match the header's text.
CREATE TABLE [dbo].[SdlReports] (
    [ReportID] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(255) NULL,
    [Description] nvarchar(max) NULL,
    [Header] nvarchar(255) NULL
)
GO
CREATE TABLE [dbo].[SdlReservationReasons] (
    [ReservationReasonID] int NOT NULL PRIMARY KEY,
    [Description] nvarchar(max) NULL,
    [IsActive] bit NOT NULL DEFAULT (0)
)
GO
CREATE TABLE [dbo].[SdlReservationStatuses] (
    [ReservationStatusID] int NOT NULL PRIMARY KEY,
    [Code] nvarchar(255) NULL,
    [ColFillB] tinyint NULL,
    [ColFillG] tinyint NULL,
    [ColFillR] tinyint NULL,
    [ColFontB] tinyint NULL,
    [ColFontG] tinyint NULL,
    [ColFontR] tinyint NULL,
    [Description] nvarchar(max) NULL,
    [IsActive] bit NOT NULL DEFAULT (0),
    [VenueID] int NULL
)
GO
CREATE TABLE [dbo].[SdlReservationText3s] (
    [ReservationText3ID] int NOT NULL PRIMARY KEY,
    [IsActive] bit NOT NULL DEFAULT (0),
    [Name] nvarchar(255) NULL
)
GO
CREATE TABLE [dbo].[SdlReservationTypes] (
    [ReservationTypeID] int NOT NULL PRIMARY KEY,
    [Code] nvarchar(255) NULL,
    [Description] nvarchar(max) NULL,
    [IsActive] bit NOT NULL DEFAULT (0),
    [IsComplimentary] bit NOT NULL DEFAULT (0),
    [VenueID] int NULL
)
GO
CREATE TABLE [dbo].[SdlRestaurants] (
    [RestaurantID] int NOT NULL PRIMARY KEY,
    [CuisinesProvided] nvarchar(255) NULL,
    [FriHoursFrom] nvarchar(255) NULL,
    [FriHoursTo] nvarchar(255) NULL,
    [MonHoursFrom] nvarchar(255) NULL,
    [MonHoursTo] nvarchar(255) NULL,
    [Name] nvarchar(255) NULL,
    [OffersBreakfast] bit NOT NULL DEFAULT (0),
    [OffersDinner] bit NOT NULL DEFAULT (0),
    [SatHoursFrom] nvarchar(255) NULL,
    [SatHoursTo] nvarchar(255) NULL,
    [SunHoursFrom] nvarchar(255) NULL,
    [SunHoursTo] nvarchar(255) NULL,
    [ThurHoursFrom] nvarchar(255) NULL,
    [ThurHoursTo] nvarchar(255) NULL,
    [TueHoursFrom] nvarchar(255) NULL,
    [TueHoursTo] nvarchar(255) NULL,
    [WedHoursFrom] nvarchar(255) NULL,
    [WedHoursTo] nvarchar(255) NULL
)
GO
CREATE TABLE [dbo].[SdlSalesDepartments] (
    [DepartmentID] int NULL,
    [Description] nvarchar(max) NULL,
    [IsActive] bit NOT NULL DEFAULT (0),
    [Location] nvarchar(255) NULL,
    [Name] nvarchar(255) NULL,
    [Printer] nvarchar(255) NULL,
    [StorageAreaID] int NULL
)
GO
CREATE TABLE [dbo].[SdlStockLoss] (
    [StockLossID] int NOT NULL PRIMARY KEY,
    [DateCreated] datetime NULL,
    [PosTabID] int NULL,
    [ProductID] int NULL,
    [Quantity] decimal(18,4) NULL DEFAULT (0),
    [Reason] nvarchar(max) NULL,
    [SalesDepartmentID] int NULL,
    [StorageAreaID] int NULL,
    [TransactionID] int NULL
)
GO
CREATE TABLE [dbo].[SdlStockSchedule] (
    [DateStockUpdated] datetime NULL,
    [IsActive] bit NOT NULL DEFAULT (0),
    [IsCompleted] bit NOT NULL DEFAULT (0),
    [ScheduledDateTime] datetime NULL,
    [ScheduleID] int NULL,
    [StockListCreatedDateTime] datetime NULL,
    [StockListUserID] int NULL,
    [StockTakenDateTime] datetime NULL,
    [StockTakenUserID] int NULL,
    [StorageAreaID] int NULL
)
GO
CREATE TABLE [dbo].[SdlStockTake] (
    [StockTakeID] int NOT NULL PRIMARY KEY,
    [BalanceAvailable] decimal(18,4) NULL DEFAULT (0),
    [CostPrice] decimal(18,4) NULL DEFAULT (0),
    [IsTransCreated] bit NOT NULL DEFAULT (0),
    [ProductID] int NULL,
    [ProductTypeID] int NULL,
    [Reason] nvarchar(max) NULL,
    [ScheduledDateTime] datetime NULL,
    [ScheduleID] int NULL,
    [StockTakeDateTime] datetime NULL,
    [StorageAreaID] int NULL,
    [SubCategoryID] int NULL,
    [UnitsRecorded] decimal(18,4) NULL DEFAULT (0),
    [UserID] int NULL,
    [VarianceCost] decimal(18,4) NULL DEFAULT (0)
)
GO
CREATE TABLE [dbo].[SdlStockTransfer] (
    [StockTransferID] int NOT NULL PRIMARY KEY,
    [FromStorageAreaID] int NULL,
    [ProductID] int NULL,
    [ToStorageAreaID] int NULL,
    [TransferDate] datetime NULL,
    [Units] decimal(18,4) NULL DEFAULT (0),
    [UserID] int NULL
)
GO
CREATE TABLE [dbo].[SdlStockWarnings] (
    [StockWarningID] int NOT NULL PRIMARY KEY,
    [ProductID] int NULL,
    [ProductTypeID] int NULL,
    [WarningMessage] nvarchar(max) NULL
)
GO
CREATE TABLE [dbo].[SdlStorageAreas] (
    [AreaID] int NULL,
    [IsActive] bit NOT NULL DEFAULT (0),
    [Name] nvarchar(255) NULL,
    [Products] nvarchar(255) NULL
)
GO
CREATE TABLE [dbo].[SdlSubCategories] (
    [SubCategoryID] int NOT NULL PRIMARY KEY,
    [Description] nvarchar(max) NULL,
    [IsActive] bit NOT NULL DEFAULT (0),
    [Name] nvarchar(255) NULL,
    [OnlineOrderingDisplayIndex] int NULL,
    [ProductTypeID] int NULL
)
GO
CREATE TABLE [dbo].[SdlTaxes] (
    [TaxID] int NOT NULL PRIMARY KEY,
    [Description] nvarchar(max) NULL,
    [IsActive] bit NOT NULL DEFAULT (0),
    [Name] nvarchar(255) NULL,
    [Percentage] float NULL,
    [RefNumber] nvarchar(255) NULL,
    [RuleActive] bit NOT NULL DEFAULT (0),
    [RuleDays] int NULL,
    [RuleInclPackages] bit NOT NULL DEFAULT (0),
    [RulePercentage] float NULL,
    [RuleRefNumber] int NULL,
    [VenueID] int NULL
)
GO
CREATE TABLE [dbo].[SdlTitles] (
    [TitleID] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(255) NULL,
    [IsActive] bit NOT NULL DEFAULT (1)
)
GO
CREATE TABLE [dbo].[SdMonthRates] (
    [MonthRateID] int NOT NULL PRIMARY KEY,
    [Adult1] nvarchar(max) NULL,
    [Adult2] nvarchar(max) NULL,
    [Adult3] nvarchar(max) NULL,
    [Adult4] nvarchar(max) NULL,
    [Adult5] nvarchar(max) NULL,
    [Adult6] nvarchar(max) NULL,
    [Adult7] nvarchar(max) NULL,
    [Adult8] nvarchar(max) NULL,
    [Adult9p] nvarchar(max) NULL,
    [Adultpp] nvarchar(max) NULL,
    [ChargeExtrasOn] int NULL,
    [Child1] nvarchar(max) NULL,
    [Child1pp] nvarchar(max) NULL,
    [Child2] nvarchar(max) NULL,
    [Child2pp] nvarchar(max) NULL,
    [Child3] nvarchar(max) NULL,
    [Child3pp] nvarchar(max) NULL,
    [InvoiceDescription] nvarchar(max) NULL,
    [IsActive] bit NOT NULL DEFAULT (0),
    [IsPackage] bit NOT NULL DEFAULT (0),
    [MonthVal] tinyint NULL,
    [ProductID] int NULL,
    [ProductTypeID] int NULL,
    [Quantity] nvarchar(max) NULL,
    [RateNameID] int NULL,
    [RateType] tinyint NULL,
    [Unit] nvarchar(max) NULL,
    [VenueID] int NULL,
    [YearVal] smallint NULL
)
GO
CREATE TABLE [dbo].[SdNotes] (
    [NoteID] int NOT NULL PRIMARY KEY,
    [AccountID] int NULL,
    [BDCReviewID] nvarchar(255) NULL,
    [ContactID] int NULL,
    [Description] nvarchar(max) NULL,
    [DueDate] datetime NULL,
    [EmployeeGroupID] int NULL,
    [FirstEmployeeCompletes] bit NOT NULL DEFAULT (0),
    [MasterNoteID] int NULL,
    [QuoteID] int NULL,
    [Reminded] bit NOT NULL DEFAULT (0),
    [ReservationID] int NULL,
    [UserCreatedID] int NULL,
    [UserID] int NULL
)
GO
CREATE TABLE [dbo].[SdPosDeliveries] (
    [ContactID] int NULL,
    [DateCreated] datetime NULL,
    [DeliveryID] int NULL,
    [PosTabID] int NULL,
    [SpecialRequirements] nvarchar(255) NULL
)
GO
CREATE TABLE [dbo].[SdPosSetup] (
    [PosSetupID] int NULL,
    [Directory] nvarchar(255) NULL,
    [PosFileType] int NULL,
    [ProductID] int NULL,
    [VenueID] int NULL,
    [Delimiter] nvarchar(255) NULL,
    [DateCol] int NOT NULL DEFAULT 0,
    [DateLen] int NOT NULL DEFAULT 0,
    [AccountCol] int NOT NULL DEFAULT 0,
    [AccountLen] int NOT NULL DEFAULT 0,
    [SplitLen] int NOT NULL DEFAULT 0,
    [SplitCol] int NOT NULL DEFAULT 0,
    [RoomLen] int NOT NULL DEFAULT 0,
    [RoomCol] int NOT NULL DEFAULT 0,
    [TermCol] int NOT NULL DEFAULT 0,
    [TermLen] int NOT NULL DEFAULT 0,
    [TipCol] int NOT NULL DEFAULT 0,
    [TipLen] int NOT NULL DEFAULT 0,
    [VatCol] int NOT NULL DEFAULT 0,
    [VatLen] int NOT NULL DEFAULT 0,
    [ExcLen] int NOT NULL DEFAULT 0,
    [ExcCol] int NOT NULL DEFAULT 0,
    [RecLen] int NOT NULL DEFAULT 0,
    [RecCol] int NOT NULL DEFAULT 0,
    [Port] int NULL
)
GO
CREATE TABLE [dbo].[SdPosTabs] (
    [PosTabID] int NOT NULL PRIMARY KEY,
    [AccountID] int NULL,
    [BuyerAddress] nvarchar(max) NULL,
    [BuyerLPONumber] nvarchar(255) NULL,
    [BuyerRegName] nvarchar(255) NULL,
    [BuyerTaxAccName] nvarchar(255) NULL,
    [BuyerTPIN] nvarchar(255) NULL,
    [Closed] bit NOT NULL DEFAULT (0),
    [Closed_Date] datetime NULL,
    [Closed_UserID] int NULL,
    [ClosedMealCategoryTimeID] int NULL,
    [CNOrigPosTabID] int NULL,
    [ContactID] int NULL,
    [Covers] int NULL,
    [DateCreated] datetime NULL,
    [DocketPrintCount] int NULL,
    [ExternalAccountID] int NULL,
    [ExternalResAccountID] int NULL,
    [ExternalResContactID] int NULL,
    [ExternalReservationID] int NULL,
    [HeldByUserID] int NULL,
    [IsDeleted] bit NOT NULL DEFAULT (0),
    [Name] nvarchar(255) NULL,
    [OnlineOrderID] int NULL,
    [Open_POSTerminalID] nvarchar(255) NULL,
    [PostFailed] bit NOT NULL DEFAULT (0),
    [RoomName] nvarchar(255) NULL,
    [SeparatorIndexes] nvarchar(255) NULL,
    [TableTypeID] int NULL,
    [UserID] int NULL
)
GO
CREATE TABLE [dbo].[SdPosTerminals] (
    [PosTerminalID] int NOT NULL PRIMARY KEY,
    [ChequeReplacementID] int NULL,
    [ExcludeResSystem] bit NOT NULL DEFAULT (0),
    [FooterInvoice] nvarchar(255) NULL,
    [FooterProForma] nvarchar(255) NULL,
    [IgnorePrintWarnings] bit NOT NULL DEFAULT (0),
    [IsActive] bit NOT NULL DEFAULT (0),
    [Printer] nvarchar(255) NULL,
    [PrintRaw] bit NOT NULL DEFAULT (0),
    [ProductTypes] nvarchar(255) NULL,
    [RevGroup] int NULL,
    [SalesDepartments] nvarchar(255) NULL,
    [ShowGratuityInvoice] bit NOT NULL DEFAULT (0),
    [ShowGratuityProForma] bit NOT NULL DEFAULT (0),
    [ShowSignatureInvoice] bit NOT NULL DEFAULT (0),
    [ShowSignatureProForma] bit NOT NULL DEFAULT (0),
    [TableQuickClose] bit NOT NULL DEFAULT (0),
    [TerminalName] nvarchar(255) NULL,
    [TerminalNo] nvarchar(255) NULL,
    [VenueID] int NULL
)
GO
CREATE TABLE [dbo].[SdPosTransactions] (
    [PosTransactionID] int NOT NULL PRIMARY KEY,
    [AccountID] int NULL,
    [Cost] decimal(18,4) NULL DEFAULT (0),
    [Description] nvarchar(max) NULL,
    [EffDate] datetime NULL,
    [IsPosted] bit NOT NULL DEFAULT (0),
    [PosName] nvarchar(255) NULL,
    [Reference] nvarchar(255) NULL,
    [ReservationID] int NULL,
    [TaxAmount] decimal(18,4) NULL DEFAULT (0)
)
GO
CREATE TABLE [dbo].[SdQuoteProducts] (
    [QuoteProductID] int NOT NULL PRIMARY KEY,
    [Adults] smallint NULL,
    [ArrivalDate] datetime NULL,
    [Child1] smallint NULL,
    [Child2] smallint NULL,
    [Child3] smallint NULL,
    [CustomRateNameID] int NULL,
    [DepartureDate] datetime NULL,
    [ProductID] int NULL,
    [QuoteID] int NULL,
    [RateNameID] int NULL,
    [TaxID] int NULL
)
GO
CREATE TABLE [dbo].[SdQuotes] (
    [QuoteID] int NOT NULL PRIMARY KEY,
    [AccomArrivalDateTime] datetime NULL,
    [AccomDepartureDateTime] datetime NULL,
    [AccomIs24Hours] bit NOT NULL DEFAULT (0),
    [AccomRemarks] nvarchar(max) NULL,
    [AgentAccountID] int NULL,
    [BookedByContactID] int NULL,
    [ConfArrivalDateTime] datetime NULL,
    [ConfCustomRateID] int NULL,
    [ConfDepartureDateTime] datetime NULL,
    [ConfRateNameID] int NULL,
    [ConfTypeID] int NULL,
    [ContactID] int NULL,
    [ConvertedByID] int NULL,
    [ConvertedDate] datetime NULL,
    [CustomRateID] int NULL,
    [DateArrival] datetime NULL,
    [DateCreated] datetime NULL,
    [DateDeparture] datetime NULL,
    [FolioNumber] int NULL,
    [GroupName] nvarchar(255) NULL,
    [IsActive] bit NOT NULL DEFAULT (0),
    [IsConverted] bit NOT NULL DEFAULT (0),
    [IsWaitlist] bit NOT NULL DEFAULT (0),
    [OtherAccID] int NULL,
    [PayByContactID] int NULL,
    [RateNameID] int NULL,
    [ReferralID] int NULL,
    [Remarks] nvarchar(max) NULL,
    [UserID] int NULL
)
GO
CREATE TABLE [dbo].[SdQuoteTransactions] (
    [QuoteTransactionID] int NOT NULL PRIMARY KEY,
    [Amount] decimal(18,4) NULL DEFAULT (0),
    [Cancel_TransactionID] int NULL,
    [Comments] nvarchar(max) NULL,
    [DateEffective] datetime NULL,
    [LevyID] int NULL,
    [LevySource_TransactionID] int NULL,
    [ProductID] int NULL,
    [QuoteID] int NULL,
    [RateNameID] int NULL,
    [Reversed_SalesReconID] int NULL
)
GO
CREATE TABLE [dbo].[SdReceipts] (
    [ReceiptID] int NOT NULL PRIMARY KEY,
    [Comments] nvarchar(max) NULL,
    [DateCreated] datetime NULL,
    [TransactionID] int NULL,
    [UserID] int NULL,
    [VenueID] int NULL
)
GO
CREATE TABLE [dbo].[SdReservationCorrespondenceLog] (
    [DocumentName] nvarchar(255) NULL,
    [EmailBody] nvarchar(max) NULL,
    [LogEntryID] int NULL,
    [Method] int NULL,
    [ReservationID] int NULL,
    [SentDate] datetime NULL,
    [SentToEmail] nvarchar(255) NULL,
    [UserID] int NULL,
    [UserName] nvarchar(255) NULL
)
GO
CREATE TABLE [dbo].[SdReservations] (
    [ReservationID] int NOT NULL PRIMARY KEY,
    [AcceptPrice] bit NOT NULL DEFAULT (0),
    [AccomodationTotal] decimal(18,4) NULL DEFAULT (0),
    [Account_ContactID] int NULL,
    [Adults] smallint NULL,
    [Agent2_AccountID] int NULL,
    [Agent_AccountID] int NULL,
    [AgentAsked] bit NOT NULL DEFAULT (0),
    [Attention] nvarchar(255) NULL,
    [AutoCancelDate] datetime NULL,
    [AutomateGroupCharges] bit NOT NULL DEFAULT (0),
    [BalanceCompany] money NULL DEFAULT (0),
    [BalanceGuest] money NULL DEFAULT (0),
    [Cancel_UserID] int NULL,
    [CancelDate] datetime NULL,
    [CancelReason] nvarchar(max) NULL,
    [CardType] nvarchar(255) NULL,
    [CCReported] bit NOT NULL DEFAULT (0),
    [CCSeriesCode] nvarchar(255) NULL,
    [ChannelID] int NULL,
    [ChargeMaster] bit NOT NULL DEFAULT (0),
    [Child1] smallint NULL,
    [Child2] smallint NULL,
    [Child3] smallint NULL,
    [ColBackB] tinyint NULL,
    [ColBackG] tinyint NULL,
    [ColBackR] tinyint NULL,
    [ColForeB] tinyint NULL,
    [ColForeG] tinyint NULL,
    [ColForeR] tinyint NULL,
    [CommissionRecalc] bit NOT NULL DEFAULT (0),
    [CommRecalc] bit NOT NULL DEFAULT (0),
    [Conf_ReservationID] int NULL,
    [ConfDepositAmount] decimal(18,4) NULL DEFAULT (0),
    [ConfDepositDate] datetime NULL,
    [ConfDepositPercentage] real NULL,
    [ConferenceTypeID] int NULL,
    [ConfPaymentAmount] decimal(18,4) NULL DEFAULT (0),
    [ConfPaymentdate] datetime NULL,
    [ConfPaymentPercentage] real NULL,
    [ContactID] int NULL,
    [CorrespondenceSentTotal] int NULL,
    [CreatedBy] nvarchar(255) NULL,
    [CreatedByPMS] nvarchar(255) NULL,
    [CreatedVersion] nvarchar(255) NULL,
    [CRS_GroupID] int NULL,
    [CRS_MustCancell] bit NOT NULL DEFAULT (0),
    [CRSFolio] int NULL,
    [CurrencyDateTime] datetime NULL,
    [CurrencyNumber] int NULL,
    [CurrencyRate] decimal(18,4) NULL DEFAULT (0),
    [CustomDeposit] bit NOT NULL DEFAULT (0),
    [CustomRateID] int NULL,
    [DateArrival] datetime NULL,
    [DateChanged] datetime NULL,
    [DateCreated] datetime NULL,
    [DateDepart] datetime NULL,
    [DepositAccType] int NULL,
    [DepositAmount] decimal(18,4) NULL DEFAULT (0),
    [DepositDate] datetime NULL,
    [DepositDateType] int NULL,
    [DepositLessComm] bit NOT NULL DEFAULT (0),
    [DepositNoDays] int NULL,
    [DepositPercentage] float NULL,
    [DepositRecalc] bit NOT NULL DEFAULT (0),
    [DisableADdates] bit NOT NULL DEFAULT (0),
    [DisableCancelRooms] bit NOT NULL DEFAULT (0),
    [DisableMovingRooms] bit NOT NULL DEFAULT (0),
    [DisableRemoveFromGroup] bit NOT NULL DEFAULT (0),
    [DisableSplitRooms] bit NOT NULL DEFAULT (0),
    [EndTime] nvarchar(255) NULL,
    [ETA] nvarchar(255) NULL,
    [ETD] nvarchar(255) NULL,
    [ExcludeCommission] bit NOT NULL DEFAULT (0),
    [ExcludeForeignPricePDF] bit NOT NULL DEFAULT (0),
    [ExcludeLocalPricePDF] bit NOT NULL DEFAULT (0),
    [ForceLongStayRule] bit NOT NULL DEFAULT (0),
    [FromOwnWebsite] bit NOT NULL DEFAULT (0),
    [FromVenueID] int NULL,
    [Group_ReservationID] int NULL,
    [GroupName] nvarchar(255) NULL,
    [GuestPays] bit NOT NULL DEFAULT (0),
    [HasVirtualCardPayment] bit NOT NULL DEFAULT (0),
    [HoldExpire] datetime NULL,
    [IgnoreAuto] bit NOT NULL DEFAULT (0),
    [IntChecked] bit NOT NULL DEFAULT (0),
    [InternationalGroundHandler] nvarchar(255) NULL,
    [IntTourOperatorID] int NULL,
    [Is24Hours] bit NOT NULL DEFAULT (0),
    [IsActive] bit NOT NULL DEFAULT (0),
    [IsAutoCancel] bit NOT NULL DEFAULT (0),
    [IsConference] bit NOT NULL DEFAULT (0),
    [IsConfRoom] bit NOT NULL DEFAULT (0),
    [IsConverted] bit NOT NULL DEFAULT (0),
    [IsTentative] bit NOT NULL DEFAULT (0),
    [KeyCardCreated] bit NOT NULL DEFAULT (0),
    [LocalGroundHandler] nvarchar(255) NULL,
    [MarketCategoryID] int NULL,
    [NoChargeChild1] bit NOT NULL DEFAULT (0),
    [NoChargeChild2] bit NOT NULL DEFAULT (0),
    [NoChargeChild3] bit NOT NULL DEFAULT (0),
    [NoChargeExtraAdult] bit NOT NULL DEFAULT (0),
    [NoChargeSharingAdult] bit NOT NULL DEFAULT (0),
    [NoChargeSingleAdult] bit NOT NULL DEFAULT (0),
    [NoChargeUnitPrice] bit NOT NULL DEFAULT (0),
    [NoMove] bit NOT NULL DEFAULT (0),
    [NoShow] bit NOT NULL DEFAULT (0),
    [OnlineCommissionAmount] decimal(18,4) NULL DEFAULT (0),
    [OnlineCommissionDeducted] bit NOT NULL DEFAULT (0),
    [OnlineCommissionPerc] decimal(18,4) NULL DEFAULT (0),
    [OnlineDepositTotal] decimal(18,4) NULL DEFAULT (0),
    [Other_AccountID] int NULL,
    [Payment_ContactID] int NULL,
    [POSBlock] bit NOT NULL DEFAULT (0),
    [PricePerdayChild1] decimal(18,4) NULL DEFAULT (0),
    [PricePerdayChild2] decimal(18,4) NULL DEFAULT (0),
    [PricePerdayChild3] decimal(18,4) NULL DEFAULT (0),
    [PricePerdayExtraAdult] decimal(18,4) NULL DEFAULT (0),
    [PricePerDaySharing] decimal(18,4) NULL DEFAULT (0),
    [PricePerdaySingle] decimal(18,4) NULL DEFAULT (0),
    [PricePerdayUnit] decimal(18,4) NULL DEFAULT (0),
    [ProductID] int NULL,
    [RateNameID] int NULL,
    [RateTotal] money NULL DEFAULT (0),
    [ReferalID] int NULL,
    [Remarks] nvarchar(max) NULL,
    [ReservationReasonID] int NULL,
    [ReservationStatusID] int NULL,
    [ReservationText3ID] int NULL,
    [ReservationTypeID] int NULL,
    [Responsible_UserID] int NULL,
    [Restored_ReservationID] int NULL,
    [SpecialColor] bit NOT NULL DEFAULT (0),
    [Split_ReservationID] int NULL,
    [StartTime] nvarchar(255) NULL,
    [SurveyManualControl] bit NOT NULL DEFAULT (0),
    [SurveyUploaded] bit NOT NULL DEFAULT (0),
    [TempStorage] bit NOT NULL DEFAULT (0),
    [UserField1] nvarchar(255) NULL,
    [UserField2] bit NOT NULL DEFAULT (0),
    [UserField3] nvarchar(255) NULL,
    [UserID] int NULL,
    [VATRegNo] nvarchar(255) NULL,
    [VCCCardNumber] nvarchar(255) NULL,
    [VCCChargedAmount] decimal(18,4) NULL DEFAULT (0),
    [VCCChargeEndDate] datetime NULL,
    [VCCChargeStartDate] datetime NULL,
    [VCCExpireDate] nvarchar(255) NULL,
    [VCCMaxAmount] decimal(18,4) NULL DEFAULT (0),
    [VCCSeriesCode] nvarchar(255) NULL,
    [VenueID] int NULL,
    [VirtualCC] bit NOT NULL DEFAULT (0),
    [Voucher] nvarchar(255) NULL,
    [WebGroupGUIDno] nvarchar(255) NULL,
    [WebGUIDno] uniqueidentifier NULL,
    [WebResNumber] nvarchar(255) NULL,
    [WebUpdated] bit NOT NULL DEFAULT (0)
)
GO
CREATE TABLE [dbo].[SdSalesRecon] (
    [SalesReconID] int NOT NULL PRIMARY KEY,
    [ClosingBalance] decimal(18,4) NULL DEFAULT (0),
    [CreatedDate] datetime NULL,
    [CreatedUserID] int NULL,
    [DateExported] datetime NULL,
    [DayEndTotal] decimal(18,4) NULL DEFAULT (0),
    [DebtorAmount] decimal(18,4) NULL DEFAULT (0),
    [DebtorLedger_Closing] decimal(18,4) NULL DEFAULT (0),
    [DebtorLedger_Opening] decimal(18,4) NULL DEFAULT (0),
    [DepositAmount] decimal(18,4) NULL DEFAULT (0),
    [DepositLedger_Closing] decimal(18,4) NULL DEFAULT (0),
    [DepStillToAllocate] decimal(18,4) NULL DEFAULT (0),
    [GuestAmount] decimal(18,4) NULL DEFAULT (0),
    [InHouseLedger_Closing] decimal(18,4) NULL DEFAULT (0),
    [OpeningBalance] decimal(18,4) NULL DEFAULT (0),
    [SalesReconDate] datetime NULL,
    [TB_Closing] decimal(18,4) NULL DEFAULT (0),
    [TB_Deposit] decimal(18,4) NULL DEFAULT (0),
    [TB_GuestLedgerClosingBalance] decimal(18,4) NULL DEFAULT (0),
    [TB_HotelClosingBalance] decimal(18,4) NULL DEFAULT (0),
    [TB_NonRevenue] decimal(18,4) NULL DEFAULT (0),
    [TB_Opening] decimal(18,4) NULL DEFAULT (0),
    [TB_Revenue] decimal(18,4) NULL DEFAULT (0),
    [TotalExpenses] decimal(18,4) NULL DEFAULT (0),
    [TotalPayments] decimal(18,4) NULL DEFAULT (0),
    [TotalSales] decimal(18,4) NULL DEFAULT (0)
)
GO
CREATE TABLE [dbo].[SdSearches] (
    [SearchID] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(255) NULL,
    [SearchString] nvarchar(255) NULL,
    [TableName] nvarchar(255) NULL
)
GO
CREATE TABLE [dbo].[SdSearchRows] (
    [SearchRowID] int NOT NULL PRIMARY KEY,
    [Comparison] int NULL,
    [Field] nvarchar(255) NULL,
    [SearchID] int NULL,
    [ValueDate] datetime NULL,
    [ValueText] nvarchar(max) NULL
)
GO
CREATE TABLE [dbo].[SdSurveys] (
    [SurveyID] int NOT NULL PRIMARY KEY,
    [BDCReviewID] nvarchar(255) NULL,
    [CleanScore] real NULL,
    [ComfortScore] real NULL,
    [CompletedDate] datetime NULL,
    [ContactID] int NULL,
    [DateReplied] datetime NULL,
    [FacilitiesScore] real NULL,
    [HotelCode] nvarchar(255) NULL,
    [Link] nvarchar(255) NULL,
    [LocationScore] real NULL,
    [Negative] nvarchar(255) NULL,
    [Positive] nvarchar(255) NULL,
    [RepliedUserID] int NULL,
    [Reply] nvarchar(255) NULL,
    [ReservationID] int NULL,
    [Result1] int NULL,
    [Result2] int NULL,
    [Result3] int NULL,
    [Reviewer] nvarchar(255) NULL,
    [ReviewerIsGenius] bit NOT NULL DEFAULT (0),
    [ReviewHeader] nvarchar(max) NULL,
    [ReviewScore] real NULL,
    [ServiceScore] real NULL,
    [Source] nvarchar(255) NULL,
    [StaffScore] real NULL,
    [ValueScore] real NULL,
    [VenueID] int NULL
)
GO
-- the telephone call-logger setup of a venue (009 TelInfo.SaveInfo/LoadAll): the call record layout, one row per venue
CREATE TABLE [dbo].[SdTelSetup] (
    [TelSetupID] int NULL,
    [ProductID] int NULL,
    [VenueID] int NULL,
    [PosFileType] int NULL,
    [FileName] nvarchar(255) NULL,
    [Delimiter] nvarchar(255) NULL,
    [DialType] nvarchar(255) NULL,
    [DateCol] int NOT NULL DEFAULT 0,
    [NumberCol] int NOT NULL DEFAULT 0,
    [DurationCol] int NOT NULL DEFAULT 0,
    [CostCol] int NOT NULL DEFAULT 0,
    [ExtentionCol] int NOT NULL DEFAULT 0,
    [TypeCol] int NOT NULL DEFAULT 0,
    [DateLen] int NOT NULL DEFAULT 0,
    [NumberLen] int NOT NULL DEFAULT 0,
    [DurationLen] int NOT NULL DEFAULT 0,
    [CostLen] int NOT NULL DEFAULT 0,
    [ExtentionLen] int NOT NULL DEFAULT 0,
    [TypeLen] int NOT NULL DEFAULT 0,
    [UnUsedExts] nvarchar(max) NULL,
    [TellePhoneType] int NULL,
    [BlockedRoomPath] nvarchar(255) NULL,
    [EnableRoomBlocking] bit NOT NULL DEFAULT (0)
)
GO
CREATE TABLE [dbo].[SdTelTransactions] (
    [TelTransactionID] int NOT NULL PRIMARY KEY,
    [AccountID] int NULL,
    [Cost] decimal(18,4) NULL DEFAULT (0),
    [Description] nvarchar(max) NULL,
    [EffDate] datetime NULL,
    [Extention] int NULL,
    [IsPosted] bit NOT NULL DEFAULT (0),
    [PosName] nvarchar(255) NULL,
    [ReservationID] int NULL,
    [TaxAmount] decimal(18,4) NULL DEFAULT (0)
)
GO
-- Time and attendance: one row per clocking (BelraBex.TimeAndAttendance). An open shift has DateTimeClockout at the
-- datetime maximum; the original times stay at the minimum / maximum until a supervisor changes a time.
CREATE TABLE [dbo].[SdTimeAndAttendance] (
    [TimeAndAttendanceID] int NOT NULL PRIMARY KEY,
    [UserID] int NOT NULL,
    [DateTimeClockin] datetime NOT NULL,
    [DateTimeClockout] datetime NOT NULL DEFAULT ('9999-12-31T23:59:59.997'),
    [ClockOutUserID] int NOT NULL DEFAULT (0),
    [OriginalClockInDate] datetime NOT NULL DEFAULT ('1753-01-01T00:00:00'),
    [OriginalClockOutDate] datetime NOT NULL DEFAULT ('9999-12-31T23:59:59.997'),
    [ChangedClockInUserID] int NOT NULL DEFAULT (0),
    [ChangedClockOutUserID] int NOT NULL DEFAULT (0),
    [Rate] decimal(18,4) NOT NULL DEFAULT (0)
)
GO
CREATE TABLE [dbo].[SdTransactions] (
    [TransactionID] int NOT NULL PRIMARY KEY,
    [AccountID] int NULL,
    [Activitar_BasketToken] nvarchar(255) NULL,
    [Activitar_BookingToken] nvarchar(255) NULL,
    [Activitar_IntegratorReference] nvarchar(255) NULL,
    [Adults] smallint NULL,
    [Amount] decimal(18,4) NULL DEFAULT (0),
    [AmountInclLevies] money NULL DEFAULT (0),
    [BankDate] datetime NULL,
    [Barcode] nvarchar(255) NULL,
    [Cancel_TransactionID] int NULL,
    [CashChangeAmount] money NULL DEFAULT (0),
    [CashUpNumber] int NULL,
    [CategoryID] int NULL,
    [Change_TransactionID] int NULL,
    [Change_UserID] int NULL,
    [ChangeReason] nvarchar(max) NULL,
    [ChargedByUserID] int NULL,
    [Child1] smallint NULL,
    [Child2] smallint NULL,
    [Child3] smallint NULL,
    [Comm_TransactionID] int NULL,
    [Comments] nvarchar(max) NULL,
    [CommissionPaid] bit NOT NULL DEFAULT (0),
    [Conf_ReservationID] int NULL,
    [ConsumedIndicator] bit NOT NULL DEFAULT (0),
    [ContactID] int NULL,
    [CostPrice] decimal(18,4) NULL DEFAULT (0),
    [CreditCardReference] nvarchar(255) NULL,
    [CreditNote_InvoiceID] int NULL,
    [CreditNoteID] int NULL,
    [CreditNotePaid] bit NOT NULL DEFAULT (0),
    [CRS_DateCreated] datetime NULL,
    [CRS_TransactionID] int NULL,
    [CRSChargeNo] decimal(18,4) NULL DEFAULT (0),
    [CRSPaymentNo] nvarchar(255) NULL,
    [DateCashedUp] datetime NULL,
    [DateChanged] datetime NULL,
    [DateCreated] datetime NULL,
    [DateEffective] datetime NULL,
    [Debtors_DayEnd] int NULL,
    [ESDVerificationCode] nvarchar(255) NULL,
    [ExcludeMonthEnds] bit NOT NULL DEFAULT (0),
    [ExpenseTypeID] int NULL,
    [ExportDate] datetime NULL,
    [ForexAmount] money NULL DEFAULT (0),
    [ForexCurrencyID] int NULL,
    [ForexExchangeRate] money NULL DEFAULT (0),
    [ForexSymbol] nvarchar(255) NULL,
    [HasBeenPlated] bit NOT NULL DEFAULT (0),
    [InHouse_DayEnd] int NULL,
    [InvoiceID] int NULL,
    [InvRecp] nvarchar(255) NULL,
    [IsCashSale] bit NOT NULL DEFAULT (0),
    [IsIncome] bit NOT NULL DEFAULT (0),
    [IsLongStay] bit NOT NULL DEFAULT (0),
    [IsOpenBalance] bit NOT NULL DEFAULT (0),
    [IsPOSDouble] bit NOT NULL DEFAULT (0),
    [IsPOSPrinted] bit NOT NULL DEFAULT (0),
    [IsPostedToNightsBridge] bit NOT NULL DEFAULT (0),
    [IsPostedToSocket] bit NOT NULL DEFAULT (0),
    [IsPrePaid] bit NOT NULL DEFAULT (0),
    [IsStockProcessed] bit NOT NULL DEFAULT (0),
    [IsTransferred] bit NOT NULL DEFAULT (0),
    [LevyID] int NULL,
    [LevySource_TransactionID] int NULL,
    [MainCategoryID] int NULL,
    [MainSubCategoryID] int NULL,
    [MealCategoryTimeID] int NULL,
    [Modifier_TransactionID] int NULL,
    [ModifierExpenseTranID] int NULL,
    [ModifierRuleID] int NULL,
    [MonthEndID] int NULL,
    [Original_AccountID] int NULL,
    [Originator_UserID] int NULL,
    [Override_UserID] int NULL,
    [Package_RateNameID] int NULL,
    [PackageGroupID] int NULL,
    [Pastel_ExportID] int NULL,
    [PaymentTypeID] int NULL,
    [PayoutReason] nvarchar(max) NULL,
    [POSComment] nvarchar(max) NULL,
    [PosRateRuleApplied] bit NOT NULL DEFAULT (0),
    [POSRateRuleID] int NULL,
    [POSRateRuleLinkID] int NULL,
    [POSReceipt] nvarchar(255) NULL,
    [POSRevenueID] int NULL,
    [PosRuleCategoryID] int NULL,
    [PosTabID] int NULL,
    [POSTerminalIDs] nvarchar(255) NULL,
    [ProcessMessage] nvarchar(max) NULL,
    [ProductID] int NULL,
    [ProductTypeType] tinyint NULL,
    [PromotionalValue] money NULL DEFAULT (0),
    [Quantity] decimal(18,4) NULL DEFAULT (0),
    [RateNameID] int NULL,
    [RateType] tinyint NULL,
    [RecipeCredit_TransactionID] int NULL,
    [RecipeExclusions] nvarchar(255) NULL,
    [Refund_Amount] decimal(18,4) NULL DEFAULT (0),
    [Refund_Comment] nvarchar(max) NULL,
    [Refund_Date] datetime NULL,
    [Refund_TransactionID] int NULL,
    [Refund_UserID] int NULL,
    [ReservationID] int NULL,
    [RetainedCreditSource_TransactionID] int NULL,
    [ReturnedDate] datetime NULL,
    [ReturnedReason] nvarchar(max) NULL,
    [ReturnedType] tinyint NULL,
    [Reversed_CashUpNumber] int NULL,
    [Reversed_MonthEndID] int NULL,
    [Reversed_SalesReconID] int NULL,
    [Room_ProductID] int NULL,
    [SalesDepartmentID] int NULL,
    [SalesReconID] int NULL,
    [Stock_ProductID] int NULL,
    [StockExcluded] bit NOT NULL DEFAULT (0),
    [StockUpdated] bit NOT NULL DEFAULT (0),
    [StorageAreaID] int NULL,
    [SubCategoryID] int NULL,
    [Tax] decimal(18,4) NULL DEFAULT (0),
    [Tax1] decimal(18,4) NULL DEFAULT (0),
    [Tax1_TaxID] int NULL,
    [Tax1Perc] float NULL,
    [Tax2] decimal(18,4) NULL DEFAULT (0),
    [Tax2Perc] float NULL,
    [Tax3] decimal(18,4) NULL DEFAULT (0),
    [Tax3Perc] float NULL,
    [Tax4] decimal(18,4) NULL DEFAULT (0),
    [Tax4Perc] float NULL,
    [Tax5] decimal(18,4) NULL DEFAULT (0),
    [Tax5Perc] float NULL,
    [TaxLabel] nvarchar(255) NULL,
    [TaxTypeID] int NULL,
    [TerminalID] nvarchar(255) NULL,
    [TerminalName] nvarchar(255) NULL,
    [Tip_AccountID] int NULL,
    [Tip_TransactionID] int NULL,
    [Tip_UserID] int NULL,
    [TipPaid] bit NOT NULL DEFAULT (0),
    [TipPaid_TransactionID] int NULL,
    [Tomsa_TransactionID] int NULL,
    [TransferedFrom_ReservationID] int NULL,
    [UnitPrice] decimal(18,4) NULL DEFAULT (0),
    [UserID] int NULL,
    [VenueID] int NULL,
    [WriteOff_InvoiceID] int NULL,
    [ZapperID] int NULL
)
GO
CREATE TABLE [dbo].[SdTreeLayouts] (
    [TreeLayoutID] int NOT NULL PRIMARY KEY,
    [Description] nvarchar(max) NULL,
    [LayoutNum] int NULL,
    [LayoutStr] nvarchar(255) NULL,
    [VenueID] int NULL
)
GO
CREATE TABLE [dbo].[SdTreeNodes] (
    [TreeNodeID] int NOT NULL PRIMARY KEY,
    [AppsNotAllowed] nvarchar(255) NULL,
    [Description] nvarchar(max) NULL,
    [ImageIndex] int NULL,
    [Name] nvarchar(255) NULL,
    [Package_RateNameID] int NULL,
    [ParentNode] int NULL,
    [ProductID] int NULL,
    [ProductTypeID] int NULL,
    [Sequence] int NULL,
    [TreeNumber] int NULL,
    [VenueID] int NULL
)
GO
-- PrefCellSize/PrefRoomDescSize, read by SdlUser.Load without a NULL check, default to SdlUser's 18 and 160; AuthApps (cast to
-- Enums.ShAppTypes) to 0, no app.
CREATE TABLE [dbo].[SdUsers] (
    [UserID] int NOT NULL PRIMARY KEY,
    [AcceptedTerms] bit NOT NULL DEFAULT (0),
    [AuthApps] int NULL DEFAULT (0),
    [AutoLogOffTime] int NULL,
    [AutoLogout] bit NOT NULL DEFAULT (0),
    [CommCalculateExclTaxes] bit NOT NULL DEFAULT (0),
    [CommDeductCCPerc] float NULL,
    [CommInclConfExtras] bit NOT NULL DEFAULT (0),
    [CommInclResExtras] bit NOT NULL DEFAULT (0),
    [CommPercOnAccomSales] float NULL,
    [CommPercOnConfSales] float NULL,
    [CommPercOnPosSales] float NULL,
    [FingerPrintImage1] varbinary(max) NULL,
    [FingerPrintImage2] varbinary(max) NULL,
    [FingerPrintImage3] varbinary(max) NULL,
    [Firstname] nvarchar(255) NULL,
    [FloatAmount] decimal(18,4) NULL DEFAULT (0),
    [FloatControl] bit NOT NULL DEFAULT (0),
    [IsActive] bit NOT NULL DEFAULT (0),
    [IsSuperUser] bit NOT NULL DEFAULT (0),
    [Last_VenueID] int NULL,
    [LastLogin] datetime NULL,
    [Lastname] nvarchar(255) NULL,
    [MaySwitchVenues] bit NOT NULL DEFAULT (0),
    [Password] varbinary(max) NULL,
    [PerHourRate] decimal(18,4) NULL DEFAULT (0),
    [Pref3DView] bit NOT NULL DEFAULT (0),
    [PrefCellSize] tinyint NULL DEFAULT (18),
    [PrefRoomDescSize] tinyint NULL DEFAULT (160),
    [PrefRoomsVisibleSimultaneously] int NULL,
    [PrefShowGroupName] bit NOT NULL DEFAULT (0),
    [PrefShowName] bit NOT NULL DEFAULT (0),
    [PrefShowSurname] bit NOT NULL DEFAULT (0),
    [PrefTheme] int NULL,
    [PrefTreeView] nvarchar(255) NULL,
    [RecentCMSFolios] nvarchar(max) NULL,
    [RecentFolios] nvarchar(max) NULL,
    [RefreshSpeed] int NULL,
    [RibbonSettings] nvarchar(max) NULL,
    [RibbonSettingsCMS] nvarchar(max) NULL,
    [RibbonSettingsCSS] nvarchar(max) NULL,
    [ThemeSelection] int NULL,
    [TimeAndAttendance] bit NOT NULL DEFAULT (0),
    [Username] nvarchar(255) NULL,
    [WebHomePageID] int NULL
)
GO
-- The settings that SdlVenueInfo.Load reads without a NULL check default to the values its constructor gives.
CREATE TABLE [dbo].[SdVenues] (
    [VenueID] int NOT NULL PRIMARY KEY,
    [AccAnalysisTypeDescription] nvarchar(max) NULL,
    [AccountID] int NULL,
    [AccountingAnalysisTypeID] nvarchar(255) NULL,
    [AccountingCompanyName] nvarchar(255) NULL,
    [AccountingSystemType] int NULL,
    [AccountNumber] nvarchar(255) NULL,
    [ActivateForeignCurrency] bit NOT NULL DEFAULT (0),
    [ActivateMajesticInterface] bit NOT NULL DEFAULT (0),
    [ActivateSurveyInterface] bit NOT NULL DEFAULT (0),
    [ActiveOutsInPOS] bit NOT NULL DEFAULT (0),
    [AddressPostalAddress] nvarchar(max) NULL,
    [AddressPostalCity] nvarchar(max) NULL,
    [AddressPostalCntryID] int NULL,
    [AddressPostalCode] nvarchar(max) NULL,
    [AddressPostalProv] nvarchar(max) NULL,
    [AddressWorkAddress] nvarchar(max) NULL,
    [AddressWorkCity] nvarchar(max) NULL,
    [AddressWorkCntryID] int NULL,
    [AddressWorkCode] nvarchar(max) NULL,
    [AddressWorkProv] nvarchar(max) NULL,
    [AdminFirstName] nvarchar(255) NULL,
    [AdminLastName] nvarchar(255) NULL,
    [AirportCode] nvarchar(255) NULL,
    [AirportName] nvarchar(255) NULL,
    [AllocateSupervisorPaymentsToWaiter] bit NOT NULL DEFAULT (0),
    [AllocationDays] tinyint NULL DEFAULT (7),
    [AllowCheckOutWithoutPayments] bit NOT NULL DEFAULT (0),
    [AllowCRSHistory] bit NOT NULL DEFAULT (0),
    [AllowDuplicateKeyCards] bit NOT NULL DEFAULT (0),
    [AllowInvoiceCancel] bit NOT NULL DEFAULT (0),
    [AllowPayLater] bit NOT NULL DEFAULT (0),
    [AllowSMSWebservice] bit NOT NULL DEFAULT (0),
    [AllowTransEditAny] bit NOT NULL DEFAULT (0),
    [AllowTransReverseAny] bit NOT NULL DEFAULT (0),
    [AlternativeCurrencyName] nvarchar(255) NULL,
    [AmountAcquired] decimal(18,4) NULL DEFAULT (0),
    [AnniversaryEmailSubject] nvarchar(255) NULL,
    [AnniversaryMessage] nvarchar(max) NULL,
    [AttachPhotoButtonText] nvarchar(max) NULL,
    [Attractions] nvarchar(max) NULL,
    [AutoCancelReservations] bit NOT NULL DEFAULT (0),
    [AutoInvoiceBanking] bit NOT NULL DEFAULT (0),
    [AutoInvoiceCancel] bit NOT NULL DEFAULT (0),
    [AutoInvoicePackage] bit NOT NULL DEFAULT (0),
    [AutoInvPostedDebtorsFromPOS] bit NOT NULL DEFAULT (0),
    [AutoLogoutTime] int NULL,
    [AutomatedEmailMessage] nvarchar(max) NULL,
    [AutomatedNotifyEmail1] nvarchar(255) NULL,
    [AutomatedNotifyEmail2] nvarchar(255) NULL,
    [AutomateTransactions] bit NOT NULL DEFAULT (0),
    [AutomateTransactionsAtDayEnd] bit NOT NULL DEFAULT (0),
    [AutoMoveTempBookings] bit NOT NULL DEFAULT (0),
    [AutoSendAccomConfirmation] bit NOT NULL DEFAULT (0),
    [AutoSendConfConfirmation] bit NOT NULL DEFAULT (0),
    [BackupSetting] int NULL,
    [BadDebtTaxCode] int NULL,
    [BankAccountHolder] nvarchar(255) NULL,
    [BankAccountNumber] nvarchar(255) NULL,
    [BankAccountTypeID] int NULL,
    [BankBranchCode] nvarchar(255) NULL,
    [BankBranchName] nvarchar(255) NULL,
    [BankName] nvarchar(255) NULL,
    [BankSwiftCode] nvarchar(255) NULL,
    [BDCReviewUserID] int NULL,
    [BirthdayEmailSubject] nvarchar(255) NULL,
    [BirthdayMessage] nvarchar(max) NULL,
    [BlockPos] bit NOT NULL DEFAULT (0),
    [BookingcomMessage] nvarchar(max) NULL,
    [BookingComVenueName] nvarchar(255) NULL,
    [BOSinCMS] bit NOT NULL DEFAULT (0),
    [BOSinRES] bit NOT NULL DEFAULT (0),
    [BreakfastEndTime] nvarchar(255) NULL,
    [BreakfastPrice] decimal(18,4) NULL DEFAULT (0),
    [Brochure_ImageID] int NULL,
    [CalendarDisplay] nvarchar(255) NULL,
    [CancellationPolicy] nvarchar(max) NULL,
    [CancellationPolicyConference] nvarchar(max) NULL,
    [CancelResWithPayments] bit NOT NULL DEFAULT (0),
    [CasualInvoiceBanking] bit NOT NULL DEFAULT (0),
    [CasualInvoiceCancel] bit NOT NULL DEFAULT (0),
    [CasualInvoicePackage] bit NOT NULL DEFAULT (0),
    [CasualProformaBanking] bit NOT NULL DEFAULT (0),
    [CasualProformaCancel] bit NOT NULL DEFAULT (0),
    [CasualProformaPackage] bit NOT NULL DEFAULT (0),
    [CCardCVVCode] nvarchar(255) NULL,
    [CCardExpMonth] tinyint NULL,
    [CCardExpYear] smallint NULL,
    [CCardHolderName] nvarchar(255) NULL,
    [CCardNumber] nvarchar(255) NULL,
    [CCardTypeID] int NULL,
    [CheckInEmailSMSBody] nvarchar(max) NULL,
    [CheckInEmailSubject] nvarchar(255) NULL,
    [CheckOutWithoutInvoice] bit NOT NULL DEFAULT (0),
    [Child1Text] nvarchar(max) NULL,
    [Child2Text] nvarchar(max) NULL,
    [Child3Text] nvarchar(max) NULL,
    [ChildPolicy] nvarchar(max) NULL,
    [ChildPolicy2] nvarchar(max) NULL,
    [CMSAutomateAccomChg] bit NOT NULL DEFAULT (0),
    [CMSAutomateConfChg] bit NOT NULL DEFAULT (0),
    [CMSStartMonday] bit NOT NULL DEFAULT (0),
    [CMSTimeArrive] nvarchar(255) NULL DEFAULT (N'07:00'),
    [CMSTimeDepart] nvarchar(255) NULL DEFAULT (N'20:00'),
    [CommAutomate] bit NOT NULL DEFAULT (0),
    [CommOnAccomOnly] bit NOT NULL DEFAULT (0),
    [CommOnInvoice] bit NOT NULL DEFAULT (0),
    [CompanyName] nvarchar(255) NULL,
    [CompanyRegNo] nvarchar(255) NULL,
    [CompanyStatementBanking] bit NOT NULL DEFAULT (0),
    [CompanyStatementCancel] bit NOT NULL DEFAULT (0),
    [ConfDepositAccomConfOnly] bit NOT NULL DEFAULT (0),
    [ConfDepositDays] smallint NULL DEFAULT (-30),
    [ConfDepositPercentage] real NULL DEFAULT (15),
    [Conference_RateNameID] int NULL,
    [ConfirmCompanyDocumentID] int NULL,
    [ConfirmGroupCompanyDocumentID] int NULL,
    [ConfirmGroupGuestDocumentID] int NULL,
    [ConfirmGuestDocumentID] int NULL,
    [ConfPaymentDays] smallint NULL DEFAULT (-30),
    [ConfPaymentPercentage] real NULL DEFAULT (15),
    [ContactDatabaseName] nvarchar(255) NULL,
    [ContactDatabaseServer] nvarchar(255) NULL,
    [ContactText1] nvarchar(255) NULL,
    [ContactText2] nvarchar(255) NULL,
    [ConvertCustomDocsPDF] bit NOT NULL DEFAULT (0),
    [CRSActive] nvarchar(255) NULL,
    [CRSAddress] nvarchar(max) NULL,
    [CRSFullControl] nvarchar(255) NULL,
    [CRSTimerSpeed] int NULL,
    [CurrencyNumber] int NULL,
    [CurrencySymbol] nvarchar(10) NULL,
    [DayEndPaymentsByCaptureDate] bit NOT NULL DEFAULT (0),
    [DebtorInvoiceBanking] bit NOT NULL DEFAULT (0),
    [DebtorInvoiceCancel] bit NOT NULL DEFAULT (0),
    [DebtorInvoicePackage] bit NOT NULL DEFAULT (0),
    [DebtorProformaBanking] bit NOT NULL DEFAULT (0),
    [DebtorProformaCancel] bit NOT NULL DEFAULT (0),
    [DebtorProformaPackage] bit NOT NULL DEFAULT (0),
    [DefaultCMSCalenderView] int NULL,
    [DefaultCountryID] int NULL DEFAULT (0),
    [DefaultTitleID] int NULL DEFAULT (0),
    [DepositAccomOnly] bit NOT NULL DEFAULT (0),
    [DepositAccType] int NULL DEFAULT (-1),
    [DepositBanking] bit NOT NULL DEFAULT (0),
    [DepositCancel] bit NOT NULL DEFAULT (0),
    [DepositDateType] int NULL DEFAULT (0),
    [DepositDays] smallint NULL,
    [DepositFormat] int NULL DEFAULT (0),
    [DepositHeader] nvarchar(max) NULL,
    [DepositLessComm] bit NOT NULL DEFAULT (0),
    [DepositMessage] nvarchar(max) NULL,
    [DepositPackage] bit NOT NULL DEFAULT (0),
    [DepositPercentage] real NULL,
    [DinnerEndTime] nvarchar(255) NULL,
    [DinnerStartTime] nvarchar(255) NULL,
    [Directions] nvarchar(max) NULL,
    [DisallowUpgrade] bit NOT NULL DEFAULT (0),
    [DisplayUnitsLeft] bit NOT NULL DEFAULT (0),
    [DistFromAirport] nvarchar(255) NULL,
    [DoAutoSendDocs] bit NOT NULL DEFAULT (0),
    [DormsFrom] decimal(18,4) NULL DEFAULT (0),
    [DrawStockFromMainStorage] bit NOT NULL DEFAULT (0),
    [EGuestMessage] nvarchar(max) NULL,
    [eGuestSurvPDW] nvarchar(255) NULL,
    [eGuestSurvUID] int NULL,
    [eGuestText] nvarchar(max) NULL,
    [EmailManager] nvarchar(255) NULL,
    [EmployeeDoNotify] bit NOT NULL DEFAULT (0),
    [EmployeeGroupDoNotify] bit NOT NULL DEFAULT (0),
    [EmployeeNotifyGroupID] int NULL,
    [EmployeeNotifyID] int NULL,
    [EnforceBussinessSource] bit NOT NULL DEFAULT (0),
    [EnforceCarReg1] bit NOT NULL DEFAULT (0),
    [EnforceContactText1] bit NOT NULL DEFAULT (0),
    [EnforceContactText2] bit NOT NULL DEFAULT (0),
    [EnforceEmail] bit NOT NULL DEFAULT (0),
    [EnforceFax] bit NOT NULL DEFAULT (0),
    [EnforceFname] bit NOT NULL DEFAULT (0),
    [EnforceImageMessage] nvarchar(max) NULL,
    [EnforceLname] bit NOT NULL DEFAULT (0),
    [EnforceMobile] bit NOT NULL DEFAULT (0),
    [EnforceNationality] bit NOT NULL DEFAULT (0),
    [EnforceOnCheckIn] bit NOT NULL DEFAULT (0),
    [EnforceOnlineAddress] bit NOT NULL DEFAULT (0),
    [EnforceOnlineBusinessSource] bit NOT NULL DEFAULT (0),
    [EnforceOnlineIDPassport] bit NOT NULL DEFAULT (0),
    [EnforceOnlineMobileNo] bit NOT NULL DEFAULT (0),
    [EnforceOnlineModeOfTravel] bit NOT NULL DEFAULT (0),
    [EnforceOnlineNationality] bit NOT NULL DEFAULT (0),
    [EnforceOnlineTelNo] bit NOT NULL DEFAULT (0),
    [EnforcePhotoMessage] nvarchar(max) NULL,
    [EnforceProvinceState] bit NOT NULL DEFAULT (0),
    [EnforceReason] bit NOT NULL DEFAULT (0),
    [EnforceReservationText1] bit NOT NULL DEFAULT (0),
    [EnforceReservationText2] bit NOT NULL DEFAULT (0),
    [EnforceReservationText3] bit NOT NULL DEFAULT (0),
    [EnforceReservationText4] bit NOT NULL DEFAULT (0),
    [EnforceTelNo] bit NOT NULL DEFAULT (0),
    [EnforceType] bit NOT NULL DEFAULT (0),
    [EnforceVoucherNumber] bit NOT NULL DEFAULT (0),
    [ESDActive] bit NOT NULL DEFAULT (0),
    [ESDDeviceID] int NULL,
    [ESDHostName] nvarchar(255) NULL,
    [ESDPort] int NULL,
    [ESDPosSerialNumber] nvarchar(255) NULL,
    [ESDPosVendor] nvarchar(255) NULL,
    [ESDStartDate] datetime NULL,
    [ESDTerminalID] nvarchar(255) NULL,
    [EstID] int NULL,
    [EventsActivities] nvarchar(255) NULL,
    [EverlyticAPIKey] nvarchar(255) NULL,
    [EverlyticUserName] nvarchar(255) NULL,
    [ExpiryValue] nvarchar(max) NULL,
    [ExportPath] nvarchar(max) NULL,
    [ExtWebsites] nvarchar(255) NULL,
    [Facilities_ImageID] int NULL,
    [FacilitiesProvided] nvarchar(max) NULL,
    [FixCommission] bit NOT NULL DEFAULT (0),
    [Font] nvarchar(255) NULL,
    [ForceCashupsBeforeDayEnd] bit NOT NULL DEFAULT (0),
    [ForceDayEndDays] int NULL,
    [ForceDeposit] bit NOT NULL DEFAULT (0),
    [ForceDepositPayment] bit NOT NULL DEFAULT (0),
    [ForceRateAsk] bit NOT NULL DEFAULT (0),
    [ForceTaxSelection] bit NOT NULL DEFAULT (0),
    [ForeignCurrencyID] int NULL,
    [ForexDate] datetime NULL,
    [GDCCharacter] nvarchar(255) NULL,
    [GenAccommFromRates] bit NOT NULL DEFAULT (0),
    [GenerateAllDays] bit NOT NULL DEFAULT (0),
    [GOAText] nvarchar(max) NULL,
    [GoogleHotelActivated] bit NOT NULL DEFAULT (0),
    [GoogleHotelLinked] bit NOT NULL DEFAULT (0),
    [GoogleHotelPropertyName] nvarchar(255) NULL,
    [GoogleMapsPin] nvarchar(255) NULL,
    [GOSMsgCellNo] nvarchar(255) NULL,
    [GuestIdentification] bit NOT NULL DEFAULT (0),
    [GuestStatementBanking] bit NOT NULL DEFAULT (0),
    [GuestStatementCancel] bit NOT NULL DEFAULT (0),
    [HasRestaurant] bit NOT NULL DEFAULT (0),
    [IgnoreDatesOnCheckInAppSearch] bit NOT NULL DEFAULT (0),
    [IndemnityText] nvarchar(max) NULL,
    [InformArrivalTime] bit NOT NULL DEFAULT (0),
    [Int_UserID] int NULL,
    [InvoiceArrivalDepartDateCheck] bit NOT NULL DEFAULT (0),
    [InvoiceBanking] bit NOT NULL DEFAULT (0),
    [InvoiceCancel] bit NOT NULL DEFAULT (0),
    [InvoiceDescAcc] nvarchar(255) NULL DEFAULT (N'Accommodation'),
    [InvoiceDescNonAcc] nvarchar(255) NULL DEFAULT (N'Extras'),
    [InvoiceDetailedConfAccDesc] bit NOT NULL DEFAULT (0),
    [InvoiceDisplayAcc] int NULL DEFAULT (2),
    [InvoiceDisplayNonAcc] int NULL,
    [InvoiceDisplayPayExp] int NULL DEFAULT (1),
    [InvoiceExclLevyFromPackage] bit NOT NULL DEFAULT (0),
    [InvoiceFormat] int NULL DEFAULT (0),
    [InvoiceHeader] nvarchar(max) NULL,
    [InvoiceMessage] nvarchar(max) NULL,
    [InvoicePackage] bit NOT NULL DEFAULT (0),
    [InvoicePerNight] bit NOT NULL DEFAULT (0),
    [InvoicePerPerson] bit NOT NULL DEFAULT (0),
    [InvoiceRoomOption] bit NOT NULL DEFAULT (0),
    [InvoiceShowRateNameAcc] bit NOT NULL DEFAULT (0),
    [InvoiceShowRateNameNonAcc] bit NOT NULL DEFAULT (0),
    [InvoiceStandardSummary] bit NOT NULL DEFAULT (0),
    [InvoiceSummariseAcc] int NULL DEFAULT (2),
    [InvoiceSummariseNonAcc] int NULL DEFAULT (2),
    [InvoiceSummarisePackages] bit NOT NULL DEFAULT (0),
    [InvoiceSummarisePackagesByDay] bit NOT NULL DEFAULT (0),
    [InvoiceSummarisePackagesByPax] bit NOT NULL DEFAULT (0),
    [InvoiceSummarisePayExp] int NULL DEFAULT (2),
    [InvoiceSummarisePOSTrans] bit NOT NULL DEFAULT (0),
    [InvSummarisePackagesByReservation] bit NOT NULL DEFAULT (0),
    [IsLite] bit NOT NULL DEFAULT (0),
    [IsRental] bit NOT NULL DEFAULT (0),
    [IsTrail] bit NOT NULL DEFAULT (0),
    [JourneyTime] nvarchar(255) NULL,
    [KeyCardApplicationName] nvarchar(255) NULL,
    [KeyCardHostName] nvarchar(255) NULL,
    [KeyCardLicenseCode] nvarchar(255) NULL,
    [KeyCardPortNumber] int NULL,
    [KeyCardProvider] int NULL,
    [KeyCardUserGroup] nvarchar(255) NULL,
    [KeyCardUserType] nvarchar(255) NULL,
    [LanguagesSpoken] nvarchar(255) NULL,
    [LastBackupDate] datetime NULL,
    [Latitude] float NULL DEFAULT (0),
    [LevyHeading] nvarchar(255) NULL,
    [LinesToSkip] tinyint NULL DEFAULT (0),
    [Location] nvarchar(255) NULL,
    [Logo_ImageID] int NULL,
    [Longitude] float NULL DEFAULT (0),
    [LongStayTaxCode] int NULL,
    [LunchEndTime] nvarchar(255) NULL,
    [Main_ImageID] int NULL,
    [ManageByInvoiceControl] bit NOT NULL DEFAULT (0),
    [ManagePOSGratuities] bit NOT NULL DEFAULT (0),
    [ManageRESGratuities] bit NOT NULL DEFAULT (0),
    [ManualReservationText] nvarchar(max) NULL,
    [Map_ImageID] int NULL,
    [MapByCategory] bit NOT NULL DEFAULT (0),
    [MapBySubCategory] bit NOT NULL DEFAULT (0),
    [MapRevCentres] bit NOT NULL DEFAULT (0),
    [MarketingAuthText] nvarchar(max) NULL,
    [MaxGuests] int NULL,
    [MayRun] int NULL,
    [MerchantNumber] nvarchar(255) NULL,
    [Name] nvarchar(255) NULL,
    [NightsBridgeBBID] nvarchar(255) NULL,
    [NonAccommodationTaxCode] nvarchar(255) NULL,
    [NumberOfRooms] int NULL,
    [NumberOfSites] int NULL,
    [NumberOfWorkstations] int NULL,
    [OnlineReservationText] nvarchar(max) NULL,
    [Pastel_Live] nvarchar(255) NULL,
    [PastelAccommodationTaxItemCode] nvarchar(255) NULL,
    [PastelAccommodationTaxItemID] int NULL,
    [PastelCashSaleGuid] uniqueidentifier NULL,
    [PastelCashSaleID] int NULL,
    [PastelCatagory] tinyint NULL DEFAULT (0),
    [PastelCatDeposit] int NULL,
    [PastelCompanyID] int NULL,
    [PastelCOSCode] nvarchar(255) NULL,
    [PastelCOSDescription] nvarchar(max) NULL,
    [PastelCreateItemGuid] uniqueidentifier NULL,
    [PastelCreateItemID] int NULL,
    [PastelCustomerCatCash] int NULL,
    [PastelCustomerCatCompany] int NULL,
    [PastelCustomerCatGuest] int NULL,
    [PastelDebtorControlAccount] nvarchar(255) NULL,
    [PastelDebtorControlGuid] uniqueidentifier NULL,
    [PastelDeliveryCode] nvarchar(255) NULL,
    [PastelDeliveryDescription] nvarchar(max) NULL,
    [PastelDeliveryGuid] uniqueidentifier NULL,
    [PastelDeliveryID] int NULL,
    [PastelDepositGuid] uniqueidentifier NULL,
    [PastelDepositID] int NULL,
    [PastelExcludePayments] bit NOT NULL DEFAULT (0),
    [PastelExludeSuppliersGRVs] bit NOT NULL DEFAULT (0),
    [PastelExpensesCode] nvarchar(255) NULL,
    [PastelExpensesDescription] nvarchar(max) NULL,
    [PastelGLDepositCode] nvarchar(255) NULL,
    [PastelGLDepositDescription] nvarchar(max) NULL,
    [PastelGLSupplierCode] nvarchar(255) NULL,
    [PastelGLSupplierDescription] nvarchar(max) NULL,
    [PastelGuestControlAccount] nvarchar(255) NULL,
    [PastelGuestControlID] int NULL,
    [PastelPayoutSuppAccountID] int NULL,
    [PastelPurchasesTaxItemCode] nvarchar(255) NULL,
    [PastelRCDepositCode] nvarchar(255) NULL,
    [PastelRCDepositDescription] nvarchar(max) NULL,
    [PastelRCDepositID] int NULL,
    [PastelSupDiscCode] nvarchar(255) NULL,
    [PastelSupDiscDescription] nvarchar(max) NULL,
    [PastelSupDiscGuid] uniqueidentifier NULL,
    [PastelSupDiscID] int NULL,
    [PastelSupplierItemGuid] uniqueidentifier NULL,
    [PastelSupplierItemID] int NULL,
    [PastelSupplierTaxID] int NULL,
    [PastelZeroTaxItemID] int NULL,
    [PayBeforeStay] bit NOT NULL DEFAULT (0),
    [PayGateCompanyID] bigint NULL,
    [PayGatePassword] nvarchar(255) NULL,
    [PayNowID] int NULL,
    [PermitActiveOutDayEnd] bit NOT NULL DEFAULT (0),
    [PermitInHouseCheckedOutOnly] bit NOT NULL DEFAULT (0),
    [PersonalInfoAuthText] nvarchar(max) NULL,
    [PetsPolicy] nvarchar(max) NULL,
    [PhotoButtonText] nvarchar(max) NULL,
    [POSRemoteResIP] nvarchar(255) NULL,
    [POSRemoteResIPPort] int NULL,
    [POSRemoteResPostCasualSales] bit NOT NULL DEFAULT (0),
    [PostPaymentsSummary] bit NOT NULL DEFAULT (0),
    [PostSummary] bit NOT NULL DEFAULT (0),
    [PostSummaryTotals] bit NOT NULL DEFAULT (0),
    [PreCheckInHTMLDocID] int NULL,
    [PreCheckInMessage] nvarchar(max) NULL,
    [PreOrderProductsOnCheckInApp] bit NOT NULL DEFAULT (0),
    [PreventNonZeroCutCard] bit NOT NULL DEFAULT (0),
    [PrimaryTaxCode] int NULL,
    [PrintNotePad] bit NOT NULL DEFAULT (0),
    [PrintStdHeader] bit NOT NULL DEFAULT (0),
    [ProFormaBanking] bit NOT NULL DEFAULT (0),
    [ProFormaCancel] bit NOT NULL DEFAULT (0),
    [ProformaFormat] int NULL DEFAULT (0),
    [ProFormaHeader] nvarchar(max) NULL,
    [ProFormaMessage] nvarchar(max) NULL,
    [ProFormaPackage] bit NOT NULL DEFAULT (0),
    [PromptCashup] bit NOT NULL DEFAULT (0),
    [PromptReason] bit NOT NULL DEFAULT (0),
    [ProtectInvoices] bit NOT NULL DEFAULT (0),
    [ProtectReports] bit NOT NULL DEFAULT (0),
    [QuotationBanking] bit NOT NULL DEFAULT (0),
    [QuotationCancel] bit NOT NULL DEFAULT (0),
    [QuotationFormat] int NULL DEFAULT (0),
    [QuotationHeader] nvarchar(max) NULL,
    [QuotationMessage] nvarchar(max) NULL,
    [QuotationPackage] bit NOT NULL DEFAULT (0),
    [RateIncludeTomsa] bit NOT NULL DEFAULT (0),
    [RateNameID] int NULL,
    [RecordInternetPayments] bit NOT NULL DEFAULT (0),
    [Renovation] bit NOT NULL DEFAULT (0),
    [RenovationFrom] datetime NULL,
    [RenovationTo] datetime NULL,
    [ReplicateOptionsMaster] int NULL,
    [ReplicateOptionsSlave1] int NULL,
    [ReplicateOptionsSlave2] int NULL,
    [ReportServers] nvarchar(255) NULL,
    [RequestBackup] bit NOT NULL DEFAULT (0),
    [ReserSkin] tinyint NULL DEFAULT (1),
    [Reservation_RateNameID] int NULL,
    [ResetReserColor] bit NOT NULL DEFAULT (0),
    [ResResponsibleText] nvarchar(max) NULL DEFAULT (N''),
    [ReviewCleanScore] real NULL,
    [ReviewComfortScore] real NULL,
    [ReviewLocationScore] real NULL,
    [ReviewTotalScore] real NULL,
    [ReviewValueScore] real NULL,
    [RevinatePassword] nvarchar(255) NULL,
    [RevinateUsername] nvarchar(255) NULL,
    [Rooms_ImageID] int NULL,
    [RoundAccAmnts] bit NOT NULL DEFAULT (0),
    [SagePassword] nvarchar(255) NULL,
    [SageUserName] nvarchar(255) NULL,
    [SaveCancelAsNoShow] bit NOT NULL DEFAULT (0),
    [Scale_EAN_Code] int NULL,
    [SecurityDeposit] bit NOT NULL DEFAULT (0),
    [SecurityDepositAmount] decimal(18,4) NULL DEFAULT (0),
    [SecurityDepositCollectMethod] nvarchar(255) NULL,
    [SecurityDepositCollectNumDays] int NULL,
    [SecurityDepositCollectWhen] nvarchar(255) NULL,
    [SecurityDepositReturnMethod] nvarchar(255) NULL,
    [SecurityDepositReturnWhen] nvarchar(255) NULL,
    [SendGuestConfirmationSMS] bit NOT NULL DEFAULT (0),
    [SendVenueConfirmationSMS] bit NOT NULL DEFAULT (0),
    [ServerNo] int NULL,
    [SetIntCatTaxed] bit NOT NULL DEFAULT (0),
    [SharingFrom] decimal(18,4) NULL DEFAULT (0),
    [SHDVerified] bit NOT NULL DEFAULT (0),
    [SHDVerifiedBy] nvarchar(255) NULL,
    [ShowAvailability] bit NOT NULL DEFAULT (0),
    [ShowCustomHeader] bit NOT NULL DEFAULT (0),
    [ShowOnlineAddress] bit NOT NULL DEFAULT (0),
    [ShowOnlineBusinessSource] bit NOT NULL DEFAULT (0),
    [ShowOnlineIDPassport] bit NOT NULL DEFAULT (0),
    [ShowOnlineMobileNo] bit NOT NULL DEFAULT (0),
    [ShowOnlineModeOfTravel] bit NOT NULL DEFAULT (0),
    [ShowOnlineNationality] bit NOT NULL DEFAULT (0),
    [ShowOnlineTelNo] bit NOT NULL DEFAULT (0),
    [ShowRatePDF] bit NOT NULL DEFAULT (0),
    [ShowSubTotals] bit NOT NULL DEFAULT (0),
    [ShowSummary] bit NOT NULL DEFAULT (0),
    [ShowUserTasks] bit NOT NULL DEFAULT (0),
    [SingleGroupContact] bit NOT NULL DEFAULT (0),
    [SinglesFrom] decimal(18,4) NULL DEFAULT (0),
    [Small_ImageID] int NULL,
    [SmallRemarks] bit NOT NULL DEFAULT (0),
    [SMSConfNumbers] nvarchar(255) NULL,
    [SrvPortNo] int NULL DEFAULT (0),
    [StandardAccommodationTaxCode] int NULL,
    [StarGrading] int NULL,
    [SupplierPrefix] nvarchar(255) NULL,
    [SuppOpt1] bit NOT NULL DEFAULT (0),
    [SupportRemarks] nvarchar(max) NULL,
    [SupportType] nvarchar(255) NULL,
    [SurveyActive] bit NOT NULL DEFAULT (0),
    [SurveyEmailAddress] nvarchar(max) NULL,
    [SurveyManualControl] bit NOT NULL DEFAULT (0),
    [TattooRestriction] bit NOT NULL DEFAULT (0),
    [TelAfterHours] nvarchar(255) NULL,
    [TelBusiness] nvarchar(255) NULL,
    [TelFax] nvarchar(255) NULL,
    [TelMobile] nvarchar(255) NULL,
    [TentativeText] nvarchar(max) NULL DEFAULT (N''),
    [TimeArrive] nvarchar(255) NULL,
    [TimeDayEnd] nvarchar(255) NULL,
    [TimeDepart] nvarchar(255) NULL,
    [TomsaDisplay] bit NOT NULL DEFAULT (0),
    [TomsaPercentage] real NULL DEFAULT (0),
    [TransportArranged] bit NOT NULL DEFAULT (0),
    [TransportPrice] decimal(18,4) NULL DEFAULT (0),
    [TransportType] nvarchar(255) NULL,
    [UseDebtors] bit NOT NULL DEFAULT (0),
    [UseHTMLInvoices] bit NOT NULL DEFAULT (0),
    [UseOLDDocs] bit NOT NULL DEFAULT (0),
    [UseProductTypeRate] bit NOT NULL DEFAULT (0),
    [UserField1Label] nvarchar(255) NULL,
    [UserField2Label] nvarchar(255) NULL,
    [UserField3Label] nvarchar(255) NULL,
    [UserLabel] nvarchar(255) NULL,
    [VATRegNo] nvarchar(255) NULL,
    [VenueSupport] nvarchar(255) NULL DEFAULT (N''),
    [VenueType] nvarchar(255) NULL,
    [Version] nvarchar(255) NULL,
    [WaitlistBanking] bit NOT NULL DEFAULT (0),
    [WaitlistCancel] bit NOT NULL DEFAULT (0),
    [WaitlistFormat] int NULL DEFAULT (0),
    [WaitlistHeader] nvarchar(max) NULL,
    [WaitlistMessage] nvarchar(max) NULL,
    [WaitlistPackage] bit NOT NULL DEFAULT (0),
    [Watermark_ImageID] int NULL,
    [WebCancellationPolicy] nvarchar(max) NULL,
    [WebCancellationPolicy2] nvarchar(max) NULL,
    [WebCGUIDno] uniqueidentifier NULL DEFAULT (NEWID()),
    [WebCheckIPDelay] int NULL,
    [WebDescription] nvarchar(max) NULL DEFAULT (N''),
    [WebDescriptionShort] nvarchar(max) NULL,
    [WebPingHostDelay] int NULL,
    [WebPortNo] int NULL,
    [WebService] nvarchar(255) NULL DEFAULT (N''),
    [WebSite] nvarchar(255) NULL,
    [WebsiteBackgroundColorB] nvarchar(255) NULL,
    [WebsiteBackgroundColorG] nvarchar(255) NULL,
    [WebsiteBackgroundColorR] nvarchar(255) NULL,
    [WebsiteGridHeaderColorB] nvarchar(255) NULL,
    [WebsiteGridHeaderColorG] nvarchar(255) NULL,
    [WebsiteGridHeaderColorR] nvarchar(255) NULL,
    [WebsiteGridHeaderFontColorB] nvarchar(255) NULL,
    [WebsiteGridHeaderFontColorG] nvarchar(255) NULL,
    [WebsiteGridHeaderFontColorR] nvarchar(255) NULL,
    [WebsitePanelColorB] nvarchar(255) NULL,
    [WebsitePanelColorG] nvarchar(255) NULL,
    [WebsitePanelColorR] nvarchar(255) NULL,
    [WebsitePanelFontColorB] nvarchar(255) NULL,
    [WebsitePanelFontColorG] nvarchar(255) NULL,
    [WebsitePanelFontColorR] nvarchar(255) NULL,
    [WebsiteVenueNameColorB] nvarchar(255) NULL,
    [WebsiteVenueNameColorG] nvarchar(255) NULL,
    [WebsiteVenueNameColorR] nvarchar(255) NULL,
    [WebVGUIDno] uniqueidentifier NULL DEFAULT (NEWID()),
    [WlistAsQuotes] bit NOT NULL DEFAULT (0),
    [WordDepositTemplate] int NULL DEFAULT (1),
    [WordInvoiceTemplate] int NULL DEFAULT (1),
    [WordProformaTemplate] int NULL DEFAULT (1),
    [WordQuotationTemplate] int NULL DEFAULT (1),
    [WordTemplate] int NULL,
    [WordWaitlistTemplate] int NULL DEFAULT (1),
    [YearEnd] tinyint NULL DEFAULT (2),
    [ZapperCurrencyID] int NULL,
    [ZapperIP] nvarchar(255) NULL,
    [ZapperKey] uniqueidentifier NULL,
    [ZapperMerchantID] bigint NULL,
    [ZapperPort] int NULL,
    [ZapperSiteID] bigint NULL,
    [ZapperToken] uniqueidentifier NULL,
    [ZeroRatedTaxCode] int NULL
)
GO
CREATE TABLE [dbo].[SlCheckInFields] (
    [CheckInFieldID] int NOT NULL PRIMARY KEY,
    [Description] nvarchar(max) NULL,
    [DisplayOrder] int NULL,
    [DisplayText] nvarchar(max) NULL,
    [Enforced] bit NOT NULL DEFAULT (0),
    [Visible] bit NOT NULL DEFAULT (0)
)
GO
CREATE TABLE [dbo].[SlCountries] (
    [CountryID] int NOT NULL PRIMARY KEY,
    [CountryCode] smallint NULL,
    [Name] nvarchar(255) NULL,
    [ProvinceDisplayName] nvarchar(255) NULL
)
GO
CREATE TABLE [dbo].[SlEGuestFields] (
    [CheckInFieldID] int NULL,
    [Description] nvarchar(max) NULL,
    [DisplayOrder] int NULL,
    [DisplayText] nvarchar(max) NULL,
    [Enforced] bit NOT NULL DEFAULT (0),
    [Visible] bit NOT NULL DEFAULT (0)
)
GO
CREATE TABLE [dbo].[SlInvoiceLayout] (
    [InvoiceLayoutID] int NOT NULL PRIMARY KEY,
    [ProductID] int NULL,
    [ProductTypeID] int NULL
)
GO
CREATE TABLE [dbo].[SlStatus] (
    [StatusID] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(255) NULL,
    [IsActive] bit NOT NULL DEFAULT (1)
)
GO
CREATE TABLE [dbo].[SsLoggedInUsers] (
    [LoggedInUserID] int NOT NULL PRIMARY KEY,
    [AppType] int NULL,
    [UserID] int NULL
)
GO
CREATE TABLE [dbo].[SsOpenReservations] (
    [OpenReservationID] int NOT NULL PRIMARY KEY,
    [Group_ReservationID] int NULL,
    [ReservationID] int NULL,
    [UserID] int NULL
)
GO
CREATE TABLE [dbo].[SsRefreshes] (
    [RefreshID] int NOT NULL PRIMARY KEY,
    [LastUpdate] datetime NULL,
    [Name] nvarchar(255) NULL
)
GO
CREATE TABLE [dbo].[SsScripts] (
    [ScriptID] int NOT NULL PRIMARY KEY,
    [ErrorMessage] nvarchar(max) NULL,
    [ExecDate] datetime NULL,
    [Executed] bit NOT NULL DEFAULT (0),
    [Name] nvarchar(255) NULL,
    [ReplicationOnly] bit NOT NULL DEFAULT (0),
    [Script] nvarchar(max) NULL
)
GO
CREATE TABLE [dbo].[SXCashUps] (
    [CashUpNumber] int NULL,
    [ClosedToAccAmount] decimal(18,4) NULL DEFAULT (0),
    [ClosedToResAmount] decimal(18,4) NULL DEFAULT (0),
    [FloatReceived] decimal(18,4) NULL DEFAULT (0),
    [LinkID] int NULL,
    [Total] decimal(18,4) NULL DEFAULT (0),
    [UserCashOnHand] bit NOT NULL DEFAULT (0),
    [UserFloatAmount] decimal(18,4) NULL DEFAULT (0)
)
GO
CREATE TABLE [dbo].[SxCategoryStorageArea] (
    [CategoryID] int NULL,
    [CombinedPrint] bit NOT NULL DEFAULT (0),
    [LinkID] int NULL,
    [Printer] nvarchar(255) NULL,
    [Printer2] nvarchar(255) NULL,
    [StorageAreaID] int NULL,
    [TerminalID] int NULL,
    [UseRecipeStorageArea] bit NOT NULL DEFAULT (0)
)
GO
CREATE TABLE [dbo].[SxConferenceSetup] (
    [ConferenceSetupID] int NOT NULL PRIMARY KEY,
    [CateringMenuItemID] int NULL,
    [Conf_ReservationID] int NULL,
    [ConferenceSetupTypeID] int NULL,
    [Description] nvarchar(max) NULL,
    [LinkID] int NULL,
    [ProductID] int NULL,
    [QTY] int NULL,
    [ReservationID] int NULL,
    [RunningOrderConferenceSetupID] int NULL,
    [RunningOrderMenuItemID] int NULL,
    [StartTime] nvarchar(255) NULL
)
GO
CREATE TABLE [dbo].[SxConsCashup] (
    [CashUp_UserID] int NULL,
    [CashUpNumber] int NULL,
    [ConsCashUpNumber] int NULL,
    [DateCashedUp] datetime NULL,
    [LinkID] int NULL
)
GO
CREATE TABLE [dbo].[SxContactProfileInstance] (
    [ContactID] int NULL,
    [LinkID] int NULL,
    [ProfileInstanceID] int NULL
)
GO
CREATE TABLE [dbo].[SxDashboardItems] (
    [DashboardItemID] int NOT NULL PRIMARY KEY,
    [DisplayIndex] int NULL,
    [LinkID] int NULL,
    [UserID] int NULL
)
GO
CREATE TABLE [dbo].[SxEmployeeGroups] (
    [EmployeeGroupID] int NOT NULL,
    [LinkID] int NOT NULL PRIMARY KEY,
    [UserID] int NULL
)
GO
CREATE TABLE [dbo].[SxInvoiceTransaction] (
    [Amount] decimal(18,4) NULL DEFAULT (0),
    [DateCreated] datetime NULL,
    [InvoiceID] int NULL,
    [IsAllocated] bit NOT NULL DEFAULT (0),
    [IsCancelled] bit NOT NULL DEFAULT (0),
    [IsPayment] bit NOT NULL DEFAULT (0),
    [LinkID] int NULL,
    [Pastel_ExportID] int NULL,
    [TransactionID] int NULL
)
GO
CREATE TABLE [dbo].[SxLevyTax] (
    [LinkID] int NULL,
    [LevyID] int NULL,
    [TaxID] int NULL
)
GO
CREATE TABLE [dbo].[SxModifierRules] (
    [ModifierRuleID] int NOT NULL PRIMARY KEY,
    [IsActive] bit NOT NULL DEFAULT (0),
    [LinkID] int NULL,
    [ProductID] int NULL,
    [ReplaceValueX] int NULL,
    [ReplaceValueY] decimal(18,4) NULL DEFAULT (0),
    [ValueFrom] nvarchar(255) NULL,
    [ValueTo] nvarchar(255) NULL,
    [WeekDays] nvarchar(255) NULL
)
GO
CREATE TABLE [dbo].[SxPOSRateRules] (
    [POSRateRuleID] int NOT NULL PRIMARY KEY,
    [IsActive] bit NOT NULL DEFAULT (0),
    [LinkID] int NULL,
    [ProductID] int NULL,
    [ProductTypeID] int NULL,
    [RateID] int NULL,
    [ReplaceValue1] nvarchar(255) NULL,
    [ReplaceValue2] nvarchar(255) NULL,
    [ReplaceValue3] decimal(18,4) NULL DEFAULT (0),
    [ReplaceValue4] decimal(18,4) NULL DEFAULT (0),
    [SubCategoryID] int NULL,
    [TerminalNo] nvarchar(255) NULL,
    [ValueFrom] nvarchar(255) NULL,
    [ValueTo] nvarchar(255) NULL,
    [WeekDays] nvarchar(255) NULL
)
GO
CREATE TABLE [dbo].[SxProductTypeTax] (
    [LinkID] int NULL,
    [ProductTypeID] int NULL,
    [TaxID] int NULL
)
GO
CREATE TABLE [dbo].[SxRateNameLevy] (
    [LevyID] int NULL,
    [LevyRateType] int NULL,
    [LinkID] int NULL,
    [RateNameID] int NULL
)
GO
CREATE TABLE [dbo].[SxReservationBillAccounts] (
    [AccountID] int NULL,
    [ContactID] int NULL,
    [LinkID] int NULL,
    [ReservationID] int NULL
)
GO
CREATE TABLE [dbo].[SxReservationContacts] (
    [Additional1] nvarchar(255) NULL,
    [Additional10] nvarchar(255) NULL,
    [Additional2] nvarchar(255) NULL,
    [Additional3] nvarchar(255) NULL,
    [Additional4] nvarchar(255) NULL,
    [Additional5] nvarchar(255) NULL,
    [Additional6] nvarchar(255) NULL,
    [Additional7] nvarchar(255) NULL,
    [Additional8] nvarchar(255) NULL,
    [Additional9] nvarchar(255) NULL,
    [ContactID] int NULL,
    [HaveAccount] bit NOT NULL DEFAULT (0),
    [LinkID] int NULL,
    [PreCheckIn] datetime NULL,
    [PreCheckInSent] datetime NULL,
    [ReservationID] int NULL
)
GO
CREATE TABLE [dbo].[SxReservationRates] (
    [Adults] int NULL,
    [Child1] int NULL,
    [Child2] int NULL,
    [Child3] int NULL,
    [CustomRateID] int NULL,
    [Date] datetime NULL,
    [LinkID] int NULL,
    [QuoteProductID] int NULL,
    [RateName] nvarchar(255) NULL,
    [RateNameID] int NULL,
    [ReservationID] int NULL
)
GO
CREATE TABLE [dbo].[SxReservationTax] (
    [ReservationID] int NULL,
    [TaxID] int NULL
)
GO
CREATE TABLE [dbo].[SxTransactionRecipeProducts] (
    [CostPrice] decimal(18,4) NULL DEFAULT (0),
    [LinkID] int NULL,
    [ProductID] int NULL,
    [QuantitySold] decimal(18,4) NULL DEFAULT (0),
    [RecipeID] int NULL,
    [SellingPrice] decimal(18,4) NULL DEFAULT (0),
    [TransactionID] int NULL
)
GO
CREATE TABLE [dbo].[SxUserAppSecurity] (
    [AppSecuretyID] int NULL,
    [LinkID] int NULL,
    [UserID] int NULL
)
GO

-- ---------------------------------------------------------------------------------------------------------------
-- Functions
-- ---------------------------------------------------------------------------------------------------------------

-- A quantity of a product counted in its smallest units, as units of the product: divided by the number of small
-- units in the product's package when it has one (a case of 12 with 30 loose units gives 2.5), else unchanged.
CREATE FUNCTION [dbo].[GetStockBalanceAsUnits](@ProductID int, @Units decimal(18,4))
RETURNS decimal(18,4)
AS
BEGIN
    RETURN (SELECT CASE WHEN ISNULL(MAX(P.NumUnitsInPackage), 0) > 1 THEN @Units / MAX(P.NumUnitsInPackage) ELSE @Units END
            FROM SdlProducts P WHERE P.ProductID = @ProductID)
END
GO

-- The item at a 1-based position of a delimited list, e.g. fnSplitString('10,20,30', ',', 2) gives one row '20'
-- (month rates keep one price per day of the month in such a list).
CREATE FUNCTION [dbo].[fnSplitString](@List nvarchar(max), @Delimiter nvarchar(10), @Position int)
RETURNS TABLE
AS
RETURN (SELECT S.value AS Item FROM STRING_SPLIT(@List, @Delimiter, 1) S WHERE S.ordinal = @Position)
GO

-- ---------------------------------------------------------------------------------------------------------------
-- Stored procedures (T-SQL; the stand-in keeps them as written and runs them when called)
-- ---------------------------------------------------------------------------------------------------------------

-- Booked units of a product on each day from @StartDate to @EndDate (the availability report), one result per day.
-- Columns: Booked (reservations on the product that night), and when @Avail (a compare date is set) the same as it stood
-- on @CompareDate: BookedBefore (still booked, made by then) and CancelledSince (made by then, cancelled after it).
-- @ExcludeBlocked leaves out blocked (out of service) reservations.
CREATE PROCEDURE [dbo].[AvailProductsReport]
    @StartDate datetime, @EndDate datetime, @Avail bit, @ExcludeBlocked bit, @CompareDate datetime, @ProdID int
AS
BEGIN
    DECLARE @Day datetime
    SET @Day = @StartDate
    WHILE @Day <= @EndDate
    BEGIN
        SELECT CAST(COUNT(*) AS int) AS Booked,
               CAST(ISNULL(SUM(CASE WHEN @Avail = 1 AND R.DateCreated <= @CompareDate THEN 1 ELSE 0 END), 0) AS int) AS BookedBefore,
               CAST((SELECT COUNT(*) FROM SdReservations C WHERE @Avail = 1 AND C.ProductID = @ProdID AND C.IsActive = 0 AND C.IsConference = 0
                        AND C.DateArrival <= @Day AND C.DateDepart > @Day AND C.DateCreated <= @CompareDate AND C.CancelDate > @CompareDate) AS int) AS CancelledSince
            FROM SdReservations R
            WHERE R.ProductID = @ProdID AND R.IsActive = 1 AND R.IsConference = 0 AND R.NoShow = 0 AND R.TempStorage = 0
              AND R.DateArrival <= @Day AND R.DateDepart > @Day AND (@ExcludeBlocked = 0 OR R.ReservationStatusID <> 5)
        SET @Day = DATEADD(DAY, 1, @Day)
    END
END
GO

-- As AvailProductsReport, for all the products of the product type @ProdTypeID.
CREATE PROCEDURE [dbo].[AvailProductTypesReport]
    @StartDate datetime, @EndDate datetime, @Avail bit, @ExcludeBlocked bit, @CompareDate datetime, @ProdTypeID int
AS
BEGIN
    DECLARE @Day datetime
    SET @Day = @StartDate
    WHILE @Day <= @EndDate
    BEGIN
        SELECT CAST(COUNT(*) AS int) AS Booked,
               CAST(ISNULL(SUM(CASE WHEN @Avail = 1 AND R.DateCreated <= @CompareDate THEN 1 ELSE 0 END), 0) AS int) AS BookedBefore,
               CAST((SELECT COUNT(*) FROM SdReservations C WHERE @Avail = 1 AND C.ProductID IN (SELECT P.ProductID FROM SdlProducts P WHERE P.ProductTypeID = @ProdTypeID)
                        AND C.IsActive = 0 AND C.IsConference = 0
                        AND C.DateArrival <= @Day AND C.DateDepart > @Day AND C.DateCreated <= @CompareDate AND C.CancelDate > @CompareDate) AS int) AS CancelledSince
            FROM SdReservations R
            WHERE R.ProductID IN (SELECT P.ProductID FROM SdlProducts P WHERE P.ProductTypeID = @ProdTypeID)
              AND R.IsActive = 1 AND R.IsConference = 0 AND R.NoShow = 0 AND R.TempStorage = 0
              AND R.DateArrival <= @Day AND R.DateDepart > @Day AND (@ExcludeBlocked = 0 OR R.ReservationStatusID <> 5)
        SET @Day = DATEADD(DAY, 1, @Day)
    END
END
GO

-- Moves transactions not yet invoiced, effective from @Date, from the old tax percentage to the new one (the
-- long-stay rate for long-stay transactions). Returns one row: 'Success', or 'No Tax' when no tax is set up.
CREATE PROCEDURE [dbo].[ChangeVat]
    @Date datetime, @OldTaxPerc float, @TaxPerc float, @OldLongTaxPerc float, @LongTaxPerc float, @ReturnValue nvarchar(50) = ''
AS
BEGIN
    SET NOCOUNT ON
    IF NOT EXISTS (SELECT TaxID FROM SdlTaxes WHERE IsActive = 1)
    BEGIN
        SELECT 'No Tax' AS Result
        RETURN
    END
    UPDATE SdTransactions SET Tax1Perc = @TaxPerc, Tax = ROUND(Amount * @TaxPerc / (100 + @TaxPerc), 2)
        WHERE InvoiceID IS NULL AND DateEffective >= @Date AND IsLongStay = 0 AND Tax1Perc = @OldTaxPerc
    UPDATE SdTransactions SET Tax1Perc = @LongTaxPerc, Tax = ROUND(Amount * @LongTaxPerc / (100 + @LongTaxPerc), 2)
        WHERE InvoiceID IS NULL AND DateEffective >= @Date AND IsLongStay = 1 AND Tax1Perc = @OldLongTaxPerc
    UPDATE SdlTaxes SET Percentage = @TaxPerc WHERE IsActive = 1 AND Percentage = @OldTaxPerc
    SELECT 'Success' AS Result
END
GO

-- The conference bookings arriving from @DateArrivalStart up to and including @DateArrivalEnd that the CMS reports list;
-- @WhereStr is the caller's further conditions on the booking (" AND IsActive=1 AND ReservationStatusID<>5 ...", the
-- cancelled ones for the cancellations report, @IsCancelled). Columns as the report's other queries give them:
-- DateArrival, Conf_ReservationID, Adults, ContactID, Other_AccountID, Responsible_UserID, ReservationStatusID,
-- CancelReason, GroupName, the conference type's name, Remarks, the venue's (conference room's) name, CancelDate.
CREATE PROCEDURE [dbo].[CMSReports]
    @DateArrivalStart datetime, @DateArrivalEnd datetime, @WhereStr nvarchar(max) = '', @IsCancelled bit = 0
AS
BEGIN
    EXEC ('SELECT R.DateArrival, R.Conf_ReservationID, R.Adults, R.ContactID, R.Other_AccountID, R.Responsible_UserID, R.ReservationStatusID,'
        + ' R.CancelReason, R.GroupName, (SELECT Name FROM SdlConferenceTypes WHERE SdlConferenceTypes.ConferenceTypeID = R.ConferenceTypeID), R.Remarks,'
        + ' (SELECT TOP 1 prod.Name FROM SdlProducts AS prod WHERE prod.ProductID IN (SELECT p.ProductID FROM SdReservations AS p WHERE p.IsConference = 0 AND p.IsConfRoom = 1 AND p.Conf_ReservationID = R.Conf_ReservationID)),'
        + ' R.CancelDate FROM SdReservations R WHERE R.IsConference = 1'
        + ' AND R.DateArrival >= ''' + CONVERT(varchar(19), @DateArrivalStart, 120) + ''' AND R.DateArrival <= ''' + CONVERT(varchar(19), @DateArrivalEnd, 120) + ''''
        + ISNULL(@WhereStr, '') + ' ORDER BY R.DateArrival, R.Conf_ReservationID')
END
GO

-- Deletes the non-accommodation products that no transaction names (Semper's "clear products").
CREATE PROCEDURE [dbo].[DeleteProducts]
AS
BEGIN
    DELETE FROM SdlProducts
        WHERE ProductTypeID IN (SELECT ProductTypeID FROM SdlProductTypes WHERE ProductTypeType <> 0)
          AND ProductID NOT IN (SELECT ProductID FROM SdTransactions WHERE ProductID IS NOT NULL)
END
GO

-- Switches off the month rates whose rate name no longer exists.
CREATE PROCEDURE [dbo].[FixRates]
AS
BEGIN
    UPDATE M SET IsActive = 0 FROM SdMonthRates M LEFT JOIN SdlRateNames N ON N.RateNameID = M.RateNameID
        WHERE N.RateNameID IS NULL AND M.IsActive = 1
END
GO

-- The next internal purchase order number: 'PO' followed by one more than the highest number used so far.
CREATE PROCEDURE [dbo].[GenerateNewInternalOrderNumber]
AS
BEGIN
    SELECT 'PO' + CAST(ISNULL(MAX(CAST(SUBSTRING(InternalOrderNumber, 3, 18) AS INT)), 0) + 1 AS NVARCHAR(20))
        FROM SdlPurchaseOrderHeader WHERE InternalOrderNumber LIKE 'PO%' AND ISNUMERIC(SUBSTRING(InternalOrderNumber, 3, 18)) = 1
END
GO

-- Room occupancy of each day from @StartDate to @EndDate (the history and forecast report), of the rooms of the product
-- type @ProdTypeID (all when not above nil; ghost rooms when @InclGhostRooms), one row per day. @Blocked, @Provisional
-- are the reservation statuses of out-of-service and provisional bookings (left out when @ExclProvisional),
-- @Complimentary the reservation type of complimentary stays. Columns: Day, RoomsSold (out of service included),
-- Arrivals, Departures, SingleConfirmed, GroupConfirmed, OutOfService, Complimentary, Adults, Children, RoomRevenue,
-- SingleProvisional, GroupProvisional, RoomsAvailable, RoomRevenueExcl (the rooms' charges effective that day, less tax).
CREATE PROCEDURE [dbo].[HistoryForecastReport]
    @StartDate datetime, @EndDate datetime, @ProdTypeID int, @Blocked int, @Provisional int, @ExclProvisional bit,
    @Complimentary int, @InclGhostRooms bit
AS
BEGIN
    DECLARE @Day datetime
    CREATE TABLE #Days ([Day] datetime)
    SET @Day = @StartDate
    WHILE @Day <= @EndDate
    BEGIN
        INSERT INTO #Days ([Day]) VALUES (@Day)
        SET @Day = DATEADD(DAY, 1, @Day)
    END
    SELECT P.ProductID INTO #Rooms FROM SdlProducts P INNER JOIN SdlProductTypes T ON T.ProductTypeID = P.ProductTypeID
        WHERE T.ProductTypeType = 0 AND P.IsActive = 1 AND (@ProdTypeID <= 0 OR P.ProductTypeID = @ProdTypeID) AND (@InclGhostRooms = 1 OR T.IsGhostRoom = 0)
    SELECT D.[Day], COUNT(R.ReservationID) AS RoomsSold,
           (SELECT COUNT(*) FROM SdReservations A WHERE A.IsActive = 1 AND A.NoShow = 0 AND A.TempStorage = 0 AND A.IsConference = 0
                AND A.ProductID IN (SELECT ProductID FROM #Rooms) AND (@ExclProvisional = 0 OR A.ReservationStatusID <> @Provisional)
                AND A.DateArrival >= D.[Day] AND A.DateArrival < DATEADD(DAY, 1, D.[Day])) AS Arrivals,
           (SELECT COUNT(*) FROM SdReservations A WHERE A.IsActive = 1 AND A.NoShow = 0 AND A.TempStorage = 0 AND A.IsConference = 0
                AND A.ProductID IN (SELECT ProductID FROM #Rooms) AND (@ExclProvisional = 0 OR A.ReservationStatusID <> @Provisional)
                AND A.DateDepart >= D.[Day] AND A.DateDepart < DATEADD(DAY, 1, D.[Day])) AS Departures,
           SUM(CASE WHEN R.Group_ReservationID IS NULL AND R.ReservationStatusID <> @Provisional AND R.ReservationStatusID <> @Blocked THEN 1 ELSE 0 END) AS SingleConfirmed,
           SUM(CASE WHEN R.Group_ReservationID IS NOT NULL AND R.ReservationStatusID <> @Provisional AND R.ReservationStatusID <> @Blocked THEN 1 ELSE 0 END) AS GroupConfirmed,
           SUM(CASE WHEN R.ReservationStatusID = @Blocked THEN 1 ELSE 0 END) AS OutOfService,
           SUM(CASE WHEN R.ReservationTypeID = @Complimentary THEN 1 ELSE 0 END) AS Complimentary,
           SUM(ISNULL(R.Adults, 0)) AS Adults, SUM(ISNULL(R.Child1, 0) + ISNULL(R.Child2, 0) + ISNULL(R.Child3, 0)) AS Children,
           (SELECT ISNULL(SUM(T.Amount), 0) FROM SdTransactions T WHERE T.Cancel_TransactionID IS NULL AND T.ProductID IN (SELECT ProductID FROM #Rooms)
                AND T.DateEffective >= D.[Day] AND T.DateEffective < DATEADD(DAY, 1, D.[Day])) AS RoomRevenue,
           SUM(CASE WHEN R.Group_ReservationID IS NULL AND R.ReservationStatusID = @Provisional THEN 1 ELSE 0 END) AS SingleProvisional,
           SUM(CASE WHEN R.Group_ReservationID IS NOT NULL AND R.ReservationStatusID = @Provisional THEN 1 ELSE 0 END) AS GroupProvisional,
           (SELECT COUNT(*) FROM #Rooms) AS RoomsAvailable,
           (SELECT ISNULL(SUM(T.Amount - ISNULL(T.Tax, 0)), 0) FROM SdTransactions T WHERE T.Cancel_TransactionID IS NULL AND T.ProductID IN (SELECT ProductID FROM #Rooms)
                AND T.DateEffective >= D.[Day] AND T.DateEffective < DATEADD(DAY, 1, D.[Day])) AS RoomRevenueExcl
        FROM #Days D LEFT JOIN SdReservations R ON R.DateArrival <= D.[Day] AND R.DateDepart > D.[Day] AND R.IsActive = 1 AND R.NoShow = 0
            AND R.TempStorage = 0 AND R.IsConference = 0 AND R.ProductID IN (SELECT ProductID FROM #Rooms)
            AND (@ExclProvisional = 0 OR R.ReservationStatusID <> @Provisional)
        GROUP BY D.[Day]
        ORDER BY D.[Day]
    DROP TABLE #Rooms
    DROP TABLE #Days
END
GO

-- Gives transactions without a contact the contact of their reservation.
CREATE PROCEDURE [dbo].[LinkContacts]
AS
BEGIN
    UPDATE T SET ContactID = R.ContactID FROM SdTransactions T INNER JOIN SdReservations R ON R.ReservationID = T.ReservationID
        WHERE T.ContactID IS NULL AND R.ContactID IS NOT NULL
END
GO

-- Drops the foreign keys of the suite's tables (before bulk changes by the database scripts).
CREATE PROCEDURE [dbo].[MetaDropConstraints]
AS
BEGIN
    DECLARE @Table nvarchar(128), @Constraint nvarchar(128)
    SET @Constraint = ''
    WHILE EXISTS (SELECT CONSTRAINT_NAME FROM INFORMATION_SCHEMA.TABLE_CONSTRAINTS WHERE CONSTRAINT_TYPE = 'FOREIGN KEY' AND CONSTRAINT_NAME > @Constraint)
    BEGIN
        SELECT TOP 1 @Table = TABLE_NAME, @Constraint = CONSTRAINT_NAME FROM INFORMATION_SCHEMA.TABLE_CONSTRAINTS
            WHERE CONSTRAINT_TYPE = 'FOREIGN KEY' AND CONSTRAINT_NAME > @Constraint ORDER BY CONSTRAINT_NAME
        EXEC ('ALTER TABLE [' + @Table + '] DROP CONSTRAINT [' + @Constraint + ']')
    END
END
GO

-- Rebuilds the indexes of every table.
CREATE PROCEDURE [dbo].[MetaReindex]
AS
BEGIN
    DECLARE @Table nvarchar(128)
    SET @Table = ''
    WHILE EXISTS (SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_TYPE = 'BASE TABLE' AND TABLE_NAME > @Table)
    BEGIN
        SELECT TOP 1 @Table = TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_TYPE = 'BASE TABLE' AND TABLE_NAME > @Table ORDER BY TABLE_NAME
        EXEC ('ALTER INDEX ALL ON [' + @Table + '] REBUILD')
    END
END
GO

-- Sets each sequence past the highest key of its table, so that new IDs don't collide with rows copied in.
-- @SeqID is the venue's ID prefix (0 when it has none); the rows changed are counted.
CREATE PROCEDURE [dbo].[MetaUpdateSequences]
    @SeqID int = 0
AS
BEGIN
    DECLARE @Table nvarchar(128), @Column nvarchar(128), @Max int
    SET @Table = ''
    WHILE EXISTS (SELECT TableName FROM SsSequences WHERE TableName > @Table)
    BEGIN
        SELECT TOP 1 @Table = TableName FROM SsSequences WHERE TableName > @Table ORDER BY TableName
        SET @Column = NULL
        SELECT TOP 1 @Column = K.COLUMN_NAME FROM INFORMATION_SCHEMA.KEY_COLUMN_USAGE K
            INNER JOIN INFORMATION_SCHEMA.TABLE_CONSTRAINTS C ON C.CONSTRAINT_NAME = K.CONSTRAINT_NAME
            WHERE C.CONSTRAINT_TYPE = 'PRIMARY KEY' AND LOWER(K.TABLE_NAME) = LOWER(@Table)
        IF @Column IS NOT NULL
            EXEC ('UPDATE SsSequences SET NextValue = (SELECT ISNULL(MAX([' + @Column + ']), 0) + 1 FROM [' + @Table + ']) WHERE TableName = ''' + @Table + ''' AND NextValue <= (SELECT ISNULL(MAX([' + @Column + ']), 0) FROM [' + @Table + '])')
    END
    UPDATE SsSequences SET Increment = 1 WHERE Increment IS NULL OR Increment < 1
END
GO

-- The takings of each day from @StartDate to @EndDate, one result per day (the products-per-day spreadsheet): the
-- transactions that are not cancelled, effective that day, summed. Columns: Amount, DateEffective (the day),
-- ProductID, PaymentTypeID, ExpenseTypeID, LevyID.
CREATE PROCEDURE [dbo].[ProductPerDayReport]
    @StartDate datetime, @EndDate datetime
AS
BEGIN
    DECLARE @Day datetime
    SET @Day = CAST(CAST(@StartDate AS date) AS datetime)
    WHILE @Day <= @EndDate
    BEGIN
        SELECT ISNULL(SUM(T.Amount), 0) AS Amount, @Day AS DateEffective, T.ProductID, T.PaymentTypeID, T.ExpenseTypeID, T.LevyID
            FROM SdTransactions T
            WHERE T.Cancel_TransactionID IS NULL AND T.DateEffective >= @Day AND T.DateEffective < DATEADD(DAY, 1, @Day)
            GROUP BY T.ProductID, T.PaymentTypeID, T.ExpenseTypeID, T.LevyID
        SET @Day = DATEADD(DAY, 1, @Day)
    END
END
GO

-- The guests of the accommodation bookings per rate over the twelve months from @Date's month (the rates-for-
-- reservation report), of the account @AccID's bookings when it is above nil. Columns: RateNameID, MonthIndex (0 for
-- @Date's month .. 11), Pax; bookings counted in the month they arrive.
CREATE PROCEDURE [dbo].[RateOccupancy]
    @Date datetime, @AccID int
AS
BEGIN
    SELECT R.RateNameID, DATEDIFF(MONTH, @Date, R.DateArrival) AS MonthIndex,
           CAST(SUM(ISNULL(R.Adults, 0) + ISNULL(R.Child1, 0) + ISNULL(R.Child2, 0) + ISNULL(R.Child3, 0)) AS int) AS Pax
        FROM SdReservations R
        WHERE R.IsActive = 1 AND R.IsConference = 0 AND R.NoShow = 0 AND R.TempStorage = 0
          AND DATEDIFF(MONTH, @Date, R.DateArrival) BETWEEN 0 AND 11
          AND (@AccID <= 0 OR R.Agent_AccountID = @AccID OR R.Other_AccountID = @AccID)
        GROUP BY R.RateNameID, DATEDIFF(MONTH, @Date, R.DateArrival)
        ORDER BY R.RateNameID, MonthIndex
END
GO

-- Sets a stock balance that went below nil back to nil for a product in a storage area.
CREATE PROCEDURE [dbo].[RecalcStockOnHand]
    @ProductID int, @StorageAreaID int
AS
BEGIN
    UPDATE SdlGoodsOnHand SET BalanceAvail = 0 WHERE ProductID = @ProductID AND StorageAreaID = @StorageAreaID AND BalanceAvail < 0
END
GO

-- Fills the products offered for online ordering: the active products, priced from the rate's month rate when it
-- has one, else at the product price. @TerminalID is the POS terminal that takes the orders.
CREATE PROCEDURE [dbo].[SetOnlineOrderingProducts]
    @TerminalID int, @RateNameID int
AS
BEGIN
    DELETE FROM OnlineOrderingProducts
    INSERT INTO OnlineOrderingProducts (ProductID, ProductName, ProductDescription, Price, ImageID, IsActive, HasModifier, SelectOnlyOneModifier)
        SELECT P.ProductID, P.Name, P.Description,
               ISNULL((SELECT TOP 1 CAST(M.Unit AS DECIMAL(18,4)) FROM SdMonthRates M WHERE M.ProductID = P.ProductID AND M.RateNameID = @RateNameID AND M.IsActive = 1 AND ISNUMERIC(M.Unit) = 1), P.Price),
               P.Image1ID, 1, 0, 0
        FROM SdlProducts P WHERE P.IsActive = 1 AND P.IsHidden = 0
END
GO

-- The goods received from @DtFrom to @DtTo (of the supplier @SupplierID; -1 for all) by product type.
-- Columns: Category, Units (received), Amount (units times unit price).
CREATE PROCEDURE [dbo].[SproReportGetGRVPerCategory]
    @DtFrom datetime, @DtTo datetime, @SupplierID int = -1
AS
BEGIN
    SELECT ISNULL(T.Name, '') AS Category, SUM(D.NumUnitsReceived) AS Units, SUM(D.NumUnitsReceived * D.UnitPrice) AS Amount
        FROM SdlGoodsReceivedDetail D INNER JOIN SdlGoodsReceivedHeader H ON H.OrderNumber = D.OrderNumber
        LEFT JOIN SdlProducts P ON P.ProductID = D.ProductID LEFT JOIN SdlProductTypes T ON T.ProductTypeID = P.ProductTypeID
        WHERE H.DateTimeReceived >= @DtFrom AND H.DateTimeReceived <= @DtTo AND (@SupplierID <= 0 OR H.SupplierID = @SupplierID)
        GROUP BY T.Name
        ORDER BY Category
END
GO

-- The goods received from @DtFrom to @DtTo (of the supplier @SupplierID; -1 for all) by supplier.
-- Columns: Supplier, Deliveries, Amount (the invoice amounts).
CREATE PROCEDURE [dbo].[SproReportGetGRVPerSupplier]
    @DtFrom datetime, @DtTo datetime, @SupplierID int = -1
AS
BEGIN
    SELECT ISNULL(A.Name, '') AS Supplier, COUNT(*) AS Deliveries, SUM(H.InvoiceAmount) AS Amount
        FROM SdlGoodsReceivedHeader H LEFT JOIN SdAccounts A ON A.AccountID = H.SupplierID
        WHERE H.DateTimeReceived >= @DtFrom AND H.DateTimeReceived <= @DtTo AND (@SupplierID <= 0 OR H.SupplierID = @SupplierID)
        GROUP BY A.Name
        ORDER BY Supplier
END
GO

-- The goods returned from @DtFrom to @DtTo (to the supplier @SupplierID; -1 for all), line by line.
-- Columns: DateReturned, OrderNumber, Supplier, Product, UnitsReturned, UnitPrice, Amount; newest first.
CREATE PROCEDURE [dbo].[SproReportGoodsReturned]
    @DtFrom datetime, @DtTo datetime, @SupplierID int = -1
AS
BEGIN
    SELECT R.DateReturned, H.OrderNumber, A.Name AS Supplier, P.Name AS Product, R.NumUnitsReturned AS UnitsReturned, R.UnitPrice,
           R.NumUnitsReturned * R.UnitPrice AS Amount
        FROM SdlGoodsReturnedDetail R INNER JOIN SdlGoodsReceivedHeader H ON H.OrderNumber = R.OrderNumber
        LEFT JOIN SdAccounts A ON A.AccountID = H.SupplierID LEFT JOIN SdlProducts P ON P.ProductID = R.ProductID
        WHERE R.DateReturned >= @DtFrom AND R.DateReturned <= @DtTo AND (@SupplierID <= 0 OR H.SupplierID = @SupplierID)
        ORDER BY R.DateReturned DESC
END
GO

-- The goods received from @DtFrom to @DtTo (from the supplier @SupplierID; -1 for all), as the goods-received list
-- shows them. Columns: OrderNumber, DateTimeReceived, Supplier, InvoiceNumber, InvoiceAmount, ReceivedBy; newest first.
CREATE PROCEDURE [dbo].[SproStockListSummaryEnhanced]
    @DtFrom datetime, @DtTo datetime, @SupplierID int = -1
AS
BEGIN
    SELECT H.OrderNumber, H.DateTimeReceived, A.Name AS Supplier, H.InvoiceNumber, H.InvoiceAmount,
           ISNULL(U.Firstname, '') + ' ' + ISNULL(U.Lastname, '') AS ReceivedBy
        FROM SdlGoodsReceivedHeader H LEFT JOIN SdAccounts A ON A.AccountID = H.SupplierID LEFT JOIN SdUsers U ON U.UserID = H.ReceivingUserID
        WHERE H.DateTimeReceived >= @DtFrom AND H.DateTimeReceived <= @DtTo AND (@SupplierID <= 0 OR H.SupplierID = @SupplierID)
        ORDER BY H.DateTimeReceived DESC
END
GO

-- Cancellation fees not invoiced yet: transactions of cancelled reservations with an expense type.
-- Columns: TransactionID, ReservationID, AccountID, ContactID, DateCreated; by reservation.
CREATE PROCEDURE [dbo].[UnInvoicedCanFees]
AS
BEGIN
    SELECT T.TransactionID, T.ReservationID, T.AccountID, T.ContactID, T.DateCreated
        FROM SdTransactions T INNER JOIN SdReservations R ON R.ReservationID = T.ReservationID
        WHERE T.InvoiceID IS NULL AND T.Cancel_TransactionID IS NULL AND T.ExpenseTypeID IS NOT NULL AND R.CancelDate IS NOT NULL
        ORDER BY T.ReservationID, T.DateCreated
END
GO

-- As UnInvoicedCanFees, for the fees effective before the day after @StartDate.
CREATE PROCEDURE [dbo].[UnInvoicedCancellationFees]
    @StartDate datetime
AS
BEGIN
    SELECT T.TransactionID, T.ReservationID, T.AccountID, T.ContactID, T.DateCreated
        FROM SdTransactions T INNER JOIN SdReservations R ON R.ReservationID = T.ReservationID
        WHERE T.InvoiceID IS NULL AND T.Cancel_TransactionID IS NULL AND T.ExpenseTypeID IS NOT NULL AND R.CancelDate IS NOT NULL
          AND T.DateEffective < DATEADD(DAY, 1, @StartDate)
        ORDER BY T.ReservationID, T.DateCreated
END
GO

-- POS sales not invoiced yet, created from @StartDate up to and including @EndDate.
-- Columns: TransactionID, ReservationID, location (the terminal), DateCreated; by reservation and location.
CREATE PROCEDURE [dbo].[UnInvoicedPOSTrans]
    @StartDate datetime, @EndDate datetime
AS
BEGIN
    SELECT T.TransactionID, T.ReservationID, ISNULL(T.TerminalName, '') AS Location, T.DateCreated
        FROM SdTransactions T
        WHERE T.InvoiceID IS NULL AND T.Cancel_TransactionID IS NULL AND T.PosTabID IS NOT NULL
          AND T.DateCreated >= @StartDate AND T.DateCreated < DATEADD(DAY, 1, @EndDate)
        ORDER BY T.ReservationID, Location, T.DateCreated
END
GO

-- Charges not invoiced yet (no payments), effective before the day after @InvoiceDate.
-- Columns: TransactionID, ReservationID, AccountID, ContactID, DateCreated; by reservation.
CREATE PROCEDURE [dbo].[UnInvoicedTrans]
    @InvoiceDate datetime
AS
BEGIN
    SELECT T.TransactionID, T.ReservationID, T.AccountID, T.ContactID, T.DateCreated
        FROM SdTransactions T
        WHERE T.InvoiceID IS NULL AND T.Cancel_TransactionID IS NULL AND T.PaymentTypeID IS NULL
          AND T.DateEffective < DATEADD(DAY, 1, @InvoiceDate)
        ORDER BY T.ReservationID, T.DateCreated
END
GO

-- Stores the opening balances of a day-end (sales reconciliation).
CREATE PROCEDURE [dbo].[UpdateReconBalances]
    @SalesReconID int, @DebtorLedgerOpening decimal(18,4), @OpeningBalance decimal(18,4)
AS
BEGIN
    UPDATE SdSalesRecon SET DebtorLedger_Opening = @DebtorLedgerOpening, OpeningBalance = @OpeningBalance WHERE SalesReconID = @SalesReconID
END
GO

-- ---------------------------------------------------------------------------------------------------------------
-- Rows a start needs: the venue, one user (admin / admin), the sequences
-- ---------------------------------------------------------------------------------------------------------------
-- the venue asks for a reason when a reservation or an invoice is cancelled, as a new venue does (SdlVenueInfo's defaults):
-- the cancelled reservations list keeps only the rows whose reason is given (CancelReason NOT LIKE '%Wizard was cancelled%')
INSERT INTO [dbo].[SdVenues] ([VenueID], [Name], [CurrencySymbol], [NumberOfRooms], [TimeArrive], [TimeDepart], [PromptReason])
    VALUES (1, N'Lordalia', N'R', 10, N'14:00', N'10:00', 1)
GO
-- the venue's interface settings (SdlInterfaces: every save of them is an UPDATE): the CRS web service on this machine
-- (scripts/start-services.sh), its sync off until the venue turns it on
INSERT INTO [dbo].[SdlInterfaces] ([VenueID], [CRSAddress]) VALUES (1, N'http://127.0.0.1:8090/crs/pms2web.asmx')
GO
-- the admin may run the desktop apps: ShBOS (1), RES (2), CMS (128), CSS (256), POS (2048) of Enums.ShAppTypes
INSERT INTO [dbo].[SdUsers] ([UserID], [Username], [Password], [Firstname], [Lastname], [IsActive], [IsSuperUser], [AuthApps])
    VALUES (1, N'admin', EncryptByPassPhrase(N'admin', N'admin'), N'System', N'Administrator', 1, 1, 2435)
GO
-- the contact types (Enums.ContactTypeConsts): a contact's form reads its type's name and the tabs its DataFlag asks for
-- (Enums.ContactDataTypes: general 1, employee 2, family 4, history 8, address 16, profile 32, interests 64)
INSERT INTO [dbo].[SdlContactTypes] ([ContactTypeID], [Name], [DataFlag], [DisplayFlag])
    VALUES (1, N'Guest', 121, 1), (2, N'Employee', 23, 1), (3, N'Travel Agent', 25, 1), (4, N'Tour Operator', 25, 1),
           (5, N'Company', 25, 1), (6, N'Other', 25, 1), (8, N'PCO', 25, 1), (10, N'Int. Tour Operator', 25, 1),
           (11, N'Deposit Account', 25, 1)
GO
-- the account types (Enums.AccountTypeConsts): the account form takes its title from its type's name ("Supplier" adds the
-- supplier's contacts page), quick book's Booked By > New offers the types from 2 up
INSERT INTO [dbo].[SdlAccountTypes] ([AccountTypeID], [Name])
    VALUES (1, N'Venue'), (2, N'Patron'), (3, N'Travel Agent'), (4, N'Tour Operator'), (5, N'Company'), (6, N'Other'),
           (7, N'Staff'), (8, N'PCO'), (9, N'Internet Channel'), (10, N'Int. Tour Operator'), (11, N'Supplier'),
           (12, N'Deposit Account')
GO
-- the reservation statuses a reservation row stores (Enums.ReservationStatusConsts 0 to 5): a status change reads them all,
-- colours included (SdlReservationStatuses.LoadAll); black text on white where no source gives the colours; and the
-- further statuses the code names from 6 on (Enums.ReservationStatus): the bookings sheets' colour key reads Cancelled,
-- Waitlist and Quote (FennolioBookingsForm)
INSERT INTO [dbo].[SdlReservationStatuses] ([ReservationStatusID], [IsActive], [Code], [Description], [ColFontR], [ColFontG], [ColFontB], [ColFillR], [ColFillG], [ColFillB])
    VALUES (0, 1, N'P', N'Provisional', 0, 0, 0, 255, 255, 255), (1, 1, N'C', N'Confirmed', 0, 0, 0, 255, 255, 255),
           (2, 1, N'I', N'In House', 0, 0, 0, 255, 255, 255), (3, 1, N'O', N'Checked Out', 0, 0, 0, 255, 255, 255),
           (4, 1, N'A', N'Active Out', 0, 0, 0, 255, 255, 255), (5, 1, N'B', N'Blocked', 0, 0, 0, 255, 255, 255),
           (6, 1, N'X', N'Cancelled', 0, 0, 0, 255, 255, 255), (7, 1, N'N', N'No Show', 0, 0, 0, 255, 255, 255),
           (8, 1, N'NA', N'Not Arrived', 0, 0, 0, 255, 255, 255), (9, 1, N'W', N'Waitlist', 0, 0, 0, 255, 255, 255),
           (10, 1, N'Q', N'Quote', 0, 0, 0, 255, 255, 255), (11, 1, N'PO', N'Paid Checked Out', 0, 0, 0, 255, 255, 255),
           (12, 1, N'RI', N'Res Incomplete', 0, 0, 0, 255, 255, 255)
GO
-- the venue's two contact text lists: the guest search selects their first entry (SuhSearchContactForm.loadContactText1/2),
-- and no server operation adds one
INSERT INTO [dbo].[SdlContactText1s] ([ContactText1ID], [IsActive], [Name]) VALUES (1, 1, N'None')
GO
INSERT INTO [dbo].[SdlContactText2s] ([ContactText2ID], [IsActive], [Name]) VALUES (1, 1, N'None')
GO
-- the country list: a contact saved from the guest search takes the first country when its address names none
-- (SdlCache.CountryGet); the one country the code names as a default (FennolioAccount)
INSERT INTO [dbo].[SlCountries] ([CountryID], [CountryCode], [Name]) VALUES (1, 27, N'South Africa')
GO
-- the venue's default country (a new contact's and account's address country, SdlContact) and its own addresses' country:
-- the address control's country list binds to them and keeps a form open while they match no country of the list
UPDATE [dbo].[SdVenues] SET [DefaultCountryID] = 1, [AddressPostalCntryID] = 1, [AddressWorkCntryID] = 1 WHERE [VenueID] = 1
GO
-- the main storage area, the one the stock forms take when no store is picked (PurchaseOrder, GoodsReceive: area 1)
INSERT INTO [dbo].[SdlStorageAreas] ([AreaID], [IsActive], [Name]) VALUES (1, 1, N'Main Store')
GO
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'AutoCancelReservations', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'DashboardItems', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'Devices', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'GuestOnlineComments', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'LinkedRateRule', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'OnlineOrderingOperatingHours', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'OnlineOrderingProducts', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'OnlineOrderingSetup', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'OnlineOrderingSupportedAreas', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'OnlineOrderProducts', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'PaymentDevices', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'ReservationDocuments', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdAccounts', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdActivities', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdAllocations', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdAvailability', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdCashupPayments', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdClosingStock', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdClosingStockList', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdClosingStockOnHandData', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdConferenceReservations', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdConfInvoiceSetup', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdContacts', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdCreditNotes', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdCustomProductRates', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdCustomRates', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdFileAttachments', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdHTMLDocs', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdImages', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdInvoices', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlAccountingExports', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlAccountTypes', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlAgentRates', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlAttractions', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlAutomateEntries', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlBankAccountTypes', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlBudgets', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlCashDenominations', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlCCardTypes', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlChangedRooms', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlCities', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlConferenceSetups', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlConferenceTypes', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlContactText1s', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlContactText2s', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlContactTypes', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlCurrencies', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlDiscountReasons', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlEmployeeGroups', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlEthnicities', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlExpenseTypes', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlFeePolicies', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlGLCodes', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlGoodsOnHand', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlGoodsReceivedDetail', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlGoodsReceivedHeader', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlGoodsReturnedDetail', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlHousekeepingLocations', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlInterfaces', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlIssuedStock', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlIssueReasons', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlLanguages', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlLevies', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlMarketCategories', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlMealCategory', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlModifierRules', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlMonthEnds', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlMonthlySuspense', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlPastelMappings', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlPaymentTypes', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlPayoutReasons', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlPOSComments', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlPOSRateRules', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlPOSRevenueCentres', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlPOSVoidReasons', 100, 1)
-- products 1 to 999 are the system's (FennolioProduct locks them): a venue's own start at 1000
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlProducts', 1000, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlProductStatuses', 100, 1)
-- product types 1 to 999 are the system's (FennolioProducType locks them): a venue's own start at 1000
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlProductTypes', 1000, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlProductVolumes', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlProductWeights', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlProfileClasses', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlProfileInstances', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlProvinces', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlPurchaseOrderDetail', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlPurchaseOrderHeader', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlRateNames', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlRecipeProductsQty', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlReferals', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlRelationshipTypes', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlReligions', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlReportFavorites', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlReservationReasons', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlReservationStatuses', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlReservationText3s', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlReservationTypes', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlRestaurants', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlSalesDepartments', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlStockLoss', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlStockSchedule', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlStockTake', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlStockTransfer', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlStockWarnings', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlStorageAreas', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlSubCategories', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlTaxes', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdlTitles', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdMonthRates', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdNotes', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdPosDeliveries', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdPosSetup', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdPosTabs', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdPosTerminals', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdPosTransactions', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdQuoteProducts', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdQuotes', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdQuoteTransactions', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdReceipts', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdReservationCorrespondenceLog', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdReservations', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdSalesRecon', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdSearches', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdSearchRows', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdSurveys', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdTelSetup', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdTelTransactions', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdTimeAndAttendance', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdTransactions', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdTreeLayouts', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdTreeNodes', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdUsers', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SdVenues', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'ShLite', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SlCheckInFields', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SlCountries', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SlEGuestFields', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SlInvoiceLayout', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SlStatus', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SsLoggedInUsers', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SsOpenReservations', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SsRefreshes', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SsScripts', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SXCashUps', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SxCategoryStorageArea', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SxConferenceSetup', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SxConsCashup', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SxContactProfileInstance', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SxDashboardItems', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SxEmployeeGroups', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SxInvoiceTransaction', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SxLevyTax', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SxModifierRules', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SxPOSRateRules', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SxProductTypeTax', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SxRateNameLevy', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SxReservationBillAccounts', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SxReservationContacts', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SxReservationRates', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SxReservationTax', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SxTransactionRecipeProducts', 100, 1)
INSERT INTO [dbo].[SsSequences] ([TableName], [NextValue], [Increment]) VALUES (N'SxUserAppSecurity', 100, 1)
GO
-- ---------------------------------------------------------------------------------------------------------------
-- Rows the reports, stock and POS setup need that no desk form makes
-- ---------------------------------------------------------------------------------------------------------------
-- the reports SuhReportForm.runReport opens, by id: each named as its form titles it (else as the code's own report
-- kind reads, split into words), under the headers SuhReportForm's filters look for
INSERT INTO [dbo].[SdlReports] ([ReportID], [Name], [Header])
    VALUES (1, N'Debtors Aged Analysis', N'Debtors'),
           (2, N'Staff Accounts', N'Patron and Employee Account Reports'),
           (3, N'Departmental Per Day by Product', N'Revenue'),
           (4, N'Departmental Per Day by Product Type', N'Revenue'),
           (5, N'Departmental Summarised by Product', N'Revenue'),
           (6, N'Departmental Summarised by Product Type', N'Revenue'),
           (7, N'Applied and Received Deposits', N'Deposits'),
           (8, N'Outstanding Deposits', N'Deposits'),
           (9, N'Rooming List (House List)', N'Front Desk'),
           (10, N'Audit Trail for Cancelled Invoices', N'Invoices'),
           (11, N'Audit Trail for Invoices', N'Invoices'),
           (12, N'Key Operating Statistics (Key Statistics Check Box)', N'Revenue'),
           (13, N'Yearly Key Operating Statistics', N'Revenue'),
           (14, N'Agent Rates', N'Reservations'),
           (15, N'Acc Listing', N'Reservations'),
           (16, N'Reservations List Daily', N'Reservations'),
           (17, N'Conf Listing', N'Reservations'),
           (18, N'Casual Sales', N'Transactions'),
           (19, N'Reversed Transactions', N'Transactions'),
           (20, N'Transaction Selections', N'Transactions'),
           (21, N'Turn Over by Reservation Date', N'Revenue'),
           (22, N'Occupancy', N'Reservations'),
           (23, N'Debtors Aged Analysis (Custom)', N'Debtors'),
           (26, N'Arrivals and Departures', N'Front Desk'),
           (27, N'Group Arrivals and Departures', N'Front Desk'),
           (28, N'User Tracking', N'System'),
           (29, N'Detailed Housekeeping List (Housekeeping Detailed)', N'Front Desk'),
           (30, N'Summarised Housekeeping List', N'Front Desk'),
           (31, N'All Tasks', N'Reservations'),
           (32, N'Pending Tasks', N'Reservations'),
           (33, N'Completed Tasks', N'Reservations'),
           (34, N'Cancelled Tasks', N'Reservations'),
           (35, N'Outstanding Tasks', N'Reservations'),
           (36, N'Campaign Income', N'Reservations'),
           (37, N'Detailed Campaign Income', N'Reservations'),
           (38, N'Daily Invoices (by Product)', N'Invoices'),
           (39, N'Daily Invoices (by Product Type)', N'Invoices'),
           (40, N'Accommodation Income Per Product', N'Revenue'),
           (41, N'Accommodation Income Summarised by Room', N'Revenue'),
           (42, N'Bought In', N'Reservations'),
           (43, N'Reservations by Payment Responsibility', N'Company Reports (Travel Agents, Tour Operators and Corporate)'),
           (44, N'Average Day', N'Reservations'),
           (45, N'Sales Revenue - RES', N'Revenue'),
           (46, N'Deposits on Hand at Month End', N'Deposits'),
           (47, N'Aged Analysis with Invoices', N'Debtors'),
           (48, N'All Invoices', N'Invoices'),
           (52, N'Departmental Income for All', N'Invoices'),
           (57, N'Payments Received for Accounts', N'Debtors'),
           (58, N'Payments Received for Companies', N'Debtors'),
           (63, N'Active Account Invoices', N'Invoices'),
           (64, N'Cancelled Account Invoices', N'Invoices'),
           (65, N'Active Company Invoices', N'Invoices'),
           (66, N'Cancelled Company Invoices', N'Invoices'),
           (67, N'Accounts Deposits Received', N'Deposits'),
           (68, N'Company Deposits Received', N'Deposits'),
           (69, N'Accounts Deposits Applied', N'Deposits'),
           (70, N'Company  Deposits Applied', N'Deposits'),
           (71, N'Conference Daily', N'Reservations'),
           (72, N'Conference Status', N'Reservations'),
           (73, N'Conference Forecast', N'Reservations'),
           (74, N'Conference Co-ordinator', N'Reservations'),
           (75, N'Conference Cancelled', N'Reservations'),
           (76, N'Conference Function Sheet', N'Reservations'),
           (77, N'Contacts', N'Reservations'),
           (78, N'Patron Accounts', N'Patron and Employee Account Reports'),
           (79, N'Credit Balances', N'Debtors'),
           (80, N'Staff Accounts (Custom)', N'Patron and Employee Account Reports'),
           (81, N'Patron Accounts (Custom)', N'Patron and Employee Account Reports'),
           (82, N'All Uninvoiced Transactions', N'Transactions'),
           (83, N'Uninvoiced Transactions for Guests', N'Transactions'),
           (84, N'Uninvoiced Transactions for Accounts', N'Transactions'),
           (85, N'Uninvoiced Transactions for Companies', N'Transactions'),
           (86, N'Commissions Outstanding', N'Company Reports (Travel Agents, Tour Operators and Corporate)'),
           (87, N'Commission Transactions', N'Company Reports (Travel Agents, Tour Operators and Corporate)'),
           (91, N'Commissions Paid or Written Off', N'Company Reports (Travel Agents, Tour Operators and Corporate)'),
           (100, N'Occupancy Graph', N'Reservations'),
           (101, N'Booked By', N'Reservations'),
           (102, N'Accounts', N'Debtors'),
           (103, N'Transactions by GL Codes', N'Transactions'),
           (104, N'Invoiced Transactions by GL Codes', N'Invoices'),
           (105, N'Deposits Held', N'Deposits'),
           (106, N'Reservations by User Defined', N'Company Reports (Travel Agents, Tour Operators and Corporate)'),
           (107, N'Reservations by Nationality', N'Company Reports (Travel Agents, Tour Operators and Corporate)'),
           (108, N'Reservations by Business Source', N'Company Reports (Travel Agents, Tour Operators and Corporate)'),
           (109, N'Reservations by Booked By', N'Company Reports (Travel Agents, Tour Operators and Corporate)'),
           (110, N'Reservations by Type', N'Company Reports (Travel Agents, Tour Operators and Corporate)'),
           (111, N'Reservations by Status', N'Company Reports (Travel Agents, Tour Operators and Corporate)'),
           (113, N'Reservation List', N'Company Reports (Travel Agents, Tour Operators and Corporate)'),
           (114, N'Key Operating Statistics (Key Statistics Option)', N'Revenue'),
           (115, N'Active-Out Uninvoiced Transactions', N'Transactions'),
           (116, N'Sales Revenue by Invoices (Reservation Invoices)', N'Invoices'),
           (117, N'Booking Status', N'Reservations'),
           (118, N'Invoice Details', N'Invoices'),
           (119, N'Cancelled Invoice Details', N'Invoices'),
           (120, N'Sales Revenue by Invoices (Conference Invoices)', N'Invoices'),
           (121, N'Bug26891', N'Reservations'),
           (122, N'Detailed Arrivals', N'Front Desk'),
           (123, N'Reservations by Rate', N'Company Reports (Travel Agents, Tour Operators and Corporate)'),
           (125, N'Revenue by Product', N'Revenue'),
           (126, N'Revenue by Product Type', N'Revenue'),
           (127, N'Reservations Trial Report', N'Revenue'),
           (128, N'Reservations Trial Report(Departmental)', N'Revenue'),
           (129, N'Inhouse Reservations Transactions', N'Transactions'),
           (130, N'Average Rate', N'Revenue'),
           (131, N'Month End Report', N'Month-end'),
           (132, N'Detailed Housekeeping List (Housekeeping Detailed Remarks)', N'Front Desk'),
           (134, N'Velrora Month End', N'Month-end'),
           (135, N'Room Available', N'Month-end'),
           (136, N'Room Statistics', N'Month-end'),
           (137, N'Room By Room Stats', N'Month-end'),
           (138, N'Revenue List - CMS (Revenue List CMS)', N'Company Reports (Travel Agents, Tour Operators and Corporate)'),
           (139, N'Revenue List - CMS (Revenue List CMS Custom)', N'Company Reports (Travel Agents, Tour Operators and Corporate)'),
           (141, N'Occupancy Timeline', N'Reservations'),
           (142, N'Monthly Bookings By Room', N'Reservations'),
           (144, N'Income by Product', N'Revenue'),
           (145, N'House Stats', N'Month-end'),
           (146, N'Transactions', N'Month-end'),
           (147, N'Invoices for Tax Return', N'Invoices'),
           (148, N'Income by Categories', N'Revenue'),
           (149, N'Deposits on Hand at Month End (Excluding Refunds)', N'Deposits'),
           (150, N'Acc Listing Original Rates', N'Reservations'),
           (151, N'In House Outstanding Debit Only', N'Front Desk'),
           (152, N'In House Outstanding Credit Only', N'Front Desk'),
           (153, N'Weekly Bookings', N'Reservations'),
           (154, N'Reminders', N'Front Desk'),
           (155, N'Reservations by Room', N'Company Reports (Travel Agents, Tour Operators and Corporate)'),
           (156, N'Reservations by Room Type', N'Company Reports (Travel Agents, Tour Operators and Corporate)'),
           (157, N'In House Outstanding', N'Front Desk'),
           (158, N'Revenue List', N'Company Reports (Travel Agents, Tour Operators and Corporate)'),
           (159, N'Reservations by Employee', N'Company Reports (Travel Agents, Tour Operators and Corporate)'),
           (160, N'Room Totals', N'Revenue'),
           (161, N'Revenue List (Revenue List Custom)', N'Company Reports (Travel Agents, Tour Operators and Corporate)'),
           (162, N'Reservations Analysis', N'Reservations'),
           (163, N'Activity Log', N'System'),
           (164, N'Revenue Forecast', N'Revenue Projections'),
           (165, N'Monthly Bookings', N'Reservations'),
           (166, N'Month End Summary', N'Month-end'),
           (167, N'International Tour Operator', N'Company Reports (Travel Agents, Tour Operators and Corporate)'),
           (168, N'Gratuities Report', N'Transactions'),
           (169, N'Room Occupancy', N'Reservations'),
           (170, N'Reservation Stats by Arrival', N'Reservations'),
           (171, N'Reservation Stats by Booking', N'Reservations'),
           (172, N'Reservation Stats by Period', N'Reservations'),
           (173, N'Reservation Text Pax', N'Front Desk'),
           (174, N'Add To Res Balance', N'Transactions'),
           (175, N'Income Comparison by Product Type Yearly', N'Revenue'),
           (176, N'Yearly Key Operating Statistics per month', N'Revenue'),
           (177, N'Month End Generic Totals', N'Month-end'),
           (178, N'Debtors', N'Month-end'),
           (179, N'Storage Area Variance', N'POS & Stock Control'),
           (180, N'Stock Availability', N'POS & Stock Control'),
           (181, N'Stock Period Usage', N'POS & Stock Control'),
           (182, N'Stock Variance Movements', N'POS & Stock Control'),
           (183, N'Stock History', N'POS & Stock Control'),
           (184, N'Stock Movement History', N'POS & Stock Control'),
           (185, N'Stock Movement Summary', N'POS & Stock Control'),
           (186, N'Stock Transactions', N'POS & Stock Control'),
           (187, N'Stock Remaining', N'POS & Stock Control'),
           (188, N'Stock Store Remaining', N'POS & Stock Control'),
           (189, N'Stock Remaining Summary', N'POS & Stock Control'),
           (190, N'All Unallocated Debtors', N'Debtors'),
           (191, N'Stock Variance Summary', N'POS & Stock Control'),
           (192, N'GL Code Report', N'Month-end'),
           (193, N'Reservations by Province / State', N'Company Reports (Travel Agents, Tour Operators and Corporate)'),
           (194, N'Reservations by Reservation Reason', N'Company Reports (Travel Agents, Tour Operators and Corporate)'),
           (195, N'Stock Line Item Movement', N'POS & Stock Control'),
           (196, N'Stock Specific Line Item Movement', N'POS & Stock Control'),
           (197, N'Hospitality Report', N'Reservations'),
           (198, N'CRS Transactions', N'Reservations'),
           (200, N'Rejoined Res Screen', N'Reservations'),
           (201, N'Reservation Stats Rejoined by Month', N'Reservations'),
           (202, N'Credit Notes', N'Invoices'),
           (203, N'Stock Cost Change', N'POS & Stock Control'),
           (204, N'Stock Cost Adjustment', N'POS & Stock Control'),
           (205, N'Stock Movement Summary Restricted', N'POS & Stock Control'),
           (206, N'Stock Auto Order', N'POS & Stock Control'),
           (207, N'Reservation Activity Accounting', N'Reservations'),
           (208, N'Rooming List (House List Custom One)', N'Front Desk'),
           (209, N'Detailed Housekeeping List (Housekeeping Custom)', N'Front Desk'),
           (210, N'Reservation Sponsor', N'Reservations'),
           (211, N'Posted to Reservations', N'Transactions'),
           (212, N'Rooming List (House List Custom Two)', N'Front Desk'),
           (213, N'List By Country', N'Reservations'),
           (214, N'Reservations by Voucher', N'Company Reports (Travel Agents, Tour Operators and Corporate)'),
           (215, N'Manual Insert NLC Report', N'POS & Stock Control'),
           (216, N'Covers', N'Revenue'),
           (217, N'Stock Line Item Movement Restricted', N'POS & Stock Control'),
           (218, N'Stock Pending Direct Credit Report', N'POS & Stock Control'),
           (219, N'Stock Audit', N'POS & Stock Control'),
           (220, N'Stock Journal', N'POS & Stock Control'),
           (221, N'Stock Journal2', N'POS & Stock Control'),
           (222, N'Property Sales', N'Revenue'),
           (223, N'Reservations Custom1', N'Reservations'),
           (224, N'Reservations Custom2', N'Reservations'),
           (225, N'Reservations Custom3', N'Reservations'),
           (226, N'Reservations Custom4', N'Reservations'),
           (227, N'Reservations Custom5', N'Reservations'),
           (228, N'Posted to Accounts', N'Transactions'),
           (229, N'Employee Meals', N'Transactions'),
           (230, N'SMSs', N'Reservations'),
           (231, N'Stock Guest Movements Summary', N'POS & Stock Control'),
           (232, N'Consumed Stock Valuation', N'POS & Stock Control'),
           (236, N'Stock Valuation', N'POS & Stock Control'),
           (237, N'Stock Custom Report1', N'POS & Stock Control'),
           (238, N'Gift Voucher Report', N'POS & Stock Control'),
           (239, N'Stock Usage', N'POS & Stock Control'),
           (240, N'Inhouse Reservations and TV Guests', N'Front Desk'),
           (241, N'Employee Meals Detail', N'Transactions'),
           (242, N'Management Statistics', N'Revenue'),
           (243, N'Reservations by Own Website', N'Company Reports (Travel Agents, Tour Operators and Corporate)'),
           (244, N'Deposits Held', N'Month-end'),
           (245, N'Revenue Centre Income vs Budgets', N'Revenue Projections'),
           (246, N'Stock Custom Report2', N'POS & Stock Control'),
           (247, N'Rooming List Summarised', N'Front Desk'),
           (248, N'Stock Custom Report3', N'POS & Stock Control'),
           (250, N'Daily Revenue vs Budget by Revenue Centre', N'Revenue Projections'),
           (251, N'Arrivals and Departures (Custom)', N'Front Desk'),
           (252, N'Income by Product Monthly', N'Revenue'),
           (253, N'Income by Product Type Monthly', N'Revenue'),
           (254, N'Average Per Guest Per Night', N'Reservations'),
           (255, N'In House Guests with Balances', N'Front Desk'),
           (256, N'Debtors with Credit Balances', N'Debtors'),
           (257, N'Functions with Credit Balances', N'Debtors'),
           (258, N'Debtors By Transactions', N'Debtors'),
           (259, N'Top Yield Performing Tour Operator', N'Company Reports (Travel Agents, Tour Operators and Corporate)'),
           (261, N'Reservations Revenue', N'Revenue'),
           (262, N'Activity Schedule', N'Reservations'),
           (263, N'CRM Report', N'Reservations'),
           (264, N'Product Movement Analysis', N'POS & Stock Control'),
           (265, N'Reservation Revenue', N'Reservations'),
           (266, N'POS Postings', N'POS & Stock Control'),
           (267, N'POS Returns', N'POS & Stock Control'),
           (268, N'Retained Credits', N'Debtors'),
           (269, N'Refunds', N'Debtors')
GO
-- the venue's tax (SdhTaxes.LoadAll reads every column but the description and number as not null)
INSERT INTO [dbo].[SdlTaxes] ([TaxID], [VenueID], [Name], [Description], [Percentage], [IsActive], [RuleDays], [RuleActive], [RulePercentage], [RuleRefNumber], [RuleInclPackages])
    VALUES (1, 1, N'VAT', N'Value added tax', 15, 1, 0, 0, 0, 0, 0)
GO
-- the system's cash payment type (Enums.PaymentTypeConsts.Cash, 1: the cash-up's and day-end's cash, the drawer kick of
-- SuhPay; the payment type form keeps its POS flag fixed): shown in the desk's payment list and at the POS
INSERT INTO [dbo].[SdlPaymentTypes] ([PaymentTypeID], [Name], [Description], [IsActive], [DispSelection], [PosSelectable])
    VALUES (1, N'Cash', N'Cash', 1, 1, 1)
GO
-- rate name 1, which the code keeps for a booking's custom rate (QuickBook shows it as "Custom Rate", the charges price
-- it from the custom rate, the rate lists leave it out); the venue's default rate name: the Rack rate, a month rate (the
-- rate lists, the levies and the venue's rate check take month rates only)
INSERT INTO [dbo].[SdlRateNames] ([RateNameID], [VenueID], [IsActive], [IsMonthRate], [Name], [Description])
    VALUES (1, 1, 1, 0, N'Custom Rate', N'Custom rate'), (2, 1, 1, 1, N'Rack', N'Rack rate')
GO
-- the contacts' titles: a contact saved from the guest search takes the venue's default title (Mr, the title
-- GuestOnlineAccountDirect falls back to), and the guest lists join every contact to its title
INSERT INTO [dbo].[SdlTitles] ([TitleID], [Name], [IsActive]) VALUES (1, N'Mr', 1), (2, N'Mrs', 1), (3, N'Ms', 1), (4, N'Miss', 1), (5, N'Dr', 1)
GO
UPDATE [dbo].[SdVenues] SET [RateNameID] = 2, [DefaultTitleID] = 1 WHERE [VenueID] = 1
GO
-- the rooms' housekeeping statuses (SdhProductStatuses.LoadAll reads the colours as bytes, not null): a room is
-- made dirty when its guest checks out (OnCheckOut)
INSERT INTO [dbo].[SdlProductStatuses] ([ProductStatusID], [IsActive], [Code], [Description], [ColForeR], [ColForeG], [ColForeB], [ColBackR], [ColBackG], [ColBackB], [OnCheckIn], [OnCheckOut], [ResetDaily])
    VALUES (1, 1, N'Clean', N'Room clean', 0, 0, 0, 255, 255, 255, 0, 0, 0), (2, 1, N'Dirty', N'Room to be cleaned', 0, 0, 0, 255, 255, 255, 0, 1, 0)
GO
-- the POS rate-rule templates, one per kind that SdlPOSRateRules handles (POSRateRuleID 1 to 9), with the
-- placeholders FennolioPOSRateRules fills: 1 the rate in a time window; 2 buy a number of a product, get some free;
-- 3 a fixed discount once the tab reaches an amount; 4 a product free once the tab reaches an amount; 5 a percentage
-- off each set of a category's items; 6 a fixed discount on each set; 7 a percentage off the category's total;
-- 8 every n-th item of the category free; 9 a set of the category's items at a set price
INSERT INTO [dbo].[SdlPOSRateRules] ([POSRateRuleID], [RuleDescription])
    VALUES (1, N'Charge the (Rate) rate between (From) and (To)'),
           (2, N'Buy (ReplaceValue1) (Product) and get (ReplaceValue2) free between (From) and (To)'),
           (3, N'Spend (ReplaceValue3) or more and get (ReplaceValue4) off between (From) and (To)'),
           (4, N'Spend (ReplaceValue3) or more and get (Product) free between (From) and (To)'),
           (5, N'(ReplaceValue3)% off every (ReplaceValue1) items of (Category) (SubCategory) between (From) and (To)'),
           (6, N'(ReplaceValue3) off every (ReplaceValue1) items of (Category) (SubCategory) between (From) and (To)'),
           (7, N'(ReplaceValue3)% off all items of (Category) (SubCategory) between (From) and (To)'),
           (8, N'Every (ReplaceValue1) item of (Category) (SubCategory) free between (From) and (To)'),
           (9, N'(ReplaceValue1) items of (Category) (SubCategory) for (ReplaceValue3) between (From) and (To)')
GO
-- the modifier-rule templates of the kinds the code posts as discounts on a product's modifiers (SdhTransaction
-- .CancelModifierExpenseTransaction: kinds 4 and 5, up to (x) modifiers in a time window), with the placeholders
-- FennolioModifierRules fills: (x) a count, (R y) an amount, (y%) a percentage
INSERT INTO [dbo].[SdlModifierRules] ([ModifierRuleID], [RuleDescription])
    VALUES (4, N'(R y) off up to (x) modifiers between (From) and (To)'),
           (5, N'(y%) off up to (x) modifiers between (From) and (To)')
GO
-- the venue's documents and export folder: invoices, pro formas, deposit requests, quotations and waitlists merged
-- into the Word templates the client ships (format 1; its Reports folder, Lordalia.config's ReportsPath); accounting
-- exports written under Accounting\ beside the server program (PastelSageFileHandler adds Export\)
UPDATE [dbo].[SdVenues] SET [InvoiceFormat] = 1, [ProformaFormat] = 1, [DepositFormat] = 1, [QuotationFormat] = 1,
    [WaitlistFormat] = 1, [ExportPath] = N'.\Accounting\' WHERE [VenueID] = 1
GO
