/*
 * Drives a key card encoder for a hotel reservation. CheckInGuest validates the reservation and
 * the cached settings through KeyCardActive, then calls sendData in a fixed order: connect,
 * register, encode remote, unregister, disconnect. It records a created card in the database only
 * when the encode step succeeds. sendData turns each function into a list of fields, joins the
 * non-empty ones with character 30, passes them to sendDataToSocket and shows a warning for any
 * reply other than "0". Per-venue registry values take precedence over cached settings for the
 * device ID and the track option. The packed structs, SetHeader and the marshal helpers describe
 * fixed-size binary messages.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using JalvaVel;
using BelraBex;

namespace SuhVingCardInterface
{
	using JalvaVel.LordaliaWCF;
	public partial class SuhVingCardInterface
	{
		#region Enums

		/// <summary>
		/// getCommand maps each value to a one-character code, for example CheckInGuest to "A" and
		/// CheckOutAll to "!".
		/// </summary>
		private enum Commands
		{
			CheckInGuest,
			CheckOutGuest,
			ChangeGuestStatus,
			ReplaceGuestCard,
			VerifyGuestCard,
			ReplaceGuesUserID,
			PreCheckInGuest,
			AddGuest,
			CheckOutOldCheckInNew,
			WriteToCard,
			CheckOutAll
		}

		/// <summary>
		/// getFunction turns Connect, Disconnect and Wait into words and Register through
		/// VerifyKeycode into "1" through "12", which sendData's switch matches as text.
		/// </summary>
		private enum Functions
		{
			Connect,
			Disconnect,
			Wait,
			Register,
			Unregister,
			EncodeLocal,
			EncodeRemote,
			ReturnKeycode,
			GetUsergroups,
			GetDefaultUsergroup,
			GetKeycardtypes,
			GetDefaultKeycardtype,
			GetPMSAddress,
			ShutdownVision,
			VerifyKeycode
		}

		/// <summary>
		/// Numbering starts at 1, so each value equals the numeric code getFunction gives the
		/// matching function (PMSifRegister is 1 like Register, PMSIfVerifyKcdLcl is 12 like
		/// VerifyKeycode); SetHeader stores it in ui32Cmd.
		/// </summary>
		private enum MessageCommands
		{
			PMSifRegister = 1,
			PMSifUnregister,
			PMSifEncodeKcdLcl,
			PMSifEncodeKcdRmt,
			PMSifReturnKcdLcl,
			PMSifGetUserGroups,
			PMSifGetDefUserGroup,
			PMSifGetKeycardTypes,
			PMSifGetDefKeycardType,
			PMSifGetAddress,
			PMSifShutdownVision,
			PMSIfVerifyKcdLcl
		}

		#endregion

		#region Message structures

		/// <summary>
		/// Explicit offsets give a packed 18-byte header: 4 + 4 + 2 + 4 + 4. The two uint fields
		/// after the 2-byte version therefore sit at unaligned offsets 10 and 14.
		/// </summary>
		[StructLayout(LayoutKind.Explicit, Pack = 1, Size = 18)]
		unsafe struct SPMSifHdr
		{
			[FieldOffset(0)]
			public uint ui32Synch1;
			[FieldOffset(4)]
			public uint ui32Synch2;
			[FieldOffset(8)]
			public ushort ui16Version;
			[FieldOffset(10)]
			public uint ui32Cmd;
			[FieldOffset(14)]
			public uint ui32BodySize;
		};

		/// <summary>
		/// The 18-byte header plus a 4-byte int at offset 18 gives 22 bytes, so SetHeader computes
		/// a body size of 4.
		/// </summary>
		[StructLayout(LayoutKind.Explicit, Pack = 1, Size = 22)]
		unsafe struct SPMSifUnregisterMsg
		{
			[FieldOffset(0)]
			public SPMSifHdr Header;
			[FieldOffset(18)]
			public int nRet;

		};

		/// <summary>
		/// The header, a 20-byte licence buffer, a 20-byte application name buffer and an int at 58
		/// total 62 bytes, for a body size of 44; text placed in the buffers must fit their fixed
		/// widths.
		/// </summary>
		[StructLayout(LayoutKind.Explicit, Pack = 1, Size = 62)]
		unsafe struct SPMSifRegisterMsg
		{
			[FieldOffset(0)]
			public SPMSifHdr Header;
			[FieldOffset(18)]
			public fixed byte szLisence[20];
			[FieldOffset(38)]
			public fixed byte szApplName[20];
			[FieldOffset(58)]
			public int nRet;
		};

		/// <summary>
		/// The offsets add up as 18 + 1 + 512 + 3 + 3 + 4 + 10 + 16 + 16 = 583, so the body size is
		/// 565; each field starts where the previous one ends.
		/// </summary>
		[StructLayout(LayoutKind.Explicit, Pack = 1, Size = 583)]
		unsafe struct SPMSifEncodeKcdRmtMsg
		{
			[FieldOffset(0)]
			public SPMSifHdr Header;
			[FieldOffset(18)]
			public fixed byte Flag[1];
			[FieldOffset(19)]
			public fixed byte Data[512];
			[FieldOffset(531)]
			public fixed byte Trailer[3];
			[FieldOffset(534)]
			public fixed byte Sequence[3];
			[FieldOffset(537)]
			public fixed byte Debug[4];
			[FieldOffset(541)]
			public fixed byte szOpID[10];
			[FieldOffset(551)]
			public fixed byte szOpFirst[16];
			[FieldOffset(567)]
			public fixed byte szOpLast[16];
		};

		#endregion

		private static Socket mSocket;

		/// <summary>
		/// Every member is static, so an instance carries no state.
		/// </summary>
		public SuhVingCardInterface() { }

		public static bool CheckInGuest(int pResID)
		{
			// IDs of zero or below are refused before configuration or the database is touched.
			if (pResID <= 0) { return false; }

			if (!KeyCardActive()) { return false; }

			SdhReservation res = SdlDB.DBServer.LoadReservation1(pResID);
			// Both a null result and a record with a non-positive ID count as "not found".
			if (res == null || res.ReservationID <= 0) { return false; }
			// When duplicates are disallowed, a reservation already flagged as carded is refused
			// here, before any device traffic.
			if (!SdlCache.Interfaces.AllowDuplicateKeyCards && res.KeyCardCreated)
			{
				MessageBox.Show("Re-cut of key cards not permitted.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			// Connect and Register must each succeed, in this order, before encoding is attempted;
			// either failure ends the method with false.
			if (!sendData(res, Functions.Connect)) { return false; }
			if (!sendData(res, Functions.Register)) { return false; }

			// Only the encode result decides the return value. The flag is written only on
			// success, so a failed encode leaves KeyCardCreated false and the duplicate check
			// above does not block a retry.
			bool l_bEncoded = sendData(res, Functions.EncodeRemote);
			if (l_bEncoded)
			{
				string l_SQL = "UPDATE SdReservations SET KeyCardCreated=" + SdlDB.SQLBoolean(true) + " WHERE ReservationID = " + res.ReservationID.ToString();
				SdlDB.DBServer.SetDataSet1(l_SQL);
			}

			// These always run after the encode attempt and their results are ignored, though a
			// failure still raises sendData's warning box.
			sendData(res, Functions.Unregister);
			sendData(res, Functions.Disconnect);
			return l_bEncoded;
		}

		/// <summary>
		/// Provider codes select the required settings. 0 and unknown codes mean inactive. 1 needs
		/// a host and a port above zero. 2 also needs a licence, application name, user group and
		/// user type. 3 accepts port 0 and needs everything 2 does except the licence. 4 and 5 need
		/// only a host and a port of zero or more. For example, port 0 passes for provider 3 but
		/// fails for provider 1.
		/// </summary>
		public static bool KeyCardActive()
		{
			switch (SdlCache.Interfaces.KeyCardProvider)
			{
				case 0: return false;
				case 1:
					if (string.IsNullOrEmpty(SdlCache.Interfaces.KeyCardHostName) || SdlCache.Interfaces.KeyCardPortNumber <= 0) { return false; }
					break;
				case 2:
					if (string.IsNullOrEmpty(SdlCache.Interfaces.KeyCardHostName) || SdlCache.Interfaces.KeyCardPortNumber <= 0) { return false; }
					if (string.IsNullOrEmpty(SdlCache.Interfaces.KeyCardLicenseCode) || string.IsNullOrEmpty(SdlCache.Interfaces.KeyCardApplicationName)) { return false; }
					if (string.IsNullOrEmpty(SdlCache.Interfaces.KeyCardUserGroup) || string.IsNullOrEmpty(SdlCache.Interfaces.KeyCardUserType)) { return false; }
					break;
				case 3:
					if (string.IsNullOrEmpty(SdlCache.Interfaces.KeyCardHostName) || SdlCache.Interfaces.KeyCardPortNumber < 0) { return false; }
					if (string.IsNullOrEmpty(SdlCache.Interfaces.KeyCardApplicationName)) { return false; }
					if (string.IsNullOrEmpty(SdlCache.Interfaces.KeyCardUserGroup) || string.IsNullOrEmpty(SdlCache.Interfaces.KeyCardUserType)) { return false; }
					break;
				case 4:
				case 5:
					if (string.IsNullOrEmpty(SdlCache.Interfaces.KeyCardHostName) || SdlCache.Interfaces.KeyCardPortNumber < 0) { return false; }
					break;
				default: return false;
			}
			return true;
		}

		/// <summary>
		/// Reads the per-venue key under HKLM, opening it writable or creating it if absent. The
		/// registry value comes first, then the cached KeyCardDeviceID, and "00" when both are
		/// empty.
		/// </summary>
		private static string getVingCardID()
		{
			string l_sResult = string.Empty;
			RegistryKey l_RegKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Semper\\LO" + SdlCache.ActiveVenueID.ToString(), true);
			if (l_RegKey == null)
			{
				l_RegKey = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Semper\\LO" + SdlCache.ActiveVenueID.ToString());
			}
			if (l_RegKey != null)
			{
				var l_Obj = l_RegKey.GetValue("VingCardID");
				if (l_Obj != null)
				{
					l_sResult = l_Obj.ToString();
				}
			}
			if (string.IsNullOrEmpty(l_sResult) && !string.IsNullOrEmpty(SdlCache.Interfaces.KeyCardDeviceID))
			{
				l_sResult = SdlCache.Interfaces.KeyCardDeviceID;
			}
			if (string.IsNullOrEmpty(l_sResult))
			{
				l_sResult = "00";
			}
			return l_sResult;
		}

		/// <summary>
		/// Uses the same per-venue key. A registry value wins and is converted with
		/// Convert.ToBoolean, so a DWORD counts as true when non-zero, while a string must read
		/// "True" or "False" or the call throws FormatException. Without the value or the key, the
		/// cached KeyCardTrackOnly is used, so the initial true never survives.
		/// </summary>
		private static bool track3Only()
		{
			bool l_bResult = true;
			RegistryKey l_RegKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Semper\\LO" + SdlCache.ActiveVenueID.ToString(), true);
			if (l_RegKey == null)
			{
				l_RegKey = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Semper\\LO" + SdlCache.ActiveVenueID.ToString());
			}
			if (l_RegKey != null)
			{
				var l_Obj = l_RegKey.GetValue("VingCardTrack3Only");
				if (l_Obj != null)
				{
					l_bResult = Convert.ToBoolean(l_Obj);
				}
				else
				{
					l_bResult = SdlCache.Interfaces.KeyCardTrackOnly;
				}
			}
			else
			{
				l_bResult = SdlCache.Interfaces.KeyCardTrackOnly;
			}
			return l_bResult;
		}

		/// <summary>
		/// Connect, Disconnect and Wait match no case below, so only their word is sent.
		/// sendDataToSocket also receives pFunction, so it still knows the function when the code
		/// field is blanked.
		/// </summary>
		private static bool sendData(SdhReservation pRes, Functions pFunction)
		{
			string l_sReturnArgs = "";
			string l_sResult = "";
			List<string> pArgs = new List<string>();
			pArgs.Add(getFunction(pFunction));
			switch (pArgs[0].ToString())
			{
				case "1":   // Register
					pArgs.Add(SdlCache.Interfaces.KeyCardLicenseCode);
					pArgs.Add(SdlCache.Interfaces.KeyCardApplicationName);
					break;

				// The copies dialog is modal, so the user picks a count before any field is built.
				// Empty placeholders only mark positions: the join drops them, while the three
				// "semper" entries are non-empty and are sent.
				case "3":   // Encode Local
				case "4":   // Encode Remote
				case "5":   // Return Keycode
					KeyCardCopies l_Copies = new KeyCardCopies();
					l_Copies.ShowDialog();

					pArgs.Add("");  // Encode field
					pArgs.Add("");  // Jigsaw
					pArgs.Add("semper");  // Keyboard selection
					pArgs.Add("semper");  // Keyboard selection
					pArgs.Add("semper");  // Keyboard selection
					pArgs.Add("");  // Command type
					pArgs.Add("R" + SdlCache.GetProductName(pRes.ProductID));  // Room
					pArgs.Add("");  // Charactor set type
					pArgs.Add("T" + SdlCache.Interfaces.KeyCardUserType);  // Keycard type
					// The first contact is read without a check, so a reservation with no contacts
					// throws here, outside the try block, instead of producing a warning.
					pArgs.Add("F" + pRes.Contacts[0].Firstname);  // Guest First name
					pArgs.Add("N" + pRes.Contacts[0].Lastname);  // Guest Last name
					pArgs.Add("");  // Area First Name
					pArgs.Add("");  // Area Last Name
					pArgs.Add("");  // Area Building Name
					pArgs.Add("");  // Reservation Track encode flag
					pArgs.Add("");  // Reservation Number Encode Value
					pArgs.Add("U" + SdlCache.Interfaces.KeyCardUserGroup);  // Usergroup
					// The date is eight digits and the time has its colons stripped, so an ETA of
					// 14:30 appends "1430" after the date.
					pArgs.Add("D" + pRes.DateArrival.ToString("yyyyMMdd") + pRes.ETA.Replace(":", ""));  // Checkin Date
					pArgs.Add("O" + pRes.DateDeparture.ToString("yyyyMMdd") + pRes.ETD.Replace(":", "")); // Checkout Date
					string l_sEncodeOptions = "";
					// Example: reservation 512, not track-3-only and 3 copies gives "2512",
					// character 30, "C3". With a single copy and track 3 only, the field is empty
					// and is dropped.
					if (!track3Only())
					{
						l_sEncodeOptions += "2" + pRes.ReservationID.ToString();
					}
					if (l_Copies.Copies > 1)
					{
						if (!string.IsNullOrEmpty(l_sEncodeOptions))
						{
							l_sEncodeOptions += Convert.ToChar(30).ToString();
						}
						l_sEncodeOptions += "C" + l_Copies.Copies.ToString();
					}
					pArgs.Add(l_sEncodeOptions);  // Encode Options
					pArgs.Add("");  // property room
					// Blanking the code means the joined string begins with the three "semper"
					// fields rather than "3", "4" or "5".
					pArgs[0] = "";  // Remove the PMS interface code
					break;
				case "6":   // Get Usergroups
				case "7":   // Get Default Usergroup
				case "8":   // Get keycard Types
				case "9":   // Get Default keycard Types
					pArgs.Add("");  // Command type
					break;
				case "10":  // Get VisonLink PMS Address
					pArgs.Add(""); // Host Name Buffer size
					break;
				// Without an active user the three staff fields are empty, so only "12" is sent.
				case "12":  // Verify Keycode
					SdlUser l_Staff = SdlCache.ActiveUser;
					if (l_Staff != null)
					{
						pArgs.Add(l_Staff.UserID.ToString());
						pArgs.Add(l_Staff.Firstname);
						pArgs.Add(l_Staff.Lastname);
					}
					else
					{
						pArgs.Add("");
						pArgs.Add("");
						pArgs.Add("");
					}
					pArgs.Add("");  // Encode status for verification
					pArgs.Add("");  // Usergroup
					break;
			}
			// A separator goes only between kept entries, so ["1", "LIC", "", "APP"] becomes "1",
			// char 30, "LIC", char 30, "APP", with no leading or trailing separator.
			string l_sArgString = "";
			for (int i = 0; i < pArgs.Count; i++)
			{
				if (pArgs[i].ToString().Length > 0)
				{
					if (l_sArgString.Length > 0)
					{
						l_sArgString += Convert.ToChar(30).ToString();
					}
					l_sArgString += pArgs[i].ToString();
				}
			}
			try
			{
				// "0" is the only success. Digits report general device states, and letters name
				// the field that failed, such as "D" for the arrival date.
				l_sReturnArgs = sendDataToSocket(pFunction, l_sArgString);
				if (l_sReturnArgs == "0")
				{
					l_sResult = "Command completed successfully";
				}
				else if (l_sReturnArgs == "1")
				{
					l_sResult = "Unspecified error";
				}
				else if (l_sReturnArgs == "2")
				{
					l_sResult = "Illegal device address";
				}
				else if (l_sReturnArgs == "3")
				{
					l_sResult = "Illegal Command Code";
				}
				else if (l_sReturnArgs == "4")
				{
					l_sResult = "Room is in use - Someone else is currently carrying out an operation on one of the rooms specified in the Command Message, either via the PMS or directly from the VingCard User Interface";
				}
				else if (l_sReturnArgs == "5")
				{
					l_sResult = "Device is busy - The VingCard workstation / unit that was asked to carry out the Command has a user logged in";
				}
				else if (l_sReturnArgs == "6")
				{
					l_sResult = "Cannot make more cards for room - The limit for number of guests in a room has been reached. For 2800 this is 5. For other VingCard systems there is no fixed limit";
				}
				else if (l_sReturnArgs == "7")
				{
					l_sResult = "Key Code already in use";
				}
				else if (l_sReturnArgs == "8")
				{
					l_sResult = "Device time-out - VingCard could not carry out the Command. This might be due to a problem reading from or writing to the encoder";
				}
				else if (l_sReturnArgs == "9")
				{
					l_sResult = "Room not occupied - An attempt was made to remove a guest from or add a guest to an unoccupied room";
				}
				else if (l_sReturnArgs == "R")
				{
					l_sResult = "Error with R Field or L Field - Either the room does not exist or the syntax is incorrect";
				}
				else if (l_sReturnArgs == "D")
				{
					l_sResult = "Error with D Field - Either the date does not exist or the syntax is incorrect";
				}
				else if (l_sReturnArgs == "O")
				{
					l_sResult = "Error with O Field - Either the date does not exist or the syntax is incorrect";
				}
				else if (l_sReturnArgs == "T")
				{
					l_sResult = "Error with T Field - Either the User Type (also known as Keycard Type) does not exist or the syntax is incorrect";
				}
				else if (l_sReturnArgs == "U")
				{
					l_sResult = "Error with U Field - Either the User Group does not exist or the syntax is incorrect";
				}
				else if (l_sReturnArgs == "J")
				{
					l_sResult = "Error with J field";
				}
				else if (l_sReturnArgs == "S")
				{
					l_sResult = "Error with S field";
				}
				else if (l_sReturnArgs == "V")
				{
					l_sResult = "Error with V field";
				}
				else
				{
					l_sResult = "Unknown Result (" + l_sReturnArgs + ")";
				}
			}
			catch (Exception ex)
			{
				// l_sReturnArgs stays empty after an exception, so the method returns false and
				// the warning box shows the exception text, followed by the inner one if present.
				l_sResult = ex.Message;
				if (ex.InnerException != null)
				{
					l_sResult += ("\n\n" + ex.InnerException.Message);
				}
			}
			// Every non-success reply, and every exception caught above, reaches the user through
			// this box.
			if (l_sReturnArgs != "0")
			{
				MessageBox.Show(l_sResult + " !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			return l_sReturnArgs == "0";
		}

		/// <summary>
		/// PadRight adds NUL characters up to pLength but never truncates, so text longer than
		/// pLength comes back unchanged; a null pText throws.
		/// </summary>
		private static string addNullText(string pText, int pLength)
		{
			return pText.PadRight(pLength, Convert.ToChar(0));
		}

		/// <summary>
		/// The byte count comes from Marshal.SizeOf, so the explicit layouts fix the output length,
		/// for example 62 bytes for a register message.
		/// </summary>
		private static byte[] StructureToByteArray(object anything)
		{
			int size = Marshal.SizeOf(anything);
			IntPtr buffer = Marshal.AllocHGlobal(size);
			Marshal.StructureToPtr(anything, buffer, false);
			byte[] databuffer = new byte[size];
			Marshal.Copy(buffer, databuffer, 0, size);
			Marshal.FreeHGlobal(buffer);
			return databuffer;
		}

		/// <summary>
		/// Returns null when the array is shorter than the structure, and ignores any extra bytes.
		/// The second argument supplies only the size and type, not values, and the result is a new
		/// boxed instance.
		/// </summary>
		private static object ByteArrayToStructure(byte[] rawdatas, object anything)
		{
			int size = Marshal.SizeOf(anything);
			if (size > rawdatas.Length)
			{
				return null;
			}
			IntPtr buffer = Marshal.AllocHGlobal(size);
			Marshal.Copy(rawdatas, 0, buffer, size);
			object retobject = Marshal.PtrToStructure(buffer, anything.GetType());
			Marshal.FreeHGlobal(buffer);
			return retobject;
		}

		private static string getFunction(Functions pFunction)
		{
			string l_sResult = "";
			switch (pFunction)
			{
				case Functions.Connect: l_sResult = "connect"; break;
				case Functions.Disconnect: l_sResult = "disconnect"; break;
				case Functions.Wait: l_sResult = "wait"; break;
				case Functions.Register: l_sResult = "1"; break;
				case Functions.Unregister: l_sResult = "2"; break;
				case Functions.EncodeLocal: l_sResult = "3"; break;
				case Functions.EncodeRemote: l_sResult = "4"; break;
				case Functions.ReturnKeycode: l_sResult = "5"; break;
				case Functions.GetUsergroups: l_sResult = "6"; break;
				case Functions.GetDefaultUsergroup: l_sResult = "7"; break;
				case Functions.GetKeycardtypes: l_sResult = "8"; break;
				case Functions.GetDefaultKeycardtype: l_sResult = "9"; break;
				case Functions.GetPMSAddress: l_sResult = "10"; break;
				case Functions.ShutdownVision: l_sResult = "11"; break;
				case Functions.VerifyKeycode: l_sResult = "12"; break;
			}
			return l_sResult;
		}

		private static string getCommand(Commands pCommand)
		{
			string l_sResult = "";
			switch (pCommand)
			{
				case Commands.CheckInGuest: l_sResult = "A"; break;
				case Commands.CheckOutGuest: l_sResult = "B"; break;
				case Commands.ChangeGuestStatus: l_sResult = "C"; break;
				case Commands.ReplaceGuestCard: l_sResult = "D"; break;
				case Commands.VerifyGuestCard: l_sResult = "E"; break;
				case Commands.ReplaceGuesUserID: l_sResult = "F"; break;
				case Commands.PreCheckInGuest: l_sResult = "G"; break;
				case Commands.AddGuest: l_sResult = "H"; break;
				case Commands.CheckOutOldCheckInNew: l_sResult = "I"; break;
				case Commands.WriteToCard: l_sResult = "W"; break;
				case Commands.CheckOutAll: l_sResult = "!"; break;
			}
			return l_sResult;
		}

		private static void SetHeader(MessageCommands pCommand, ref SPMSifHdr hdr)
		{
			// Fixed sync words and version 1 start every header.
			hdr.ui32Synch1 = 0x55555555u;
			hdr.ui32Synch2 = 0xAAAAAAAAu;
			hdr.ui16Version = 1;
			hdr.ui32Cmd = (uint)pCommand;
			// The body size is the full message size minus the 18-byte header, for example 62 - 18
			// = 44 for register. For a command GetSize does not handle, 0 - 18 wraps as uint to
			// 4294967278.
			hdr.ui32BodySize = (uint)GetSize(pCommand);
			hdr.ui32BodySize -= (uint)Marshal.SizeOf(hdr);
		}

		/// <summary>
		/// Only register, unregister and encode remote have layouts here; every other command
		/// yields 0.
		/// </summary>
		private static int GetSize(MessageCommands pCommand)
		{
			int l_iResult = 0;
			switch (pCommand)
			{
				case MessageCommands.PMSifRegister:
					l_iResult = Marshal.SizeOf(new SPMSifRegisterMsg());
					break;
				case MessageCommands.PMSifUnregister:
					l_iResult = Marshal.SizeOf(new SPMSifUnregisterMsg());
					break;
				case MessageCommands.PMSifEncodeKcdRmt:
					l_iResult = Marshal.SizeOf(new SPMSifEncodeKcdRmtMsg());
					break;
			}
			return l_iResult;
		}
	}
}
