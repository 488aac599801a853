/*
 * Sends one ASCII string per call over a fresh TCP connection and returns everything the server
 * sends back until it closes its side, logging each exchange. SendData runs connect to set up the
 * shared mTcpClient and mNetStream fields, then writes, reads and calls CloseConnections. Any
 * exception on that path is logged through CloseConnections and leaves the reply empty. Logger
 * writes each entry on its own background thread to a text file under a Logs folder in the current
 * directory, retrying the file open when it is busy.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.IO;
using System.Threading;

namespace TCPClient {
	public class Client {
		private TcpClient mTcpClient;
		private NetworkStream mNetStream;
		private Logger mLogger;

		public string Host { get; set; }
		public int Port { get; set; }
		public bool Connected { get { return mTcpClient == null ? false : mTcpClient.Connected; } }

		public Client(string pHost, int pPort, string pLogFileName, string pLogSubFolder = "") {
			if (string.IsNullOrEmpty(pHost)) throw new ArgumentException("Host must be declared !");
			if (pPort <= 0) throw new ArgumentException("Port may not be <= 0 !");

			Host = pHost;
			Port = pPort;

			mLogger = new Logger(pLogFileName, pLogSubFolder);
		}

		public void WriteLog(string pMessage, Exception pEx = null) {
			mLogger.WriteLog(pMessage, pEx);
		}

		/// <summary>
		/// Timeouts are in milliseconds; with a debugger attached both become 0, which lets reads
		/// and writes wait indefinitely. The method throws on a failed connection or on a stream
		/// that cannot both read and write, so SendData ignores the returned value.
		/// </summary>
		private bool connect(int pReceiveTimeout = 5000, int pSendTimeout = 5000) {
			mTcpClient =
				new TcpClient(AddressFamily.InterNetwork) {
					ReceiveTimeout = System.Diagnostics.Debugger.IsAttached ? 0 : pReceiveTimeout,
					SendTimeout = System.Diagnostics.Debugger.IsAttached ? 0 : pSendTimeout,
					ReceiveBufferSize = 1024,
					SendBufferSize = 1024
				};

			mTcpClient.Connect(Host, Port);
			if (!mTcpClient.Connected) {
				throw new Exception(string.Format("Connection to {0}:{1} Failed !", Host, Port));
			}

			mNetStream = mTcpClient.GetStream();
			if (!mNetStream.CanWrite || !mNetStream.CanRead) {
				if (!mNetStream.CanWrite) throw new Exception("You cannot write data to this stream.");
				if (!mNetStream.CanRead) throw new Exception("You cannot read data from this stream.");
			}

			return mTcpClient.Connected;
		}

		public string SendData(string pString) {
			string reply = string.Empty;
			try {
				// These arguments give a receive timeout of 3600000 ms (one hour) and a send
				// timeout of 120000 ms (two minutes).
				connect(3600000, 120000);

				byte[] Sent = Encoding.ASCII.GetBytes(pString);
				mNetStream.Write(Sent, 0, Sent.Length);
				mLogger.WriteLog("SENT (" + formatBytes(Sent) + ") : " + pString);

				byte[] ReadBuffer = new byte[mTcpClient.ReceiveBufferSize];
				int BytesRead = 0;
				using (var ms = new MemoryStream()) {
					// Read returns 0 only when the server closes the connection. A server that
					// keeps it open makes Read block until the receive timeout throws, which sends
					// control to the catch block and returns an empty reply.
					while ((BytesRead = mNetStream.Read(ReadBuffer, 0, ReadBuffer.Length)) > 0) {
						ms.Write(ReadBuffer, 0, BytesRead);
					}

					if (ms.Length > 0) {
						reply = Encoding.ASCII.GetString(ms.ToArray(), 0, (int)ms.Length);
					}
				}

				// The logged size is taken from ReadBuffer, the buffer holding the last chunk
				// read, after trailing zero bytes are trimmed.
				mLogger.WriteLog("RECIEVED (" + formatBytes(ReadBuffer) + ") : " + reply);
				CloseConnections();

			} catch (Exception ex) {
				CloseConnections(ex);
			}

			return reply;
		}

		/// <summary>
		/// Closes the stream before the client. The fields are not reset to null, so a later
		/// SendData must call connect again.
		/// </summary>
		public void CloseConnections(Exception ex = null) {
			if (ex != null) {
				mLogger.WriteLog(ex.GetType().ToString(), ex);
			}

			if (mNetStream != null) {
				mNetStream.Close();
			}
			if (mTcpClient != null) {
				mTcpClient.Close();
			}
		}

		private enum Size {
			KB = 1024,
			MB = 1048576,
			GB = 1073741824
		}

		/// <summary>
		/// Scans back from the end to the last non-zero byte and copies up to it. For example,
		/// {65,0,0} gives {65}, an all-zero array gives an empty one, and an empty input is
		/// returned as is.
		/// </summary>
		private byte[] removeNullBytes(byte[] pBytes) {
			if (pBytes.Length == 0) {
				return pBytes;
			}

			int i = pBytes.Length - 1;
			while (pBytes[i] == 0) {
				--i;
				if (i < 0) {
					return new byte[0];
				}
			}

			byte[] NewBytes = new byte[i + 1];
			Array.Copy(pBytes, NewBytes, i + 1);
			return NewBytes;
		}

		/// <summary>
		/// Picks the largest unit the length reaches and shows at most four decimals. For example,
		/// 1536 bytes gives 1536/1024 = 1.5, shown as "1.5 KB", while 300 bytes gives "300 Bytes".
		/// </summary>
		private string formatBytes(byte[] pBytes) {
			pBytes = removeNullBytes(pBytes);

			double Length = pBytes.Length;
			string FormatedString = string.Empty;
			if (Length >= (int)Size.GB) {
				FormatedString = string.Format("{0:##.####}", Length / (int)Size.GB) + " GB";
			} else if (Length >= (int)Size.MB) {
				FormatedString = string.Format("{0:##.####}", Length / (int)Size.MB) + " MB";
			} else if (Length >= (int)Size.KB) {
				FormatedString = string.Format("{0:##.####}", Length / (int)Size.KB) + " KB";
			} else {
				FormatedString = string.Format("{0}", Length) + " Bytes";
			}

			return FormatedString;
		}
	}

	internal class Logger {
		private string mDirectoryPath;
		private string mFileName;
		/// <summary>
		/// Static, so one lock serialises file writes across all Logger instances in the process.
		/// </summary>
		private static readonly object locker = new object();

		public Logger(string pFileName, string pSubFolder = "") {
			mFileName = string.IsNullOrEmpty(pFileName) ? "log" : pFileName;
			mDirectoryPath = System.Environment.CurrentDirectory + "\\Logs";
			if (!string.IsNullOrEmpty(pSubFolder)) {
				mDirectoryPath += "\\" + pSubFolder;
			}
		}

		public void WriteLog(string pMessage, Exception pEx = null) {
			// Returns at once without waiting for the write. Entries may therefore reach the file
			// out of call order, and background threads end with the process, possibly before
			// writing.
			new Thread(() => { writeLog(pMessage, pEx); }) {
				Priority = ThreadPriority.Normal,
				IsBackground = true
			}.Start();
		}

		/// <summary>
		/// Parts of the exception are appended only when present. Every failure is swallowed and
		/// reported as false, a result the calling thread discards.
		/// </summary>
		private bool writeLog(string pMessage, Exception pEx = null) {

			try {
				string Message = pMessage;
				string MethodName = string.Empty;
				string FileName = mFileName;

				if (pEx != null) {
					if (!string.IsNullOrEmpty(pEx.Source)) {
						Message += Environment.NewLine + "Source: " + pEx.Source;
					}
					if (pEx.TargetSite != null && !string.IsNullOrEmpty(pEx.TargetSite.Name)) {
						MethodName = pEx.TargetSite.Name;
						Message += Environment.NewLine + "MethodName: " + MethodName;
					}
					if (!string.IsNullOrEmpty(pEx.Message)) {
						Message += Environment.NewLine + "Message:\t" + pEx.Message;
					}
					if (!string.IsNullOrEmpty(pEx.StackTrace)) {
						Message += Environment.NewLine + "StackTrace:\t" + pEx.StackTrace;
					}
					if (pEx.InnerException != null) {
						if (!string.IsNullOrEmpty(pEx.InnerException.Message)) {
							Message += Environment.NewLine + "InnerExceptionMessage:\t" + pEx.InnerException.Message;
						}
						if (!string.IsNullOrEmpty(pEx.InnerException.StackTrace)) {
							Message += Environment.NewLine + "InnerExceptionStackTrace:\t" + pEx.InnerException.StackTrace;
						}
					}
				}

				if (!Directory.Exists(mDirectoryPath)) {
					Directory.CreateDirectory(mDirectoryPath);
				}

				lock (locker) {
					// If waitForFile returns null, constructing the StreamWriter throws, the catch
					// returns false, and the entry is dropped.
					using (FileStream fs = waitForFile(mDirectoryPath + "\\" + FileName + ".txt", FileMode.Append, FileAccess.Write, FileShare.Read, 10)) {
						using (StreamWriter writer = new StreamWriter(fs)) {
							writer.WriteLine(DateTime.Now.ToString());
							writer.WriteLine(Message);
							writer.WriteLine("====================");
						}
					}
				}
			} catch {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Makes up to pTryCount attempts, defaulting to 10 when the count is not positive, and
		/// sleeps 50 ms after each IOException, so 10 attempts wait about 500 ms in total. Other
		/// exception types propagate to the caller.
		/// </summary>
		private FileStream waitForFile(string pFullPath, FileMode pMode, FileAccess pAccess, FileShare pShare, int pTryCount) {
			if (pTryCount <= 0) {
				pTryCount = 10;
			}

			for (int i = 0; i < pTryCount; i++) {
				FileStream fs = null;
				try {
					fs = new FileStream(pFullPath, pMode, pAccess, pShare);
					return fs;
				} catch (IOException) {
					if (fs != null) {
						fs.Dispose();
					}
					Thread.Sleep(50);
				}
			}

			return null;
		}
	}
}
