/*
 * A disposable TCP connection with async connect and send, a Stop call, and events for connection
 * state and received byte arrays.
 */
using System;
using System.Threading.Tasks;

namespace GasDetectionTraining.Platform
{
    public interface ITcpConnection : IDisposable
    {
        event Action Connected;
        event Action ConnectionFailed;
        event Action ConnectionClosed;
        event Action<byte[]> ReceivedData;
        Task<bool> ConnectAsync(string host, int port);
        Task SendAsync(byte[] data);
        void Stop();
    }
}
