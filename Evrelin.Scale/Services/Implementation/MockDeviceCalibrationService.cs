/*
 * Performs a mock calibration: readings from a MockDimensioner are collected and averaged through
 * the base-class helpers. Each axis is scaled by 1.7 and saved as the container dimensions in the
 * writable options, and the tare is then zeroed.
 */
namespace Evrelin.Scale.Services.Implementation;

using Microsoft.Extensions.Options;
using static Evrelin.Scale.Constants;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Mock.Devices;
using Evrelin.Scale.Options.Models;
using Evrelin.Scale.Options;
using Evrelin.Scale.Services.Abstract;
using Contracts;

/// <summary>
/// Mock service responsible for the calibration of different device parameters e.g. weight and
/// dimensions.
/// </summary>
public class MockDeviceCalibrationService : CalibrationServiceBase, IMockDeviceCalibrationService
{
    #region Fields

    private readonly IWritableOptions<ContainerOptions> writableContainerOptions;

    #endregion

    #region Constructors

    /// <summary>
    /// Default constructor that takes in the writable container options and initializes it.
    /// </summary>
    public MockDeviceCalibrationService(IWritableOptions<ContainerOptions> writableContainerOptions)
    {
        this.writableContainerOptions = writableContainerOptions;
    }

    #endregion

    #region Public API

    /// <inheritdoc/>
    public async Task<IEnumerable<bool>> PerformCalibrationAsync(CancellationToken cancellationToken = default)
    {
        var dimensions = await CalibrateMockDimensionerAsync(Dimensioner.ShortCalibrationDuration, cancellationToken);
        // Dimensions are saved before the tare is zeroed, and both changes go through the same
        // writable options instance.
        SaveContainerDimensions(writableContainerOptions, dimensions);
        ZeroOutTare(writableContainerOptions);
        // Always one true, since this mock reports no failure. Errors from the steps above
        // propagate as exceptions.
        return new List<bool> { true };
    }

    private async Task<Dimensions> CalibrateMockDimensionerAsync(TimeSpan duration, CancellationToken cancellationToken = default)
    {
        ReportStep("Initializing mock dimensioner...");
        // The dimensioner is disposed when this method returns, after the readings have been
        // collected and averaged.
        using var dimensioner = new MockDimensioner();
        var readings = await CollectReadingsOrErrorsDimensionerAsync(dimensioner, duration, cancellationToken);
        ReportStep("Calculating...");
        var average = CalculateDimensions(readings);
        // The unit is kept and every axis is multiplied by 1.7. For example, an average X of 10
        // becomes 17.
        return new(average.Unit, average.X * 1.7, average.Y * 1.7, average.Z * 1.7);
    }

    #endregion
}
