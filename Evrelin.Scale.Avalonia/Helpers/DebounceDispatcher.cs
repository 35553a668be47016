/*
 * Limits how often UI actions run, using one shared DispatcherTimer field. Debounce replaces any
 * pending timer on each call, so the action runs once the interval passes with no newer call.
 * Throttle gives each call an increasing id and moves the work to the UI thread. There the action
 * runs at once if the interval since the last run has passed; otherwise it is scheduled on the
 * timer. Debounce and Throttle share the timer field, so a call to either one cancels the other's
 * pending run.
 */
using Avalonia.Threading;
using System;
using System.Threading;

namespace Evrelin.Scale.Avalonia.Helpers {
    public class DebounceDispatcher {

        DispatcherTimer? timer;

        /// <summary>
        /// Volatile, together with Interlocked.Increment, lets Throttle be called from any thread.
        /// Pending runs compare their own id against this value to drop calls that newer ones have
        /// replaced.
        /// </summary>
        private volatile uint lastEventId;

        private DateTime TimerStarted { get; set; } = DateTime.UtcNow.AddYears(-1);

        /// <summary>
        /// Starts a year in the past, so the first Throttle call always counts as elapsed and runs
        /// at once.
        /// </summary>
        private DateTime TimerLastHit { get; set; } = DateTime.UtcNow.AddYears(-1);

        public void Debounce(int interval, Action action, DispatcherPriority? priority = null) {
            // An interval of zero runs the action straight away on the caller's thread, with no
            // timer involved.
            if (interval == 0) {
                action.Invoke();
                return;
            }

            // Stopping the old timer cancels its pending action, which is how a later call
            // replaces an earlier one.
            try {
                timer?.Stop();
            } catch (ArgumentOutOfRangeException) {
            }

            timer = null;

            timer = new DispatcherTimer(TimeSpan.FromMilliseconds(interval), priority ?? DispatcherPriority.ApplicationIdle, (s, e) => {
                if (timer == null)
                    return;

                try {
                    timer?.Stop();
                } catch (ArgumentOutOfRangeException) {
                }

                timer = null;

                action.Invoke();
            });

            timer.Start();
        }

        public void Throttle(int interval, Action<uint?> action, DispatcherPriority? priority = null) {
            if (interval == 0) {
                // With no timer involved, the action gets a null id.
                action.Invoke(null);
                return;
            }

            // Ids rise on every call, so when a run comes due, only the newest call's id matches
            // lastEventId.
            var eventId = Interlocked.Increment(ref lastEventId);

            PerformOnMainThread(() => ThrottleCore(interval, action, eventId, priority ?? DispatcherPriority.ApplicationIdle));
        }

        private void ThrottleCore(int interval, Action<uint?> action, uint eventId, DispatcherPriority priority) {
            try {
                timer?.Stop();
            } catch (ArgumentOutOfRangeException) {
            }

            timer = null;

            var now = DateTime.UtcNow;

            var timerTimeElapsed = (long)now.Subtract(TimerLastHit).TotalMilliseconds;

            // If the interval has not passed, the action waits a full interval on the timer. E.g.
            // with interval 500 and the last run 200 ms ago, it waits 500 ms, not the remaining
            // 300.
            if (timerTimeElapsed >= interval) {
                // A call that a newer one has replaced is skipped, but TimerLastHit still moves
                // forward.
                if (eventId == lastEventId) {
                    action.Invoke(eventId);
                }

                TimerLastHit = DateTime.UtcNow;

                // Handled at once: only a later call within the interval needs the timer
                return;
            }

            timer = new DispatcherTimer(TimeSpan.FromMilliseconds(interval), priority, (s, e) => {
                if (timer == null)
                    return;

                try {
                    timer?.Stop();
                } catch (ArgumentOutOfRangeException) {
                }

                timer = null;

                if (eventId == lastEventId) {
                    action.Invoke(eventId);
                }

                TimerLastHit = DateTime.UtcNow;
            });

            timer.Start();

            TimerStarted = now;
        }

        private void PerformOnMainThread(Action action) {
            // Post queues the work, so ThrottleCore always runs on the UI thread, after Throttle
            // has returned.
            Dispatcher.UIThread.Post(action);
        }
    }
}
