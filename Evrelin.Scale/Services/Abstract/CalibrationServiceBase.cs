/*
 * Calibration routines built on this base collect samples from weight sensors, dimensioners and
 * package detectors, then turn them into calibration values and saved container options.
 * CollectReadingsOrErrorsCoreAsync subscribes to a background reader's events, starts the reader,
 * waits the requested time while a one-second countdown is raised, stops it, unsubscribes, and
 * returns the readings with a deduplicated error set. The external weight sensor and dimensioner
 * wrappers add their own event checks around that core and merge their errors into its result.
 * CalculateRawBaseWeight and CalculateDimensions reduce the collected readings to a single value,
 * while progress and failures go out through the three events.
 */
using System.Collections.Concurrent;
using EnumFastToStringGenerated;
using Evrelin.Scale.Contracts;
using Evrelin.Scale.Core.Extensions;
using Evrelin.Scale.Core.Factories;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;
using Evrelin.Scale.External.CrossPlatform.Devices;
using Evrelin.Scale.Extensions;
using Evrelin.Scale.Factories;
using Evrelin.Scale.Options;
using Evrelin.Scale.Options.Models;
using Evrelin.Scale.Records;

namespace Evrelin.Scale.Services.Abstract;

/// <summary>
/// Holds no state beyond the event subscribers; every collection call creates and disposes its own
/// buffers and token sources.
/// </summary>
public abstract class CalibrationServiceBase
{
    /// <summary>
    /// Raised with progress text from the collectors, such as the starting, started and reading
    /// messages.
    /// </summary>
    public event EventHandler<string>? StepChanged;
    
    /// <summary>
    /// Raised for each reported error, including external weight sensor statuses and dimensioner
    /// axes that never reported.
    /// </summary>
    public event EventHandler<string>? ErrorEncountered;
    
    /// <summary>
    /// Raised once per timer tick with the time left, counting down toward zero.
    /// </summary>
    public event EventHandler<TimeSpan>? SecondsRemainingChanged;

    protected Weight CalculateRawBaseWeight(ReadingsOrErrors<Weight> readingsOrErrors)
    {
        var weightsFound = readingsOrErrors.Readings;
        // The first reading's unit becomes the common unit; with no readings it is the default
        // value of the unit type.
        var weightUnit = weightsFound.Select(reading => reading.Unit).FirstOrDefault();
        // Every reading is converted into that unit before outlier filtering, so readings in mixed
        // units are averaged on one scale.
        var weightValues = weightsFound
            .Select(reading => reading.In(weightUnit))
            .Select(reading => (double?)reading.Value)
            .WithoutOutliers(0.8)
            .ToList();
        // Average skips nulls. If filtering leaves nothing, the first raw reading's value is used,
        // and with no readings at all the result is 0. For example, if the filter keeps 10.0 and
        // 10.2 kg, the base weight is 10.1 kg.
        var averageWeight = (weightValues.Any() 
            ? weightValues.Average() 
            : null) ?? weightsFound.FirstOrDefault()?.Value ?? 0;
        return WeightFactory.In(averageWeight, weightUnit);
    }
    
    protected double CalculateRawBaseWeight(IEnumerable<double> readings)
    {
        // Same averaging for raw sensor values. The readings are enumerated again for the
        // fallback, and an empty input yields 0 because FirstOrDefault of a double is 0.
        var averageWeight = readings.Select(reading => (double?)reading)
            .WithoutOutliers(0.8)
            .ToList() is var weightValues && weightValues.Any() 
            ? weightValues.Average() 
            : readings.FirstOrDefault();
        return averageWeight ?? 0;
    }
    
    protected Dimensions CalculateDimensions(ReadingsOrErrors<Dimensions> readingsOrErrors)
    {
        var dimensionsFound = readingsOrErrors.Readings;
        var errors = readingsOrErrors.Errors;
        // With no dimensions, the most recent non-blank error becomes the exception message, so
        // the caller sees why the dimensioner produced nothing.
        if (!dimensionsFound.Any()) {
            throw new NotSupportedException(errors.LastOrDefault(error => !string.IsNullOrWhiteSpace(error))
                                            ?? "Did not receive any readings from the dimensioner!");
        }
        // The most recent reading is taken as the result, not an average.
        return dimensionsFound.Last();
    }

    protected void SaveContainerDimensions(
        IWritableOptions<ContainerOptions> writableContainerOptions,
        Dimensions containerDimensions)
    {
        // The unit and all three axes are set inside a single Update call.
        writableContainerOptions.Update(options =>
        {
            options.Unit = containerDimensions.Unit;
            options.X = containerDimensions.X;
            options.Y = containerDimensions.Y;
            options.Z = containerDimensions.Z;
        });
    }
    
    protected void ZeroOutTare(IWritableOptions<ContainerOptions> writableContainerOptions)
    {
        writableContainerOptions.Update(options =>
        {
            // Clears the stored tare by setting it to null, not to zero.
            options.Tare = null;
        });
    }
    
    protected void ReportError(Exception error)
    {
        // Only the exception message is forwarded; the exception type and stack trace are dropped.
        ErrorEncountered?.Invoke(this, error.Message);
    }
    
    protected void ReportError(string error)
    {
        ErrorEncountered?.Invoke(this, error);
    }
    
    protected void ReportStep(string step)
    {
        StepChanged?.Invoke(this, step);
    }
    
    protected IEnumerable<double> CollectRawReadings(IWeightSensor scale)
    {
        // The result of this first raw read is discarded; only the reads after it are returned.
        scale.ReadRaw();
        // ToList performs all CalibrationIterations reads immediately, so the sensor is polled
        // once per sample and enumerating the result again does not trigger new reads.
        return Enumerable.Range(0, Evrelin.Scale.Constants.WeightSensor.CalibrationIterations)
            .Select(_ => scale.ReadRaw())
            .ToList();
    }

    protected async Task<ReadingsOrErrors<TReading>> CollectReadingsOrErrorsCoreAsync<TReading, TStatus>(
        IBackgroundReader<TReading, TStatus> reader,
        TimeSpan duration, 
        CancellationToken mainCancellationToken = default
    )
    {
        // An unknown reader type throws here, before any handler is subscribed or the reader is
        // started.
        var readerTypeString = reader switch
        {
            IDimensioner => "dimensioner",
            IBackgroundWeightSensor => "weight sensor",
            IPackageDetectionSensor => "package detector",
            _ => throw new NotImplementedException("Unknown background reader " + reader.GetType().Name)
        };
        using var readings = new BlockingCollection<TReading>();
        using var errors = new BlockingCollection<string>();
        // Linked to the caller's token, so either the caller or the interruption handler can end
        // the wait early.
        using var cancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(mainCancellationToken);
        // Delegates run in the order they were subscribed. On an interruption, ReaderOnInterrupted
        // stores the error before ReportInterruptionAndCancel searches for the last non-blank
        // error.
        reader.Started += ReaderOnStarted;
        reader.Interrupted += ReaderOnInterrupted;
        reader.ErrorReceived += ReaderOnErrorReceived;
        reader.Interrupted += ReportInterruptionAndCancel;
        reader.ErrorReceived += ReportReceivedError;
        reader.ReadingReceived += ReaderOnReadingReceived;
        reader.ReadingReceived += CollectReading;
        ReportStep("Starting " + readerTypeString + "...");
        try
        {
            reader.Start();
            // The delay catches cancellation, so Stop is still called when the wait ends early.
            await DelayWithPeriodicTimerAsync(duration, cancellationTokenSource.Token);
            reader.Stop();
        }
        finally
        {
            // Handlers are removed even when Start or the wait throws, so later events from the
            // reader no longer reach this call's collections.
            reader.Started -= ReaderOnStarted;
            reader.Interrupted -= ReaderOnInterrupted;
            reader.ErrorReceived -= ReaderOnErrorReceived;
            reader.Interrupted -= ReportInterruptionAndCancel;
            reader.ErrorReceived -= ReportReceivedError;
            reader.ReadingReceived -= ReaderOnReadingReceived;
            reader.ReadingReceived -= CollectReading;
        }
        void ReaderOnStarted(object? sender, EventArgs eventArgs)
        {
            ReportStep("Started " + readerTypeString + ". Please wait...");
        }
        void ReaderOnInterrupted(object? sender, Exception? error)
        {
            errors.Add(error?.Message);
        }
        void ReaderOnErrorReceived(object? sender, string error)
        {
            errors.Add(error);
        }
        void ReportInterruptionAndCancel(object? sender, Exception? error)
        {
            // Uses the exception message first, then the latest non-blank collected error, then a
            // generic message that names the reader.
            ReportError(error?.Message ?? errors.LastOrDefault(e => !string.IsNullOrWhiteSpace(e)) ??
                                           $"Encountered unknown error with the {readerTypeString}!");
            // ReSharper disable once AccessToDisposedClosure
            cancellationTokenSource.Cancel();
        }
        void ReportReceivedError(object? sender, string error)
        {
            ReportError(error);
        }
        void ReaderOnReadingReceived(object? sender, TReading reading)
        {
            // Raised for every reading, so subscribers receive this step repeatedly.
            ReportStep("Reading data from " + readerTypeString + ". Please wait...");
        }
        void CollectReading(object? sender, TReading reading)
        {
            readings.Add(reading);
        }
        // Errors are reduced to a set, so a message repeated many times appears only once.
        return ReadingsOrErrorsFactory.Create(readings, errors.ToHashSet());
    }
    
    protected async Task<ReadingsOrErrors<Weight>> CollectReadingsOrErrorExternalWeightSensorAsync(
        ExternalWeightSensor externalWeightSensor,
        TimeSpan duration, 
        CancellationToken mainCancellationToken = default
    )
    {
        using var errors = new BlockingCollection<string>();
        using var cancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(mainCancellationToken);
        externalWeightSensor.StatusReceived += ExternalWeightSensorOnStatusReceived;
        ReadingsOrErrors<Weight> readings;
        try
        {
            // The linked token is passed to the core, so a status event ends collection early and
            // the readings gathered so far are still returned.
            readings = await CollectReadingsOrErrorsCoreAsync<Weight, ScaleStatus>(externalWeightSensor, duration, cancellationTokenSource.Token);
        }
        finally
        {
            externalWeightSensor.StatusReceived -= ExternalWeightSensorOnStatusReceived;
        }
        // Status errors are merged with the core errors and deduplicated.
        var allErrors = readings.Errors.Concat(errors).ToHashSet();
        return ReadingsOrErrorsFactory.Create(readings.Readings, allErrors);
        // Every status event is treated as an error: its display text is stored and reported, and
        // then the wait is cancelled.
        void ExternalWeightSensorOnStatusReceived(object? sender, ScaleStatus scaleStatus)
        {
            var error = scaleStatus.ToDisplayFast();
            errors.Add(error);
            ReportError(error);
            // ReSharper disable once AccessToDisposedClosure
            cancellationTokenSource.Cancel();
        }
    }

    /// <summary>
    /// Follows the same flow as the external weight sensor method, for the UART sensor type.
    /// </summary>
    protected async Task<ReadingsOrErrors<Weight>> CollectReadingsOrErrorExternalUartWeightSensorAsync(
        ExternalUartWeightSensor externalWeightSensor,
        TimeSpan duration, 
        CancellationToken mainCancellationToken = default
    )
    {
        using var errors = new BlockingCollection<string>();
        using var cancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(mainCancellationToken);
        externalWeightSensor.StatusReceived += ExternalWeightSensorOnStatusReceived;
        ReadingsOrErrors<Weight> readings;
        try
        {
            readings = await CollectReadingsOrErrorsCoreAsync<Weight, ScaleStatus>(externalWeightSensor, duration, cancellationTokenSource.Token);
        }
        finally
        {
            externalWeightSensor.StatusReceived -= ExternalWeightSensorOnStatusReceived;
        }
        var allErrors = readings.Errors.Concat(errors).ToHashSet();
        return ReadingsOrErrorsFactory.Create(readings.Readings, allErrors);
        void ExternalWeightSensorOnStatusReceived(object? sender, ScaleStatus scaleStatus)
        {
            var error = scaleStatus.ToDisplayFast();
            errors.Add(error);
            ReportError(error);
            // ReSharper disable once AccessToDisposedClosure
            cancellationTokenSource.Cancel();
        }
    }

    protected async Task<ReadingsOrErrors<Dimensions>> CollectReadingsOrErrorsDimensionerAsync(
        IDimensioner dimensioner,
        TimeSpan duration, 
        CancellationToken mainCancellationToken = default
    )
    {
        using var errors = new BlockingCollection<string>();
        // Records whether each axis raised at least one AxisReadingReceived event during
        // collection.
        var hasReadings = new Dictionary<DimensionerAxis, bool>
        {
            { DimensionerAxis.X, false },
            { DimensionerAxis.Y, false },
            { DimensionerAxis.Z, false }
        };
        dimensioner.AxisReadingReceived += DimensionerOnAxisReadingReceived;
        ReadingsOrErrors<Dimensions> readings;
        try
        {
            // Passes the caller's token directly; no handler in this method cancels collection by
            // itself.
            readings = await CollectReadingsOrErrorsCoreAsync<Dimensions, DimensionerStatus>(dimensioner, duration, mainCancellationToken);
        }
        finally
        {
            dimensioner.AxisReadingReceived -= DimensionerOnAxisReadingReceived;
        }
        // After caller cancellation the axis check is skipped, so a shortened run does not report
        // missing axes.
        if (mainCancellationToken.IsCancellationRequested) {
            return readings;
        }
        // Each axis that never reported adds and reports its own error. For example, if only X and
        // Y report, the result includes "No readings received from Z axis".
        foreach (var hasReading in hasReadings)
        {
            if (!hasReading.Value) {
                var error = $"No readings received from {hasReading.Key} axis";
                errors.Add(error);
                ReportError(error);
            }
        }
        var allErrors = readings.Errors.Concat(errors).ToHashSet();
        return ReadingsOrErrorsFactory.Create(readings.Readings, allErrors);
        void DimensionerOnAxisReadingReceived(object? sender, DimensionerAxis axis)
        {
            hasReadings[axis] = true;
        }
    }
    
    /// <summary>
    /// Raises the remaining time, then waits one tick while the remainder stays non-negative. For 3
    /// s it raises 3, 2, 1 and 0 s and waits three ticks. For 2.5 s it raises 2.5, 1.5 and 0.5 s
    /// and waits two ticks, so fractional durations are rounded down. Cancellation is caught and
    /// ends the wait without an exception.
    /// </summary>
    private async Task DelayWithPeriodicTimerAsync(TimeSpan duration, CancellationToken cancellationToken = default)
    {
        var period = TimeSpan.FromSeconds(1);
        var remaining = duration;
        using var periodicTimer = new PeriodicTimer(period);
        try
        {
            bool keepWaiting;
            do
            {
                SecondsRemainingChanged?.Invoke(this, remaining);
                remaining -= period;
                keepWaiting = remaining >= TimeSpan.Zero && await periodicTimer.WaitForNextTickAsync(cancellationToken);
            } while (keepWaiting);
        }
        catch (OperationCanceledException)
        {
            // timer canceled
        }
    }
}
