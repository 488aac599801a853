// Stand-in for a door-lock key-card encoder reached over TCP (SuhVingCardInterface):
// - Vision: VingCard Vision PMS interface. Each message is an 18-byte header (sync 0x55555555, 0xAAAAAAAA,
//   version 1, command, body size; little-endian, packed) and a body. Register (1) and Unregister (2) come back
//   with nRet = 0 in their last 4 bytes; a remote encode (4) comes back with the result code ("0") at the start
//   of its data field (offset 19).
// - Salto: Salto PMS interface. ENQ frame 02 05 03 0D is answered with ACK 06; a card frame (02 ... 03 0D) is
//   answered with the frame itself (it holds "CN": card encoded), or with SaltoReply when that is set.
// - Adel, Miwa, HotelTronix: the one-line protocol of their interface classes (SuhVingCardInterface KeyCardLineInterface): the fields
//   joined by '|' and ended by CR LF, the check-in command first (Adel "I", 9 fields; Miwa "CI", 6; HotelTronix
//   "CHECKIN", 7); answered with a line "0" (card cut), or with the error text for another command or field count.
// Every message received is kept in Received, in order, for the caller to check; each card cut is written to the
// console as one line (provider, room, dates and guest as the message holds them).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace KeyCardEncoders
{
    public enum EncoderKind { Vision, Salto, Adel, Miwa, HotelTronix }

    public class EncoderStandIn : IDisposable
    {
        private readonly TcpListener mListener;
        private readonly Thread mThread;
        private volatile bool mStopped;

        public EncoderKind Kind { get; private set; }
        public int Port { get; private set; }
        public readonly List<byte[]> Received = new List<byte[]>();
        /// <summary>Vision: the result code put in the answer to an encode.</summary>
        public string VisionEncodeResult = "0";
        /// <summary>Salto: an answer frame to send instead of the echo, e.g. "ES" for a syntax error.</summary>
        public string SaltoReply = null;

        public EncoderStandIn(EncoderKind pKind, int pPort = 0)
        {
            Kind = pKind;
            mListener = new TcpListener(IPAddress.Loopback, pPort);
            mListener.Start();
            Port = ((IPEndPoint)mListener.LocalEndpoint).Port;
            mThread = new Thread(Serve) { IsBackground = true };
            mThread.Start();
        }

        private void Serve()
        {
            while (!mStopped)
            {
                Socket client;
                try { client = mListener.AcceptSocket(); }
                catch { return; }
                try
                {
                    if (Kind == EncoderKind.Vision) ServeVision(client);
                    else if (Kind == EncoderKind.Salto) ServeSalto(client);
                    else ServeLine(client);
                }
                catch (SocketException) { }
                catch (ObjectDisposedException) { }
                finally { client.Close(); }
            }
        }

        private void Keep(byte[] message)
        {
            lock (Received) Received.Add(message);
        }

        /// <summary>Writes the card that was cut: one line a card.</summary>
        private void Cut(string pRoom, string pFrom, string pTo, string pGuest)
        {
            Console.WriteLine(Kind + " card cut: room " + pRoom + ", from " + pFrom + " to " + pTo + ", " + pGuest);
        }

        private static bool ReadExactly(Socket s, byte[] buffer, int offset, int count)
        {
            while (count > 0)
            {
                int n = s.Receive(buffer, offset, count, SocketFlags.None);
                if (n <= 0) return false;
                offset += n; count -= n;
            }
            return true;
        }

        private void ServeVision(Socket client)
        {
            while (true)
            {
                byte[] header = new byte[18];
                if (!ReadExactly(client, header, 0, 18)) return;
                if (BitConverter.ToUInt32(header, 0) != 0x55555555u || BitConverter.ToUInt32(header, 4) != 0xAAAAAAAAu) return;
                uint cmd = BitConverter.ToUInt32(header, 10);
                int bodySize = (int)BitConverter.ToUInt32(header, 14);
                byte[] message = new byte[18 + bodySize];
                Array.Copy(header, message, 18);
                if (!ReadExactly(client, message, 18, bodySize)) return;
                Keep(message);

                byte[] answer = (byte[])message.Clone();
                if (cmd == 1 || cmd == 2)
                    Array.Copy(BitConverter.GetBytes(0), 0, answer, answer.Length - 4, 4);
                else if (cmd == 4)
                {
                    Array.Clear(answer, 19, 512);
                    byte[] code = Encoding.ASCII.GetBytes(VisionEncodeResult);
                    Array.Copy(code, 0, answer, 19, code.Length);
                    if (VisionEncodeResult == "0")
                        CutVision(Encoding.ASCII.GetString(message, 19, 512).TrimEnd('\0'));
                }
                client.Send(answer);
            }
        }

        private void ServeSalto(Socket client)
        {
            List<byte> frame = new List<byte>();
            byte[] buffer = new byte[1024];
            while (true)
            {
                int n = client.Receive(buffer);
                if (n <= 0) return;
                for (int i = 0; i < n; i++) frame.Add(buffer[i]);
                // A frame ends with ETX CR.
                if (frame.Count < 2 || frame[frame.Count - 2] != 0x03 || frame[frame.Count - 1] != 0x0D) continue;
                byte[] message = frame.ToArray();
                frame.Clear();
                Keep(message);
                if (message.Length == 4 && message[1] == 0x05)
                    client.Send(new byte[] { 0x06 });
                else if (SaltoReply != null)
                {
                    List<byte> reply = new List<byte> { 0x02 };
                    reply.AddRange(Encoding.ASCII.GetBytes(SaltoReply));
                    reply.Add(0x03); reply.Add(0x0D);
                    client.Send(reply.ToArray());
                }
                else
                {
                    CutSalto(Encoding.GetEncoding(437).GetString(message, 1, message.Length - 3));
                    client.Send(message);
                }
            }
        }

        /// <summary>The encode's data field: encoder address and command, then fields of char 30 each led by its letter.</summary>
        private void CutVision(string pData)
        {
            Dictionary<char, string> fields = new Dictionary<char, string>();
            foreach (string field in pData.Split((char)30))
                if (field.Length > 0 && !fields.ContainsKey(field[0])) fields[field[0]] = field.Substring(1);
            Func<char, string> get = c => fields.ContainsKey(c) ? fields[c] : "";
            Cut(get('R'), get('D'), get('O'), "guest " + (get('F') + " " + get('N')).Trim());
        }

        /// <summary>The card frame's fields (separator 179): CN, encoder, E, room, ..., ETA at 9, ETD at 10, operator at 11.</summary>
        private void CutSalto(string pFrame)
        {
            string[] fields = pFrame.Split('\u2502');
            if (fields.Length < 12)
                Console.WriteLine("Salto card cut: " + pFrame);
            else
                Cut(fields[3], fields[9], fields[10], "operator " + fields[11]);
        }

        private void ServeLine(Socket client)
        {
            List<byte> line = new List<byte>();
            byte[] buffer = new byte[1024];
            while (true)
            {
                int n = client.Receive(buffer);
                if (n <= 0) return;
                for (int i = 0; i < n; i++) line.Add(buffer[i]);
                if (line[line.Count - 1] != (byte)'\n') continue;
                byte[] message = line.ToArray();
                line.Clear();
                Keep(message);
                client.Send(Encoding.ASCII.GetBytes(CutLine(Encoding.ASCII.GetString(message).TrimEnd('\r', '\n')) + "\r\n"));
            }
        }

        /// <summary>Cuts the card of one check-in line and answers "0", or answers what is wrong with the line.</summary>
        private string CutLine(string pLine)
        {
            string[] f = pLine.Split('|');
            string command = Kind == EncoderKind.Adel ? "I" : Kind == EncoderKind.Miwa ? "CI" : "CHECKIN";
            int count = Kind == EncoderKind.Adel ? 9 : Kind == EncoderKind.Miwa ? 6 : 7;
            if (f[0] != command)
                return "Unknown command " + f[0];
            if (f.Length != count)
                return "Expected " + count + " fields, got " + f.Length;
            if (Kind == EncoderKind.Adel)
                Cut(f[2], f[5], f[6], "guest " + (f[7] + " " + f[8]).Trim() + ", user group " + f[3] + ", card type " + f[4]);
            else if (Kind == EncoderKind.Miwa)
                Cut(f[2], f[3], f[4], "guest " + f[5].Trim() + ", encoder " + f[1]);
            else
                Cut(f[1], f[2], f[3], "guest " + (f[4] + " " + f[5]).Trim() + ", reservation " + f[6]);
            return "0";
        }

        public void Dispose()
        {
            mStopped = true;
            mListener.Stop();
        }

        /// <summary>Runs an encoder by hand: KeyCardEncoders.exe vision|salto|adel|miwa|hoteltronix [port]</summary>
        public static void Main(string[] args)
        {
            EncoderKind kind = args.Length > 0 ? (EncoderKind)Enum.Parse(typeof(EncoderKind), args[0], true) : EncoderKind.Vision;
            int port = args.Length > 1 ? Convert.ToInt32(args[1]) : 3015;
            using (var encoder = new EncoderStandIn(kind, port))
            {
                Console.WriteLine(kind + " encoder stand-in on 127.0.0.1:" + encoder.Port + "; Enter stops it.");
                Console.ReadLine();
            }
        }
    }
}
