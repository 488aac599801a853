/*
 * Records a venue's acceptance of a channel's terms and then notifies people by email.
 * SaveContractAgreement looks for an SdlContracts row with the same VenueID and ChannelID, then
 * inserts or updates it. On success it starts a background thread that emails an integrator first
 * and then the venue's admin. GetContractAgreement reads the same table to tell whether an
 * acceptance exists, GetContractUrl maps a channel to its terms page, and GetClientIPAddress reads
 * the client IP of the current request. The email methods build plain-text bodies and pass them to
 * sendEmail, which adds a signature and sends the message through the SdlDB mail service.
 */
using System;
using PMS2EMAIL = LanteLio.PMS2EMAIL;
using System.Threading;
using System.Data;
using System.Data.SqlClient;

namespace LANREVO
{
    public class ChannelContracts
    {
        /// <summary>
        /// Several marketing-plan channels share one terms page. Any ID without a case yields
        /// about:blank, so callers, including the venue email, always get a non-null URL.
        /// </summary>
        public static string GetContractUrl(int pChannelID)
        {
            switch (pChannelID)
            {
                case (int)ChannelId.Expedia:
                    return "https://www.pms-vendor.example/emeacontracts.html";
                case (int) ChannelId.BookingCom:
                    return "https://join.booking.com/build-group/partner.html?aid=YOUR_AFFILIATE_ID";
                case (int) ChannelId.Lordalia:
                case (int) ChannelId.FreeOnlineMarketingPlan:
                case (int) ChannelId.WifiOnlineMarketingPlan:
                case (int) ChannelId.RestaurantOnlineMarketingPlan:
                case (int) ChannelId.CampOnlineMarketingPlan:
                case (int) ChannelId.OnlineMarketingPlanRevolution:
                case (int) ChannelId.Professional_OnlineMarketingPlan:
                    return "https://www.pms-vendor.example/TermsAndConditions.html";
                default:
                    return "about:blank";
            }
        }

        public static string GetClientIPAddress()
        {
            // Prefers the first entry of the X-Forwarded-For header and falls back to REMOTE_ADDR
            // only when that header is missing or empty. Any failure, such as having no current
            // HttpContext outside a request, is logged and yields "0".
            String clientIpAddress = string.Empty;
            try
            {
                System.Web.HttpContext context = System.Web.HttpContext.Current;

                string szRemoteAddr = context.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];

                if (!string.IsNullOrEmpty(szRemoteAddr))
                {
                    // Split on a non-empty string returns at least one element, so the first entry
                    // is always taken; for a header "a, b" the result is "a".
                    string[] ipArray = szRemoteAddr.Split(new Char[] { ',' });

                    if (ipArray.Length > 0)
                    {
                        clientIpAddress = ipArray[0];
                    }
                }
                else
                {
                    clientIpAddress = context.Request.ServerVariables["REMOTE_ADDR"];
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog("Failed to retrieve IP from the HttpContext:" + ex, -1, SdlDB.LogType.System, false);
                clientIpAddress = "0";
            }

            // Null and empty results from either header are replaced by "0" here.
            if (string.IsNullOrEmpty(clientIpAddress))
                clientIpAddress = "0";

            // Trim removes spaces left around the chosen header entry.
            return clientIpAddress.Trim();
        }

        /// <summary>
        /// Returns true when at least one SdlContracts row exists for this venue and channel. A
        /// count or connection failure is logged and rethrown wrapped, so it is never reported as
        /// false.
        /// </summary>
        public static bool GetContractAgreement(int pVenueID, int pChannelID)
        {
            var retVal = false;
            var conn = SdlDB.newConnection();
            try
            {
                // SaveContractAgreement builds the same WHERE text, so both methods identify a
                // contract by the same venue and channel pair.
                var where = " WHERE VenueID=" + pVenueID.ToString() + " AND ChannelID=" + pChannelID.ToString();
                retVal = SdlDB.countRows("SdlContracts", where, conn) > 0;
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("SdlContracts : Error in SdlContracts table, could not Count Contracts...", ex);
            }
            finally
            {
                // The connection is not opened in this method; it is closed only if countRows left
                // it open.
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
            }

            return retVal;
        }

        /// <summary>
        /// Holds one acceptance record. Its four fields map to SdlContracts columns, with
        /// IP_Address stored in the IPAddress column.
        /// </summary>
        public struct ContractDetailsStruct
        {
            public int VenueID;
            public int ChannelID;
            public DateTime DateAccepted;
            public string IP_Address;
        }

        /// <summary>
        /// Upserts the acceptance for the venue and channel pair: a count of zero selects INSERT,
        /// otherwise UPDATE rewrites the matching rows. Database errors are logged and rethrown
        /// wrapped, so no emails are sent in that case.
        /// </summary>
        public static bool SaveContractAgreement(ContractDetailsStruct pContractDetails)
        {
            var conn = SdlDB.newConnection();
            var retVal = false;

            var sqlStatemet = string.Empty;
            var where = " WHERE VenueID=" + pContractDetails.VenueID.ToString() + " AND ChannelID=" + pContractDetails.ChannelID.ToString();
            try
            {
                // check if exists
                if (SdlDB.countRows("SdlContracts", where, conn) <= 0)
                    sqlStatemet = @"INSERT INTO SdlContracts (VenueID, ChannelID, DateAccepted, IPAddress) VALUES ( @VenueID ,@ChannelID ,@DateAccepted ,@IPAddress)";
                else
                    sqlStatemet = @"UPDATE SdlContracts SET " +
                        " VenueID=@VenueID" +
                        ",ChannelID=@ChannelID" +
                        ",DateAccepted=@DateAccepted" +
                        ",IPAddress=@IPAddress" + where;

                // The connection is opened only for the INSERT or UPDATE, and the finally block
                // closes it whether or not the statement succeeds.
                conn.Open();
                using (var command = new SqlCommand(sqlStatemet, conn))
                {
                    command.Parameters.Add("@VenueID", SqlDbType.Int).Value = pContractDetails.VenueID;
                    command.Parameters.Add("@ChannelID", SqlDbType.Int).Value = pContractDetails.ChannelID;
                    // DateAccepted must fall within the SQL Server datetime range. A default
                    // DateTime (year 1) is outside that range, so the save fails and surfaces as
                    // the wrapped exception.
                    command.Parameters.Add("@DateAccepted", SqlDbType.DateTime).Value = pContractDetails.DateAccepted;
                    command.Parameters.Add("@IPAddress", SqlDbType.Text).Value = pContractDetails.IP_Address;
                    // An affected-row count above zero is the success flag, so an UPDATE that
                    // matches nothing returns false and sends no emails.
                    retVal = command.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("SdlContracts : Error in SdlContracts table, could not Save Contract...", ex);
            }
            finally
            {
                if (conn.State == ConnectionState.Open)
                    conn.Close();
            }

            // if everything went ok then send emails
            if (retVal)
            {
                // Emails are sent only after the connection is closed, and on another thread. This
                // method returns without waiting for them, and email failures never change its
                // result.
                sendEmailsInThread(pContractDetails);
            }

            return retVal;
        }

        private static void sendEmailsInThread(ContractDetailsStruct pContractDetails)
        {
            // The new thread marks itself as a background thread with below-normal priority, so a
            // pending email does not keep the process alive. Nothing joins or tracks the thread.
            var sendCRSEmail = new Thread(() =>
            {
                Thread.CurrentThread.IsBackground = true;
                Thread.CurrentThread.Priority = ThreadPriority.BelowNormal;
                sendEmails(pContractDetails);
            });
            sendCRSEmail.Start();
        }

        private static void sendEmails(ContractDetailsStruct pContractDetails)
        {
            // The venue is emailed only when the integrator email reports success, which happens
            // only for the single channel that has an integrator message.
            if (sendContractEmailToIntegrator(pContractDetails))
            {
                sendContractEmailToVenue(pContractDetails.VenueID, pContractDetails.ChannelID);
            }
        }

        /// <summary>
        /// Builds the integrator notice for the one channel it handles. Every other channel returns
        /// false without sending, and that in turn suppresses the venue email.
        /// </summary>
        private static bool sendContractEmailToIntegrator(ContractDetailsStruct pContractDetails)
        {
            var integratorAddress = string.Empty;
            var subject = string.Empty;
            var body = string.Empty;
            try
            {
                // If the venue or country lookup throws, the catch below returns false and nobody
                // is emailed.
                var pVenue = SdlVenues.getVenue(pContractDetails.VenueID);
                var channelName = SdlChannels.GetName(pContractDetails.ChannelID);

                if (pContractDetails.ChannelID == (int)ChannelId.Expedia) // Expedia
                {
                    integratorAddress = "contracts@channel-partner.example";

                    subject = "A Lordalia client has accepted the Expedia Partner Terms & Conditions";
                    // A missing country name becomes an empty string, which selects the shorter
                    // sentence that leaves out the location.
                    var country = SdlCountries.CountryGet(pVenue.PhysicalCountryID).Name ?? "";
                    country = !string.IsNullOrEmpty(country) ? country : "";

                    body = "A Lordalia client has has agreed to the Expedia Partner Terms & Conditions.\n\n";
                    body += !string.IsNullOrEmpty(country)
                        ? ("The property is located in " + country + " and has " + pVenue.Rooms.ToString() + " rooms/units.")
                        : ("The property has " + pVenue.Rooms.ToString() + " rooms/units.");

                    body += "\n\nThe Terms & Conditions have been emailed to them.";
                    body += "\n\n\nAttached is information about the property, with additional information given here:";
                    body += "\n\nProperty name: " + pVenue.Name;
                    body += "\n\nDate and Time accepted: " + pContractDetails.DateAccepted; 
                    body += "\n\nProperty Address: " + pVenue.PhysicalAddress;
                    body += "\n\nOwners Name(s): " + pVenue.AdminFirstname + " " + pVenue.AdminLastname;
                    body += "\n\nProperty Tel: " + pVenue.AdminTell +
                        (!string.IsNullOrEmpty(pVenue.AdminCell) ? "\n\nCell:" + pVenue.AdminCell : "") +
                        (!string.IsNullOrEmpty(pVenue.AdminEmail) ? "\n\nEmail: " + pVenue.AdminEmail : "");
                    body += "\n\nIP Address: " + pContractDetails.IP_Address;
                    body += "\n\nReservation Cancellation Terms & Conditions:\n\n" + pVenue.WebCancellationPolicy;
                }
                else
                {
                    return false;
                }

                // A null attachment path means no file is attached. Failures inside sendEmail are
                // logged there and do not reach this catch, so true is returned once sendEmail
                // returns.
                sendEmail(integratorAddress, subject, body, null);
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog("Email error : \n" + ex.ToString(), -1, SdlDB.LogType.System, false);
                return false;
            }
            return true;
        }

        private static bool sendContractEmailToVenue(int pVenueID, int pChannelID)
        {
            string sendTo = string.Empty;
            string subject = string.Empty;
            string body = string.Empty;

            try
            {
                var pVenue = SdlVenues.getVenue(pVenueID);

                // Without an admin email there is no recipient, so the method returns false before
                // looking up the channel.
                if (string.IsNullOrEmpty(pVenue.AdminEmail))
                {
                    return false;
                }

                var channelName = SdlChannels.GetName(pChannelID);

                // Cuts a combined name at its first hyphen, so "Alpha - All Channels" becomes
                // "Alpha " with the trailing space kept.
                if (channelName.Contains("- All Channels"))
                {
                    channelName = channelName.Substring(0, channelName.IndexOf('-'));
                }

                sendTo = pVenue.AdminEmail;

                subject = "Thank you for your application to join " + channelName;

                body = subject + "\n\n";

                // Only the same single channel has venue text; other channels return false here.
                if (pChannelID == (int)ChannelId.Expedia) // Expedia
                {
                    body += ("Your application has been sent to Lordalia who will inform " + channelName);
                    body += "\n\n'What happens next?'";
                    body += ("\n\nA representative of " + channelName + " will contact you to start the process to list your property.");
                    body += ("\n\nThe " + channelName + " representative will assist you with the preparation of the " + channelName + " profile for your property.");
                    body += (("\n\nWhen your " + channelName + " profile is ready, Lordalia will connect your system to " + channelName + ". ") +
                        "You will start receiving bookings and automatically update availability and rates to " + channelName + ".");
                    body += "\n\nPlease do not hesitate to contact us should you have any questions.";
                }
                else
                {
                    return false;
                }

                // The link comes from GetContractUrl, so it matches the page that this channel
                // maps to.
                body += "\n\nYou can find the Terms & Conditions which you have just agreed to here " + GetContractUrl(pChannelID);

                // An empty attachment path, like null, skips the attachment in sendEmail.
                sendEmail(sendTo, subject, body, string.Empty);
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog("Email error : \n" + ex.ToString(), -1, SdlDB.LogType.System, false);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Silently skips sending when the recipient or body is empty. An empty subject falls back
        /// to "Lordalia".
        /// </summary>
        private static void sendEmail(string pTo, string pSubject, string pBody, string pPathToAttachment, bool pIsHtml = false)
        {
            if (string.IsNullOrEmpty(pTo))
            {
                return;
            }
            if (string.IsNullOrEmpty(pBody))
            {
                return;
            }

            if (string.IsNullOrEmpty(pSubject))
                pSubject = "Lordalia";


            // The signature is appended before the newline conversion, so its lines also end up
            // with CRLF endings in the plain-text body.
            pBody += "\n\nKind Regards,\nLordalia Support\n\nSupport:  +27 (0) 21 555 0100\nFax:        +27 (0) 86 555 0199\nWeb:        www.pms-vendor.example";
            pBody = pBody.Replace("\n", "\r\n");

            var message = new PMS2EMAIL.MailAttributes()
            {
                Subject = pSubject,
                Body = pBody,
            };
            message.ToAddresses.Add(new PMS2EMAIL.Address() { EmailAddress = pTo });
            message.IsBodyHtml = pIsHtml;
            try
            {
                // Null and empty paths both skip the attachment. Otherwise the file name is taken
                // from the path and the file's bytes are read through SdlDB.
                if (!string.IsNullOrEmpty(pPathToAttachment))
                {
                    var filename = System.IO.Path.GetFileName(pPathToAttachment);
                    var data = SdlDB.GetDocumentBytes(pPathToAttachment);

                    var attachment = new PMS2EMAIL.Attachment()
                    {
                        Filename = filename,
                        Data = data
                    };

                    message.Attachments.Add(attachment);
                }

                var result = SdlDB.PMS2EMAIL.SendEmail(message);
                // An unsuccessful result is raised as an exception so it lands in the same catch.
                // Errors are only logged here and never reach the caller.
                if (!result.Success)
                {
                    throw new Exception(result.ErrorMessage);
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog($"Exception caught while handling Attachment in sendEmail(): {ex}", -1, SdlDB.LogType.System, false);
            }
        }
    }
}
