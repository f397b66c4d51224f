using System.IO;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Welsarex.Core.Network
{
    /// <summary>
    /// A TCP text client that never blocks its caller: Connect starts connecting in the background
    /// and each line is sent, in order, once the connection stands. If connecting or sending fails,
    /// later lines are dropped.
    /// </summary>
    public class LateBindingTcpClient
    {
        private readonly TcpClient client = new TcpClient();
        private Task<StreamWriter> writer;

        public void Connect(string host, int port)
        {
            lock (client)
            {
                writer = client.ConnectAsync(host, port).ContinueWith(t =>
                {
                    t.Wait();
                    return new StreamWriter(client.GetStream()) { AutoFlush = true };
                });
            }
        }

        public void WriteLine(string line)
        {
            lock (client)
            {
                writer = writer.ContinueWith(t =>
                {
                    t.Result.WriteLine(line);
                    return t.Result;
                });
            }
        }
    }
}
