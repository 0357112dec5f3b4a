// Stands in for ESCPOS_NET's NetworkPrinter (ESC/POS printer library, not served here): writes bytes to a printer over TCP at ip:port.
using System;
using System.IO;
using System.Net.Sockets;

namespace ESCPOS_NET
{
    public class NetworkPrinter : IDisposable
    {
        private readonly string _ip;
        private readonly int _port;
        private readonly bool _reconnectOnTimeout;
        private TcpClient _client;

        public NetworkPrinter(string ipAddress, int port, bool reconnectOnTimeout)
        {
            _ip = ipAddress;
            _port = port;
            _reconnectOnTimeout = reconnectOnTimeout;
            Connect();
        }

        public void Write(byte[] bytes)
        {
            try
            {
                Send(bytes);
            }
            catch (IOException) when (_reconnectOnTimeout)
            {
                // The connection dropped: open a new one and send the bytes once more.
                _client.Dispose();
                Connect();
                Send(bytes);
            }
        }

        public void Dispose()
        {
            _client?.Dispose();
        }

        private void Connect()
        {
            _client = new TcpClient(_ip, _port);
        }

        private void Send(byte[] bytes)
        {
            var stream = _client.GetStream();
            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();
        }
    }
}
