namespace JalvaVel.LordaliaWCF {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SdhConferenceReservation", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
    [System.SerializableAttribute()]
    public partial class SdhConferenceReservation : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private short AdultsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int AgentIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private short Child1Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private short Child2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private short Child3Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ConfResIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ConferenceReservationIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime DateArrivalField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime DateCreatedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime DateDepartureField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EndTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsActiveField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsConfRoomField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int OtherAccIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ProductIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int RateNameIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string StartTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int UserIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int VenueIDField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public short Adults {
            get {
                return this.AdultsField;
            }
            set {
                this.AdultsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int AgentID {
            get {
                return this.AgentIDField;
            }
            set {
                this.AgentIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public short Child1 {
            get {
                return this.Child1Field;
            }
            set {
                this.Child1Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public short Child2 {
            get {
                return this.Child2Field;
            }
            set {
                this.Child2Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public short Child3 {
            get {
                return this.Child3Field;
            }
            set {
                this.Child3Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ConfResID {
            get {
                return this.ConfResIDField;
            }
            set {
                this.ConfResIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ConferenceReservationID {
            get {
                return this.ConferenceReservationIDField;
            }
            set {
                this.ConferenceReservationIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime DateArrival {
            get {
                return this.DateArrivalField;
            }
            set {
                this.DateArrivalField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime DateCreated {
            get {
                return this.DateCreatedField;
            }
            set {
                this.DateCreatedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime DateDeparture {
            get {
                return this.DateDepartureField;
            }
            set {
                this.DateDepartureField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EndTime {
            get {
                return this.EndTimeField;
            }
            set {
                this.EndTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsActive {
            get {
                return this.IsActiveField;
            }
            set {
                this.IsActiveField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsConfRoom {
            get {
                return this.IsConfRoomField;
            }
            set {
                this.IsConfRoomField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int OtherAccID {
            get {
                return this.OtherAccIDField;
            }
            set {
                this.OtherAccIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ProductID {
            get {
                return this.ProductIDField;
            }
            set {
                this.ProductIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RateNameID {
            get {
                return this.RateNameIDField;
            }
            set {
                this.RateNameIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string StartTime {
            get {
                return this.StartTimeField;
            }
            set {
                this.StartTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int UserID {
            get {
                return this.UserIDField;
            }
            set {
                this.UserIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int VenueID {
            get {
                return this.VenueIDField;
            }
            set {
                this.VenueIDField = value;
            }
        }
    }
}
