using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace JalvaVel.LordaliaWCF
{
    /// <summary>
    /// Data contract for SdhReceipts.
    /// </summary>
    [Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "SdhReceipts", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class SdhReceipts : IExtensibleDataObject
    {
        [NonSerialized]
        private ExtensionDataObject extensionDataField;
        [OptionalField]
        private string CommentsField;
        [OptionalField]
        private DateTime DateCreatedField;
        [OptionalField]
        private int ReceiptIDField;
        [OptionalField]
        private int TransactionIDField;
        [OptionalField]
        private int UserIDField;
        [OptionalField]
        private int VenueIDField;

        [Browsable(false)]
        public ExtensionDataObject ExtensionData
        {
            get { return extensionDataField; }
            set { extensionDataField = value; }
        }

        [DataMember]
        public string Comments
        {
            get { return CommentsField; }
            set { CommentsField = value; }
        }

        [DataMember]
        public DateTime DateCreated
        {
            get { return DateCreatedField; }
            set { DateCreatedField = value; }
        }

        [DataMember]
        public int ReceiptID
        {
            get { return ReceiptIDField; }
            set { ReceiptIDField = value; }
        }

        [DataMember]
        public int TransactionID
        {
            get { return TransactionIDField; }
            set { TransactionIDField = value; }
        }

        [DataMember]
        public int UserID
        {
            get { return UserIDField; }
            set { UserIDField = value; }
        }

        [DataMember]
        public int VenueID
        {
            get { return VenueIDField; }
            set { VenueIDField = value; }
        }

        public SdhReceipts()
        {
        }
    }
}
