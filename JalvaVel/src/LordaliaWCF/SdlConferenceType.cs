using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace JalvaVel.LordaliaWCF
{
    /// <summary>
    /// Data contract for SdlConferenceType.
    /// </summary>
    [Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "SdlConferenceType", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class SdlConferenceType : IExtensibleDataObject
    {
        [NonSerialized]
        private ExtensionDataObject extensionDataField;
        [OptionalField]
        private int ConferenceTypeIDField;
        [OptionalField]
        private bool IsActiveField;
        [OptionalField]
        private string NameField;
        [OptionalField]
        private int VenueIDField;

        [Browsable(false)]
        public ExtensionDataObject ExtensionData
        {
            get { return extensionDataField; }
            set { extensionDataField = value; }
        }

        [DataMember]
        public int ConferenceTypeID
        {
            get { return ConferenceTypeIDField; }
            set { ConferenceTypeIDField = value; }
        }

        [DataMember]
        public bool IsActive
        {
            get { return IsActiveField; }
            set { IsActiveField = value; }
        }

        [DataMember]
        public string Name
        {
            get { return NameField; }
            set { NameField = value; }
        }

        [DataMember]
        public int VenueID
        {
            get { return VenueIDField; }
            set { VenueIDField = value; }
        }

        public SdlConferenceType()
        {
        }
    }
}
