// Stand-in for the common tools library's UdpConnection (IxberelCommonTools): a UDP socket bound
// to a local port that sends binary messages to one destination.
using System.Net;
using System.Net.Sockets;

namespace IxberelCommonTools
{
    public class UdpConnection
    {
        private UdpClient _client;
        private IPEndPoint _destination;

        public void StartConnection(int localPort)
        {
            StopConnection();
            _client = new UdpClient(localPort);
        }

        public void SetDestination(string host, int port)
        {
            _destination = new IPEndPoint(IPAddress.Parse(host), port);
        }

        public void StopConnection()
        {
            _client?.Close();
            _client = null;
        }

        public void SendMessageBinary(byte[] message)
        {
            _client?.Send(message, message.Length, _destination);
        }
    }
}
