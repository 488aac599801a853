using System;
using System.ComponentModel;
using System.CodeDom.Compiler;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace JalvaVel.LordaliaWCF
{
   
   [DataContract(Name = "SdlAttachment", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    [Serializable()]
    [System.Diagnostics.DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class SdlAttachment : object, IExtensibleDataObject
    {

        [NonSerialized()]

        private ExtensionDataObject extensionDataField;

        [OptionalField()]

        private Int32 AccountIDField;

        [OptionalField()]

        private Int32 AttachmentIDField;

        [OptionalField()]

        private Int32 ContactIDField;

        [OptionalField()]

        private System.DateTime DateCreatedField;

        [OptionalField()]

        private Byte[] FileDataField;

        [OptionalField()]

        private Int32 FileDataLengthField;

        [OptionalField()]

        private String FileNameField;

        [OptionalField()]

        private Int32 PosTabIDField;

        [OptionalField()]

        private Int32 ReservationIDField;

        [OptionalField()]

        private Boolean SavedField;

        [OptionalField()]

        private String StringDataField;

        [OptionalField()]

        private Int32 UserIDField;

        [global::System.ComponentModel.BrowsableAttribute(false)]

        public ExtensionDataObject ExtensionData
        {

            get
            {

                return this.extensionDataField;

            }

            set
            {

                this.extensionDataField = value;

            }

        }

        [DataMember()]

        public Int32 AccountID
        {

            get
            {

                return this.AccountIDField;

            }

            set
            {

                this.AccountIDField = value;

            }

        }

        [DataMember()]

        public Int32 AttachmentID
        {

            get
            {

                return this.AttachmentIDField;

            }

            set
            {

                this.AttachmentIDField = value;

            }

        }

        [DataMember()]

        public Int32 ContactID
        {

            get
            {

                return this.ContactIDField;

            }

            set
            {

                this.ContactIDField = value;

            }

        }

        [DataMember()]

        public System.DateTime DateCreated
        {

            get
            {

                return this.DateCreatedField;

            }

            set
            {

                this.DateCreatedField = value;

            }

        }

        [DataMember()]

        public Byte[] FileData
        {

            get
            {

                return this.FileDataField;

            }

            set
            {

                this.FileDataField = value;

            }

        }

        [DataMember()]

        public Int32 FileDataLength
        {

            get
            {

                return this.FileDataLengthField;

            }

            set
            {

                this.FileDataLengthField = value;

            }

        }

        [DataMember()]

        public String FileName
        {

            get
            {

                return this.FileNameField;

            }

            set
            {

                this.FileNameField = value;

            }

        }

        [DataMember()]

        public Int32 PosTabID
        {

            get
            {

                return this.PosTabIDField;

            }

            set
            {

                this.PosTabIDField = value;

            }

        }

        [DataMember()]

        public Int32 ReservationID
        {

            get
            {

                return this.ReservationIDField;

            }

            set
            {

                this.ReservationIDField = value;

            }

        }

        [DataMember()]

        public Boolean Saved
        {

            get
            {

                return this.SavedField;

            }

            set
            {

                this.SavedField = value;

            }

        }

        [DataMember()]

        public String StringData
        {

            get
            {

                return this.StringDataField;

            }

            set
            {

                this.StringDataField = value;

            }

        }

        [DataMember()]

        public Int32 UserID
        {

            get
            {

                return this.UserIDField;

            }

            set
            {

                this.UserIDField = value;

            }

        }

    }

    [DataContract(Name = "SdlReservationStatus", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    [Serializable()]
    [System.Diagnostics.DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class SdlReservationStatus : object, IExtensibleDataObject
    {

        [NonSerialized()]

        private ExtensionDataObject extensionDataField;

        [OptionalField()]

        private String CodeField;

        [OptionalField()]

        private Byte ColFillBField;

        [OptionalField()]

        private Byte ColFillGField;

        [OptionalField()]

        private Byte ColFillRField;

        [OptionalField()]

        private Byte ColFontBField;

        [OptionalField()]

        private Byte ColFontGField;

        [OptionalField()]

        private Byte ColFontRField;

        [OptionalField()]

        private String DescriptionField;

        [OptionalField()]

        private System.Drawing.Color FillColorField;

        [OptionalField()]

        private System.Drawing.Color FontColorField;

        [OptionalField()]

        private Boolean IsActiveField;

        [OptionalField()]

        private Int32 ReservationStatusIDField;

        [global::System.ComponentModel.BrowsableAttribute(false)]

        public ExtensionDataObject ExtensionData
        {

            get
            {

                return this.extensionDataField;

            }

            set
            {

                this.extensionDataField = value;

            }

        }

        [DataMember()]

        public String Code
        {

            get
            {

                return this.CodeField;

            }

            set
            {

                this.CodeField = value;

            }

        }

        [DataMember()]

        public Byte ColFillB
        {

            get
            {

                return this.ColFillBField;

            }

            set
            {

                this.ColFillBField = value;

            }

        }

        [DataMember()]

        public Byte ColFillG
        {

            get
            {

                return this.ColFillGField;

            }

            set
            {

                this.ColFillGField = value;

            }

        }

        [DataMember()]

        public Byte ColFillR
        {

            get
            {

                return this.ColFillRField;

            }

            set
            {

                this.ColFillRField = value;

            }

        }

        [DataMember()]

        public Byte ColFontB
        {

            get
            {

                return this.ColFontBField;

            }

            set
            {

                this.ColFontBField = value;

            }

        }

        [DataMember()]

        public Byte ColFontG
        {

            get
            {

                return this.ColFontGField;

            }

            set
            {

                this.ColFontGField = value;

            }

        }

        [DataMember()]

        public Byte ColFontR
        {

            get
            {

                return this.ColFontRField;

            }

            set
            {

                this.ColFontRField = value;

            }

        }

        [DataMember()]

        public String Description
        {

            get
            {

                return this.DescriptionField;

            }

            set
            {

                this.DescriptionField = value;

            }

        }

        [DataMember()]

        public System.Drawing.Color FillColor
        {

            get
            {

                return this.FillColorField;

            }

            set
            {

                this.FillColorField = value;

            }

        }

        [DataMember()]

        public System.Drawing.Color FontColor
        {

            get
            {

                return this.FontColorField;

            }

            set
            {

                this.FontColorField = value;

            }

        }

        [DataMember()]

        public Boolean IsActive
        {

            get
            {

                return this.IsActiveField;

            }

            set
            {

                this.IsActiveField = value;

            }

        }

        [DataMember()]

        public Int32 ReservationStatusID
        {

            get
            {

                return this.ReservationStatusIDField;

            }

            set
            {

                this.ReservationStatusIDField = value;

            }

        }

    }

    [DataContract(Name = "SdlReservationStatuses", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    [Serializable()]
    [System.Diagnostics.DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class SdlReservationStatuses : object, IExtensibleDataObject
    {

        [NonSerialized()]

        private ExtensionDataObject extensionDataField;

        [global::System.ComponentModel.BrowsableAttribute(false)]

        public ExtensionDataObject ExtensionData
        {

            get
            {

                return this.extensionDataField;

            }

            set
            {

                this.extensionDataField = value;

            }

        }

    }

   [DataContract(Name = "SdlMarketCategory", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    [Serializable()]
    [System.Diagnostics.DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class SdlMarketCategory : object, IExtensibleDataObject
    {

        [NonSerialized()]

        private ExtensionDataObject extensionDataField;

        [OptionalField()]

        private Boolean IsActiveField;

        [OptionalField()]

        private Int32 MarketCategoryIDField;

        [OptionalField()]

        private String NameField;

        [global::System.ComponentModel.BrowsableAttribute(false)]

        public ExtensionDataObject ExtensionData
        {

            get
            {

                return this.extensionDataField;

            }

            set
            {

                this.extensionDataField = value;

            }

        }

        [DataMember()]

        public Boolean IsActive
        {

            get
            {

                return this.IsActiveField;

            }

            set
            {

                this.IsActiveField = value;

            }

        }

        [DataMember()]

        public Int32 MarketCategoryID
        {

            get
            {

                return this.MarketCategoryIDField;

            }

            set
            {

                this.MarketCategoryIDField = value;

            }

        }

        [DataMember()]

        public String Name
        {

            get
            {

                return this.NameField;

            }

            set
            {

                this.NameField = value;

            }

        }

    }

    [DataContract(Name = "SdlReservationTextThree", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    [Serializable()]
    [System.Diagnostics.DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class SdlReservationTextThree : object, IExtensibleDataObject
    {

        [NonSerialized()]

        private ExtensionDataObject extensionDataField;

        [OptionalField()]

        private Boolean IsActiveField;

        [OptionalField()]

        private String NameField;

        [OptionalField()]

        private Int32 ReservationText3IDField;

        [global::System.ComponentModel.BrowsableAttribute(false)]

        public ExtensionDataObject ExtensionData
        {

            get
            {

                return this.extensionDataField;

            }

            set
            {

                this.extensionDataField = value;

            }

        }

        [DataMember()]

        public Boolean IsActive
        {

            get
            {

                return this.IsActiveField;

            }

            set
            {

                this.IsActiveField = value;

            }

        }

        [DataMember()]

        public String Name
        {

            get
            {

                return this.NameField;

            }

            set
            {

                this.NameField = value;

            }

        }

        [DataMember()]

        public Int32 ReservationText3ID
        {

            get
            {

                return this.ReservationText3IDField;

            }

            set
            {

                this.ReservationText3IDField = value;

            }

        }

    }

    [DataContract(Name = "SdhTransactionLayout", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    [Serializable()]
    [System.Diagnostics.DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class SdhTransactionLayout : object, IExtensibleDataObject
    {

        [NonSerialized()]

        private ExtensionDataObject extensionDataField;



        [OptionalField()]
        private List<SdhTransaction.sTransDispInfo> TransactionsField;

        [global::System.ComponentModel.BrowsableAttribute(false)]
        public ExtensionDataObject ExtensionData
        {

            get
            {

                return this.extensionDataField;

            }

            set
            {

                this.extensionDataField = value;

            }

        }

        [DataMember()]
        public List<SdhTransaction.sTransDispInfo> Transactions
        {
            get
            {
                return this.TransactionsField;
            }
            set
            {
                this.TransactionsField = value;
            }
        }
    }

    [DataContract(Name = "ConfTransactionLayout", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    [Serializable()]
    [System.Diagnostics.DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class ConfTransactionLayout : object, IExtensibleDataObject
    {

        [NonSerialized()]

        private ExtensionDataObject extensionDataField;



        [OptionalField()]
        private List<SdhTransaction.sTransDispInfo> TransactionsField;

        [global::System.ComponentModel.BrowsableAttribute(false)]
        public ExtensionDataObject ExtensionData
        {

            get
            {

                return this.extensionDataField;

            }

            set
            {

                this.extensionDataField = value;

            }

        }

        [DataMember()]
        public List<SdhTransaction.sTransDispInfo> Transactions
        {
            get
            {
                return this.TransactionsField;
            }
            set
            {
                this.TransactionsField = value;
            }
        }
    }}
