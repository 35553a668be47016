/*
 * Groups one callback per response type, plus one for errors, which the JRT reader invokes while
 * it parses the stream.
 */
namespace Evrelin.Scale.External.Dimensioner.Jrt.Core.Records;

public sealed record JrtRegisterEvents(
    Action<JrtStatusResponse> StatusReadingReceived,
    Action<JrtVoltageResponse> VoltageReadingReceived,
    Action<JrtModuleSerialNumberResponse> ModuleSerialNumberReadingReceived,
    Action<JrtLaserPowerResponse> LaserPowerReadingReceived,
    Action<JrtMeasurementResponse> MeasurementReadingReceived,
    Action<Exception> ErrorReceived);
