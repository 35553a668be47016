using System.IO.Ports;

namespace Evrelin.Scale.External.Dimensioner.Core.Extensions
{
    public static class SerialPortExtensions
    {
        /// <summary>
        /// Ensures that current instance of <see cref="SerialPort"/> is opened.
        /// </summary>
        /// <param name="source">Current instance of <see cref="SerialPort"/></param>
        public static void EnsureOpened(this SerialPort source)
        {
            // The IsOpen check matters because SerialPort.Open throws InvalidOperationException
            // when the port is already open.
            if (!source.IsOpen)
            {
                source.Open();
            }
        }

        /// <summary>
        /// Ensures that current instance of <see cref="SerialPort"/> is closed.
        /// </summary>
        /// <param name="source">Current instance of <see cref="SerialPort"/></param>
        public static void EnsureClosed(this SerialPort source, bool sleepOnly)
        {
            // When sleepOnly is true an open port stays open and held for its next use.
            if (sleepOnly)
            {
                return;
            }

            if (source.IsOpen)
            {
                source.Close();
            }
        }
    }
}
