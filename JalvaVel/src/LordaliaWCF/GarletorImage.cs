namespace JalvaVel.LordaliaWCF {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="GarletorImage", Namespace="http://schemas.datacontract.org/2004/07/BelraBex")]
    [System.SerializableAttribute()]
    public partial class GarletorImage : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AmenityField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int BDCTagIDField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CaptionField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Drawing.Bitmap ImageField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ImageIDField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsGalleryImageField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsMainField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid WebGUIDField;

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
        public string Amenity {
            get {
                return this.AmenityField;
            }
            set {
                this.AmenityField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int BDCTagID {
            get {
                return this.BDCTagIDField;
            }
            set {
                this.BDCTagIDField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Caption {
            get {
                return this.CaptionField;
            }
            set {
                this.CaptionField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Drawing.Bitmap Image {
            get {
                return this.ImageField;
            }
            set {
                this.ImageField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ImageID {
            get {
                return this.ImageIDField;
            }
            set {
                this.ImageIDField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsGalleryImage {
            get {
                return this.IsGalleryImageField;
            }
            set {
                this.IsGalleryImageField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsMain {
            get {
                return this.IsMainField;
            }
            set {
                this.IsMainField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid WebGUID {
            get {
                return this.WebGUIDField;
            }
            set {
                this.WebGUIDField = value;
            }
        }
    }
}
