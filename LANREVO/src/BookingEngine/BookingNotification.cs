/*
 * Sends booking confirmations to a guest and to a venue, as HTML email through the PMS2EMAIL mail
 * service and as SMS through SdlSMS. EmailGuest and EmailVenue each load the venue record and its
 * channel settings, then check per-channel flags to decide whether to send. They build the HTML
 * body with getGuestEmailBody or getVenueEmailBody, which may also hand back a PDF attachment
 * through a ref parameter, and they call sendConfirmationSMS for text messages. The body builders
 * catch and log their own errors and return whatever HTML was built so far, while EmailGuest logs
 * and rethrows. Greeting and recipient data come from the first guest of the first room.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Mail;
using System.Text;
using PMS2EMAIL = LanteLio.PMS2EMAIL;
using System.IO;

namespace LANREVO.BookingEngine
{
    /// <summary>
    /// Static helpers only; no state is kept between calls, and each call reloads venue and channel
    /// data from the database.
    /// </summary>
    public class BookingNotification
    {
        /// <summary>
        /// Sends the guest email when the venue channel has EmailGuest set and is not an online
        /// channel. It then sends an SMS when the venue holds the SMS product, SMSGuest is set and
        /// the channel is not online. Each exception is logged and rethrown, so a failed send
        /// reaches the caller. The booking needs at least one room with at least one guest;
        /// otherwise the lead-guest lookup throws, and the exception is logged and rethrown the
        /// same way.
        /// </summary>
        public static void EmailGuest(TempBooking pBooking)
        {
            try
            {
                // The symbol depends on both venue and channel, and is handed to the body builder
                // as its currency-format argument.
                string lsCurrencySymbol = SdlVenues.GetCurrencySymbol(pBooking.VenueID, pBooking.ChannelID);
                // The lead guest is the first guest of the first room; an empty Rooms or Guests
                // collection makes this indexing throw.
                TempGuest lTmpGuest = pBooking.Rooms[0].Guests[0];
                // load venue 
                SdlVenue venueDetails = new SdlVenue();
                // The loaded venue record supplies the sender fallback, the name used in the SMS
                // and the contact details in the body.
                venueDetails.load(pBooking.VenueID, SdlDB.newConnection());
                VenueChannelInfo venueChannelInfo = SdlVenueChannel.GetVenueChannels(pBooking.VenueID, pBooking.ChannelID);
                // Both conditions must hold: the channel has guest email enabled, and it is not an
                // online channel. If either fails, no email is sent, but the SMS step below still
                // runs.
                if (venueChannelInfo.mVenueChannel.EmailGuest && !SdlDB.IsOnlineChannel(venueChannelInfo.mVenueChannel.ChannelID))
                {
                    // Starts null; getGuestEmailBody sets it only when it finds a matching PDF for
                    // the lead room's venue.
                    Attachment lAttachment = null;
                    // The body is built before the recipients are chosen because the no-email
                    // branch below appends a note to it.
                    string emailGuestBody = getGuestEmailBody(pBooking, lsCurrencySymbol, venueDetails,ref lAttachment).ToString();                    

                    PMS2EMAIL.MailAttributes mail = new PMS2EMAIL.MailAttributes();
                    bool blSendEmail = true;
                    // The sender is the venue's AdminEmail, or the address from SdlVenues.getEmail
                    // when AdminEmail is null or empty.
                    string lsSenderEmail = string.IsNullOrEmpty(venueDetails.AdminEmail) ? SdlVenues.getEmail(pBooking.VenueID) : venueDetails.AdminEmail;
                    // Sender is set only when the guest has an email; otherwise the mail keeps
                    // whatever sender MailAttributes starts with.
                    if (!string.IsNullOrEmpty(lTmpGuest.Email))
                    {
                        mail.Sender = new PMS2EMAIL.Address
                        {
                            EmailAddress = lsSenderEmail
                        };
                    }

                    // With a guest email, the guest is the direct recipient. Without one, an
                    // internal mailbox receives the mail instead, with a note appended.
                    if (!string.IsNullOrEmpty(lTmpGuest.Email))
                    {
                        mail.ToAddresses.Add(new PMS2EMAIL.Address
                        {
                            EmailAddress = lTmpGuest.Email
                        });
                    }
                    else
                    {
                        mail.ToAddresses.Add(new PMS2EMAIL.Address
                        {
                            EmailAddress = "info@bookings.example"
                        });
                        // getGuestEmailBody builds content only when the lead guest has an email.
                        // In this branch the body is therefore empty, and this note is the whole
                        // message.
                        emailGuestBody += "<br />Client could not receive this email.<br />";
                        // Clearing the flag only skips the extra Bcc below; the mail is still sent
                        // to the fallback mailbox.
                        blSendEmail = false;
                    }
                    if (blSendEmail)
                    {
                        // The internal mailbox is copied only when the guest is the direct
                        // recipient, so it never receives the same mail as both To and Bcc.
                        mail.BccAddresses.Add(new PMS2EMAIL.Address
                        {
                            EmailAddress = "info@bookings.example"
                        });
                    }
                    // The accounts mailbox is blind-copied on every guest mail, whichever branch
                    // was taken above.
                    mail.BccAddresses.Add(new PMS2EMAIL.Address
                    {
                        EmailAddress = "accounts@bookings.example"

                    });

                    // Each Cc address, if any, is mirrored into the reply-to list, so replies go
                    // to the copied parties.
                    if (mail.CcAddresses.Count > 0)
                    {
                        mail.CcAddresses.ForEach(x =>
                        {
                            mail.ReplyToAddresses.Add(new PMS2EMAIL.Address
                            {
                                EmailAddress = x.EmailAddress
                            });
                        });
                    }

                    mail.Subject = "Booking Confirmation";
                    mail.Body = emailGuestBody;
                    mail.IsBodyHtml = true;

                    // The System.Net.Mail attachment from the body builder only carries the file.
                    // Its display name and content bytes are copied into the mail service's own
                    // attachment type.
                    if (lAttachment != null)
                    {
                        string lsFileName = lAttachment.Name;
                        // The file content is read from the attachment's stream into a byte array
                        // by the SdlDB helper.
                        byte[] lbContent = SdlDB.SreamToByteArray(lAttachment.ContentStream);
                        PMS2EMAIL.Attachment lPMS2EmailAttachment = new PMS2EMAIL.Attachment
                        {
                            Filename = lsFileName,
                            Data = lbContent
                        };
                        mail.Attachments.Add(lPMS2EmailAttachment);
                    }

                    // A failed send becomes an exception carrying the service's error message. The
                    // outer catch logs and rethrows it, so the SMS step below is skipped.
                    PMS2EMAIL.SendResponse res = SdlDB.PMS2EMAIL.SendEmail(mail);
                    if (!res.Success)
                    {
                        throw new Exception(res.ErrorMessage);
                    }
                }
                // The SMS goes out only when all three checks pass, independently of whether the
                // email flag was set.
                if (LanteLio.Client.VenueAuthorisedForProduct(venueDetails.VenueID, LanteLio.SdlSerial.ShAppTypes.SMS) // Venue subscriber to SMS Notification Service
                && venueChannelInfo.mVenueChannel.SMSGuest // SMS Notification for venue channel activated
                && !SdlDB.IsOnlineChannel(venueChannelInfo.mVenueChannel.ChannelID)) // Not an online channel
                {
                    // The mobile number is preferred, then the landline; if both are empty,
                    // phoneNumber stays empty and no SMS is sent.
                    string phoneNumber = string.Empty;
                    if (!string.IsNullOrEmpty(lTmpGuest.MobileNumber))
                    {
                        phoneNumber = lTmpGuest.MobileNumber;
                    }
                    else if (!string.IsNullOrEmpty(lTmpGuest.PhoneNumber))
                    {
                        phoneNumber = lTmpGuest.PhoneNumber;
                    }
                    // dont send blank cell number
                    if (!string.IsNullOrEmpty(phoneNumber))
                    {
                        // The recipient name is the guest's full name and the sender name is the
                        // venue name. sendConfirmationSMS picks guest wording because the
                        // recipient name differs from the venue name.
                        sendConfirmationSMS(pBooking,
                            venueDetails,
                        lTmpGuest.FirstName + " " + lTmpGuest.LastName,
                        phoneNumber,
                        venueDetails.Name);
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs with -1 and the System log type; the bare throw then rethrows with the
                // original stack trace.
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw;
            }
        }

        /// <summary>
        /// Sends one email to each comma-separated entry in the channel's Emails setting. It then
        /// sends one SMS to each non-empty comma-separated entry in MobileNo. There is no
        /// try/catch, so a lookup error or failed send propagates directly, and one failure stops
        /// the remaining addresses and the SMS step. The booking needs at least one room with a
        /// guest, for the same reason as in EmailGuest.
        /// </summary>
        public static void EmailVenue(TempBooking pBooking)
        {
            string lsCurrencySymbol = SdlVenues.GetCurrencySymbol(pBooking.VenueID, pBooking.ChannelID);
            TempGuest lTmpGuest = pBooking.Rooms[0].Guests[0];
            // load venue 
            SdlVenue venueDetails = new SdlVenue();
            venueDetails.load(pBooking.VenueID, SdlDB.newConnection());

            VenueChannelInfo venueChannelInfo = SdlVenueChannel.GetVenueChannels(pBooking.VenueID, pBooking.ChannelID);
            Attachment lAttachment = null;
            // The body is built once and shared by every mail in the loop. A note appended for an
            // empty entry stays in the body for every later address.
            string emailVenueBody = getVenueEmailBody(pBooking, lsCurrencySymbol, venueDetails,ref lAttachment).ToString();            

            // Declared outside the address loop. After the first empty entry it stays false, so
            // every later address also skips the extra Bcc.
            bool blSendEmail = true;

            // The split keeps empty entries and does not trim spaces. For example, "a,,b" yields
            // three entries, the middle one empty.
            string[] emails = venueChannelInfo.mVenueChannel.Emails.Split(new[] { ',' });
            // Same gate as the guest mail, but using the EmailVenue flag.
            if (venueChannelInfo.mVenueChannel.EmailVenue && !SdlDB.IsOnlineChannel(venueChannelInfo.mVenueChannel.ChannelID))
            {
                foreach (string venueEmail in emails)
                {
                    PMS2EMAIL.MailAttributes mail = new PMS2EMAIL.MailAttributes();
                    // The venue address is used as its own mail's sender, and only when the lead
                    // guest has an email.
                    if (!string.IsNullOrEmpty(lTmpGuest.Email))
                    {
                        mail.Sender = new PMS2EMAIL.Address
                        {
                            EmailAddress = venueEmail
                        };
                    }

                    // An empty entry, for example from a trailing comma, is sent to an internal
                    // mailbox with a note instead.
                    if (!string.IsNullOrEmpty(venueEmail))
                    {
                        mail.ToAddresses.Add(new PMS2EMAIL.Address
                        {
                            EmailAddress = venueEmail
                        });
                    }
                    else if (string.IsNullOrEmpty(venueEmail))
                    {
                        mail.ToAddresses.Add(new PMS2EMAIL.Address
                        {
                            EmailAddress = "api@bookings.example"
                        });
                        emailVenueBody += "<br />Venue could not receive this email.<br />";
                        blSendEmail = false;
                    }
                    // The internal Bcc is added only while no empty entry has been seen, so that
                    // mailbox does not get a Bcc copy of a mail it already receives directly.
                    if (blSendEmail)
                    {
                        mail.BccAddresses.Add(new PMS2EMAIL.Address
                        {
                            EmailAddress = "api@bookings.example"
                        });
                    }

                    // The accounts mailbox is blind-copied on every venue mail.
                    mail.BccAddresses.Add(new PMS2EMAIL.Address
                    {
                        EmailAddress = "accounts@bookings.example"

                    });

                    if (mail.CcAddresses.Count > 0)
                    {
                        mail.CcAddresses.ForEach(x =>
                        {
                            mail.ReplyToAddresses.Add(new PMS2EMAIL.Address
                            {
                                EmailAddress = x.EmailAddress
                            });
                        });
                    }

                    mail.Subject = "Booking Confirmation";
                    mail.Body = emailVenueBody;
                    mail.IsBodyHtml = true;

                    // The same attachment object is reused for every address. Its stream is read
                    // again into bytes on each pass through the loop.
                    if (lAttachment != null)
                    {
                        string lsFileName = lAttachment.Name;
                        byte[] lbContent = SdlDB.SreamToByteArray(lAttachment.ContentStream);
                        PMS2EMAIL.Attachment lPMS2EmailAttachment = new PMS2EMAIL.Attachment
                        {
                            Filename = lsFileName,
                            Data = lbContent
                        };
                        mail.Attachments.Add(lPMS2EmailAttachment);
                    }

                    // A failed send throws straight to the caller. Addresses later in the list,
                    // and the SMS step, are not processed.
                    PMS2EMAIL.SendResponse res = SdlDB.PMS2EMAIL.SendEmail(mail);
                    if (!res.Success)
                    {
                        throw new Exception(res.ErrorMessage);
                    }
                }
            }
            // Same three-part gate as the guest SMS, but using the SMSVenue flag.
            if (LanteLio.Client.VenueAuthorisedForProduct(venueDetails.VenueID, LanteLio.SdlSerial.ShAppTypes.SMS) // Venue subscriber to SMS Notification Service
                && venueChannelInfo.mVenueChannel.SMSVenue // SMS Notification for venue channel activated
                && !SdlDB.IsOnlineChannel(venueChannelInfo.mVenueChannel.ChannelID)) // Not an online channel
            {
                // Empty entries from the split are skipped by the check below, so "x,,y" sends two
                // messages.
                string[] mobiles = venueChannelInfo.mVenueChannel.MobileNo.Split(new[] { ',' }); ;
                foreach (string venueMobile in mobiles)
                {
                    if (!string.IsNullOrEmpty(venueMobile))
                    {
                        // Passing the venue name as the recipient name makes sendConfirmationSMS
                        // use venue wording and include the guest's contact details. The sender
                        // name is "Reservations".
                        sendConfirmationSMS(pBooking,
                        venueDetails,
                        venueDetails.Name,
                        venueMobile,
                        "Reservations");
                    }
                }
            }
        }

        /// <summary>
        /// Builds the guest's HTML body. The body has a greeting, a booking status line, a totals
        /// table, one block per room and contact details for each distinct venue in the booking. It
        /// returns an empty builder when the booking has no rooms, no reference number, or a lead
        /// guest without an email. As a side effect, pAttachment is set to the first matching PDF.
        /// Errors are logged and swallowed, so the caller gets whatever was appended before the
        /// failure.
        /// </summary>
        private static StringBuilder getGuestEmailBody(TempBooking pBooking, string pCurrencyFormat, SdlVenue pVenue, ref Attachment pAttachment)
        {
            // Placeholder objects so that the catch block's log line can read VenueID and Email
            // even when the failure happens before they are assigned.
            TempRoom lTmpRoom = new TempRoom();
            TempGuest lTmpGuest = new TempGuest();
            StringBuilder lsbEmailBody = new StringBuilder();
            StringBuilder lsbRoomDetails = new StringBuilder();
            try
            {
                string lsAttachmentFile = String.Empty;
                string lsAttachmentFileName = String.Empty; 

                // decTotal is the sum of each room's Amount and appears as the booking's Total
                // Price.
                decimal decTotal = 0;
                decimal decExtraTotal = 0;
                decimal decDeposit = 0;
                string strRoomType;
                // The symbol is looked up for the passed venue and the channel, and is used in
                // every money cell of the body.
                string lsCurrencySymbol = SdlVenues.GetCurrencySymbol(pVenue.VenueID, pBooking.ChannelID);

                // A booking with no rooms leaves the builder empty.
                if (pBooking != null && pBooking.Rooms.Count > 0)
                {
                    lTmpRoom = pBooking.Rooms[0];
                    lTmpGuest = lTmpRoom.Guests[0];
                    // Both a reference and a lead-guest email are required. Without them, nothing
                    // is appended and the empty builder is returned.
                    if (!string.IsNullOrEmpty(pBooking.ReferenceNumber) && !string.IsNullOrEmpty(lTmpGuest.Email))
                    {
                        // When the caller passed an empty currency format, it is filled from the
                        // first room's venue and the channel.
                        if (string.IsNullOrEmpty(pCurrencyFormat))
                        {
                            pCurrencyFormat = SdlVenues.GetCurrencySymbol(lTmpRoom.VenueID, pBooking.ChannelID);
                        }
                        //set attachment
                        string realpath = "C:\\Websites\\BookNow\\Attachments";
                        // Checking the folder first means a missing folder just leaves no
                        // attachment, instead of throwing from GetFiles.
                        if (Directory.Exists(realpath))
                        {
                            DirectoryInfo dirInfo = new DirectoryInfo(realpath);
                            string prefix = "LO";
                            // The pattern is "LO", then the venue id, then any text, ending in
                            // ".pdf". For venue 12 this matches "LO12_Map.pdf", but also
                            // "LO123.pdf", because the wildcard follows the id directly.
                            FileInfo[] files = dirInfo.GetFiles(prefix + lTmpRoom.VenueID + "*.pdf");
                            foreach (FileInfo file in files)
                            {
                                lsAttachmentFile = file.FullName;
                                // The part after the first underscore becomes the attachment's
                                // display name. For "LO12_Map.pdf" the underscore is at index 4,
                                // giving "Map.pdf". A name without an underscore past index 1 gets
                                // the default name instead.
                                if (file.Name.IndexOf("_", StringComparison.Ordinal) > 1)
                                {
                                    lsAttachmentFileName = file.Name.Substring(file.Name.IndexOf("_", StringComparison.Ordinal) + 1);
                                }
                                else
                                {
                                    lsAttachmentFileName = "More Info.pdf"; //default filename matching
                                }
                                // Only the first file returned is attached, because of the break.
                                // GetFiles does not guarantee an order, so with several matches
                                // the choice is not fixed.
                                pAttachment = new Attachment(lsAttachmentFile)
                                {
                                    Name = lsAttachmentFileName
                                };
                                break;
                            }
                        }

                        // Room blocks are collected here and inserted into the body after the
                        // totals table.
                        lsbRoomDetails = new StringBuilder();

                        //set font size variables
                        const int fsSubHeaderLarge = 21;
                        // These sizes are written into the inline style attributes of every
                        // element that follows.
                        const int fsSubHeader = 16;
                        const int fsContentLarge = 18;
                        const int fsContent = 16;

                        // Each room gets a block with venue name, room type, dates, guest, guest
                        // count, price, rate, remarks and extras. The booking total accumulates in
                        // the same pass.
                        foreach (TempRoom room in pBooking.Rooms)
                        {

                            //Set complex name
                            string strComplex = room.VenueID == pVenue.VenueID ? pVenue.Name : SdlVenues.getName(room.VenueID);

                            //set product name
                            strRoomType = SdlRoomType.getProductTypeName(room.ProductID, room.VenueID, room.ProductTypeID);

                            //Booking variables
                            decTotal += room.Amount;
                            // Per-room deposits are summed here, but the status line and the
                            // Deposit Paid cell use the booking-level DepositAmount instead.
                            decDeposit += room.DepositAmount;

                            //Room variables
                            lsbRoomDetails.Append("<p style=\"color: rgb(31,97,141); font-family: calibri; font-size: " + fsContentLarge + "; margin-bottom:0px;\"><u><strong>" + strComplex + "</strong></u><br>");
                            lsbRoomDetails.Append("<strong>Room: " + strRoomType + "</strong></p>");
                            lsbRoomDetails.Append("<table width=\"800\" cellspacing=\"0\" cellpadding=\"0\" align=\"center\">");
                            lsbRoomDetails.Append("<tbody>");
                            lsbRoomDetails.Append("<tr>");
                            lsbRoomDetails.Append("<td style=\"font-family: calibri; font-size:" + fsSubHeader + "; width:100;\"><strong>Check In:</strong></td>");
                            // Dates use a two-digit day, abbreviated month name and four-digit
                            // year, formatted with the current thread's culture.
                            lsbRoomDetails.Append("<td style=\"font-family: calibri; font-size:" + fsContent + "; width:250;\">" + room.DateArrive.ToString("dd MMM yyyy") + "</td>");
                            lsbRoomDetails.Append("<td style=\"font-family: calibri; font-size:" + fsSubHeader + "; width:150;\"><strong>Check Out:</strong></td>");
                            lsbRoomDetails.Append("<td style=\"font-family: calibri; font-size:" + fsContent + "; width:300;\">" + room.DateDepart.ToString("dd MMM yyyy") + "</td>");
                            lsbRoomDetails.Append("</tr>");
                            string lsAdultDetails = string.Empty;
                            // The count is singular or plural: 1 gives "1 Adult", 2 gives "2
                            // Adults", and 0 gives an empty string.
                            if (room.Adults > 0)
                            {
                                lsAdultDetails = room.Adults + " Adult";
                                if (room.Adults > 1)
                                {
                                    lsAdultDetails += "s";
                                }
                            }
                            string lsChildDetails = string.Empty; 
                            // The children are the sum of the three child counts; 1 gives "1
                            // Child" and 3 gives "3 Children".
                            if (room.Child1 + room.Child2 + room.Child3 > 0)
                            {
                                lsChildDetails = (room.Child1 + room.Child2 + room.Child3) + " Child";
                                if (room.Child1 + room.Child2 + room.Child3 > 1)
                                {
                                    lsChildDetails += "ren";
                                }
                            }
                            lsbRoomDetails.Append("<tr>");
                            lsbRoomDetails.Append("<td style=\"font-family: calibri; font-size:" + fsSubHeader + "; width:100;\"><strong>Guest:</strong></td>");
                            // The name is HTML-encoded, and trimmed so that a missing first name
                            // leaves no leading space.
                            lsbRoomDetails.Append("<td style=\"font-family: calibri; font-size:" + fsContent + "; width:250;\">" +
                                                  WebUtility.HtmlEncode((room.Guests[0].FirstName + " " + room.Guests[0].LastName).Trim()) + "</td>");
                            lsbRoomDetails.Append("<td style=\"font-family: calibri; font-size:" + fsSubHeader + "; width:150;\"><strong>Guest Count:</strong></td>");
                            // The two parts are joined with " & " only when both are non-empty.
                            // For example, 2 adults and 1 child give "2 Adults & 1 Child", and
                            // zero of both gives an empty cell.
                            lsbRoomDetails.Append("<td style=\"font-family: calibri; font-size:" + fsContent + "; width:300;\">" +
                                                  lsAdultDetails + (!string.IsNullOrEmpty(lsAdultDetails) && !string.IsNullOrEmpty(lsChildDetails) ? " & " : "") +
                                                  lsChildDetails + "</td>");
                            lsbRoomDetails.Append("</tr>");
                            lsbRoomDetails.Append("<tr>");
                            lsbRoomDetails.Append("<td style=\"font-family: calibri; font-size:" + fsSubHeader + "; width:100;\"><strong>Total Price:</strong></td>");
                            // The format "##,##0.00" always shows two decimals and at least one
                            // integer digit. For example, 1234.5 gives "1,234.50" and 0 gives
                            // "0.00", with separators from the current culture.
                            lsbRoomDetails.Append("<td style=\"font-family: calibri; font-size:" + fsContent + "; width:250;\">" + lsCurrencySymbol + " " + room.Amount.ToString("##,##0.00") + "</td>");
                            lsbRoomDetails.Append("<td style=\"font-family: calibri; font-size:" + fsSubHeader + "; width:150;\"><strong>Rate:</strong></td>");
                            lsbRoomDetails.Append("<td style=\"font-family: calibri; font-size:" + fsContent + "; width:300;\">" + SdhRateNames.GetRateName(room.VenueID, room.RateNameID) + "</td>");
                            lsbRoomDetails.Append("</tr>");
                            lsbRoomDetails.Append("</tbody>");
                            lsbRoomDetails.Append("</table>");
                            // The room's remarks come first, followed by a blank line. Then every
                            // guest's special requirements are added, HTML-encoded, with newlines
                            // turned into line breaks.
                            string sbSpecialRequirements = string.Empty;
                            if (!string.IsNullOrEmpty(room.Remarks))
                            {
                                sbSpecialRequirements += WebUtility.HtmlEncode(room.Remarks) + "<br /><br />";
                            };
                            foreach (TempGuest guest in room.Guests)
                            {
                                if (!string.IsNullOrEmpty(guest.SpecialRequirements))
                                {
                                    sbSpecialRequirements += (WebUtility.HtmlEncode(guest.SpecialRequirements).Replace("\n", "<br />"));
                                };
                            }
                            if (!string.IsNullOrEmpty(sbSpecialRequirements))
                            {
                                lsbRoomDetails.Append("<p style=\"color: black; font-family: calibri; font-size: " + fsSubHeader + ";\"><strong>Remarks:</strong><br>");
                                lsbRoomDetails.Append("<a style=\"color: black; font-family: calibri; font-size: " + fsContent + ";\">" + sbSpecialRequirements + "</a></p>");
                            }
                            // The extras table is emitted only when the room's extras list is
                            // neither null nor empty.
                            if (!SdlDB.ListIsNullOrEmpty<TempExtra>(room.Extras))
                            {
                                lsbRoomDetails.Append("<p style=\"color: rgb(31,97,141); font-family: calibri; font-size: " + fsContentLarge + "; margin-bottom:0px;\"><strong>Extras:</strong></p>");
                                lsbRoomDetails.Append("<table width=\"800\" cellspacing=\"0\" cellpadding=\"0\" align=\"center\">");
                                lsbRoomDetails.Append("<tbody>");
                                lsbRoomDetails.Append("<tr>");
                                lsbRoomDetails.Append("<td style=\"background:rgb(224, 224, 224); font-family: calibri; font-size:" + fsSubHeader + "; width:350;\"><strong>Product</strong></td>");
                                lsbRoomDetails.Append("<td style=\"background:rgb(224, 224, 224); font-family: calibri; font-size:" + fsSubHeader + "; width:30;\"><strong>Qty</strong></td>");
                                lsbRoomDetails.Append("<td style=\"background:rgb(224, 224, 224); font-family: calibri; font-size:" + fsSubHeader + "; width:120;\"></td>");
                                lsbRoomDetails.Append("<td style=\"background:rgb(224, 224, 224); font-family: calibri; font-size:" + fsSubHeader + "; width:300;\"><strong>Price</strong></td>");
                                lsbRoomDetails.Append("</tr>");
                                foreach (TempExtra extra in room.Extras)
                                {
                                    decExtraTotal += extra.Price;
                                    lsbRoomDetails.Append("<tr>");
                                    lsbRoomDetails.Append("<td style=\"font-family: calibri; font-size:" + fsContent + "; width:350;\">" + extra.Description + "</td>");
                                    lsbRoomDetails.Append("<td style=\"font-family: calibri; font-size:" + fsContent + "; width:30; text-align:center;\">" + extra.Quantity + "</td>");
                                    lsbRoomDetails.Append("<td style=\"font-family: calibri; font-size:" + fsContent + "; width:120;\"></td>");
                                    // Each row shows extra.Price as stored, next to its quantity,
                                    // without multiplying the two.
                                    lsbRoomDetails.Append("<td style=\"font-family: calibri; font-size:" + fsContent + "; width:300;\">" + lsCurrencySymbol + " " + extra.Price.ToString("##,##0.00")  + "</td>");
                                    lsbRoomDetails.Append("</tr>");
                                }
                                lsbRoomDetails.Append("</tbody>");
                                lsbRoomDetails.Append("</table>");
                            }

                            lsbRoomDetails.Append("<br>");
                        }

                        //Guest information
                        string strName = lTmpGuest.FirstName == "" ? lTmpGuest.LastName : lTmpGuest.FirstName + " " + lTmpGuest.LastName;


                        lsbEmailBody.Append("<html>");
                        lsbEmailBody.Append("<body>");
                        lsbEmailBody.Append("<table width=\"800\" cellspacing=\"0\" cellpadding=\"0\" align=\"center\">");
                        lsbEmailBody.Append("<tr>");
                        lsbEmailBody.Append("<td>");
                        lsbEmailBody.Append("<div class=\"container\" style=\"width:780px;\">");
                        lsbEmailBody.Append("<p style=\"font-family: calibri; font-size:" + fsContent + "; \" width=\"800\">Dear " + WebUtility.HtmlEncode(strName) + "</p>");


                        // The wording is provisional when the booking's deposit is zero or less,
                        // or when PayLater is set; otherwise it is confirmed. For example, a
                        // deposit of 100 with PayLater false gives "confirmed".
                        if (pBooking.DepositAmount <= 0 || pBooking.PayLater)
                        {
                            lsbEmailBody.Append("<p style=\"font-family: calibri; font-size:" + fsContent + "; \" width=\"800\">A provisional booking has been created.</p>");
                        }
                        else
                        {
                            lsbEmailBody.Append("<p style=\"font-family: calibri; font-size:" + fsContent + "; \" width=\"800\">A confirmed booking has been created.</p>");
                        }

                        //General Booking information
                        lsbEmailBody.Append("<table width=\"800\" cellspacing=\"0\" cellpadding=\"0\" align=\"center\">");
                        lsbEmailBody.Append("<tbody>");
                        lsbEmailBody.Append("<tr>");
                        lsbEmailBody.Append("<td style=\"font-family: calibri; font-size:" + fsSubHeader + "; width:100;\"><strong>Reference:</strong></td>");
                        // The reference is shown with an "S-" prefix; the SMS uses the same form.
                        lsbEmailBody.Append("<td style=\"font-family: calibri; font-size:" + fsContent + "; width:250;\">S-" + pBooking.ReferenceNumber + "</td>");
                        lsbEmailBody.Append("<td style=\"font-family: calibri; font-size:" + fsSubHeader + "; width:150;\"></td>");
                        lsbEmailBody.Append("<td style=\"font-family: calibri; font-size:" + fsContent + "; width:150;\"></td>");
                        lsbEmailBody.Append("<td style=\"font-family: calibri; font-size:" + fsContent + "; width:150;\"></td>");
                        lsbEmailBody.Append("</tr>");
                        lsbEmailBody.Append("<tr>");
                        lsbEmailBody.Append("<td style=\"font-family: calibri; font-size:" + fsSubHeader + "; width:100;\"><strong>Total Price:</strong></td>");
                        // This is the sum of room Amounts from the loop above, in the venue's
                        // currency symbol.
                        lsbEmailBody.Append("<td style=\"font-family: calibri; font-size:" + fsContent + "; width:250;\">" + lsCurrencySymbol + " " + decTotal.ToString("##,##0.00") + "</td>");
                        lsbEmailBody.Append("<td style=\"font-family: calibri; font-size:" + fsSubHeader + "; width:150;\"><strong>Total Deposit Paid:</strong></td>");
                        // With PayLater set the deposit is shown as 0.00, whatever DepositAmount
                        // holds.
                        lsbEmailBody.Append("<td style=\"font-family: calibri; font-size:" + fsContent + "; width:150;\">" + lsCurrencySymbol + " " +
                                            (pBooking.PayLater ? 0 : pBooking.DepositAmount).ToString("##,##0.00") + "</td>");
                        lsbEmailBody.Append("<td style=\"font-family: calibri; font-size:" + fsContent + "; width:150;\"></td>");
                        lsbEmailBody.Append("</tr>");
                        lsbEmailBody.Append("</tbody>");
                        lsbEmailBody.Append("</table>");
                        // The sentence about the attached document appears only when a PDF was
                        // found above.
                        if (pAttachment != null)
                        {
                            lsbEmailBody.AppendLine("<p style=\"font-family: calibri; font-size:" + fsContent + "; \" width=\"800\">Please refer to the attached document for additional information.</p>");
                        }

                        lsbEmailBody.Append("<p style=\"color: rgb(31,97,141);font-family: calibri; font-size: " + fsSubHeaderLarge + ";\" width=\"600\"><strong>Reservation Details</strong></p>");
                        // The room blocks built earlier are inserted here, below the heading.
                        lsbEmailBody.AppendLine(lsbRoomDetails.ToString());
                        lsbEmailBody.AppendLine("<p style=\"font-family: calibri; font-size:" + fsContent + "; \" width=\"800\">Please use the following contact details if you have a query or wish to make changes to the booking:</p>");

                        // contact details
                        List<int> lVenueIDArray = new List<int>();
                        // Contact details are listed once per distinct venue, in the order the
                        // venues first appear among the rooms.
                        foreach (TempRoom room in pBooking.Rooms)
                        {
                            //Avoid adding the same venue contact details twice
                            if (!lVenueIDArray.Contains(room.VenueID))
                            {
                                lVenueIDArray.Add(room.VenueID);
                                SdlVenue venueContactDetails = new SdlVenue();
                                // The venue already loaded by the caller is reused; other venues
                                // are loaded over a new connection.
                                if (room.VenueID == pVenue.VenueID)
                                {
                                    venueContactDetails = pVenue;
                                }
                                else
                                {
                                    venueContactDetails.load(room.VenueID, SdlDB.newConnection());
                                }

                                // A venue appears only if it has a mobile number or an email. Its
                                // name line then shows the full admin name, or whichever single
                                // part is present.
                                if (!string.IsNullOrEmpty(venueContactDetails.AdminCell) || !string.IsNullOrEmpty(venueContactDetails.AdminEmail))
                                {
                                    lsbEmailBody.AppendLine("<p style=\"font-family: calibri; font-size:" + fsContent + "; \" width=\"800\">" + venueContactDetails.Name + ":");
                                    if (!string.IsNullOrEmpty(venueContactDetails.AdminFirstname) && !string.IsNullOrEmpty(venueContactDetails.AdminLastname))
                                    {
                                        lsbEmailBody.AppendLine("<br>" + venueContactDetails.AdminFirstname + " " + venueContactDetails.AdminLastname);
                                    }
                                    else if (!string.IsNullOrEmpty(venueContactDetails.AdminFirstname))
                                    {
                                        lsbEmailBody.AppendLine("<br>" + venueContactDetails.AdminFirstname);
                                    }
                                    else if (!string.IsNullOrEmpty(venueContactDetails.AdminLastname))
                                    {
                                        lsbEmailBody.AppendLine("<br>" + venueContactDetails.AdminLastname);
                                    }
                                    if (!string.IsNullOrEmpty(venueContactDetails.AdminTell))
                                    {
                                        lsbEmailBody.AppendLine("<br>Tel: " + venueContactDetails.AdminTell);
                                    }
                                    if (!string.IsNullOrEmpty(venueContactDetails.AdminCell))
                                    {
                                        lsbEmailBody.AppendLine("<br>After hours / Mobile: " + venueContactDetails.AdminCell);
                                    }
                                    if (!string.IsNullOrEmpty(venueContactDetails.AdminEmail))
                                    {
                                        lsbEmailBody.AppendLine("<br>Email: " + venueContactDetails.AdminEmail);
                                    }
                                    lsbEmailBody.Append("</p>");
                                }
                            }

                      }


                        // Closes the wrapper table. Everything from the greeting onward sits
                        // inside this single centred cell.
                        lsbEmailBody.AppendLine("<p style=\"font-family: calibri; font-size:" + fsContent + "; \" width=\"800\">We thank you for your reservation.<br>(Please do not reply to this email as it is computer generated)</p>");
                        
                        lsbEmailBody.Append("</div>");
                        lsbEmailBody.Append("</td>");
                        lsbEmailBody.Append("</tr>");
                        lsbEmailBody.Append("</table>");
                    }
                }
                
            }
            catch (Exception ex)
            {
                // Logs the lead room's venue, the reference, the guest email and the error
                // message, then returns the partial body without rethrowing.
                SdlDB.WriteLog("Guest Email could not be sent! VenueID: " + lTmpRoom.VenueID + " VCSReference: " + pBooking.ReferenceNumber + " Email: " + lTmpGuest.Email + " | " + ex.Message, -1, SdlDB.LogType.System, false);
            }
            return lsbEmailBody;
        }

        /// <summary>
        /// Builds the venue's HTML body as one section per distinct venue in the booking. Each
        /// section repeats the greeting, status line and totals table, lists every room of the
        /// booking, and ends with that venue's contact block. The sections are joined into one
        /// builder. It needs only a reference number, not a guest email. Errors are logged and
        /// swallowed, and the partial body is returned.
        /// </summary>
        public static StringBuilder getVenueEmailBody(TempBooking pBooking, string pCurrencyFormat, SdlVenue pVenue, ref Attachment pAttachment)
        {
            TempRoom lTmpRoom = new TempRoom();
            TempGuest lTmpGuest = new TempGuest();
            StringBuilder lsbEmailBody = new StringBuilder();
            StringBuilder lsbEmailSection = new StringBuilder();

            try
            {
                // Collects distinct venue ids in order of first appearance. For example, rooms at
                // venues 5, 7 and 5 give the list 5, 7.
                List<int> lVenueIDArray = new List<int>();                
                decimal totalAmount = 0;
                decimal extraTotal = 0;
                decimal deposit = 0;
                if (pBooking != null && pBooking.Rooms.Count > 0)
                {
                    lTmpRoom = pBooking.Rooms[0];
                    lTmpGuest = lTmpRoom.Guests[0];
                    if (!string.IsNullOrEmpty(pBooking.ReferenceNumber))
                    {
                        foreach (TempRoom room in pBooking.Rooms)
                        {
                            //Avoid adding the same venue contact details twice
                            if (!lVenueIDArray.Contains(room.VenueID))
                                lVenueIDArray.Add(room.VenueID);
                        }
                        foreach (int venueID in lVenueIDArray)
                        {
                            
                            // The totals are reset for each venue, but the room loop below sums
                            // every room in the booking. Each section's Total Price therefore
                            // covers the whole booking.
                            totalAmount = 0;
                            extraTotal = 0;
                            deposit = 0;
                            SdlVenue venueContactDetails = new SdlVenue();
                            // Each venue is loaded fresh over a new connection, even when it is
                            // the venue passed in.
                            venueContactDetails.load(venueID, SdlDB.newConnection());
                            if (string.IsNullOrEmpty(pCurrencyFormat))
                            {
                                pCurrencyFormat = SdlVenues.GetCurrencySymbol(lTmpRoom.VenueID, pBooking.ChannelID);
                            }
                            //set attachment
                            string realpath = "C:\\Websites\\BookNow\\Attachments";
                            // The default display name is set before the search, so a file without
                            // an underscore keeps it.
                            string lsAttachmentFileName = "More Info.pdf";
                            if (Directory.Exists(realpath))
                            {
                                DirectoryInfo dirInfo = new DirectoryInfo(realpath);
                                string prefix = "LO";
                                // The search runs per venue, and each match overwrites
                                // pAttachment. The last venue with a matching PDF wins, and a
                                // later venue without one leaves the earlier attachment in place.
                                FileInfo[] files = dirInfo.GetFiles(prefix + venueContactDetails.VenueID + "*.pdf");
                                foreach (FileInfo file in files)
                                {
                                    // realpath is reused to hold the matched file's full path.
                                    realpath = file.FullName;
                                    // Same underscore rule as the guest body. For example,
                                    // "LO7_Rates.pdf" is shown as "Rates.pdf".
                                    if (file.Name.IndexOf("_", StringComparison.Ordinal) > 1)
                                    {
                                        lsAttachmentFileName = file.Name.Substring(file.Name.IndexOf("_", StringComparison.Ordinal) + 1);
                                    }
                                    pAttachment = new Attachment(realpath)
                                    {
                                        Name = lsAttachmentFileName
                                    };
                                    break;
                                }
                            }

                            lsbEmailSection = new StringBuilder();

                            //set font size variables
                            const int fsSubHeaderLarge = 21;
                            const int fsSubHeader = 16;
                            const int fsContentLarge = 18;
                            const int fsContent = 16;
                            // Each section shows money in the currency symbol of the venue it
                            // belongs to.
                            string lsCurrencySymbol = SdlVenues.GetCurrencySymbol(venueContactDetails.VenueID, pBooking.ChannelID);

                            // Every room of the booking is listed, not just the rooms at the
                            // current venue.
                            foreach (TempRoom room in pBooking.Rooms)
                            {

                                //Set complex name
                                string strComplex = room.VenueID == pVenue.VenueID ? pVenue.Name : SdlVenues.getName(room.VenueID);

                                //set product name
                                string strRoomType = SdlRoomType.getProductTypeName(room.ProductID, room.VenueID, room.ProductTypeID);

                                //Booking variables
                                totalAmount += room.Amount;
                                deposit += room.DepositAmount;

                                //Room variables
                                lsbEmailSection.Append("<p style=\"color: rgb(31,97,141); font-family: calibri; font-size: " + fsContentLarge + "; margin-bottom:0px;\"><u><strong>" + strComplex + "</strong></u><br>");
                                lsbEmailSection.Append("<strong>Room: " + strRoomType + "</strong></p>");
                                lsbEmailSection.Append("<table width=\"800\" cellspacing=\"0\" cellpadding=\"0\" align=\"center\">");
                                lsbEmailSection.Append("<tbody>");
                                lsbEmailSection.Append("<tr>");
                                lsbEmailSection.Append("<td style=\"font-family: calibri; font-size:" + fsSubHeader + "; width:100;\"><strong>Check In:</strong></td>");
                                lsbEmailSection.Append("<td style=\"font-family: calibri; font-size:" + fsContent + "; width:250;\">" + room.DateArrive.ToString("dd MMM yyyy") + "</td>");
                                lsbEmailSection.Append("<td style=\"font-family: calibri; font-size:" + fsSubHeader + "; width:150;\"><strong>Check Out:</strong></td>");
                                lsbEmailSection.Append("<td style=\"font-family: calibri; font-size:" + fsContent + "; width:300;\">" + room.DateDepart.ToString("dd MMM yyyy") + "</td>");
                                lsbEmailSection.Append("</tr>");
                                string adultDetails = string.Empty;
                                string sbAdultDetails = adultDetails;
                                if (room.Adults > 0)
                                {
                                    sbAdultDetails = (room.Adults + " Adult");
                                    if (room.Adults > 1)
                                    {
                                        sbAdultDetails += "s";
                                    }
                                }
                                string childDetails = string.Empty;
                                string sbChildDetails = childDetails;
                                if (room.Child1 + room.Child2 + room.Child3 > 0)
                                {
                                    sbChildDetails = (room.Child1 + room.Child2 + room.Child3) + " Child";
                                    if (room.Child1 + room.Child2 + room.Child3 > 1)
                                    {
                                        sbChildDetails += "ren";
                                    }
                                }
                                // The room's price is shown net of its extras. For example, an
                                // Amount of 1000 with one extra priced 50 at quantity 2 shows
                                // 900.00. totalAmount still adds the full Amount.
                                decimal roomAmount = room.Amount;
                                if (!SdlDB.ListIsNullOrEmpty<TempExtra>(room.Extras))
                                {
                                    foreach (TempExtra extra in room.Extras)
                                    {
                                        roomAmount -= extra.Price * extra.Quantity;
                                    }
                                }
                                lsbEmailSection.Append("<tr>");
                                lsbEmailSection.Append("<td style=\"font-family: calibri; font-size:" + fsSubHeader + "; width:100;\"><strong>Guest:</strong></td>");
                                lsbEmailSection.Append("<td style=\"font-family: calibri; font-size:" + fsContent + "; width:250;\">" + WebUtility.HtmlEncode((room.Guests[0].FirstName + " " + room.Guests[0].LastName).Trim()) + "</td>");
                                lsbEmailSection.Append("<td style=\"font-family: calibri; font-size:" + fsSubHeader + "; width:150;\"><strong>Guest Count:</strong></td>");
                                lsbEmailSection.Append("<td style=\"font-family: calibri; font-size:" + fsContent + "; width:300;\">" + sbAdultDetails + (!string.IsNullOrEmpty(sbAdultDetails) && !string.IsNullOrEmpty(sbChildDetails) ? " & " : "") + sbChildDetails + "</td>");
                                lsbEmailSection.Append("</tr>");
                                lsbEmailSection.Append("<tr>");
                                lsbEmailSection.Append("<td style=\"font-family: calibri; font-size:" + fsSubHeader + "; width:100;\"><strong>Total Price:</strong></td>");
                                lsbEmailSection.Append("<td style=\"font-family: calibri; font-size:" + fsContent + "; width:250;\">" + lsCurrencySymbol + " " + roomAmount.ToString("##,##0.00") + "</td>");
                                lsbEmailSection.Append("<td style=\"font-family: calibri; font-size:" + fsSubHeader + "; width:150;\"><strong>Rate:</strong></td>");
                                lsbEmailSection.Append("<td style=\"font-family: calibri; font-size:" + fsContent + "; width:300;\">" + SdhRateNames.GetRateName(room.VenueID, room.RateNameID) + "</td>");
                                lsbEmailSection.Append("</tr>");
                                lsbEmailSection.Append("</tbody>");
                                lsbEmailSection.Append("</table>");
                                string sbSpecialRequirements = string.Empty;
                                if (!string.IsNullOrEmpty(room.Remarks))
                                {
                                    sbSpecialRequirements = sbSpecialRequirements + WebUtility.HtmlEncode(room.Remarks) + "<br /><br />"; ;
                                }
                                foreach (TempGuest guest in room.Guests)
                                {
                                    if (!string.IsNullOrEmpty(guest.SpecialRequirements))
                                    {
                                        sbSpecialRequirements += (WebUtility.HtmlEncode(guest.SpecialRequirements).Replace("\n", "<br />"));
                                    }
                                }
                                if (!string.IsNullOrEmpty(sbSpecialRequirements))
                                {
                                    lsbEmailSection.Append("<p style=\"color: black;font-family: calibri; font-size: " + fsSubHeader + ";\"><strong>Remarks:</strong><br>");
                                    lsbEmailSection.Append("<a style=\"color: black;font-family: calibri; font-size: " + fsContent + ";\">" + sbSpecialRequirements + "</a></p>");
                                }
                                if (!SdlDB.ListIsNullOrEmpty<TempExtra>(room.Extras))
                                {
                                    lsbEmailSection.Append("<p style=\"color: rgb(31,97,141);font-family: calibri; font-size: " + fsContentLarge + "; margin-bottom:0px;\"><strong>Extras:</strong></p>");
                                    lsbEmailSection.Append("<table width=\"800\" cellspacing=\"0\" cellpadding=\"0\" align=\"center\">");
                                    lsbEmailSection.Append("<tbody>");
                                    lsbEmailSection.Append("<tr>");
                                    lsbEmailSection.Append("<td style=\"background:rgb(224, 224, 224); font-family: calibri; font-size:" + fsSubHeader + "; width:350;\"><strong>Product</strong></td>");
                                    lsbEmailSection.Append("<td style=\"background:rgb(224, 224, 224); font-family: calibri; font-size:" + fsSubHeader + "; width:30;\"><strong>Qty</strong></td>");
                                    lsbEmailSection.Append("<td style=\"background:rgb(224, 224, 224); font-family: calibri; font-size:" + fsSubHeader + "; width:120;\"></td>");
                                    lsbEmailSection.Append("<td style=\"background:rgb(224, 224, 224); font-family: calibri; font-size:" + fsSubHeader + "; width:300;\"><strong>Price</strong></td>");
                                    lsbEmailSection.Append("</tr>");
                                    foreach (TempExtra extra in room.Extras)
                                    {
                                        extraTotal += extra.Price;
                                        lsbEmailSection.Append("<tr>");
                                        lsbEmailSection.Append("<td style=\"font-family: calibri; font-size:" + fsContent + "; width:350;\">" + extra.Description + "</td>");
                                        lsbEmailSection.Append("<td style=\"font-family: calibri; font-size:" + fsContent + "; width:30; text-align:center;\">" + extra.Quantity + "</td>");
                                        lsbEmailSection.Append("<td style=\"font-family: calibri; font-size:" + fsContent + "; width:120;\"></td>");
                                        lsbEmailSection.Append("<td style=\"font-family: calibri; font-size:" + fsContent + "; width:300;\">" + lsCurrencySymbol + " " + extra.Price.ToString("##,##0.00") + "</td>");
                                        lsbEmailSection.Append("</tr>");
                                    }
                                    lsbEmailSection.Append("</tbody>");
                                    lsbEmailSection.Append("</table>");
                                }

                                lsbEmailSection.Append("<br>");
                            }


                            //Guest information
                            if (lsbEmailBody.Length == 0)
                            {
                                lsbEmailBody.Append("<html>");
                                lsbEmailBody.Append("<body>");
                            }
                            lsbEmailBody.Append("<table width=\"800\" cellspacing=\"0\" cellpadding=\"0\" align=\"center\">");
                            lsbEmailBody.Append("<tr>");
                            lsbEmailBody.Append("<td>");
                            lsbEmailBody.Append("<div class=\"container\" style=\"width:780px;\">");
                            // The greeting uses the lead guest's name in every section.
                            string strName = lTmpGuest.FirstName == "" ? lTmpGuest.LastName : lTmpGuest.FirstName + " " + lTmpGuest.LastName;
                            lsbEmailBody.Append("<p style=\"font-family: calibri; font-size:" + fsContent + "; \" width=\"800\">Dear " + WebUtility.HtmlEncode(strName) + "</p>");


                            if (pBooking.DepositAmount <= 0 || pBooking.PayLater)
                            {
                                lsbEmailBody.Append("<p style=\"font-family: calibri; font-size:" + fsContent + "; \" width=\"800\">A provisional booking has been created.</p>");
                            }
                            else
                            {
                                lsbEmailBody.Append("<p style=\"font-family: calibri; font-size:" + fsContent + "; \" width=\"800\">A confirmed booking has been created.</p>");
                            }

                            //General Booking information
                            lsbEmailBody.Append("<table width=\"800\" cellspacing=\"0\" cellpadding=\"0\" align=\"center\">");
                            lsbEmailBody.Append("<tbody>");
                            lsbEmailBody.Append("<tr>");
                            lsbEmailBody.Append("<td style=\"font-family: calibri; font-size:" + fsSubHeader + "; width:100;\"><strong>Reference:</strong></td>");
                            lsbEmailBody.Append("<td style=\"font-family: calibri; font-size:" + fsContent + "; width:250;\">S-" + pBooking.ReferenceNumber + "</td>");
                            lsbEmailBody.Append("<td style=\"font-family: calibri; font-size:" + fsSubHeader + "; width:150;\"></td>");
                            lsbEmailBody.Append("<td style=\"font-family: calibri; font-size:" + fsContent + "; width:150;\"></td>");
                            lsbEmailBody.Append("<td style=\"font-family: calibri; font-size:" + fsContent + "; width:150;\"></td>");
                            lsbEmailBody.Append("</tr>");
                            lsbEmailBody.Append("<tr>");
                            lsbEmailBody.Append("<td style=\"font-family: calibri; font-size:" + fsSubHeader + "; width:100;\"><strong>Total Price:</strong></td>");
                            // This is the booking-wide sum of room Amounts, shown in this venue's
                            // currency symbol.
                            lsbEmailBody.Append("<td style=\"font-family: calibri; font-size:" + fsContent + "; width:250;\">" + lsCurrencySymbol + " " + totalAmount.ToString("##,##0.00") + "</td>");
                            lsbEmailBody.Append("<td style=\"font-family: calibri; font-size:" + fsSubHeader + "; width:150;\"><strong>Total Deposit Paid:</strong></td>");
                            lsbEmailBody.Append("<td style=\"font-family: calibri; font-size:" + fsContent + "; width:150;\">" + lsCurrencySymbol + " " +
                                                (pBooking.PayLater ? 0 : pBooking.DepositAmount).ToString("##,##0.00") + "</td>");
                            lsbEmailBody.Append("<td style=\"font-family: calibri; font-size:" + fsContent + "; width:150;\"></td>");
                            lsbEmailBody.Append("</tr>");
                            lsbEmailBody.Append("</tbody>");
                            lsbEmailBody.Append("</table>");
                            // pAttachment may have been set while handling this venue or an
                            // earlier one, so the sentence follows whichever venue last found a
                            // file.
                            if (pAttachment != null)
                            {
                                lsbEmailBody.AppendLine("<p style=\"font-family: calibri; font-size:" + fsContent + "; \" width=\"800\">Please refer to the attached document for additional information.</p>");
                            }

                            lsbEmailBody.Append("<p style=\"color: rgb(31,97,141);font-family: calibri; font-size: " + fsSubHeaderLarge + ";\" width=\"600\"><strong>Reservation Details</strong></p>");
                            // This venue's copy of the room blocks, which lists all rooms, is
                            // inserted after its totals table.
                            lsbEmailBody.AppendLine(lsbEmailSection.ToString());

                            // contact details
                            if (venueContactDetails.AdminCell != "" || venueContactDetails.AdminEmail != "")
                            {
                                lsbEmailBody.AppendLine(
                                    "<p style=\"font-family: calibri; font-size:" + fsContent + "; \" width=\"800\">Please use the following contact details if you have a query or wish to make changes to the booking:");
                                lsbEmailBody.Append("<br>");
                                if (!string.IsNullOrEmpty(venueContactDetails.AdminFirstname) && !string.IsNullOrEmpty(venueContactDetails.AdminLastname))
                                {
                                    lsbEmailBody.AppendLine("<br>" + venueContactDetails.AdminFirstname + " " + venueContactDetails.AdminLastname);
                                }
                                else if (!string.IsNullOrEmpty(venueContactDetails.AdminFirstname))
                                {
                                    lsbEmailBody.AppendLine("<br>" + venueContactDetails.AdminFirstname);
                                }
                                else if (!string.IsNullOrEmpty(venueContactDetails.AdminLastname))
                                {
                                    lsbEmailBody.AppendLine("<br>" + venueContactDetails.AdminLastname);
                                }
                                if (!string.IsNullOrEmpty(venueContactDetails.AdminTell))
                                {
                                    lsbEmailBody.AppendLine("<br>Tel: " + venueContactDetails.AdminTell);
                                }
                                if (!string.IsNullOrEmpty(venueContactDetails.AdminCell))
                                {
                                    lsbEmailBody.AppendLine("<br>After hours / Mobile: " + venueContactDetails.AdminCell);
                                }
                                if (!string.IsNullOrEmpty(venueContactDetails.AdminEmail))
                                {
                                    lsbEmailBody.AppendLine("<br>Email: " + venueContactDetails.AdminEmail);
                                }
                                lsbEmailBody.Append("</p>");
                            }
                            // Closes this venue's wrapper table; the next section starts a new
                            // one.
                            lsbEmailBody.AppendLine("<p style=\"font-family: calibri; font-size:" + fsContent + "; \" width=\"800\">We thank you for your reservation.<br><strong>(Please do not reply to this email as it is computer generated)</strong></p>");
                            lsbEmailBody.Append("</div>");
                            lsbEmailBody.Append("</td>");
                            lsbEmailBody.Append("</tr>");
                            lsbEmailBody.Append("</table>");
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Logs the lead room's venue, the reference, the guest email and the error
                // message, then returns the partial body without rethrowing.
                SdlDB.WriteLog("Venue Email could not be sent! VenueID: " + lTmpRoom.VenueID + " VCSReference: " + pBooking.ReferenceNumber + " Email: " + lTmpGuest.Email + " | " + ex.Message, -1, SdlDB.LogType.System, false);
            }
            return lsbEmailBody;
        }

        /// <summary>
        /// Builds a plain-text confirmation and sends it through SdlSMS. Venue or guest wording is
        /// chosen by comparing the recipient name with the venue name. The message is stored with
        /// SaveSMS only when SendSMS returns true. Errors inside the try block are logged and
        /// swallowed, so the email senders carry on after a failed SMS.
        /// </summary>
        public static void sendConfirmationSMS(
            TempBooking pBooking, // The booking
            SdlVenue pVenueDetails, // The Venue details
            string pRecipientName,  // the name being sent to (venue or guest)
            string pRecipientNumber,    // Mobile number being sent to
            string pSenderName) // the name of the sender of the SMS
        {
            // These lookups run before the try block, so an empty Rooms or Guests collection
            // throws to the caller instead of being logged.
            TempRoom room = pBooking.Rooms[0];
            TempGuest guest = pBooking.Rooms[0].Guests[0];

            try
            {
                if (string.IsNullOrEmpty(pRecipientNumber))
                    return; // Don't send blank mobile number

                // string.Compare here is culture-sensitive and case-sensitive; a result of zero
                // means the names are equal, which selects venue wording.
                bool blIsVenueSMS = (string.Compare(pVenueDetails.Name, pRecipientName) == 0);
                if (pBooking.Rooms.Count < 1) // No rooms against booking!
                {
                    return; // exit
                }

                // get room and guest details.
                StringBuilder message = new StringBuilder();

                message.Append("Dear " + pRecipientName + ",");
                message.AppendLine().AppendLine();

                // get booking channel
                string channelName = SdlChannels.GetChannelName(pBooking.FromChannelID);

                // An empty channel name is shown as "Own Website".
                if (channelName == string.Empty)
                {
                    channelName = "Own Website";
                }

                if (blIsVenueSMS)
                    message.Append("A reservation has been received from " + channelName + ".");
                else
                    message.Append("Your reservation has been received.");

                message.AppendLine().AppendLine();

                message.Append("Ref #: ").AppendLine();
                string bookingReference = pBooking.ReferenceNumber;

                message.Append("S-" + bookingReference).AppendLine();
                // The status comes from the first room's deposit: above zero gives Confirmed,
                // otherwise Provisional. PayLater is not checked here.
                var bookingStatus = room.DepositAmount > 0 ? SdlDB.ReservationStatusConsts.Confirmed : SdlDB.ReservationStatusConsts.Provisional;
                message.Append("Status:" + bookingStatus).AppendLine();

                // Dates use the full month name, unlike the abbreviated months in the emails.
                message.Append("Arrival Date: " + room.DateArrive.ToString("dd MMMM yyyy") + "").AppendLine();
                message.Append("Departure Date: " + room.DateDepart.ToString("dd MMMM yyyy") + "").AppendLine();
                message.Append("Adults: " + room.Adults.ToString()).AppendLine();
                // The children line appears only when the three child counts sum to more than
                // zero.
                if (room.Child1 + room.Child2 + room.Child3 > 0)
                    message.Append("Children: " + (room.Child1 + room.Child2 + room.Child3).ToString()).AppendLine();

                string roomProduct = getRoomDescription(room.ProductID, room.VenueID);

                message.Append("Room: " + roomProduct).AppendLine();

                // The room count appears only for bookings with more than one room; the details
                // above describe the first room only.
                if (pBooking.Rooms.Count > 1)
                    message.Append("Total Rooms: " + pBooking.Rooms.Count.ToString()).AppendLine();

                // The format "0.00" has no grouping, so 1234.5 gives "1234.50". These are the
                // booking-level amounts, with no currency symbol.
                message.Append("Total Price: " + pBooking.Amount.ToString("0.00") + "").AppendLine();
                message.Append("Deposit Paid: " + pBooking.DepositAmount.ToString("0.00") + "").AppendLine();


                // Venue messages carry the guest's contact details: the mobile number, else the
                // phone number, else "n/a", plus the email when present.
                if (blIsVenueSMS)
                {
                    message.AppendLine();
                    message.Append("Guest’s Details: ").AppendLine();
                    message.Append("Name: " + guest.FirstName + " " + guest.LastName).AppendLine();
                    message.Append("Mobile: " + (!string.IsNullOrEmpty(guest.MobileNumber) ? guest.MobileNumber : (!string.IsNullOrEmpty(guest.PhoneNumber) ? guest.PhoneNumber : "n/a"))).AppendLine();
                    if (!string.IsNullOrEmpty(guest.Email))
                        message.Append("Email: " + guest.Email).AppendLine();
                }
                else
                {
                    // Guest messages carry the venue's contact numbers and email, each only when
                    // non-empty.
                    message.AppendLine();
                    message.Append("For Queries:").AppendLine();

                    if (!string.IsNullOrEmpty(pVenueDetails.AdminTell))
                        message.Append("Tel: " + pVenueDetails.AdminTell).AppendLine();
                    if (!string.IsNullOrEmpty(pVenueDetails.AdminCell))
                        message.Append("After hours / Mobile: " + pVenueDetails.AdminCell).AppendLine();

                    if (!string.IsNullOrEmpty(pVenueDetails.AdminEmail))
                        message.Append("Email: " + pVenueDetails.AdminEmail).AppendLine();

                }
                // The same text is built once and reused for both the send and the stored record.
                if (SdlSMS.SendSMS(
                    pRecipientName,
                    pRecipientNumber,
                    pSenderName,
                    message.ToString()))
                {
                    SdlSMS.SaveSMS(
                       pBooking.VenueID,
                        pRecipientName,
                        pRecipientNumber,
                        message.ToString());

                }
            }
            catch (Exception ex)
            {
                // Logs the booking's venue, the reference, the lead guest's email and the error
                // message; the exception is not rethrown.
                SdlDB.WriteLog("Confirmation SMS could not be sent! VenueID: " + pBooking.VenueID + " VCSReference: " + pBooking.ReferenceNumber + " Email: " + guest.Email + " | " + ex.Message, -1, SdlDB.LogType.System, false);
            }
        }

        /// <summary>
        /// Returns the product type name, then " @ ", then the venue name, with -1 passed as the
        /// product type id. sendConfirmationSMS uses it for the Room line.
        /// </summary>
        public static string getRoomDescription(int pProductID, int pVenueID)
        {
            return SdlRoomType.getProductTypeName(pProductID, pVenueID, -1) + " @ " + SdlVenue.GetVenueName(pVenueID);
        }

    }
}
