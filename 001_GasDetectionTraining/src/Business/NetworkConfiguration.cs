/*
 * Shared network settings: the multicast group, which can be overridden with MULTICAST_IP, its
 * port, and the timeouts StudentModule uses.
 */
using System;

namespace GasDetectionTraining.Business
{
    public static class NetworkConfiguration
    {
        public static readonly string MulticastIp = Environment.GetEnvironmentVariable("MULTICAST_IP") ?? "239.2.3.4";
        public static readonly int MulticastPort = 5454;
        public static readonly int AnnouncementInterval = 3000; 
        /// <summary>
        /// Listed sessions that send no announcement for longer than this are dropped.
        /// </summary>
        public static readonly TimeSpan SessionLifetime = TimeSpan.FromSeconds(5);
        /// <summary>
        /// How long an active training may stay disconnected and silent before it is stopped.
        /// </summary>
        public static readonly TimeSpan ActiveSessionLifetime = TimeSpan.FromMinutes(5);
    }
}
