using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace JalvaVel.LordaliaWCF
{
    /// <summary>
    /// Data contract for SdhProducts.
    /// </summary>
    [Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "SdhProducts", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class SdhProducts : IExtensibleDataObject
    {
        [NonSerialized]
        private ExtensionDataObject extensionDataField;

        [Browsable(false)]
        public ExtensionDataObject ExtensionData
        {
            get { return extensionDataField; }
            set { extensionDataField = value; }
        }

        public SdhProducts()
        {
        }
    }
}
