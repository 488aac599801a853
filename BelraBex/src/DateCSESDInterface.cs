/*
 * Sends an invoice to the device on the serial port named by SdlCache.Interfaces.ESDPortName as a
 * fixed series of framed commands. The series is: set the date, start a transaction with optional
 * buyer details, send one item per merged invoice line, send an optional global discount, then the
 * tender, clear and order-number commands. SignInvoice first merges transactions that share a tax
 * label and ID. doRequest then turns each command into a packet of length, sequence, command,
 * payload and a checksum from cal_BCC, writes it and waits up to three seconds for a reply. A
 * static lock stops callers in this process from using the port at the same time, and SignInvoice
 * does not read the replies doRequest returns.
 */
using System;
using System.IO.Ports;
using System.Data.Common;
using System.Data;
using SBase;
using System.Text;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using static BelraBex.Enums;

namespace BelraBex
{
    class DateCSESDInterface
    {
        /// <summary>
        /// One line sent to the device: invoice transactions merged by tax label plus the first
        /// positive ID among product, levy, expense type and payment type. At most one of the four
        /// ID fields is set, and the others stay 0.
        /// </summary>
        struct TranItem
        {
            public int TransactionID;
            public string Comment;
            public string TaxLabel;
            public decimal Amount;

            public int ProductID;
            public int LevyID;
            public int ExpenseTypeID;
            public int PaymentTypeID;
        }

        /// <summary>
        /// Serialises SignInvoice, so within this process only one invoice at a time opens and
        /// drives the port.
        /// </summary>
        private static readonly Object locker = new Object();
        #region Public Methods

        public static void SignInvoice(SdhInvoice pInvoice)
        {
            lock (locker)
            {
                // The port is opened for each invoice and closed by the using block. Exceptions
                // are not caught here and reach the caller.
                using (SerialPort serialPort = new SerialPort(SdlCache.Interfaces.ESDPortName))
                {
                    serialPort.BaudRate = 115200;
                    serialPort.Encoding = Encoding.ASCII;
                    serialPort.Open();
                    serialPort.ReadTimeout = 3000;

                    #region Date
                    DateTime dtNow = DateTime.Now;

                    string data = dtNow.ToString("dd-MM-yy") + " " + dtNow.ToString("HH:mm");
                    // Every request passes its command code as the sequence number too.
                    doRequest(serialPort, data, (int)GlobalConstants.ESDCommands.SetDate, (int)GlobalConstants.ESDCommands.SetDate);
                    #endregion

                    #region Start Transaction
                    data = "16,000000,12";

                    // Buyer name and TPIN are appended, tab-separated, only when both are present;
                    // if either is missing, neither is sent.
                    if (!String.IsNullOrEmpty(pInvoice.BuyerRegName) && !String.IsNullOrEmpty(pInvoice.BuyerTPIN))
                    {
                        data += "\t" + pInvoice.BuyerRegName + "\t" + pInvoice.BuyerTPIN;
                    }

                    doRequest(serialPort, data, (int)GlobalConstants.ESDCommands.SetTransaction, (int)GlobalConstants.ESDCommands.SetTransaction);
                    #endregion

                    //Invoice Items
                    decimal subTotal = 0;
                    decimal discAmount = 0;

                    List<TranItem> tranItems = new List<TranItem>();

                    for (int i = 0; i < pInvoice.Transactions.Count; i++)
                    {
                        SdhTransaction tran = pInvoice.Transactions[i];
                    
                        bool found = false;
                        // Rounds each amount to 2 places before merging, with halves away from
                        // zero, so 10.005 becomes 10.01.
                        decimal itemAmount = Math.Round(tran.Amount, 2, MidpointRounding.AwayFromZero);

                        // Merges into an existing item only when the tax labels match and the same
                        // positive ID matches, checked in the order product, levy, expense type,
                        // payment type. For example, two product 12 lines of 10.01 and 5.00 under
                        // label A become one item of 15.01.
                        for (int j = 0; j < tranItems.Count; j++)
                        {
                            if (tran.TaxLabel == tranItems[j].TaxLabel)
                            {
                                if (tran.ProductID > 0 && tran.ProductID == tranItems[j].ProductID)
                                {
                                    found = true;
                                    TranItem item = tranItems[j];
                                    item.Amount = item.Amount + itemAmount;
                                    tranItems[j] = item;  
  
                                    break;
                                }
                                else if (tran.LevyID > 0 && tran.LevyID == tranItems[j].LevyID)
                                {
                                    found = true;
                                    TranItem item = tranItems[j];
                                    item.Amount = item.Amount + itemAmount;
                                    tranItems[j] = item;
                                    break;
                                }
                                else if (tran.ExpenseTypeID > 0 && tran.ExpenseTypeID == tranItems[j].ExpenseTypeID)
                                {
                                    found = true;
                                    TranItem item = tranItems[j];
                                    item.Amount = item.Amount + itemAmount;
                                    tranItems[j] = item;
                                    break;
                                }
                                else if (tran.PaymentTypeID > 0 && tran.PaymentTypeID == tranItems[j].PaymentTypeID)
                                {
                                    found = true;
                                    TranItem item = tranItems[j];
                                    item.Amount = item.Amount + itemAmount;
                                    tranItems[j] = item;
                                    break;
                                }
                            }
                        }

                        if (!found)
                        {
                            // The comment starts as the transaction's own text. Levy, expense type
                            // and payment type items replace it with the looked-up name.
                            TranItem newItem = new TranItem();
                            newItem.TransactionID = pInvoice.Transactions[i].TransactionID;
                            newItem.TaxLabel = pInvoice.Transactions[i].TaxLabel;
                            newItem.Comment = pInvoice.Transactions[i].Comments;
                            newItem.Amount = itemAmount;
                            if (pInvoice.Transactions[i].ProductID > 0)
                            {
                                newItem.ProductID = pInvoice.Transactions[i].ProductID;
                                newItem.Comment = pInvoice.Transactions[i].Comments;
                            }
                            else if (pInvoice.Transactions[i].LevyID > 0)
                            {
                                newItem.LevyID = pInvoice.Transactions[i].LevyID;
                                newItem.Comment = SdhLevies.GetLevyName(pInvoice.Transactions[i].LevyID);
                            }
                            else if (pInvoice.Transactions[i].ExpenseTypeID > 0)
                            {
                                newItem.ExpenseTypeID = pInvoice.Transactions[i].ExpenseTypeID;
                                newItem.Comment = SdlExpenseTypes.GetExpenseTypeName(pInvoice.Transactions[i].ExpenseTypeID);
                            }
                            else if (pInvoice.Transactions[i].PaymentTypeID > 0)
                            {
                                newItem.PaymentTypeID = pInvoice.Transactions[i].PaymentTypeID;
                                newItem.Comment = SdlPaymentTypes.GetPaymentTypeName(pInvoice.Transactions[i].PaymentTypeID);
                            }

                            tranItems.Add(newItem);
                        }
                    }

                    //Order Items (Product->Levy->Expense->Payment)
                    tranItems = tranItems.OrderBy(s => s.ProductID > 0)
                                         .ThenBy(s => s.LevyID > 0)
                                         .ThenBy(s => s.ExpenseTypeID > 0)
                                         .ThenBy(s => s.PaymentTypeID > 0)
                                         .ToList();

                    for (int i = 0; i < tranItems.Count; i++)
                    {
                        //Ignore payment types
                        if (tranItems[i].PaymentTypeID > 0)
                        {
                            continue;
                        }

                        // Negative items are not sent as items. Their sum collects in discAmount
                        // and is applied once as a global discount.
                        if (tranItems[i].Amount < 0)
                        {
                            discAmount = discAmount + tranItems[i].Amount;
                            continue;
                        }

                        subTotal = subTotal + tranItems[i].Amount;

                        // A missing tax label is only logged; the item is still sent.
                        if (String.IsNullOrEmpty(tranItems[i].TaxLabel))
                        {
                            Utils.WriteLog(String.Format("TaxLabel is NULL - (InvoiceID:{0}, TransactionID:{1}, Comment:{2}) @ {3:'dd/MM/yyyy HH:mm:ss'}", pInvoice.InvoiceID, tranItems[i].TransactionID, tranItems[i].Comment, DateTime.Now), Utils.LogType.Write);
                        }

                        // The payload is the tax label followed by the amount padded to five
                        // integer and three decimal digits, so label A with 15.01 gives
                        // A00015.010.
                        data = tranItems[i].TaxLabel + (tranItems[i].Amount > 0 ? "" : "-") + tranItems[i].Amount.ToString("00000.000");

                        doRequest(serialPort, data, (int)GlobalConstants.ESDCommands.SetItem, (int)GlobalConstants.ESDCommands.SetItem, tranItems[i].Comment);
                    }

                    //Global Discount
                    if (discAmount != 0)
                    {
                        // discAmount is negative here, so items of -2.00 and -1.50 send 10;-3.50.
                        data = "10;" + discAmount.ToString("0.00");

                        doRequest(serialPort, data, (int)GlobalConstants.ESDCommands.SetSubTotal3, (int)GlobalConstants.ESDCommands.SetSubTotal3);
                    }

                    // These three commands carry no payload, and their replies are not examined.
                    doRequest(serialPort, "", (int)GlobalConstants.ESDCommands.SetTender_EFT, (int)GlobalConstants.ESDCommands.SetTender_EFT);
                    doRequest(serialPort, "", (int)GlobalConstants.ESDCommands.ClearTransaction, (int)GlobalConstants.ESDCommands.ClearTransaction);
                    doRequest(serialPort, "", (int)GlobalConstants.ESDCommands.OrderNumber, (int)GlobalConstants.ESDCommands.OrderNumber);
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Builds one packet, writes it, then polls for up to 3000 ms until some data arrives. It
        /// returns the first non-empty read, or an empty string on timeout, so a reply can be
        /// partial. For SetItem with a comment, the comment bytes and a closing tab are placed
        /// before the data in the payload.
        /// </summary>
        private static string doRequest(SerialPort pSerialPort, string pData, int pCommand, int pSeq, string pComments = "")
        {
            string data = String.Empty;

            byte[] dataBytes = Encoding.ASCII.GetBytes(pData);
            byte[] commentRawBytes = null;

            if (pCommand == (int)GlobalConstants.ESDCommands.SetItem && !String.IsNullOrEmpty(pComments))
            {
                //max-36 , comment-tax
                byte[] commentBytes = null;

                // Comments over 36 characters are wrapped at spaces. Words are added while the
                // line plus a joining space stays within 36. At the first word that does not fit,
                // the line so far is stored with a trailing newline and collecting restarts at the
                // next word; at the second such word the loop stops.
                if (pComments.Length > 36)
                {
                    //add spaces! - if last one exceeds then trim
                    string[] tokens = pComments.Split(' ');

                    if (tokens != null && tokens.Length > 0)
                    {
                        string line = "";
                        int limitTracker = 0; //track 2 lines

                        for (int i = 0; i < tokens.Length; i++)
                        {
                            if ((line.Length + tokens[i].Length + 1) <= 36) //+1 because of the space when joining
                            {
                                if (!String.IsNullOrEmpty(line))
                                {
                                    line += " ";
                                }

                                line += tokens[i];
                            }

                            else
                            {
                                limitTracker = limitTracker + 1;

                                if (limitTracker == 1)
                                {
                                    commentBytes = Encoding.ASCII.GetBytes(line);
                                    commentRawBytes = addBytes(commentBytes, 1);
                                    // Takes the first of the two bytes BitConverter returns for a
                                    // char, which on a little-endian machine is its character
                                    // code.
                                    commentRawBytes[commentRawBytes.Length - 1] = BitConverter.GetBytes('\n')[0];

                                    line = "";
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }

                        // Appends the last unfinished line after the stored first line and its
                        // newline.
                        if (!String.IsNullOrEmpty(line))
                        {
                            // commentRawBytes is null here if no word overflowed, so its length
                            // counts as zero.
                            int tempLength = commentRawBytes == null ? 0 : commentRawBytes.Length;
                            commentBytes = Encoding.ASCII.GetBytes(line);
                            commentRawBytes = addBytes(commentRawBytes, commentBytes.Length);
                            commentBytes.CopyTo(commentRawBytes, tempLength);
                        }
                    }
                }
                else
                {
                    // Comments of 36 characters or fewer are sent unchanged.
                    commentRawBytes = Encoding.ASCII.GetBytes(pComments);
                }

                commentRawBytes = addBytes(commentRawBytes, 1);
                commentRawBytes[commentRawBytes.Length - 1] = BitConverter.GetBytes('\t')[0]; //comments end tab
            }

            // Reversing both arrays, joining them and reversing the result puts the comment before
            // the data. Data "AB" with comment "x\t" becomes "BA" + "\tx", then "x\tAB".
            if (commentRawBytes != null)
            {
                Array.Reverse(dataBytes);
                Array.Reverse(commentRawBytes);

                byte[] merged = new byte[dataBytes.Length + commentRawBytes.Length];

                for (int i = 0; i < dataBytes.Length; i++)
                {
                    merged[i] = dataBytes[i];
                }

                for (int i = 0; i < commentRawBytes.Length; i++)
                {
                    merged[i + dataBytes.Length] = commentRawBytes[i];
                }

                Array.Reverse(merged);
                dataBytes = merged;
            }

            List<Byte> PackageData = new List<Byte>();
            List<Byte> SendData = new List<Byte>();

            // Length is the payload length plus 36. Only the first byte of the int is kept, which
            // on a little-endian machine is the low byte, so a total of 300 is sent as 44.
            byte[] tempArray = BitConverter.GetBytes(dataBytes.Length + 36);
            PackageData.Add(tempArray[0]);

            tempArray = BitConverter.GetBytes(pSeq);
            PackageData.Add(tempArray[0]);

            tempArray = BitConverter.GetBytes(pCommand);
            PackageData.Add(tempArray[0]);

            for (int i = 0; i < dataBytes.Length; i++)
            {
                PackageData.Add(dataBytes[i]);
            }

            tempArray = BitConverter.GetBytes((int)GlobalConstants.ESDCommands.EndOfText);
            PackageData.Add(tempArray[0]);

            // The start byte goes only into SendData, so the checksum covers the bytes from length
            // to end-of-text but not the start byte.
            tempArray = BitConverter.GetBytes((int)GlobalConstants.ESDCommands.StartOfPackage);
            SendData.Add(tempArray[0]);

            for (int i = 0; i < PackageData.Count; i++)
            {
                SendData.Add(PackageData[i]);
            }

            byte[] CRC_16 = cal_BCC(PackageData.ToArray(), PackageData.ToArray().Length);

            for (int i = 0; i < CRC_16.Length; i++)
            {
                SendData.Add(CRC_16[i]);
            }

            tempArray = BitConverter.GetBytes((int)GlobalConstants.ESDCommands.EndOfTransmission);

            SendData.Add(tempArray[0]);

            string sss = "";
            sss = BitConverter.ToString(SendData.ToArray()).Replace("-", " ");

            
            Utils.WriteLog("Post data - " + pCommand.ToString() + ",\"" + pData + "\"" + " - " + sss, Utils.LogType.Write);
            pSerialPort.Write(SendData.ToArray(), 0, SendData.ToArray().Length);

            //Check for response ack
            Stopwatch sw = new Stopwatch();
            sw.Start();

            // Busy-polls ReadExisting, which returns whatever is already buffered without waiting,
            // until something arrives or 3000 ms pass.
            while (String.IsNullOrEmpty(data) && sw.ElapsedMilliseconds <= 3000)
            {
                data = pSerialPort.ReadExisting();
            }

            sw.Stop();

            if (!String.IsNullOrEmpty(data))
            {
                byte[] responseData = Encoding.ASCII.GetBytes(data);
                Utils.WriteLog("Received data - " + BitConverter.ToString(responseData).Replace("-", " ") + " - " + data, Utils.LogType.Write);
            }

            return data;
        }

        /// <summary>
        /// Sums all bytes as an int and keeps the last four hex digits of the sum, which are its
        /// low 16 bits. Each digit is sent as one byte: 0 to 9 as their characters, and A to F as
        /// ':' to '?' through getByte. For example, a sum of 299 is 012B and is sent as the
        /// characters 0, 1, 2 and ';'.
        /// </summary>
        private static byte[] cal_BCC(byte[] pBytes, int pLength)
        {
            int sum = 0;
            for (int i = 0; i < pLength; i++)
            {
                sum = sum + pBytes[i];
            }

            byte[] arr = BitConverter.GetBytes(sum);
            // Reversing on a little-endian machine puts the most significant byte first, so the
            // last four hex characters of the string are the low 16 bits.
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(arr);
            }

            string item;
            item = BitConverter.ToString(arr).Replace("-", "");

            item = item.Substring(item.Length - 4);
            byte[] returnarr = new byte[4];

            char[] itemarr;
            itemarr = item.ToCharArray();
            for (int i = 0; i < 4; i++)
            {
                if (char.IsDigit(itemarr[i]))
                {
                    returnarr[i] = BitConverter.GetBytes(itemarr[i])[0];
                }
                else
                {
                    returnarr[i] = getByte("3" + itemarr[i]);
                }
            }
            return returnarr;

        }

        /// <summary>
        /// Returns a copy of data extended by count zero bytes at the end, or count zero bytes when
        /// data is null. Callers then fill in the new bytes themselves.
        /// </summary>
        private static byte[] addBytes(byte[] data, int count)
        {
            if (data == null)
            {
                return new byte[count];
            }

            byte[] newData = new byte[data.Length + count];
            data.CopyTo(newData, 0);
            return newData;
        }

        /// <summary>
        /// Maps "3" plus a hex letter A to F onto the characters ':' to '?', and anything else to
        /// 0. cal_BCC calls this only for the non-digit characters of an upper-case hex string.
        /// </summary>
        private static byte getByte(string val)
        {
            switch (val)
            {
                case "3A":
                    return BitConverter.GetBytes(':')[0];
                case "3B":
                    return BitConverter.GetBytes(';')[0];
                case "3C":
                    return BitConverter.GetBytes('<')[0];
                case "3D":
                    return BitConverter.GetBytes('=')[0];
                case "3E":
                    return BitConverter.GetBytes('>')[0];
                case "3F":
                    return BitConverter.GetBytes('?')[0];
                default:
                    return (byte)0;
            }
        }
        #endregion
    }
}
