/*
 * Names a serial port together with its description text.
 */
namespace Evrelin.Scale.External.Dimensioner.Core.Records;

public record SerialDevice(
    string PortName,
    string Description
    );
