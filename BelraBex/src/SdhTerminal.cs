/*
 * Holds the settings of one POS terminal as plain properties, with Initialise filling them with
 * working defaults. Nothing here runs Initialise on construction, so a new object keeps C#
 * defaults (null lists, false flags, zero IDs and null strings) until it is called.
 */
using System.Collections.Generic;

namespace BelraBex
{
    public class SdhTerminal
    {
        public bool PrintRaw { get; set; }
        public bool TableQuickClose { get; set; }
        public bool IgnorePrintWarnings { get; set; }

        public bool ExcludeResSystem { get; set; }
        public int ChequeReplacementID { get; set; }
        public int PosTerminalID { get; set; }

        public List<Structs.CategoryStoragePrinter> CategoryStoragePrinterList { get; set; }

        public int VenueID { get; set; }

        public string TermName { get; set; }

        public string TermNo { get; set; }

        public int RevGroup { get; set; }

        /// <summary>
        /// Initialise leaves this list alone, so it stays null unless a caller assigns it.
        /// </summary>
        public List<int> ProductTypes { get; set; }

        public List<int> SalesDepartments { get; set; }

        public bool IsActive { get; set; }

        public string Printer { get; set; }

        public bool ShowGratuityInvoice { get; set; }
        public bool ShowGratuityProForma { get; set; }
        public bool ShowSignatureProForma { get; set; }
        public bool ShowSignatureInvoice { get; set; }
        public string FooterInvoice { get; set; }
        public string FooterProForma { get; set; }

        /// <summary>
        /// Replaces every value set before, including the two lists, which get fresh empty
        /// instances: IDs become -1, RevGroup 1, the gratuity, signature and PrintRaw flags true,
        /// the remaining flags false, and the strings empty.
        /// </summary>
        public void Initialise()
        {
            this.PosTerminalID = -1;
            this.VenueID = -1;
            this.TermName = "";
            this.TermNo = "";
            this.RevGroup = 1;
            this.SalesDepartments = new List<int>();
            this.IsActive = true;
            this.Printer = "";
            this.CategoryStoragePrinterList = new List<Structs.CategoryStoragePrinter>();
            this.ChequeReplacementID = -1;
            this.ExcludeResSystem = false;
            this.IgnorePrintWarnings = false;
            this.TableQuickClose = false;
            this.ShowGratuityInvoice = true;
            this.ShowGratuityProForma = true;
            this.ShowSignatureProForma = true;
            this.ShowSignatureInvoice = true;
            this.FooterInvoice = string.Empty;
            this.FooterProForma = string.Empty;
            this.PrintRaw = true;
        }
    }
}
