// WCF proxy of the VCS payment gateway's transaction query service, as SRS.GetVCSTransaction calls it.
// Not in the first commit; only the operation and the response fields the code uses.
namespace LANREVO.VCSQueryService {
    using System.Runtime.Serialization;
    using System.ServiceModel;

    [DataContract(Name = "TransactionViewResponse", Namespace = "http://schemas.datacontract.org/2004/07/VCSQueryWCF")]
    [System.SerializableAttribute()]
    public partial class TransactionViewResponse {
        [DataMember]
        public string BankResponse { get; set; }

        [DataMember]
        public string VCSResponseCode { get; set; }

        [DataMember]
        public string VCSResponseMessage { get; set; }
    }

    [ServiceContract(ConfigurationName = "VCSQueryService.IVCSQueryWCF")]
    public interface IVCSQueryWCF {
        [OperationContract(Action = "http://tempuri.org/IVCSQueryWCF/GetTransactionByTIDAndReference", ReplyAction = "http://tempuri.org/IVCSQueryWCF/GetTransactionByTIDAndReferenceResponse")]
        TransactionViewResponse GetTransactionByTIDAndReference(string userName, string password, string terminalID, string reference);
    }

    public partial class VCSQueryWCF : ClientBase<IVCSQueryWCF>, IVCSQueryWCF {
        /// <summary>
        /// Address used by the parameterless constructor (no client configuration file is shipped).
        /// </summary>
        public static string DefaultUrl = "https://vcs-gateway.example/VCSQueryWCF/VCSQueryWCF.svc";

        public VCSQueryWCF() :
                base(new BasicHttpBinding(DefaultUrl.StartsWith("https") ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None), new EndpointAddress(DefaultUrl)) {
        }

        public VCSQueryWCF(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress) :
                base(binding, remoteAddress) {
        }

        public TransactionViewResponse GetTransactionByTIDAndReference(string userName, string password, string terminalID, string reference) {
            return base.Channel.GetTransactionByTIDAndReference(userName, password, terminalID, reference);
        }
    }
}
