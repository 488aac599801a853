/*
 * Tests TCPClient.Client.SendData over loopback. In the first test a listener reads one request,
 * writes a fixed reply and closes. In the second, the port's listener has already stopped, so
 * nothing answers.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace Suite.Tests
{
    public class TCPClientTests
    {
        [Fact]
        public void SendData_SendsTheRequestAndReadsTheReplyUntilThePeerCloses()
        {
            // Port 0 lets the operating system choose a free port, which is read back on the next
            // lines.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            string received = null;
            Task server = Task.Run(() => {
                // The using block closes the peer after it writes, which is what ends the client's
                // read of the reply.
                using (TcpClient peer = listener.AcceptTcpClient())
                {
                    NetworkStream stream = peer.GetStream();
                    byte[] buffer = new byte[1024];
                    // A single Read of up to 1024 bytes is expected to return the whole short
                    // request.
                    int n = stream.Read(buffer, 0, buffer.Length);
                    received = Encoding.ASCII.GetString(buffer, 0, n);
                    byte[] reply = Encoding.ASCII.GetBytes("<VERSION>1.2.3<EOF>");
                    stream.Write(reply, 0, reply.Length);
                }
            });

            var client = new TCPClient.Client("127.0.0.1", port, "tcpclient-test.txt", "Tests");
            string answer = client.SendData("<VERSION><EOF>");

            // Waits up to five seconds so that received has been set before it is checked.
            server.Wait(5000);
            listener.Stop();
            Assert.Equal("<VERSION><EOF>", received);
            Assert.Equal("<VERSION>1.2.3<EOF>", answer);
        }

        [Fact]
        public void SendData_AnswersEmptyWhenNothingListens()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            // Stopping at once leaves the port with no listener; SendData must then answer an
            // empty string rather than throw.
            listener.Stop();

            var client = new TCPClient.Client("127.0.0.1", port, "tcpclient-test.txt", "Tests");
            Assert.Equal("", client.SendData("<ACC><EOF>"));
        }
    }
}
