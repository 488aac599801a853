-- LordaliaWebHD, the help desk's database (SQL Server T-SQL), which LanteLio reaches through DBCommands.newConnection
-- (the database named by DBNAME in SemperSHD.config beside LanteLio.dll).
-- The tables and columns that the help desk's SHD2WEB operations (LanteLio.SHD2WEB) and the two in-process callers
-- (019 IsLordaliaBpayClient -> BankingDetails, 014's SMS report -> SMS.getSMSs) read and write, with the types LanteLio's
-- readers expect: int for SQLGetId/GetInt32, smallint for GetInt16, bit for GetBoolean, money for GetDecimal, real for
-- GetFloat, datetime for GetDateTime. Keys come from Sequences (Sequence.getNextValue) or from the caller; the tables
-- whose INSERTs leave the key out take it from IDENTITY. No client is seeded, so none holds what a serial is made of.
-- Batches are separated by GO. On Linux scripts/start-db.sh creates it in a PostgreSQL database of its own through the
-- SQL Server stand-in (stubs/SqlServerStandIn).

CREATE TABLE [dbo].[Sequences] (
    [TableName] nvarchar(128) NOT NULL PRIMARY KEY,
    [NextValue] int NOT NULL DEFAULT (1),
    [Increment] int NOT NULL DEFAULT (1)
)
GO

CREATE TABLE [dbo].[Clients] (
    [ClientID] int NOT NULL PRIMARY KEY,
    [Rooms] int NULL,
    [ConfRooms] int NULL,
    [VenueStatusID] int NULL,
    [SupportMonthsOutstanding] int NULL,
    [SupportOtherMonthsOutstanding] int NULL,
    [Name] nvarchar(255) NULL,
    [Version] nvarchar(50) NULL,
    [Website] nvarchar(255) NULL,
    [CompanyGroup] nvarchar(255) NULL,
    [Message] nvarchar(max) NULL,
    [Remarks] nvarchar(max) NULL,
    [Responsible_UserID] int NULL,
    [PosName] nvarchar(255) NULL,
    [SupportAmount] money NULL,
    [SupportOtherAmount] money NULL,
    [SBE] bit NOT NULL DEFAULT (0),
    [POS] bit NOT NULL DEFAULT (0),
    [TEL] bit NOT NULL DEFAULT (0),
    [CMS] bit NOT NULL DEFAULT (0),
    [CRM] bit NOT NULL DEFAULT (0),
    [CSS] bit NOT NULL DEFAULT (0),
    [SMS] bit NOT NULL DEFAULT (0),
    [NBINT] bit NOT NULL DEFAULT (0),
    [DEMO] bit NOT NULL DEFAULT (0),
    [DemoExpireDate] datetime NULL,
    [DisallowUpgrade] bit NOT NULL DEFAULT (0),
    [Joined] datetime NOT NULL DEFAULT (GETDATE()),
    [DateSaved] datetime NOT NULL DEFAULT (GETDATE()),
    [LastUpdatedFromPMS] datetime NULL,
    [SupportAreaID] int NULL,
    [PMSPaymentMethodID] int NULL,
    [PMSNextInvoiceDate] datetime NULL,
    [PMSCommencementDate] datetime NULL,
    [PMSPartnerID] int NULL,
    [PMSCompanyPerc] smallint NULL,
    [PMSCompanyAmount] money NULL,
    [PMSCompanyEndDate] datetime NULL,
    [PMSAgentID] int NULL,
    [PMSAgentPerc] smallint NULL,
    [PMSAgentAmount] money NULL,
    [PMSGroupCompanyID] int NULL,
    [CRSPaymentMethodID] int NULL,
    [CRSNextInvoiceDate] datetime NULL,
    [CRSCommencementDate] datetime NULL,
    [CRSPerc] smallint NULL,
    [CRSAmount] money NULL,
    [CRSAgentID] int NULL,
    [CRSAgentPerc] smallint NULL,
    [CRSAgentAmount] money NULL,
    [OWPaymentMethodID] int NULL,
    [OWNextInvoiceDate] datetime NULL,
    [OWCommencementDate] datetime NULL,
    [OWPerc] smallint NULL,
    [OWAmount] money NULL,
    [OWAgentID] int NULL,
    [OWAgentPerc] smallint NULL,
    [OWAgentAmount] money NULL,
    [PMS2WEBUrl] nvarchar(255) NULL,
    [WCFURL] nvarchar(255) NULL,
    [TaxNumber] nvarchar(50) NULL,
    [TaxPerc] real NULL,
    [VCSTerminalID] nvarchar(50) NULL,
    [PastelAccountNumber] nvarchar(50) NULL,
    [ExportInvoice] bit NOT NULL DEFAULT (0),
    [IntellimetrixxInterface] bit NOT NULL DEFAULT (0),
    [MajesticInterface] bit NOT NULL DEFAULT (0),
    [IsLite] bit NOT NULL DEFAULT (0),
    [IsDebug] bit NOT NULL DEFAULT (0),
    [LordaliaPOS] bit NOT NULL DEFAULT (0),
    [ApplicationID] nvarchar(50) NULL,
    [LiteApplicationID] nvarchar(50) NULL,
    [Industry] nvarchar(255) NULL,
    [InvoiceText] nvarchar(max) NULL,
    [InvoiceLogoURL] nvarchar(255) NULL,
    [eCommerce] bit NOT NULL DEFAULT (0),
    [BankingDevice] bit NOT NULL DEFAULT (0),
    [DebitOrderAmount] money NULL,
    [DebitOrderAccHolder] nvarchar(255) NULL,
    [DebitOrderBranchName] nvarchar(255) NULL,
    [DebitOrderBank] nvarchar(255) NULL,
    [DebitOrderBranchCode] int NULL,
    [DebitOrderAccNo] nvarchar(50) NULL,
    [IsCurrentAccount] bit NOT NULL DEFAULT (0),
    [IsSavingsAccount] bit NOT NULL DEFAULT (0),
    [IsTransAccount] bit NOT NULL DEFAULT (0),
    [DebitOrderActiveMonth] nvarchar(50) NULL,
    [IsUnlimited] bit NOT NULL DEFAULT (0),
    [Is100Trans] bit NOT NULL DEFAULT (0),
    [CurrencySymbol] nvarchar(10) NULL,
    [CreatedUser] nvarchar(255) NULL,
    [Frequency] nvarchar(50) NULL,
    [ContactUpdated] nvarchar(255) NULL,
    [UserUpdated] nvarchar(255) NULL,
    [Products] nvarchar(max) NULL,
    [PhysicalAddress] nvarchar(255) NULL,
    [PhysicalProv] nvarchar(255) NULL,
    [PhysicalCode] nvarchar(50) NULL,
    [PhysicalCity] nvarchar(255) NULL,
    [PhysicalCountryID] int NULL,
    [PostalAddress] nvarchar(255) NULL,
    [PostalProv] nvarchar(255) NULL,
    [PostalCode] nvarchar(50) NULL,
    [PostalCity] nvarchar(255) NULL,
    [PostalCountryID] int NULL,
    [RequestBackup] bit NOT NULL DEFAULT (0),
    [IsProspect] bit NOT NULL DEFAULT (0),
    [Archive] bit NOT NULL DEFAULT (0),
    [ProspectStatusID] int NULL,
    [ProductLead] bit NOT NULL DEFAULT (0),
    [DateCancelled] datetime NULL,
    [CancelReason] nvarchar(max) NULL,
    [Consent] bit NOT NULL DEFAULT (0),
    [OnlineTermsRecieved] bit NOT NULL DEFAULT (0),
    [BankingCode] nvarchar(255) NULL,
    [BankingUsername] nvarchar(255) NULL,
    [BankingPassword] nvarchar(255) NULL,
    [BankingUserGroup] nvarchar(255) NULL,
    [BankingPerc] real NULL,
    [BankingSMS] bit NOT NULL DEFAULT (0),
    [BankingProductID] int NULL,
    [BankingCurrencyID] int NULL,
    [BankingRedirectURL] nvarchar(255) NULL,
    [BankingMotoCode] nvarchar(255) NULL,
    [BankingMotoUsername] nvarchar(255) NULL,
    [BankingMotoPassword] nvarchar(255) NULL,
    [BankingMotoPerc] real NULL,
    [BankingMotoProductID] int NULL,
    [BankingMotoCurrencyID] int NULL,
    [BankingMotoAutoProcessOTA] bit NOT NULL DEFAULT (0)
)
GO

CREATE TABLE [dbo].[Contacts] (
    [ContactID] int NOT NULL PRIMARY KEY,
    [ClientID] int NULL,
    [FirstName] nvarchar(255) NULL,
    [LastName] nvarchar(255) NULL,
    [Tel] nvarchar(50) NULL,
    [Fax] nvarchar(50) NULL,
    [Cell] nvarchar(50) NULL,
    [Email] nvarchar(255) NULL,
    [ContactTypeID] int NULL,
    [IsDeleted] bit NOT NULL DEFAULT (0),
    [Invoices] bit NOT NULL DEFAULT (0)
)
GO

CREATE TABLE [dbo].[ContactTypes] (
    [ContactTypeID] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(255) NULL
)
GO

CREATE TABLE [dbo].[ContactMethods] (
    [ContactMethodID] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(255) NULL
)
GO

CREATE TABLE [dbo].[VenueStatuses] (
    [VenueStatusID] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(255) NULL
)
GO

CREATE TABLE [dbo].[SupportAreas] (
    [SupportAreaID] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(255) NULL,
    [DateSaved] datetime NULL,
    [Currency] nvarchar(10) NULL
)
GO

CREATE TABLE [dbo].[ProspectStatuses] (
    [ProspectStatusID] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(255) NULL
)
GO

CREATE TABLE [dbo].[PaymentMethods] (
    [PaymentMethodID] int NOT NULL PRIMARY KEY,
    [Description] nvarchar(255) NULL
)
GO

CREATE TABLE [dbo].[Users] (
    [UserID] int NOT NULL PRIMARY KEY,
    [Username] nvarchar(255) NULL,
    [Password] nvarchar(255) NULL,
    [Tel] nvarchar(50) NULL,
    [Email] nvarchar(255) NULL,
    [FirstName] nvarchar(255) NULL,
    [LastName] nvarchar(255) NULL,
    [DateSaved] datetime NULL,
    [DateSync] datetime NULL,
    [UserTypeID] int NULL,
    [IsSuperUser] bit NOT NULL DEFAULT (0),
    [AllRegions] bit NOT NULL DEFAULT (0),
    [UpdateMessage] bit NOT NULL DEFAULT (0),
    [Cell] nvarchar(50) NULL,
    [SupportOrder] int NULL,
    [Accounting] bit NOT NULL DEFAULT (0),
    [ProductAuth] bit NOT NULL DEFAULT (0),
    [Status] nvarchar(255) NULL,
    [StatusNotes] nvarchar(max) NULL,
    [StatusDate] datetime NULL,
    [StatusExpire] datetime NULL,
    [SkypeName] nvarchar(255) NULL,
    [ProfilePic] varbinary(max) NULL
)
GO

CREATE TABLE [dbo].[SxUserAreas] (
    [UserAreaID] int NOT NULL PRIMARY KEY,
    [UserID] int NULL,
    [SupportAreaID] int NULL
)
GO

CREATE TABLE [dbo].[TicketStatuses] (
    [TicketStatusID] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(255) NULL
)
GO

CREATE TABLE [dbo].[TicketPriorities] (
    [TicketPriorityID] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(255) NULL
)
GO

CREATE TABLE [dbo].[Tickets] (
    [TicketID] int NOT NULL PRIMARY KEY,
    [ClientID] int NULL,
    [TicketPriorityID] int NULL,
    [TicketStatusID] int NULL,
    [ContactMethodID] int NULL,
    [Responsible_UserID] int NULL,
    [CreatedUserID] int NULL,
    [TimeSpent] nvarchar(50) NULL,
    [Description] nvarchar(max) NULL,
    [Solution] nvarchar(max) NULL,
    [Remarks] nvarchar(max) NULL,
    [DateCreated] datetime NULL,
    [DateAmended] datetime NULL,
    [DateSaved] datetime NULL,
    [DateClosed] datetime NULL,
    [ReminderDate] datetime NULL,
    [HasReminderDate] bit NOT NULL DEFAULT (0),
    [ReminderNotified] bit NOT NULL DEFAULT (0),
    [ContactID] int NULL,
    [ContactName] nvarchar(255) NULL,
    [ContactNumber] nvarchar(50) NULL,
    [ContactEmail] nvarchar(255) NULL,
    [HandledProducts] nvarchar(max) NULL,
    [TicketFeedBack] nvarchar(max) NULL,
    [Rating] int NULL,
    [RatingSaved] datetime NULL
)
GO

CREATE TABLE [dbo].[SMSs] (
    [SMSID] int NOT NULL PRIMARY KEY,
    [ClientID] int NULL,
    [Name] nvarchar(255) NULL,
    [TelNumber] nvarchar(50) NULL,
    [SMSData] nvarchar(max) NULL,
    [DateCreated] datetime NOT NULL DEFAULT (GETDATE()),
    [DateSaved] datetime NULL,
    [DateSend] datetime NULL
)
GO

CREATE TABLE [dbo].[IncomeSplits] (
    [ClientID] int NULL,
    [ProductCode] nvarchar(50) NULL,
    [CurrencySymbol] nvarchar(10) NULL,
    [Amount] money NULL,
    [Agent1ID] int NULL,
    [Agent1Perc] money NULL,
    [Agent2ID] int NULL,
    [Agent2Perc] money NULL,
    [Agent3ID] int NULL,
    [Agent3Perc] money NULL,
    [EffectiveDate] datetime NULL,
    [IsProspectProduct] bit NOT NULL DEFAULT (0),
    [Archive] bit NOT NULL DEFAULT (0),
    [PurchaseAmount] money NULL,
    [ServiceFee] money NULL,
    [CreatedUserID] int NULL,
    [AllowedCount] int NULL,
    [ActualCount] int NULL,
    [DateCreated] datetime NULL
)
GO

CREATE TABLE [dbo].[Products] (
    [Code] nvarchar(50) NOT NULL PRIMARY KEY,
    [Description] nvarchar(255) NULL,
    [SupplierName] nvarchar(255) NULL
)
GO

CREATE TABLE [dbo].[ProductLeads] (
    [ClientID] int NULL,
    [ProductCode] nvarchar(50) NULL,
    [AgentID] int NULL,
    [CurrencySymbol] nvarchar(10) NULL,
    [Amount] money NULL,
    [PurchaseAmount] money NULL,
    [ServiceFee] money NULL,
    [CreatedUserID] int NULL,
    [CreatedDate] datetime NULL
)
GO

CREATE TABLE [dbo].[Prospects] (
    [ProspectID] int NOT NULL PRIMARY KEY,
    [Rooms] int NULL,
    [ConfRooms] int NULL,
    [ProspectStatusID] int NULL,
    [Name] nvarchar(255) NULL,
    [Website] nvarchar(255) NULL,
    [Remarks] nvarchar(max) NULL,
    [Responsible_UserID] int NULL,
    [SupportAmount] money NULL,
    [Joined] datetime NULL,
    [DateSaved] datetime NULL,
    [SupportAreaID] int NULL,
    [Industry] nvarchar(255) NULL,
    [CurrencySymbol] nvarchar(10) NULL,
    [CreatedUser] nvarchar(255) NULL,
    [Products] nvarchar(max) NULL,
    [PhysicalAddress] nvarchar(255) NULL,
    [PhysicalProv] nvarchar(255) NULL,
    [PhysicalCode] nvarchar(50) NULL,
    [PhysicalCity] nvarchar(255) NULL,
    [PhysicalCountryID] int NULL,
    [PostalAddress] nvarchar(255) NULL,
    [PostalProv] nvarchar(255) NULL,
    [PostalCode] nvarchar(50) NULL,
    [PostalCity] nvarchar(255) NULL,
    [PostalCountryID] int NULL,
    [Archive] bit NOT NULL DEFAULT (0)
)
GO

CREATE TABLE [dbo].[ProspectContacts] (
    [ContactID] int NOT NULL PRIMARY KEY,
    [ProspectID] int NULL,
    [FirstName] nvarchar(255) NULL,
    [LastName] nvarchar(255) NULL,
    [Tel] nvarchar(50) NULL,
    [Fax] nvarchar(50) NULL,
    [Cell] nvarchar(50) NULL,
    [Email] nvarchar(255) NULL,
    [ContactTypeID] int NULL,
    [IsDeleted] bit NOT NULL DEFAULT (0)
)
GO

CREATE TABLE [dbo].[ProspectProducts] (
    [ProspectID] int NULL,
    [ProductCode] nvarchar(50) NULL,
    [AgentID] int NULL,
    [CurrencySymbol] nvarchar(10) NULL,
    [Amount] money NULL,
    [PurchaseAmount] money NULL,
    [ServiceFee] money NULL,
    [CreatedUserID] int NULL,
    [CreatedDate] datetime NULL
)
GO

CREATE TABLE [dbo].[Remarks] (
    [RemarksID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ClientID] int NULL,
    [DateTime] datetime NOT NULL DEFAULT (GETDATE()),
    [UserID] int NULL,
    [Remarks] nvarchar(max) NULL,
    [IsActive] bit NOT NULL DEFAULT (0),
    [DeletedBy] nvarchar(255) NULL
)
GO

CREATE TABLE [dbo].[ProspectRemarks] (
    [RemarksID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ProspectID] int NULL,
    [DateTime] datetime NOT NULL DEFAULT (GETDATE()),
    [UserID] int NULL,
    [Remarks] nvarchar(max) NULL,
    [IsActive] bit NOT NULL DEFAULT (0),
    [DeletedBy] nvarchar(255) NULL
)
GO

-- the keys that Sequence.getNextValue hands out for these tables
INSERT INTO [dbo].[Sequences] ([TableName], [NextValue], [Increment]) VALUES (N'Tickets', 1, 1)
INSERT INTO [dbo].[Sequences] ([TableName], [NextValue], [Increment]) VALUES (N'Contacts', 1, 1)
INSERT INTO [dbo].[Sequences] ([TableName], [NextValue], [Increment]) VALUES (N'ProspectContacts', 1, 1)
INSERT INTO [dbo].[Sequences] ([TableName], [NextValue], [Increment]) VALUES (N'Users', 1, 1)
INSERT INTO [dbo].[Sequences] ([TableName], [NextValue], [Increment]) VALUES (N'SxUserAreas', 1, 1)
INSERT INTO [dbo].[Sequences] ([TableName], [NextValue], [Increment]) VALUES (N'SMSs', 1, 1)
GO

-- the statuses DBCommands names (DBCommands.VenueStatuses, DBCommands.TicketStatuses)
INSERT INTO [dbo].[VenueStatuses] ([VenueStatusID], [Name]) VALUES (1, N'Active')
INSERT INTO [dbo].[VenueStatuses] ([VenueStatusID], [Name]) VALUES (2, N'Switch Off')
INSERT INTO [dbo].[VenueStatuses] ([VenueStatusID], [Name]) VALUES (3, N'No Support')
INSERT INTO [dbo].[VenueStatuses] ([VenueStatusID], [Name]) VALUES (4, N'Cancelled')
INSERT INTO [dbo].[TicketStatuses] ([TicketStatusID], [Name]) VALUES (1, N'Open')
INSERT INTO [dbo].[TicketStatuses] ([TicketStatusID], [Name]) VALUES (2, N'Waiting Client')
INSERT INTO [dbo].[TicketStatuses] ([TicketStatusID], [Name]) VALUES (3, N'Re-Assigned')
INSERT INTO [dbo].[TicketStatuses] ([TicketStatusID], [Name]) VALUES (4, N'In Progress')
INSERT INTO [dbo].[TicketStatuses] ([TicketStatusID], [Name]) VALUES (5, N'Closed')
INSERT INTO [dbo].[TicketStatuses] ([TicketStatusID], [Name]) VALUES (6, N'Future Enhancement')
INSERT INTO [dbo].[TicketStatuses] ([TicketStatusID], [Name]) VALUES (7, N'Bug')
INSERT INTO [dbo].[TicketStatuses] ([TicketStatusID], [Name]) VALUES (8, N'Installation')
INSERT INTO [dbo].[TicketStatuses] ([TicketStatusID], [Name]) VALUES (9, N'Integration')
INSERT INTO [dbo].[TicketStatuses] ([TicketStatusID], [Name]) VALUES (10, N'Account Management')
INSERT INTO [dbo].[TicketStatuses] ([TicketStatusID], [Name]) VALUES (11, N'IT')
GO
