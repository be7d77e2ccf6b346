/*
 * Wraps one TcpClient for the shared code, made either by ConnectAsync or handed in by the
 * listener. In both cases a background read loop raises ReceivedData for each chunk read, then
 * ConnectionClosed when the stream ends or fails. The _client field marks the live connection.
 * Stop clears it before disposing, and the read loop compares its own client with the field to
 * tell a close it caused from one it only saw. ConnectAsync stops any earlier connection first.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;
using GasDetectionTraining.Platform;
using Xamarin.Forms;

[assembly: Dependency(typeof(GasDetectionTraining.Droid.TcpConnection))]

namespace GasDetectionTraining.Droid
{
    /// <summary>
    /// One stream connection; ReceivedData gets the bytes in the pieces the socket delivers, and
    /// ConnectionClosed is raised when the peer closes it.
    /// </summary>
    public class TcpConnection : ITcpConnection
    {
        private TcpClient _client;

        public event Action Connected;
        public event Action ConnectionFailed;
        public event Action ConnectionClosed;
        public event Action<byte[]> ReceivedData;

        public TcpConnection()
        {
        }

        internal TcpConnection(TcpClient client)
        {
            _client = client;
            Receive(client);
        }

        public async Task<bool> ConnectAsync(string host, int port)
        {
            Stop();
            var client = new TcpClient();
            try
            {
                await client.ConnectAsync(host, port);
            }
            catch (SocketException)
            {
                // A failed connect raises ConnectionFailed and leaves _client null. Only
                // SocketException is caught, so other errors reach the awaiting caller.
                client.Dispose();
                ConnectionFailed?.Invoke();
                return false;
            }
            _client = client;
            Connected?.Invoke();
            Receive(client);
            return true;
        }

        private async void Receive(TcpClient client)
        {
            var buffer = new byte[4096];
            try
            {
                var stream = client.GetStream();
                int read;
                while ((read = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
                {
                    // Passes a copy of just the bytes read, because buffer is reused by the next
                    // read: with 10 bytes read the handler gets a 10-byte array.
                    ReceivedData?.Invoke(buffer.Take(read).ToArray());
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            catch (InvalidOperationException)
            {
            }
            // A connection that Stop ended is not reported as closed by the peer.
            if (_client == client)
            {
                _client = null;
                client.Dispose();
                ConnectionClosed?.Invoke();
            }
        }

        /// <summary>
        /// Data for a connection that is closed or breaks while sending is dropped.
        /// </summary>
        public async Task SendAsync(byte[] data)
        {
            // Read once into a local so that Stop nulling the field cannot come between the check
            // and the write.
            var client = _client;
            try
            {
                if (client != null)
                {
                    await client.GetStream().WriteAsync(data, 0, data.Length);
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            catch (InvalidOperationException)
            {
            }
        }

        public void Stop()
        {
            var client = _client;
            _client = null;
            client?.Dispose();
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
