/*
 * Sends text messages through a web service proxy and hands SMS records to a client for saving.
 * Both SendSMS overloads end in one SMSMessage built from the account settings held in the static
 * fields and fixed message options. sendSMSMessage then points a new service proxy at the
 * configured endpoint and disposes it afterwards. Failures in sending or saving are logged and
 * reported as false rather than thrown.
 */
using LanteLio.SdlSMSService;
using LanteLio;
using System;
using System.Collections.Generic;

namespace LANREVO
{
    public class SdlSMS
    {
        /// <summary>
        /// The account values are put on every message, and the endpoint is assigned to the proxy
        /// before each send.
        /// </summary>
        private static string mPassword = "<SMS_PASSWORD>";
        private static string mUserName = "sms-sender@sms-account.example";
        private static string mWebservice = "http://sms-gateway.example/SMSService/SMSService.asmx";

        public struct Recipient
        {
            public string Name;
            public string Number;
        }

        /// <summary>
        /// Wraps one recipient in a list so both overloads share the same send path and result.
        /// </summary>
        public static bool SendSMS(string pRecipientName, string pRecipientNumber, string pSenderName, string pMessage)
        {
            Recipient _Recipient;
            _Recipient = new Recipient();
            _Recipient.Name = pRecipientName;
            _Recipient.Number = pRecipientNumber;
            return SendSMS(new List<Recipient>() { _Recipient }, pSenderName, pMessage);
        }
        /// <summary>
        /// Returns true only when the first entry of the service's ResultList reports OK, so with
        /// several recipients the others' outcomes are not checked. Any exception, including from
        /// an empty ResultList or a null recipient list, is logged and gives false.
        /// </summary>
        public static bool SendSMS(List<Recipient> pRecipients, string pSenderName, string pMessage)
        {
            bool _Return = false;

            try
            {
                SMSMessage _Message = new SMSMessage();
                _Message.CustomerID = "Bluefin Suite";
                _Message.SenderName = pSenderName;
                _Message.SenderEMail = mUserName;
                _Message.Password = mPassword;
                _Message.SenderID = "";
                _Message.SMSCID = "";
                _Message.AppName = "Bluefin Suite";
                _Message.AppVersion = "1.0";
                _Message.AppBuild = "199";
                _Message.Type = SMSType.sms;
                _Message.ToSendDate.Add(new TimeSpan(0));
                _Message.DataHeader = "";
                _Message.DataEncoding = "A";
                _Message.DataClass = "1";
                _Message.TTL = 6;
                // The message text is trimmed; a null pMessage throws here and is reported as
                // false.
                _Message.Data = pMessage.Trim();
                _Message.Recipient = new SMSRecipient[pRecipients.Count];

                for (int i = 0; i < pRecipients.Count; i++)
                {
                    _Message.Recipient[i] = new SMSRecipient();
                    _Message.Recipient[i].Name = pRecipients[i].Name;
                    _Message.Recipient[i].Mobile = pRecipients[i].Number;
                    // Every recipient gets sequence number 1.
                    _Message.Recipient[i].Seq_No = 1;
                }

                _Return = sendSMSMessage(_Message).ResultList[0].OK;
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog("SMS could not be sent! | " + ex.Message, -1, SdlDB.LogType.System, false);
                _Return = false;
            }

            return _Return;
        }

        /// <summary>
        /// Exceptions from the service call propagate to the caller, and the finally block still
        /// disposes the proxy.
        /// </summary>
        internal static SMSServerResponse sendSMSMessage(SMSMessage sms)
        {
            SMSServerResponse _Response;
            NuxSMSWebService _Service = new NuxSMSWebService();
            try
            {
                _Service.Url = mWebservice;
                _Response = _Service.SendSMS(sms);
            }
            finally
            {
                _Service.Dispose();
                _Service = null;
            }
            return _Response;
        }
        public static bool SaveSMS(int pVenueID, string pName, string pNumber, string pSMSText)
        {
            bool _Return = false;
            try
            {
                // pVenueID is passed as both of the first two arguments. When saving throws, the
                // error is logged and false is returned.
                _Return = Client.SaveSMS(pVenueID, pVenueID, pName, pNumber, pSMSText);
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog("Could not save SMS! | " + ex.Message, -1, SdlDB.LogType.System, false);
            }

            return _Return;
        }
    }
}
