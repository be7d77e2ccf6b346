/*
 * Listens on every local IPv4 address at a port and wraps each accepted client in a TcpConnection,
 * whose read loop starts before NewConnection is raised. The accept loop runs until Stop stops the
 * listener; the pending accept then ends with one of the two exceptions caught, which ends the
 * loop quietly.
 */
using System;
using System.Net;
using System.Net.Sockets;
using GasDetectionTraining.Platform;
using Xamarin.Forms;

[assembly: Dependency(typeof(GasDetectionTraining.Droid.TcpListener))]

namespace GasDetectionTraining.Droid
{
    /// <summary>
    /// Accepts stream connections on a port and raises NewConnection for each client.
    /// </summary>
    public class TcpListener : ITcpListener
    {
        private System.Net.Sockets.TcpListener _listener;

        public event Action<ITcpConnection> NewConnection;

        public void Listen(int port)
        {
            var listener = new System.Net.Sockets.TcpListener(IPAddress.Any, port);
            // ReuseAddress is set before Start so the port can be bound again soon after an
            // earlier listener on it closed.
            listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listener.Start();
            _listener = listener;
            Accept(listener);
        }

        private async void Accept(System.Net.Sockets.TcpListener listener)
        {
            try
            {
                while (true)
                {
                    NewConnection?.Invoke(new TcpConnection(await listener.AcceptTcpClientAsync()));
                }
            }
            catch (ObjectDisposedException)
            {
            }
            catch (SocketException)
            {
            }
        }

        public void Stop()
        {
            _listener?.Stop();
            _listener = null;
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
