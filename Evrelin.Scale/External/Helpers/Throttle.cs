namespace Evrelin.Scale.External.Helpers;

public sealed class Throttle<T> : IDisposable
{
    private readonly Action<T> action;
    private readonly TimeSpan interval;
    private readonly Timer timer;
    private readonly Lock gate = new();
    private T latestValue = default!;
    private bool disposed;

    public Throttle(Action<T> action, TimeSpan interval)
    {
        this.action = action;
        this.interval = interval;
        timer = new Timer(_ => Fire(), null, Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
    }

    public void ThrottleAction(T value)
    {
        lock (gate)
        {
            if (disposed)
            {
                return;
            }

            latestValue = value;
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }
    }

    public void Dispose()
    {
        lock (gate)
        {
            disposed = true;
            timer.Dispose();
        }
    }

    private void Fire()
    {
        T value;

        lock (gate)
        {
            if (disposed)
            {
                return;
            }

            value = latestValue;
            latestValue = default!;
        }

        action(value);
    }
}
