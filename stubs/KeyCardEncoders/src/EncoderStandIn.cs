// Stand-in for a door-lock key-card encoder reached over TCP (017_SuhVingCardInterface):
// - Vision: VingCard Vision PMS interface. Each message is an 18-byte header (sync 0x55555555, 0xAAAAAAAA,
//   version 1, command, body size; little-endian, packed) and a body. Register (1) and Unregister (2) come back
//   with nRet = 0 in their last 4 bytes; a remote encode (4) comes back with the result code ("0") at the start
//   of its data field (offset 19).
// - Salto: Salto PMS interface. ENQ frame 02 05 03 0D is answered with ACK 06; a card frame (02 ... 03 0D) is
//   answered with the frame itself (it holds "CN": card encoded), or with SaltoReply when that is set.
// Every message received is kept in Received, in order, for the caller to check.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace KeyCardEncoders
{
    public enum EncoderKind { Vision, Salto }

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
                    if (Kind == EncoderKind.Vision) ServeVision(client); else ServeSalto(client);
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
                    client.Send(message);
            }
        }

        public void Dispose()
        {
            mStopped = true;
            mListener.Stop();
        }

        /// <summary>Runs an encoder by hand: KeyCardEncoders.exe vision|salto [port]</summary>
        public static void Main(string[] args)
        {
            EncoderKind kind = args.Length > 0 && args[0].ToLower() == "salto" ? EncoderKind.Salto : EncoderKind.Vision;
            int port = args.Length > 1 ? Convert.ToInt32(args[1]) : 3015;
            using (var encoder = new EncoderStandIn(kind, port))
            {
                Console.WriteLine(kind + " encoder stand-in on 127.0.0.1:" + encoder.Port + "; Enter stops it.");
                Console.ReadLine();
            }
        }
    }
}
