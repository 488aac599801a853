using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace JalvaVel.LordaliaWCF
{
    /// <summary>
    /// Data contract for SdhInvoiceSearch.
    /// </summary>
    [Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "SdhInvoiceSearch", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class SdhInvoiceSearch : IExtensibleDataObject
    {
        [NonSerialized]
        private ExtensionDataObject extensionDataField;

        [Browsable(false)]
        public ExtensionDataObject ExtensionData
        {
            get { return extensionDataField; }
            set { extensionDataField = value; }
        }

        public SdhInvoiceSearch()
        {
        }
    }
}
