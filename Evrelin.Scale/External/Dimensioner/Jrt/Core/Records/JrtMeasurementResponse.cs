/*
 * Carries one distance reading in millimetres plus a noise value.
 */
namespace Evrelin.Scale.External.Dimensioner.Jrt.Core.Records;

public sealed record JrtMeasurementResponse(int ReadingInMillimeters, ushort Noise);
