using System.Data;

namespace SDKSampleCSharp
{
    /// <summary>The sample's enrolment data set, kept in SDKFingerprintData.xml by XMLEnrollDataStore.</summary>
    public class FPSDKDataSet : DataSet
    {
        public FPSDKDataSet()
        {
            DataSetName = "FPSDKDataSet";
        }
    }
}
