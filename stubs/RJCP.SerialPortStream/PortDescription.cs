// Stand-in for RJCP.SerialPortStream (not served here): a serial port's name and what the OS says is behind it.
namespace RJCP.IO.Ports;

public sealed record PortDescription(string Port, string Description);
