using System;

namespace BelraBex
{
    public partial class SdlAccountingExports
    {
        #region Accounting service

        /// <summary>
        /// The Sage One accounting API that the exports post to: the server program's setting
        /// SageOneUrl (its .exe.config appSettings), else Sage One's own address; requests add
        /// "?apikey=" and the venue's company id. Read from the program's own config file: under Mono, once a SOAP proxy
        /// is made, System.Web's configuration system answers ConfigurationManager.AppSettings, empty outside the
        /// program's first application domain.
        /// </summary>
        private static string mBaseUrl = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None).AppSettings.Settings["SageOneUrl"]?.Value ?? @"https://accounting.sageone.co.za/api/2.0.0/";

        /// <summary>
        /// The integrator key of the accounting API. Empty until one is issued for this product.
        /// </summary>
        private static string mApikey = "";

        /// <summary>
        /// The shared Sage login used for a venue that has no login of its own. Empty: each venue
        /// signs in with its own SageUserName and SagePassword.
        /// </summary>
        private static string mSageLiveUserName = "";
        private static string mSagePassword = "";

        #endregion

        #region Mappings

        /// <summary>
        /// One row of SdlPastelMappings: the accounting system's ID (or Guid, or code) for an
        /// item of this system. Every ID is -1 when unset (see initStruct), and the filled ID says
        /// what is linked.
        /// </summary>
        public struct AddLinkStruct
        {
            public bool IsTax;
            /// <summary>
            /// The mapping column that holds Pastel_InternalID.
            /// </summary>
            public string UpdateFieldName;
            public int Pastel_InternalID;
            public Guid InternalGuid;
            public string InternalCode;
            public int TaxID;
            public int InvoiceID;
            public int AccountID;
            public int ContactID;
            public int ReservationID;
            public int TransactionID;
            public int Link_TransactionID;
            public int Post_InvoiceID;
            public int CloseID;
            public string GLAccount;
            public string OrderNumber;
            public bool IsDeposit;
            public int ExpenseTypeID;
            public int LevyID;
            public int PaymentTypeID;
            public int ProductID;
            public int Purchase_ProductID;
            public int Purchase_CategoryID;
            public int Purchase_SubCategoryID;
            public int CategoryID;
            public int SubCategoryID;
            public int PosRevenueID;
        }

        /// <summary>
        /// A GL code of this system with the accounting system's item it is mapped to (GetMapping).
        /// A struct, so a search that finds nothing gives zero IDs.
        /// </summary>
        public struct PastelMapping
        {
            public int Pastel_InternalID;
            public Guid InternalGuid;
            public string GLAccount;
            public string GLAccountDescription;
            public int PaymentTypeID;
            public int ExpenseTypeID;
            public int ProductID;
            public int LevyID;
            public int Purchase_ProductID;
            public int PosRevenueID;
            public int CategoryID;
            public int SubCategoryID;
            public int Purchase_CategoryID;
            public int Purchase_SubCategoryID;
        }

        /// <summary>
        /// A tax of this system and the accounting system's tax code it maps to. A long-stay rate
        /// carries the negative TaxID; the purchases tax reuses the default tax's ID.
        /// </summary>
        public class TaxMappings
        {
            public int TaxID { get; set; }
            public string Name { get; set; }
            public double Percentage { get; set; }
            public string InternalCode { get; set; }
            public bool IsLongStay { get; set; }
            public bool IsPurchases { get; set; }
            public bool IsActive { get; set; }
        }

        /// <summary>
        /// A POS revenue centre with its GL account and the accounting system's tracking item.
        /// </summary>
        public class RevCentreMapping
        {
            public int PosRevenueID { get; set; }
            public string Name { get; set; }
            public string GLAccount { get; set; }
            public int AccountingID { get; set; }
            public string InternalGUID { get; set; }
            public bool IsActive { get; set; }
        }

        #endregion
    }
}
