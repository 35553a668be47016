using Evrelin.Scale.Core.Records;
using Evrelin.Scale.External.Dimensioner.Core.Contracts;
using Evrelin.Scale.External.Dimensioner.Core.Devices;
using Evrelin.Scale.External.Dimensioner.Core.Records;
using Evrelin.Scale.External.Dimensioner.Dewalt.Core.Exceptions;
using System;
using System.Threading;

namespace Evrelin.Scale.External.Dimensioner.Dewalt.Core.Devices;

public sealed class DewaltTripletDimensionerAdapter : TripletDimensionerAdapterBase
{
    public DewaltTripletDimensionerAdapter(ITripletDimensionerManager tripletDimensionerManager, Distance readingOffset, Dimensions calibrationOffset)
        : base(tripletDimensionerManager, readingOffset, calibrationOffset) { }

    protected override void DimensionerErrorReceived(Exception exception,
        CancellationTokenSource portCancellationTokenSource)
    {
        // The base handler runs for every error, including the recoverable ones, before the
        // Dewalt-specific checks below.
        base.DimensionerErrorReceived(exception, portCancellationTokenSource);

        // Fell asleep errors can be recovered by continuing.
        if (exception is DewaltFellAsleepException)
            return;

        // Lost/closed errors require the device to be restarted,
        // basically what the Dimensioner Manager handles,
        // which requires the cancellation token in its events.
        if (exception is DewaltLostException)
        {
            // Exceptions that are neither fell-asleep nor lost fall through without cancelling the
            // token.
            portCancellationTokenSource.Cancel();
        }
    }
}
