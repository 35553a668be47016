/*
 * Adds helpers to ReactiveUI objects. One is a property setter that works through delegates for
 * the backing field and raises changing and changed notifications only on a real change. The other
 * is a debounce that restarts a delay on each call.
 */
using ReactiveUI;

using System.Runtime.CompilerServices;

namespace Evrelin.Scale.Avalonia.Extensions;
public static class ReactiveObjectExtensions
{
    public static TRet RaiseAndSetIfChanged<TObj, TRet>(this TObj reactiveObject
        , Func<TRet> resolveBackingField
        , Action<TRet> newValueHandler
        , TRet newValue
        , [CallerMemberName] string? propertyName = null
    )
        where TObj : IReactiveObject
    {
        ArgumentNullException.ThrowIfNull(propertyName);

        var currentValue = resolveBackingField();
        // Equal values skip both notifications and the setter delegate. The new value is returned
        // either way.
        if (EqualityComparer<TRet>.Default.Equals(currentValue, newValue))
            return newValue;

        reactiveObject.RaisePropertyChanging(propertyName);
        newValueHandler(newValue);
        reactiveObject.RaisePropertyChanged(propertyName);

        return newValue;
    }

    public static void ThrottlePropertyChanged<TObj>(this TObj reactiveObject
        , int millisecondsDelay
        , ref CancellationTokenSource? cancellationTokenSource
        , Action onInput
    )
        where TObj : IReactiveObject
    {
        // Cancelling the previous source makes its pending delay end as canceled, so the
        // OnlyOnRanToCompletion continuation skips it. Only the last call within the delay runs
        // onInput.
        cancellationTokenSource?.Cancel();
        cancellationTokenSource = new();

        var cancellationToken = cancellationTokenSource.Token;

        // onInput runs on a thread-pool thread, not on the caller's thread.
        _ = Task.Run(() => Task
            .Delay(millisecondsDelay, cancellationToken)
            .ContinueWith(_ => onInput()
                , TaskContinuationOptions.OnlyOnRanToCompletion
            )
        );
    }
}
