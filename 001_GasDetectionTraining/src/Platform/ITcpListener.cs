/*
 * Listens on a port and hands new connections out through an event.
 */
using System;

namespace GasDetectionTraining.Platform
{
    public interface ITcpListener : IDisposable
    {
        event Action<ITcpConnection> NewConnection;
        void Listen(int port);
        void Stop();
    }
}
