/*
 * Contract for a component that reads in the background between Start and Stop, reports readings,
 * status, errors and lifecycle changes through events, and returns its latest reading on request.
 */
using System;

namespace Evrelin.Scale.Contracts;

public interface IBackgroundReader<TReading, TStatus> : IDisposable
{
    event EventHandler? Started;
    event EventHandler? Stopped;
    event EventHandler<Exception?>? Interrupted;
    event EventHandler<TReading>? ReadingReceived;
    event EventHandler<Exception?>? ReadingLost;
    event EventHandler<TStatus>? StatusReceived;
    event EventHandler<string?>? ErrorReceived;

    void Start();
    void Stop();
    TReading? UseLastReading();
}
