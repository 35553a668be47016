/*
 * Pings an address synchronously and returns the reply status, or IPStatus.Unknown when the send
 * throws a PingException or an ObjectDisposedException.
 */
using System;
using System.Net.NetworkInformation;

namespace Evrelin.Scale.Avalonia.Helpers {
    public static class NetworkAvailabilityHelper {
        /// <summary>
        /// Blocks the caller for up to timeout milliseconds. A null address or a non-positive
        /// timeout throws before any ping is sent.
        /// </summary>
        public static IPStatus Check(string? ipAddress = "8.8.8.8", int timeout = 10000) {
            if (ipAddress == null)
                throw new ArgumentNullException(nameof(ipAddress), "'ipAddress' have to be well known, reliable IP address!");

            if (timeout <= 0)
                throw new ArgumentOutOfRangeException(nameof(timeout), "'timeout' have to be positive number!");

            // Stays the result when Send returns null or throws one of the caught exceptions.
            var status = IPStatus.Unknown;

            using var pingSender = new Ping();

            try {
                var reply = pingSender.Send(ipAddress, timeout);

                if (reply != null)
                    status = reply.Status;
            } catch (PingException) { } catch (ObjectDisposedException) { }

            return status;
        }
    }
}
