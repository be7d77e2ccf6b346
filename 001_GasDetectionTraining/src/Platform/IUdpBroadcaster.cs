/*
 * A disposable UDP sender and receiver started on an address and port; received data arrives with
 * a string beside the bytes.
 */
using System;
using System.Threading.Tasks;

namespace GasDetectionTraining.Platform
{
    public interface IUdpBroadcaster : IDisposable
    {
        bool IsStarted { get; }
        event Action<string, byte[]> ReceivedData;
        void Start(string ip, int port);
        Task SendAsync(byte[] data);
        void Stop();
    }
}
