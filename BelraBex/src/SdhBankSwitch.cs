/*
 * Drives a card payment exchange with a local process over TCP: each request is '|'-delimited
 * ASCII text behind a four-byte header, and each reply is split on '|'. Initialise opens the
 * socket on localhost and resets state, and LoadMerchantDetails reads the merchant, terminal and
 * support contact from C:\term.conf. After that, each Send or SignOff method writes one request
 * and reads one reply into the shared 4096-byte buffer, which the matching Response method then
 * decodes. The methods share state through fields: the session ID from the sign-on reply, the
 * reference number made at Initialise, and the response code and amount set by
 * TransactionResponse. So the calls must run in order: sign on, transaction, confirmation, sign
 * off, disconnect. The instance methods report through a success flag and display text, mostly
 * held in the shared mMessage field.
 */
using System;
using System.IO;
using System.Text;
using System.Net.Sockets;
using System.Diagnostics;

namespace BelraBex
{
	/// <summary>
	/// One instance holds one connection and one session at a time; Initialise replaces the socket,
	/// buffer, reference number and session ID, so calling it again starts a fresh exchange.
	/// </summary>
	public class SdhBankSwitch
	{
		/// <summary>
		/// Result of the most recent call; messageInitialise clears it at the start of each call,
		/// so callers must read it, or the returned value, before the next call.
		/// </summary>
		private Structs.ReturnMessage mMessage;
		/// <summary>
		/// Built once in Initialise and sent in every transaction request until Initialise runs
		/// again.
		/// </summary>
		private string mRefNum;
		/// <summary>
		/// Amount as a string of whole minor units: set from the caller's decimal when a
		/// transaction is sent, replaced by field 4 of an approved reply, and echoed in the
		/// confirmation.
		/// </summary>
		private string mAmount;
		/// <summary>
		/// Response code that SendConfirmation puts into the confirmation request.
		/// </summary>
		private string mResponseCode;
		private bool mSuccess;
		/// <summary>
		/// Filled from term.conf by LoadMerchantDetails; the merchant and terminal IDs go into
		/// every request and the support contact into decline texts.
		/// </summary>
		private Structs.SupportContact mSupport;
		private Structs.MerchantInfo mMerchantInfo;
		/// <summary>
		/// Taken from field 2 of a successful sign-on reply; empty until then, and sent in the
		/// transaction, confirmation and sign-off requests.
		/// </summary>
		private string mSessID;
		/// <summary>
		/// Created by Initialise; each Send method reads one reply into it and the matching
		/// Response method decodes all of it, so it is zeroed before each read to keep old bytes
		/// out of the parse.
		/// </summary>
		private byte[] mReceiveBuffer;
		/// <summary>
		/// The reader and writer share the one NetworkStream opened in createConn; they stay null
		/// while no connection has ever succeeded.
		/// </summary>
		private BinaryReader mConnReceive;
		private BinaryWriter mConnSend;
		private TcpClient mTcpClient;
		
        public Structs.ReturnMessage Message
		{
			get { return mMessage; }
            set { mMessage = value; }
		}

        public bool SuccessfulTran
        {
            get { return mSuccess; }
            set { mSuccess = value; }
        }

		public SdhBankSwitch()
		{

		}

		/// <summary>
		/// Must be called first: it creates the receive buffer the Send methods read into, blanks
		/// the merchant and terminal IDs and the session, and opens the connection. Because the IDs
		/// are blanked here, LoadMerchantDetails has to run after this, not before.
		/// </summary>
		public Structs.ReturnMessage Initialise()
		{			
			messageInitialise();
			mAmount = "";
			mRefNum = randomRefNumber();
			mMerchantInfo.mMerchantID = "";
			mMerchantInfo.mTerminalID = "";
			mSessID = "";
			mResponseCode = "";
			mReceiveBuffer = new byte[4096];

			return createConn(4243); //default port is 4243
		}
		
				/// <summary>
				/// Resets the shared result to failure with empty text, so each call starts from a
				/// known state.
				/// </summary>
				private void messageInitialise()
				{
					mMessage.mSuccessfull = false;
					mMessage.mMessage = "";
				}
		
				/// <summary>
				/// Connects to the given port on localhost and wraps the stream in a reader and
				/// writer. Any exception from the connect is caught and turned into a failure
				/// result naming the port, and the fields keep whatever they held before.
				/// </summary>
				private Structs.ReturnMessage createConn(int pPort)
				{
					messageInitialise();
					Structs.ReturnMessage message;
					int lPort = pPort;
					try
					{
                        // TcpClient's constructor connects at once, so a refused connection
                        // surfaces here rather than at the first write.
                        mTcpClient = new TcpClient("localhost", lPort);
						NetworkStream connStream = mTcpClient.GetStream();				
						mConnReceive = new BinaryReader(connStream);
						mConnSend = new BinaryWriter(connStream);
						message.mSuccessfull = true;
						message.mMessage = "Connected to the Trade Merchant on port " + lPort.ToString() + "\r\n\r\n";
					}
					catch
					{
						message.mSuccessfull = false;
						message.mMessage = "Could not connect to the Trade Merchant on port " + lPort.ToString() + "\r\n\r\n";
					}
					return message;
				}
				
		/// <summary>
		/// Reads term.conf line by line and splits each line on ':' into support name, support
		/// phone, merchant ID and terminal ID. Every line overwrites the values from the one
		/// before, so the last line decides both the stored values and the reported result.
		/// </summary>
		public Structs.ReturnMessage LoadMerchantDetails()
		{
            string lPassedPath = "";

            // lPassedPath is always empty, so the path is always C:\term.conf, the same file
            // bankSwitchPresent checks.
            string lFilePath = Path.Combine(lPassedPath == "" ? "C:\\" : lPassedPath, "term.conf");

			string currentLine = "";
			messageInitialise();

			if (File.Exists(lFilePath))
			{
				using(var reader = new StreamReader(lFilePath))
				{
					while((currentLine=reader.ReadLine())!=null)
					{
						currentLine = currentLine.Trim();
						var split = currentLine.Split(':');
						// Fields are assigned in order, so a short line sets what it can before
						// the index throws. For example, "A:B" updates name and phone, leaves the
						// merchant and terminal IDs as they were, and reports failure. Fields past
						// index 3 are ignored, and field 2 is stored without trimming.
						try
						{
							mSupport.mName = split[0].Trim().ToString();
							mSupport.mTelNumber = split[1].Trim().ToString();
							mMerchantInfo.mMerchantID = split[2].ToString();
							mMerchantInfo.mTerminalID = split[3].Trim().ToString();
							mMessage.mSuccessfull = true;
							mMessage.mMessage = "Merchant details loaded successfully...\r\n\r\n";							
						}
						catch
						{
							mMessage.mSuccessfull = false;
							mMessage.mMessage = "Could not load Merchant details...\r\n\r\n";
						}
					}
				}
			}
			else
			{
				mMessage.mSuccessfull = false;
				mMessage.mMessage = "Could not load Merchant details. File is missing!\r\n\r\n";
			}
			return mMessage;
		}
		
					/// <summary>
					/// Builds the sign-on request: a fixed prefix, then the merchant ID padded with
					/// trailing spaces to 15 characters, then the terminal ID, each followed by
					/// '|'.
					/// </summary>
					private string SignOnMessage()
					{
						string lPayload;
						int lReqLen = 16;
						string lMsg1Trim = mMerchantInfo.mMerchantID.ToString();
						
						lPayload = "G0800|";
						
						if(lReqLen > 0)
						{
							// The loop starts one past the current length and stops before 16, so
							// it appends 15 minus the length in spaces. A 5-character ID gets 10
							// and ends at 15; an ID of 15 or more characters is left as it is.
							for(int i=lMsg1Trim.Length+1;i<lReqLen;i++)
							{
								lMsg1Trim += " ";
							}
						}
						
						lPayload += lMsg1Trim.ToString() + "|" + mMerchantInfo.mTerminalID.ToString() + "|";
	
						return lPayload;
					}
	
		
		/// <summary>
		/// Sends the sign-on request and parses the reply through ConnectResponse, which stores the
		/// session ID that the later requests need. Returns failure without writing when no
		/// connection was opened.
		/// </summary>
		public Structs.ReturnMessage ConnectToMerchant()
		{
			string lMessage = SignOnMessage();
			byte[] lMessageFormatted = new byte[lMessage.Length];
			messageInitialise();			
			lMessageFormatted = EncodeText(lMessage);			
			// Passes the string length as the payload length; this equals the byte count because
			// ASCII gives one byte per character.
			byte[] conversionBuffer = copyToByteArray(lMessage.Length,lMessageFormatted);
			
			try
			{
				if (mConnSend != null)
				{
					mConnSend.Write(conversionBuffer);
				}
				else
				{
					mMessage.mSuccessfull = false;
					mMessage.mMessage = "Could not connect to the bank\r\n\r\n";
					return mMessage;
				}
				
				// One Read fills the buffer from index 0, and ConnectResponse then decodes the
				// whole 4096 bytes, including the zeros after the reply.
				mConnReceive.Read(mReceiveBuffer,0,mReceiveBuffer.Length);
				messageInitialise();
				mMessage = ConnectResponse();
			}
			catch
			{
				// Any exception in the write, the read or the parse ends here as a sign-on
				// failure, replacing any parsed result.
				mMessage.mSuccessfull = false;
				mMessage.mMessage = "Could not sign on to Merchant\r\n\r\n";
				return mMessage;
			}
			
			return mMessage;
		}
		
				/// <summary>
				/// Splits the decoded buffer on '|' and treats field 1 as the response code. "00"
				/// stores field 2, trimmed, as the session ID; any other code becomes its text from
				/// errorCode. The result is built in a local rather than mMessage, and
				/// ConnectToMerchant stores it.
				/// </summary>
				public Structs.ReturnMessage ConnectResponse()
				{
					// The whole buffer is decoded, so whatever follows the reply in the buffer
					// stays attached to the last '|' field.
					string lMessage = EncodeBytes(mReceiveBuffer);
					messageInitialise();
					var split = lMessage.Split('|');
					Structs.ReturnMessage returnMessage;
					
					if(split.Length > 1)
					{
						// For example, a reply "X|00|ABC|" gives session ID "ABC", while "X|05|"
						// gives the text errorCode has for 05.
						if(split[1].ToString() == "00")
						{
							mSessID = split[2].Trim().ToString();
							returnMessage.mSuccessfull = true;
							returnMessage.mMessage = "Connected successfully... Sending Transaction Details\r\n\r\n";
							returnMessage.mMessage += "Please check the PIN Pad and swipe the card when prompted\r\n\r\n";
						}
						else
						{
							returnMessage.mSuccessfull = false;
							returnMessage.mMessage = errorCode(split[1].ToString());
						}
					}
					else
					{
						returnMessage.mSuccessfull = false;
						returnMessage.mMessage = "Nothing Returned!\r\n\r\n";
					}
					return returnMessage;
				}
		
		/// <summary>
		/// Sends a transaction request using the session ID from sign-on, the reference number from
		/// Initialise and the amount in minor units, with pTranType sent as decimal text. Success
		/// here only means a non-empty reply arrived; TransactionResponse must be called to learn
		/// whether it was approved.
		/// </summary>
		public Structs.ReturnMessage SendTransaction(int pTranType, decimal pAmount)
		{
			string lPayload;
			// Multiplies by 100 and truncates toward zero, so 12.345 becomes 1234 and is sent as
			// "1234". An amount too large for an int throws OverflowException here, outside the
			// try, so it reaches the caller before anything is sent.
			mAmount = ((int)(pAmount*100)).ToString();
			messageInitialise();
			
			lPayload = "E0200|";
			lPayload += mSessID.ToString() + "|||";
			// The three fields after the amount are left empty here; SendManualTransaction places
			// the card number, expiry and CVV in them, so both requests end with the same number
			// of separators.
			lPayload += mMerchantInfo.mMerchantID.ToString() + "|" + mMerchantInfo.mTerminalID.ToString() + "|" + mRefNum + "|" + pTranType.ToString() + "|" + mAmount + "|||||||||||||||";
			
			byte[] lMessageFormatted = new byte[lPayload.Length];
			lMessageFormatted = EncodeText(lPayload);
			byte[] conversionBuffer = copyToByteArray(lMessageFormatted.Length,lMessageFormatted);
			
			try
			{
				if (mConnSend != null)
				{
					mConnSend.Write(conversionBuffer);
				}
				else
				{
					mMessage.mSuccessfull = false;
					mMessage.mMessage = "Could not connect";
				}
				
				// Zeroing before the read keeps the tail of the longer sign-on reply out of the
				// reply TransactionResponse will parse.
				resetBuffer();
				// A read of zero bytes means the peer closed the stream; it leaves the result as
				// it was before the read.
				if(mConnReceive.Read(mReceiveBuffer,0,mReceiveBuffer.Length) > 0)
				{
					mMessage.mSuccessfull = true;
					mMessage.mMessage = "Sent Transaction... Awaiting Approval\r\n\r\n";
				}
			}
			catch
			{
                mMessage.mSuccessfull = false;
				mMessage.mMessage = "Could not send Transaction Details to Merchant\r\n\r\n";
			}
			return mMessage;
		}

        /// <summary>
        /// Builds the same request as SendTransaction, but the transaction type is fixed at 30. The
        /// card number, expiry date and CVV, each trimmed, fill the three fields after the amount
        /// instead of leaving them empty.
        /// </summary>
        public Structs.ReturnMessage SendManualTransaction(int pTranType, decimal pAmount, string pPanNum, string pExpDate, string pCVV)
        {
            string lPayload;
            // Truncated to whole minor units, as in SendTransaction.
            mAmount = ((int)(pAmount * 100)).ToString();
            messageInitialise();

            lPayload = "E0200|";
            lPayload += mSessID.ToString() + "|||";
            lPayload += mMerchantInfo.mMerchantID.ToString() + "|" + mMerchantInfo.mTerminalID.ToString() + "|" + mRefNum + "|30|" + mAmount + "|" + pPanNum.Trim().ToString() + "|" + pExpDate.Trim().ToString() + "|" + pCVV.Trim().ToString() + "||||||||||||";

            byte[] lMessageFormatted = new byte[lPayload.Length];
            lMessageFormatted = EncodeText(lPayload);
            byte[] conversionBuffer = copyToByteArray(lMessageFormatted.Length, lMessageFormatted);

            try
            {
                if (mConnSend != null)
                {
                    mConnSend.Write(conversionBuffer);
                }
                else
                {
                    mMessage.mSuccessfull = false;
                    mMessage.mMessage = "Could not connect\r\n\r\n";
                }

                // Cleared for the same reason as in SendTransaction.
                resetBuffer();
                if (mConnReceive.Read(mReceiveBuffer, 0, mReceiveBuffer.Length) > 0)
                {
                    mMessage.mSuccessfull = true;
                    mMessage.mMessage = "Sent Transaction... Awaiting Approval\r\n\r\n";
                }
            }
            catch
            {
                mMessage.mSuccessfull = false;
                mMessage.mMessage = "Could not send Transaction Details to Merchant\r\n\r\n";
            }
            return mMessage;
        }
		
				/// <summary>
				/// Parses the reply that SendTransaction or SendManualTransaction left in the
				/// buffer. Field 1 is the response code. It must run before SendConfirmation,
				/// because that method sends mResponseCode and mAmount as set here. A reply with
				/// fewer than two '|'-separated fields is reported as nothing returned.
				/// </summary>
				public Structs.ReturnMessage TransactionResponse()
				{
					// Decoded as the sign-on reply is: all 4096 bytes, split on '|'.
					string lMessage = EncodeBytes(mReceiveBuffer);
					// Set before the reply is examined, so the confirmation carries "00" whatever
					// this reply holds.
					mResponseCode = "00";
					messageInitialise();
					var split = lMessage.Split('|');
	                	               
					if(split.Length < 2)
					{
						mMessage.mSuccessfull = false;
						mMessage.mMessage = "Nothing Returned\r\n\r\n";
						return mMessage;
					}
					// On approval, field 4 replaces mAmount, so SendConfirmation echoes the amount
					// as returned rather than as sent.
					if(split[1].ToString() == "00")
					{
						mMessage.mSuccessfull = true;
                        mMessage.mMessage = "Transaction accepted... Sending confirmation\r\n\r\n";
						mAmount = split[4].ToString();
					}
					else if(split.Length < 7)
					{
						// A declined reply with two to six fields is written into the message one
						// field per pass, each pass replacing the last. After the loop the message
						// holds "ERROR: " and the last field, and then the code's text and the
						// support contact are appended.
						for(int i=0;i<split.Length;i++)
						{
							mMessage.mSuccessfull = false;
							mMessage.mMessage = "ERROR: " + split[i].ToString() + "\r\n\r\n";
						}
						mMessage.mMessage += errorCode(split[1].ToString());
						mMessage.mMessage += "\r\n\r\nPlease contact " + mSupport.mName.ToString() + " on " + mSupport.mTelNumber.ToString() + "\r\n\r\n";
					}
					else
					{
						// A reply with seven or more fields puts field 6 and the code first, then
						// the support contact and the code's text.
						mMessage.mSuccessfull = false;
						mMessage.mMessage = "ERROR: " + split[6].ToString() + " " + split[1].ToString() + "\r\n\r\nPlease contact " + mSupport.mName.ToString() + " on " + mSupport.mTelNumber.ToString() + "\r\n\r\n";
						mMessage.mMessage += errorCode(split[1].ToString());
					}
					return mMessage;
				}
				
		/// <summary>
		/// Sends the confirmation with the response code and amount left by TransactionResponse,
		/// plus the session ID. Success only means a reply arrived, which ConfirmationResponse then
		/// parses.
		/// </summary>
		public Structs.ReturnMessage SendConfirmation()
		{
			string lPayload;
			messageInitialise();
			
			// Field order is prefix, response code, session ID, an empty field, amount, an empty
			// field, then a trailing separator.
			lPayload = "E0202|" + mResponseCode.Trim().ToString() + "|" + mSessID.ToString() + "||" + mAmount.ToString() + "||";
			
			byte[] lMessageFormatted = new byte[lPayload.Length];
			lMessageFormatted = EncodeText(lPayload);
			byte[] conversionBuffer = copyToByteArray(lMessageFormatted.Length,lMessageFormatted);
			
			try
			{
				if (mConnSend != null)
				{
					mConnSend.Write(conversionBuffer);
				}
				else
				{
					mMessage.mSuccessfull = false;
					mMessage.mMessage = "Could not connect\r\n\r\n";
				}
				
				// Cleared so that ConfirmationResponse sees only this reply.
				resetBuffer();
				if(mConnReceive.Read(mReceiveBuffer,0,mReceiveBuffer.Length) > 0)
				{
					mMessage.mSuccessfull = true;
					mMessage.mMessage = "Confirmation Sent... Awaiting Response\r\n\r\n";
				}
			}
			catch
			{
				mMessage.mSuccessfull = false;
				mMessage.mMessage = "Could not send Confirmation to Merchant\r\n\r\n";
			}
			return mMessage;
		}
		
				/// <summary>
				/// Applies the same field 1 check as ConnectResponse, but writes into mMessage and
				/// changes no other state.
				/// </summary>
				public Structs.ReturnMessage ConfirmationResponse()
				{
					string lMessage = EncodeBytes(mReceiveBuffer);
					messageInitialise();
					var split = lMessage.Split('|');
					
					if(split.Length > 1)
					{
						if(split[1].ToString() == "00")
						{
							mMessage.mSuccessfull = true;
                            mMessage.mMessage = "Transaction confirmed... Signing Off\r\n\r\n";
						}
						else
						{
							mMessage.mSuccessfull = false;
							mMessage.mMessage = errorCode(split[1].ToString());
						}
					}
					else
					{
						mMessage.mSuccessfull = false;
						mMessage.mMessage = "Nothing Returned\r\n\r\n";
					}
					return mMessage;
				}

		
		/// <summary>
		/// Sends the sign-off request, which carries only the session ID; SignOffResponse parses
		/// the reply.
		/// </summary>
		public Structs.ReturnMessage SignOff()
		{
			messageInitialise();
			string lPayload;
			lPayload = "G0801|" + mSessID.ToString() + "|";
            
			byte[] lMessageFormatted = new byte[lPayload.Length];
            lMessageFormatted = EncodeText(lPayload);
            byte[] conversionBuffer = copyToByteArray(lMessageFormatted.Length, lMessageFormatted);

			try
			{
				if (mConnSend != null)
				{
                    mConnSend.Write(conversionBuffer);
				}
				else
				{
					mMessage.mSuccessfull = false;
					mMessage.mMessage = "Could not connect\r\n\r\n";
				}
				
				resetBuffer();
				if(mConnReceive.Read(mReceiveBuffer, 0, mReceiveBuffer.Length) > 0)
				{
					mMessage.mSuccessfull = true;
					mMessage.mMessage = "Signing Off...\r\n\r\n";
				}
			}
			catch
			{
				mMessage.mSuccessfull = false;
				mMessage.mMessage = "Could not send Sign Off Request to Merchant\r\n\r\n";
			}
			return mMessage;
		}
		
				/// <summary>
				/// Field 1 "00" reports a sign-off; other codes go through errorCode. mSessID is
				/// not cleared here.
				/// </summary>
				public Structs.ReturnMessage SignOffResponse()
				{
					string lMessage = EncodeBytes(mReceiveBuffer);
					messageInitialise();
					var split = lMessage.Split('|');
					if(split.Length > 1)
					{
						if(split[1].ToString() == "00")
						{
							mMessage.mSuccessfull = true;
							mMessage.mMessage = "Signed Off... Disconnecting\r\n\r\n";
						}
						else
						{
							mMessage.mSuccessfull = false;
							mMessage.mMessage = errorCode(split[1].ToString());
						}
					}
					else
					{
						mMessage.mSuccessfull = false;
						mMessage.mMessage = "Nothing Returned";
					}
					return mMessage;
				}
		
		/// <summary>
		/// Closes the TcpClient, which also closes the stream behind the reader and writer, though
		/// those fields are not cleared. If Initialise never ran, the null client throws and the
		/// catch reports failure.
		/// </summary>
		public Structs.ReturnMessage Disconnect()
		{
			messageInitialise();
			try
			{
				mTcpClient.Close();
				mMessage.mSuccessfull = true;
				mMessage.mMessage = "Disconnected from the Merchant";
			}
			catch
			{
				mMessage.mSuccessfull = false;
				mMessage.mMessage = "Could not disconnect from the Merchant";
			}
			return mMessage;
		}

		/// <summary>
		/// Builds a frame of len + 4 bytes: a four-byte header, then the first len bytes of dtabuff
		/// from offset 4. A 20-byte payload gives a 24-byte frame with the payload at indexes 4 to
		/// 23. If len exceeds dtabuff's length, the copy throws.
		/// </summary>
		private byte[] copyToByteArray(int len, byte [] dtabuff)
		{
			byte[] tmpbuf = new byte[len+4];
            tmpbuf[0] = (byte)((len & 0xff000000) );
            tmpbuf[1] = (byte)((len & 0x00ff0000) );
            tmpbuf[2] = (byte)((len & 0x0000ff00) );
            tmpbuf[3] = (byte)((len & 0x000000ff) );
			
			for (int i=0; i<len; i++)
			{
				tmpbuf[i+4] = dtabuff[i];
			}
			
			return tmpbuf;
		}

		/// <summary>
		/// Zeroes every byte so that a shorter reply does not leave the tail of an earlier one in
		/// the buffer.
		/// </summary>
		private void resetBuffer()
		{
			for(int i=0;i<mReceiveBuffer.Length;i++)
			{
				mReceiveBuffer[i] = 0;
			}			
		}

		/// <summary>
		/// One byte per character; any non-ASCII character is sent as '?'.
		/// </summary>
		private byte[] EncodeText(string txt)
		{
			var encoder = Encoding.ASCII;

			return encoder.GetBytes(txt);
		}

		/// <summary>
		/// Decodes the whole array, not only the bytes received, so the zero padding after a reply
		/// becomes NUL characters at the end of the string.
		/// </summary>
		private string EncodeBytes(byte[] strm)
		{
			var encoder = Encoding.ASCII;
			
			return encoder.GetString(strm,0,strm.Length);
		}
		
				/// <summary>
				/// Concatenates local time as a 4-digit year, then month, day, hour, minute, second
				/// and millisecond at two digits each. It then drops the first three and the last
				/// two characters.
				/// </summary>
				private string randomRefNumber()
				{
					string lRefNumberString;
					DateTime now = DateTime.Now;
					
					lRefNumberString = now.Year.ToString("0000");
					lRefNumberString += now.Month.ToString("00");
					lRefNumberString += now.Day.ToString("00");
					lRefNumberString += now.Hour.ToString("00");
					lRefNumberString += now.Minute.ToString("00");
					lRefNumberString += now.Second.ToString("00");
					// The "00" format pads but does not cut, so a millisecond value of 100 or more
					// gives three digits and a 17-character string instead of 16.
					lRefNumberString += now.Millisecond.ToString("00");
					
					// Substring(3, Length - 5) keeps index 3 through Length - 3: a 17-character
					// string yields 12 characters, and a 16-character one yields 11.
					return lRefNumberString.Trim().Substring(3,lRefNumberString.Length - 5);
				}
		
		                                /// <summary>
		                                /// Maps a two-character response code to a display line
		                                /// that includes the code; codes not listed fall to the
		                                /// default, which names the support contact from term.conf.
		                                /// Most lines end in two CRLFs, but 01 ends in one.
		                                /// </summary>
		                                private string errorCode(string code)
											{
												string responseMessage;
	
												switch(code)
												{
													case "01":
														responseMessage = "Refer to card issuer: " + code + "\r\n";
														break;
													case "02":
														responseMessage = "Refer to card issuer, special condition: " + code + "\r\n\r\n";
														break;
													case "03":
														responseMessage = "Invalid Merchant: " + code + "\r\n\r\n";
														break;
													case "04":
														responseMessage = "Pick-up card: " + code + "\r\n\r\n";
														break;
													case "05":
														responseMessage = "Do not honor: " + code + "\r\n\r\n";
														break;
													case "06":
														responseMessage = "ERROR: " + code + "\r\n\r\n";
														break;
													case "07":
														responseMessage = "Pick-up card, special condition: " + code + "\r\n\r\n";
														break;
													case "09":
														responseMessage = "Request in progress: " + code + "\r\n\r\n";
														break;
													case "12":
														responseMessage = "Invalid transaction: " + code + "\r\n\r\n";
														break;
													case "13":
														responseMessage = "Invalid amount: " + code + "\r\n\r\n";
														break;
													case "14":
														responseMessage = "Invalid card number: " + code + "\r\n\r\n";
														break;
													case "15":
														responseMessage = "No such issuer: " + code + "\r\n\r\n";
														break;
													case "18":
														responseMessage = "Customer dispute: " + code + "\r\n\r\n";
														break;
													case "19":
														responseMessage = "Re-enter transaction: " + code + "\r\n\r\n";
														break;
													case "20":
														responseMessage = "Invalid response: " + code + "\r\n\r\n";
														break;
													case "21":
														responseMessage = "No action taken: " + code + "\r\n\r\n";
														break;
													case "22":
														responseMessage = "Suspected malfunction: " + code + "\r\n\r\n";
														break;
													case "23":
														responseMessage = "Unacceptable transaction fee: " + code + "\r\n\r\n";
														break;
													case "24":
														responseMessage = "File update not supported: " + code + "\r\n\r\n";
														break;
													case "25":
														responseMessage = "Unable to locate record: " + code + "\r\n\r\n";
														break;
													case "26":
														responseMessage = "Duplicate record: " + code + "\r\n\r\n";
														break;
													case "27":
														responseMessage = "File update error: " + code + "\r\n\r\n";
														break;
													case "28":
														responseMessage = "File update file locked: " + code + "\r\n\r\n";
														break;
													case "30":
														responseMessage = "File update failed: " + code + "\r\n\r\n";
														break;
													case "31":
														responseMessage = "Bank not supported: " + code + "\r\n\r\n";
														break;
													case "32":
														responseMessage = "Completed partially: " + code + "\r\n\r\n";
														break;
													case "33":
														responseMessage = "Expired card, pick-up: " + code + "\r\n\r\n";
														break;
													case "34":
														responseMessage = "Suspected fraud, pick-up: " + code + "\r\n\r\n";
														break;
													case "35":
														responseMessage = "Contact aquirer, pick-up: " + code + "\r\n\r\n";
														break;
													case "36":
														responseMessage = "Restricted card, pick-up: " + code + "\r\n\r\n";
														break;
													case "37":
														responseMessage = "Call aquirer security, pick-up: " + code + "\r\n\r\n";
														break;
													case "38":
														responseMessage = "PIN tries exceeded, pick-up: " + code + "\r\n\r\n";
														break;
													case "39":
														responseMessage = "No credit account: " + code + "\r\n\r\n";
														break;
													case "40":
														responseMessage = "Function not supported: " + code + "\r\n\r\n";
														break;
													case "41":
														responseMessage = "Lost card: " + code + "\r\n\r\n";
														break;
													case "42":
														responseMessage = "No universal account: " + code + "\r\n\r\n";
														break;
													case "43":
														responseMessage = "Stolen card: " + code + "\r\n\r\n";
														break;
													case "44":
														responseMessage = "No investment account: " + code + "\r\n\r\n";
														break;
													case "51":
														responseMessage = "Not sufficient funds: " + code + "\r\n\r\n";
														break;
													case "52":
														responseMessage = "No check account: " + code + "\r\n\r\n";
														break;
													case "53":
														responseMessage = "No savings account: " + code + "\r\n\r\n";
														break;
													case "54":
														responseMessage = "Expired card: " + code + "\r\n\r\n";
														break;
													case "55":
														responseMessage = "Incorrect PIN: " + code + "\r\n\r\n";
														break;
													case "56":
														responseMessage = "No card record: " + code + "\r\n\r\n";
														break;
													case "57":
														responseMessage = "Transaction not permitted to cardholder: " + code + "\r\n\r\n";
														break;
													case "58":
														responseMessage = "Transaction not permitted on terminal: " + code + "\r\n\r\n";
														break;
													case "59":
														responseMessage = "Suspected fraud: " + code + "\r\n\r\n";
														break;
													case "60":
														responseMessage = "Contact aquirer: " + code + "\r\n\r\n";
														break;
													case "61":
														responseMessage = "Exceeds withdrawal limit: " + code + "\r\n\r\n";
														break;
													case "62":
														responseMessage = "Restricted card: " + code + "\r\n\r\n";
														break;
													case "63":
														responseMessage = "Security violation: " + code + "\r\n\r\n";
														break;
													case "64":
														responseMessage = "Original amount incorrect: " + code + "\r\n\r\n";
														break;
													case "65":
														responseMessage = "Exceeds withdrawal frequency: " + code + "\r\n\r\n";
														break;
													case "66":
														responseMessage = "Call acquirer security: " + code + "\r\n\r\n";
														break;
													case "67":
														responseMessage = "Hard capture: " + code + "\r\n\r\n";
														break;
													case "68":
														responseMessage = "Response received too late: " + code + "\r\n\r\n";
														break;
													case "75":
														responseMessage = "PIN tries exceeded: " + code + "\r\n\r\n";
														break;
													case "77":
														responseMessage = "Intervene, bank approval required: " + code + "\r\n\r\n";
														break;
													case "78":
														responseMessage = "Intervene, bank approval required for partial amount: " + code + "\r\n\r\n";
														break;
													case "90":
														responseMessage = "Cut-off in progress: " + code + "\r\n\r\n";
														break;
													case "91":
														responseMessage = "Issuer or switch inoperative: " + code + "\r\n\r\n";
														break;
													case "92":
														responseMessage = "Routing error: " + code + "\r\n\r\n";
														break;
													case "93":
														responseMessage = "Violation of law: " + code + "\r\n\r\n";
														break;
													case "94":
														responseMessage = "Duplicate transaction: " + code + "\r\n\r\n";
														break;
													case "95":
														responseMessage = "Reconcile error: " + code + "\r\n\r\n";
														break;
													case "96":
														responseMessage = "System malfunction: " + code + "\r\n\r\n";
														break;
													case "97":
														responseMessage = "Cancelled by operator: " + code + "\r\n\r\n";
														break;
													case "98":
														responseMessage = "Exceeds cash limit: " + code + "\r\n\r\n";
														break;
													default:
														responseMessage = "ERROR, Please contact " + mSupport.mName.ToString() + " on " + mSupport.mTelNumber.ToString() + " : " + code + "\r\n\r\n";
														break;
												}
												return responseMessage;
											}

		/// <summary>
		/// True when C:\term.conf exists, the file LoadMerchantDetails reads; its contents are not
		/// checked.
		/// </summary>
		public static bool bankSwitchPresent()
		{
			bool lPresent = false;
			if (File.Exists("C:\\term.conf"))
			{
				lPresent = true;
			}
			return lPresent;
		}

		/// <summary>
		/// True when at least one process named "java" is running; which program that process runs
		/// is not checked.
		/// </summary>
		public static bool getTradeRootStatus()
		{
			bool lRunning = false;
			if (Process.GetProcessesByName("java").Length != 0)
			{
				lRunning = true;
			}
			return lRunning;
		}
	}
}
