/*
 * Builds the response records that JrtReader raises through its events, one method for each
 * register it decodes. Each method only passes already-decoded values to a record constructor, so
 * scaling and word combining happen in the reader, not here.
 */
using System.Collections.Generic;
using Evrelin.Scale.External.Dimensioner.Jrt.Core.Enums;
using Evrelin.Scale.External.Dimensioner.Jrt.Core.Records;

namespace Evrelin.Scale.External.Dimensioner.Jrt.Core.Factories;

public static class JrtResponseFactory
{
    public static JrtStatusResponse Status(JrtStatusCode statusCode)
    {
        return new JrtStatusResponse(statusCode);
    }

    public static JrtVoltageResponse VoltageReading(double voltageReading)
    {
        return new JrtVoltageResponse(voltageReading);
    }

    public static JrtModuleSerialNumberResponse ModuleSerialNumber(IEnumerable<ushort> moduleSerialNumber)
    {
        return new JrtModuleSerialNumberResponse(moduleSerialNumber);
    }

    public static JrtLaserPowerResponse LaserPower(bool poweredOn)
    {
        return new JrtLaserPowerResponse(poweredOn);
    }

    /// <summary>
    /// reading is the int built from the first two payload words, and noise is the last payload
    /// word, both decoded in HandleResultReg.
    /// </summary>
    public static JrtMeasurementResponse Measurement(int reading, ushort noise)
    {
        return new JrtMeasurementResponse(reading, noise);
    }
}
