/*
 * Sets up one UDP socket bound to the port on every local IPv4 address, so it both sends to the
 * target and receives whatever reaches that port, including its own and other devices' datagrams.
 * Start picks multicast or broadcast from the first byte of the address. It keeps the target
 * endpoint for SendAsync and starts a read loop that raises ReceivedData with each sender's
 * address and payload until Stop closes the socket.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using GasDetectionTraining.Platform;
using Xamarin.Forms;

[assembly: Dependency(typeof(GasDetectionTraining.Droid.UdpBroadcaster))]

namespace GasDetectionTraining.Droid
{
    /// <summary>
    /// Sends datagrams to an address and port and receives those sent to that port: it joins the
    /// group of a multicast address, and enables broadcast for any other address.
    /// </summary>
    public class UdpBroadcaster : IUdpBroadcaster
    {
        private UdpClient _client;
        private IPEndPoint _target;

        public bool IsStarted => _client != null;

        public event Action<string, byte[]> ReceivedData;

        public void Start(string ip, int port)
        {
            var address = IPAddress.Parse(ip);
            var client = new UdpClient(AddressFamily.InterNetwork);
            // ReuseAddress is set before Bind so other sockets can share the port.
            client.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            client.Client.Bind(new IPEndPoint(IPAddress.Any, port));
            if (address.GetAddressBytes()[0] >= 224 && address.GetAddressBytes()[0] <= 239)
            {
                client.JoinMulticastGroup(address);
            }
            else
            {
                client.EnableBroadcast = true;
            }
            _target = new IPEndPoint(address, port);
            _client = client;
            Receive(client);
        }

        /// <summary>
        /// Raises ReceivedData with the sender's address for each datagram, until stopped.
        /// </summary>
        private async void Receive(UdpClient client)
        {
            try
            {
                while (true)
                {
                    var result = await client.ReceiveAsync();
                    ReceivedData?.Invoke(result.RemoteEndPoint.Address.ToString(), result.Buffer);
                }
            }
            catch (ObjectDisposedException)
            {
            }
            catch (SocketException)
            {
            }
        }

        public async Task SendAsync(byte[] data)
        {
            var client = _client;
            if (client != null)
            {
                await client.SendAsync(data, data.Length, _target);
            }
        }

        public void Stop()
        {
            _client?.Close();
            _client = null;
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
