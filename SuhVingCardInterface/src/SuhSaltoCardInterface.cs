/*
 * Encodes a guest key card for a reservation by sending a pipe-separated request over TCP to a
 * card encoder, then shows the result to the user. CheckInGuest reloads the reservation and
 * applies the duplicate-card policy. It builds the field list, which addPipe joins and
 * convertDataToBytes turns into a framed byte message. sendDataToSocket first does an ENQ/ACK
 * handshake on the same connection, then sends the request and reads the reply code. A "0" result
 * marks the reservation's KeyCardCreated flag in the database; any other code is mapped to a
 * readable message. Host, port and the duplicate-card policy come from SdlCache.Interfaces, and
 * the class keeps no state of its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Net.Sockets;
using System.IO;
using Microsoft.Win32;
using System.Diagnostics;

using JalvaVel;
using BelraBex;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace SuhVingCardInterface
{
    using JalvaVel.LordaliaWCF;
    /// <summary>
    /// Has only static members, so an instance is never needed to cut a card.
    /// </summary>
    public class SuhSaltoCardInterface
    {

        public SuhSaltoCardInterface()
        {

        }

        /// <summary>
        /// Returns false without talking to the encoder for a non-positive ID, an inactive
        /// interface, a reservation that fails to load, or a refused re-cut. Otherwise it shows
        /// exactly one message box and returns true only when the encoder reports "0".
        /// </summary>
        public static bool CheckInGuest(int reservationID)
        {
            //Check if we have a reservation
            if (reservationID <= 0)
                return false;

            //Make sure the key card interface is active
            if (!SuhVingCardInterface.KeyCardActive())
                return false;

            //Update the key card status
            string returnStatus = "X";
            string statusMessage = "";

            //Reload the reservation
            SdhReservation reservation = null;
            // The reservation is loaded again from the database so the KeyCardCreated check below
            // sees the stored value.
            reservation = JalvaVel.SdlDB.DBServer.LoadReservation1(reservationID);

            if (reservation == null || reservation.ReservationID <= 0)
                return false;

            //Make sure we want to recut
            if (!SdlCache.Interfaces.AllowDuplicateKeyCards)
            {
                // A re-cut is blocked only when duplicates are disabled and a card was already
                // made for this reservation.
                if (reservation.KeyCardCreated)
                {
                    MessageBox.Show("Re-cut of key cards not permitted.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return false;
                }
            }

            //Create Key
            List<string> lstTransData = new List<string>();
            //Standard beginning of message
            lstTransData.Add("STX");
            // The field order is positional. Every field, even an empty one, still adds a
            // separator, so removing an empty entry shifts every later field.
            lstTransData.Add("CN");
            lstTransData.Add(loadSaltoCardID());
            lstTransData.Add("E");

            //Product Name
            lstTransData.Add(SdlCache.GetProductName(reservation.ProductID));

            lstTransData.Add("");//Group ID

            lstTransData.Add("");//Checkout Time Limit
            lstTransData.Add("");//Accompaning Ticket
            lstTransData.Add("");//Bitmask Weekdays
            lstTransData.Add("");//Main Floor
            // Time and date are joined without separators, so an ETA of "14:30" becomes "1430"
            // followed by six digits in day, month, year order.
            lstTransData.Add(reservation.ETA.Replace(":", "") + reservation.DateArrival.ToString("ddMMyy"));//ETA
            lstTransData.Add(reservation.ETD.Replace(":", "") + reservation.DateDeparture.ToString("ddMMyy"));//ETD

            //Salesperson
            SdlUser user = SdlCache.ActiveUser;
            if (user != null)
                lstTransData.Add(user.Firstname + " " + user.Lastname);//Salesperson
            else
                lstTransData.Add("");

            lstTransData.Add("");//Room Type Description
            lstTransData.Add("");//Room Suite Description


            lstTransData.Add("");//Block Rooms
            lstTransData.Add("0");//Prety area time limit
            lstTransData.Add("");//Extendable

            //End of message
            lstTransData.Add("ETX");

            // If this call throws, returnStatus keeps its initial "X".
            try
            {
                returnStatus = sendDataToSocket(addPipe(lstTransData));
            }
            catch (Exception ex)
            {
                statusMessage = ex.Message;
                if (ex.InnerException != null)
                    statusMessage += "\n\n" + ex.InnerException.Message;
            }

            // Maps the encoder's reply code to a readable message. Any code not listed, including
            // "X" and an empty reply, is shown as it stands.
            switch (returnStatus)
            {
                case "0":
                    statusMessage = "Completed Successfully.";
                    break;
                case "ES":
                    statusMessage = "Syntax Error - The received message from Semper is not correct.";
                    break;
                case "NC":
                    statusMessage = "No Communication - The specified encoder might be switched off or disconnected.";
                    break;
                case "NF":
                    statusMessage = "No Files - Database file in the PC interface is damaged, corrupted or not found.";
                    break;
                case "OV":
                    statusMessage = "Overflow - The encoder is still busy executing a previous task and cannot accept a new one.";
                    break;
                case "EP":
                    statusMessage = "Card Error - Card not found or wrongly inserted in the encoder.";
                    break;
                case "EF":
                    statusMessage = "Format Error - The card has been encoded by another system or may be damaged.";
                    break;
                case "TD":
                    statusMessage = "Unknown Room - The room specified does not exist.";
                    break;
                case "ED":
                    statusMessage = "Timeout Error - The encoder has been waiting too long for a card to be inserted. Operation cancelled.";
                    break;
                case "EA":
                    statusMessage = "Card Copy Error - Room is already checked out.";
                    break;
                case "OS":
                    statusMessage = "Command Error - The requested room is out of service.";
                    break;
                case "EO":
                    statusMessage = "Command Error - The requested guest card is being encoded by another station.";
                    break;
                case "EV":
                    statusMessage = "Card Type Error - This is a staff card and cannot receive guest commands.";
                    break;
                case "EG":
                    statusMessage = "General Error - Request and response was successful, but something else went wrong.";
                    break;
                default:
                    statusMessage = returnStatus;
                    break;
            }

            // The KeyCardCreated flag is set only on success, so a failed cut can be retried even
            // when duplicates are not allowed.
            if (returnStatus == "0")
            {
                string sqlQ = "UPDATE SdReservations SET KeyCardCreated=" + SdlDB.SQLBoolean(true) + " WHERE ReservationID = " + reservation.ReservationID.ToString();
                SdlDB.DBServer.SetDataSet1(sqlQ);

                MessageBox.Show("Keycard cut successfully.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
                MessageBox.Show("Could not cut keycard.\n\n" + statusMessage, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return returnStatus == "0";
        }

        /// <summary>
        /// Chooses the encoder ID in this order: a per-venue registry value, then the configured
        /// KeyCardDeviceID, then "1".
        /// </summary>
        private static string loadSaltoCardID()
        {
            // Each venue gets its own key under HKEY_LOCAL_MACHINE, so machines serving several
            // venues keep separate IDs.
            string key = "SOFTWARE\\Semper\\LO" + SdlCache.ActiveVenueID.ToString();
            RegistryKey regKey = Registry.LocalMachine.OpenSubKey(key, true);

            if (regKey == null)
            {
                regKey = Registry.LocalMachine.CreateSubKey(key);
            }

            // A key created a moment ago has no value yet, so a first run falls through to the
            // configured device ID.
            object cardID = regKey != null ? regKey.GetValue("SaltoCardID") : null;
            if (cardID != null)
            {
                return cardID.ToString();
            }
            else
            {
                if (!string.IsNullOrEmpty(SdlCache.Interfaces.KeyCardDeviceID))
                    return SdlCache.Interfaces.KeyCardDeviceID;
                else
                    return "1";
            }
        }

        /// <summary>
        /// Builds the handshake frame. It turns into the four bytes STX, ENQ, ETX, CR (2, 5, 3,
        /// 13), as traced in convertDataToBytes.
        /// </summary>
        private static string getTMPText()
        {
            return addPipe(new List<string> { "STX", "ENQ", "ETX" });
        }

        /// <summary>
        /// Joins fields with the "│" box-drawing separator and puts none after the last field, for
        /// example "STX", "ENQ", "ETX" gives "STX│ENQ│ETX".
        /// </summary>
        private static string addPipe(List<string> pFields)
        {
            string retValue = "";

            for (int i = 0; i < pFields.Count; i++)
            {
                retValue += pFields[i];

                // An empty list gives an empty string; a single field gives that field with no
                // separator.
                if (i + 1 != pFields.Count())
                    retValue += "│";
            }

            return retValue;
        }

        /// <summary>
        /// Sends an ENQ handshake and continues only if the reply is exactly ACK (0x06). Then it
        /// sends Data and waits for a reply containing "CN", which is reported as "0". Any other
        /// reply is returned as its first field (the error code), and an empty string means nothing
        /// arrived. Any exception gives "X".
        /// </summary>
        private static string sendDataToSocket(string Data)
        {
            string retValue = "";

            // Create a TCP/IP  socket.
        Socket clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

            try
            {
                // Blocking mode:
                clientSocket.Connect(SdlCache.Interfaces.KeyCardHostName, SdlCache.Interfaces.KeyCardPortNumber);

                bool sentTMP = false;
                // The request is sent only after the handshake reply, with NUL padding removed, is
                // a single ACK byte. Any other reply is returned as it was read, without the
                // request being sent.
                if (clientSocket.Send(convertDataToBytes(getTMPText())) > 0)
                {
                    byte[] bytes = new byte[1024];
                    if (clientSocket.Receive(bytes) > 0)
                    {
                        retValue = Encoding.ASCII.GetString(bytes).Replace("\0", "");

                        // Receive fills a zeroed 1024-byte buffer, so removing NULs leaves only
                        // the bytes that actually arrived.
                        if (retValue == "\x06")
                            sentTMP = true;
                    }
                }

                if(sentTMP)
                {
                    if (clientSocket.Send(convertDataToBytes(Data)) > 0)
                    {
                        Stopwatch stopwatch = new Stopwatch();
                        stopwatch.Start();

                        // A Receive waits at most the 30-minute limit (1,800,000 ms). A lone ACK keeps
                        // the loop waiting; any other answer frame carries an error code (ES, NC, ...).
                        clientSocket.ReceiveTimeout = 1800000;
                        retValue = "";
                        while (stopwatch.ElapsedMilliseconds <= 1800000) // 30 minutes 30*60*1000
                        {
                            byte[] bytes = new byte[1024];
                            if (clientSocket.Receive(bytes) > 0)
                            {
                                retValue = Encoding.ASCII.GetString(bytes).Replace("\0", "");
                                // A reply that contains "CN" anywhere is taken as the success echo
                                // of the request's command field.
                                if (retValue.Contains("CN"))
                                {
                                    retValue = "0";

                                    break;
                                }
                                // ASCII decoding turns the 179 separator byte into '?', so
                                // splitting on '?' keeps the first field. For example, STX "NC"
                                // separator ... ETX CR becomes "NC".
                                retValue = retValue.Trim('\x02', '\x03', '\r', '\x06').Split('?')[0];
                                if (retValue.Length > 0)
                                    break;
                            }
                            else
                                break;  // the encoder closed the connection: nothing arrived
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // A timed-out Receive or a failed Connect ends up here too, so the caller sees "X"
                // and the details go only to the log.
                SdlDB.WriteLog(ex.ToString(), SdlDB.LogType.Error);
                retValue = "X";
            }

            finally
            {
                clientSocket.Shutdown(SocketShutdown.Both);
                clientSocket.Close();
            }

            return retValue;
        }

        /// <summary>
        /// Builds a byte from a command nibble and an argument. With an upper value of 0,
        /// createByte(0, 13, "") is just 13. When pLowerBits is not positive, the first byte of
        /// pLowerBits2's UTF-16 encoding is used instead.
        /// </summary>
        private static byte createByte(int pUpperBits, int pLowerBits, string pLowerBits2 = "")
        {
            byte retByte = new byte();

            //The lower 4 bits are used for command arguments and data
            if (pLowerBits > 0)
                retByte = (byte)pLowerBits;
            else
            {
                // An empty string yields an empty array here, so the lower part becomes zero.
                byte[] bytes = GetBytes(pLowerBits2);
                retByte = bytes != null && bytes.Length > 0 ? bytes[0] : (byte)0;
            }

            //The upper 4 bits are used for command codes
            retByte |= (byte)(pUpperBits << 4);

            return retByte;
        }

        /// <summary>
        /// Strips the textual STX, ENQ and ETX markers and encodes the remaining text. It then
        /// appends the ETX byte and CR, and puts ENQ and STX in front. Trace for "STX│ENQ│ETX": the
        /// text left is "", the bytes become 3, 13, then 5 is inserted first, then 2, giving 2 5 3
        /// 13.
        /// </summary>
        private static byte[] convertDataToBytes(string pData)
        {
            if (string.IsNullOrEmpty(pData))
                return new byte[0];

            List<byte> retValue = new List<byte>();

            List<byte> controlChars = new List<byte>();

            bool hasStx = false;
            bool hasEnq = false;

            // Only the "STX│" form is removed, so the leading marker must be followed by a
            // separator for the text to disappear.
            if (pData.Contains("STX"))
            {
                hasStx = true;
                pData = pData.Replace("STX│", String.Empty);
            }

            // The check needs "ENQ│", but only "ENQ" itself is removed, so its separator stays and
            // is cut off together with "│ETX" in the handshake trace.
            if (pData.Contains("ENQ│"))
            {
                hasEnq = true;
                pData = pData.Replace("ENQ", String.Empty);
            }

            // Everything from the last-field separator onward is dropped, and the ETX byte is
            // queued to follow the data bytes.
            if (pData.Contains("│ETX"))
            {
                pData = pData.Substring(0, pData.IndexOf("│ETX"));
                controlChars.Add(createByte(0, 3, ""));
            }

            //Process data: code page 437 sends the "│" separator as 179 and keeps a real '?' as 63
            if (!string.IsNullOrEmpty(pData))
                retValue.AddRange(Encoding.GetEncoding(437).GetBytes(pData));

            retValue.AddRange(controlChars);

            //Insert Control Fields
            retValue.Add(createByte(0, 13, ""));

            // Inserting ENQ before STX at index 0 leaves STX first and ENQ second.
            if (hasEnq)
                retValue.Insert(0, createByte(0, 5, ""));

            if (hasStx)
                retValue.Insert(0, createByte(0, 2, ""));

            List<byte> finalData = retValue;

            string msg = BitConverter.ToString(finalData.ToArray()).Replace("-", " ");

            return finalData.ToArray();
        }

        /// <summary>
        /// Copies the string's UTF-16 code units as raw memory, two bytes per character in machine
        /// byte order.
        /// </summary>
        static byte[] GetBytes(string str)
        {
            // An empty string gives a zero-length array, which createByte treats as zero.
            byte[] bytes = new byte[str.Length * sizeof(char)];
            System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
            return bytes;          
        }
    }
}
