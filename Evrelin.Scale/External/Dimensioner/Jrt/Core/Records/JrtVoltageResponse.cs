/*
 * Carries a supply voltage reading, in volts.
 */
namespace Evrelin.Scale.External.Dimensioner.Jrt.Core.Records;

public sealed record JrtVoltageResponse(double ReadingInVolts);
