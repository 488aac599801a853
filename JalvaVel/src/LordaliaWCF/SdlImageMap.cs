namespace JalvaVel.LordaliaWCF
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Links image number ImageIndex of a product to the image's id on the CRS web site (CRSImageID), which the upload
    /// (UploadImageToCRS) returns; the server stores the link (AddImagesMap).
    /// </summary>
    [DataContract(Name = "SdlImageMap", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class SdlImageMap
    {
        public SdlImageMap()
        {
        }

        public SdlImageMap(LANREVO.SdlProduct pProduct, int pImageIndex)
        {
            ProductID = pProduct.ProductID;
            ImageIndex = pImageIndex;
        }

        [DataMember]
        public int ProductID { get; set; }

        [DataMember]
        public int ImageIndex { get; set; }

        [DataMember]
        public int CRSImageID { get; set; }
    }
}
