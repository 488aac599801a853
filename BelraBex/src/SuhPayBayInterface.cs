using System;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json.Linq;
using SBase;

namespace BelraBex
{
    /// <summary>
    /// Talks to a PayBay card terminal that keeps a socket connection open to the server (SdlCache.SocketConnections).
    /// A request is one line of JSON with the same fields as PayBayInterface's HTTP "sale" call: the amount in whole
    /// minor units, the teller and a transaction key. The terminal answers with one line: rspCode 0 for an approved
    /// sale, the settled amount and any tip in minor units, and its own transaction key, which becomes the card
    /// reference. Payments are negative, so the settled amount comes back negative.
    /// </summary>
    public class SuhPayBayInterface
    {
        public Socket Handler { get; private set; }

        public SuhPayBayInterface(Socket pHandler)
        {
            Handler = pHandler;
        }

        public bool startTransaction(Enums.PayBayTransactionType pTransactionType, SdhTransaction pTran, out string pCreditCardReference,
            out decimal pAmount, out decimal pGratuity)
        {
            pCreditCardReference = string.Empty;
            pAmount = pTran.Amount;
            pGratuity = 0;
            try
            {
                JObject data = new JObject();
                data["type"] = pTransactionType.ToString();
                data["amount"] = (Math.Abs(pTran.Amount) * 100).ToString("0");
                data["tellerId"] = pTran.UserID;
                data["tranKey"] = pTran.PaymentDeviceID.ToString() + "-" + DateTime.UtcNow.ToString();
                Utils.WriteLog("RequestData: " + data.ToString(Newtonsoft.Json.Formatting.None), Utils.LogType.PayBay);
                Handler.Send(Encoding.UTF8.GetBytes(data.ToString(Newtonsoft.Json.Formatting.None) + "\n"));

                string response = readLine();
                Utils.WriteLog("ResponseData: " + response, Utils.LogType.PayBay);
                if (string.IsNullOrEmpty(response))
                    return false;

                JObject reply = JObject.Parse(response);
                if ((int)reply["rspCode"] != 0)
                    return false;

                pAmount = -((decimal)reply["amount"] / 100);
                pGratuity = reply["gratuity"] == null ? 0 : (decimal)reply["gratuity"] / 100;
                pCreditCardReference = reply["tranKey"].ToString();
                return true;
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.PayBay);
                return false;
            }
        }

        private string readLine()
        {
            StringBuilder line = new StringBuilder();
            byte[] buffer = new byte[1];
            while (Handler.Receive(buffer) == 1)
            {
                if (buffer[0] == (byte)'\n')
                    break;
                line.Append((char)buffer[0]);
            }
            return line.ToString().Trim();
        }
    }
}
