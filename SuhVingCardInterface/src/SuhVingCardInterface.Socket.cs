using System;
using System.Net.Sockets;
using System.Text;
using JalvaVel;
using BelraBex;

namespace SuhVingCardInterface
{
	using JalvaVel.LordaliaWCF;
	public partial class SuhVingCardInterface
	{
		/// <summary>
		/// Talks to the VingCard Vision PMS interface on KeyCardHostName:KeyCardPortNumber. Connect and Disconnect open
		/// and close mSocket; Register, Unregister and EncodeRemote send their message structure and return the
		/// encoder's answer code ("0" is success). pArgs holds the values sendData joined with char 30.
		/// </summary>
		private static unsafe string sendDataToSocket(Functions pFunction, string pArgs)
		{
			string[] l_Args = pArgs.Split(Convert.ToChar(30));
			switch (pFunction)
			{
				case Functions.Connect:
					mSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
					mSocket.ReceiveTimeout = 120000;
					mSocket.Connect(SdlCache.Interfaces.KeyCardHostName, SdlCache.Interfaces.KeyCardPortNumber);
					return "0";

				case Functions.Disconnect:
					if (mSocket != null)
					{
						if (mSocket.Connected)
							mSocket.Shutdown(SocketShutdown.Both);
						mSocket.Close();
						mSocket = null;
					}
					return "0";

				case Functions.Register:
					// l_Args[0] is the function code, then licence and application name.
					SPMSifRegisterMsg l_Register = new SPMSifRegisterMsg();
					SetHeader(MessageCommands.PMSifRegister, ref l_Register.Header);
					copyText(addNullText(l_Args.Length > 1 ? l_Args[1] : "", 20), l_Register.szLisence, 20);
					copyText(addNullText(l_Args.Length > 2 ? l_Args[2] : "", 20), l_Register.szApplName, 20);
					l_Register = (SPMSifRegisterMsg)exchange(l_Register);
					return l_Register.nRet.ToString();

				case Functions.Unregister:
					SPMSifUnregisterMsg l_Unregister = new SPMSifUnregisterMsg();
					SetHeader(MessageCommands.PMSifUnregister, ref l_Unregister.Header);
					l_Unregister = (SPMSifUnregisterMsg)exchange(l_Unregister);
					return l_Unregister.nRet.ToString();

				case Functions.EncodeRemote:
					// The data field is the encoder address and the check-in command code, then the fields.
					SPMSifEncodeKcdRmtMsg l_Encode = new SPMSifEncodeKcdRmtMsg();
					SetHeader(MessageCommands.PMSifEncodeKcdRmt, ref l_Encode.Header);
					copyText(getVingCardID() + getCommand(Commands.CheckInGuest) + Convert.ToChar(30).ToString() + pArgs, l_Encode.Data, 511);
					SdlUser l_Staff = SdlCache.ActiveUser;
					if (l_Staff != null)
					{
						copyText(l_Staff.UserID.ToString(), l_Encode.szOpID, 9);
						copyText(l_Staff.Firstname ?? "", l_Encode.szOpFirst, 15);
						copyText(l_Staff.Lastname ?? "", l_Encode.szOpLast, 15);
					}
					l_Encode = (SPMSifEncodeKcdRmtMsg)exchange(l_Encode);
					// The answer code is the data field's text up to the first NUL or separator.
					StringBuilder l_Code = new StringBuilder();
					for (int i = 0; i < 512 && l_Encode.Data[i] != 0 && l_Encode.Data[i] != 30; i++)
						l_Code.Append((char)l_Encode.Data[i]);
					return l_Code.ToString();
			}
			return "3";  // Illegal Command Code
		}

		/// <summary>ASCII text into a fixed byte field, cut to pMax bytes.</summary>
		private static unsafe void copyText(string pText, byte* pField, int pMax)
		{
			byte[] l_Bytes = Encoding.ASCII.GetBytes(pText);
			for (int i = 0; i < l_Bytes.Length && i < pMax; i++)
				pField[i] = l_Bytes[i];
		}

		/// <summary>Sends one message structure on mSocket and reads the encoder's answer of the same structure.</summary>
		private static object exchange(object pMessage)
		{
			if (mSocket == null)
				throw new Exception("Not connected to the VingCard encoder");
			byte[] l_Send = StructureToByteArray(pMessage);
			mSocket.Send(l_Send);
			byte[] l_Answer = new byte[l_Send.Length];
			int l_Read = 0;
			while (l_Read < l_Answer.Length)
			{
				int n = mSocket.Receive(l_Answer, l_Read, l_Answer.Length - l_Read, SocketFlags.None);
				if (n <= 0)
					throw new Exception("The VingCard encoder closed the connection");
				l_Read += n;
			}
			return ByteArrayToStructure(l_Answer, pMessage);
		}
	}
}
