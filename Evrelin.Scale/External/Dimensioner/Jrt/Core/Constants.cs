/*
 * Fixed request frames sent to the device. JrtReader reads bytes 2 and 3 of any request as its
 * big-endian register.
 */
namespace Evrelin.Scale.External.Dimensioner.Jrt.Core;

public static class Constants
{
    public static class Requests
    {
        public static readonly byte[] ContinuousReadingRequest = [0xaa, 0x00, 0x00, 0x20, 0x00, 0x01, 0x00, 0x04, 0x25];
        public static readonly byte[] StatusRequest = [0xaa, 0x80, 0x00, 0x00, 0x80];
    }
}
