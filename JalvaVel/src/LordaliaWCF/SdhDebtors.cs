using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace JalvaVel.LordaliaWCF
{
    using BelraBex;
    /// <summary>
    /// Data contract for SdhDebtors.
    /// </summary>
    [Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "SdhDebtors", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class SdhDebtors : IExtensibleDataObject
    {
        [NonSerialized]
        private ExtensionDataObject extensionDataField;
        [OptionalField]
        private int AccountIDField;
        [OptionalField]
        private Structs.Function ActiveoutResField;
        [OptionalField]
        private Structs.Function ConfirmedResField;
        [OptionalField]
        private Structs.Function InhouseResField;
        [OptionalField]
        private Structs.Function ProvisionalResField;

        [Browsable(false)]
        public ExtensionDataObject ExtensionData
        {
            get { return extensionDataField; }
            set { extensionDataField = value; }
        }

        [DataMember]
        public int AccountID
        {
            get { return AccountIDField; }
            set { AccountIDField = value; }
        }

        [DataMember]
        public Structs.Function ActiveoutRes
        {
            get { return ActiveoutResField; }
            set { ActiveoutResField = value; }
        }

        [DataMember]
        public Structs.Function ConfirmedRes
        {
            get { return ConfirmedResField; }
            set { ConfirmedResField = value; }
        }

        [DataMember]
        public Structs.Function InhouseRes
        {
            get { return InhouseResField; }
            set { InhouseResField = value; }
        }

        [DataMember]
        public Structs.Function ProvisionalRes
        {
            get { return ProvisionalResField; }
            set { ProvisionalResField = value; }
        }

        public SdhDebtors()
        {
        }
    }
}
