/*
 * Runs callbacks after a delay, once or repeatedly, on System.Timers.Timer instances whose
 * interval is in milliseconds. Each timer is stored with its callback and state in one of two
 * dictionaries keyed by the timer object, and the returned timer is the handle for cancelling it.
 * Elapsed handlers look up the entry under the lock but invoke the callback outside it, on a pool
 * thread, logging any exception it throws.
 */
using System;
using System.Collections.Generic;
using System.Timers;

using log4net;
using Resources;

namespace Services
{
    public class TimerScheduler
    {
        private object _lock;
        private Dictionary<Timer, ScheduledEntry> _repeatingTimers;
        private Dictionary<Timer, ScheduledEntry> _oneShotTimers;
        private readonly static ILog logger = LogManager.GetLogger(ResourceStrings.Text31()); 

        public TimerScheduler()
        {
            _lock = new object();
            _repeatingTimers = new Dictionary<Timer, ScheduledEntry>();
            _oneShotTimers = new Dictionary<Timer, ScheduledEntry>();
        }

        /// <summary>
        /// The methods here take this nested delegate, not System.Threading.TimerCallback.
        /// </summary>
        public delegate void TimerCallback(object o);

        private class ScheduledEntry
        {
            private TimerCallback _callback;
            private object _state;

            public TimerCallback GetCallback()
            {
                return _callback;
            }

            public object GetState()
            {
                return _state;
            }

            public ScheduledEntry(TimerCallback callback, object state)
            {
                _callback = callback;
                _state = state;
            }
        }

        public Timer ScheduleRepeating(double dblTicks, TimerCallback cbFunc, object userData)
        {
            // A non-positive interval schedules nothing and returns null, so CancelRepeating on
            // that result returns false. The Timer constructor throws for intervals above
            // Int32.MaxValue.
            if (dblTicks <= 0)
            {
                return null;
            }

            lock (_lock) {
                // AutoReset keeps its default of true, so the timer fires every interval until it
                // is cancelled.
                Timer t = new Timer(dblTicks);

                t.Elapsed += new ElapsedEventHandler(this.OnRepeatingElapsed);

                _repeatingTimers.Add(t, new ScheduledEntry(cbFunc, userData));

                t.Enabled = true;

                return t;
            }
        }

        public bool CancelRepeating(Timer timer)
        {
            if (timer == null) {
                return false;
            }

            lock (_lock) {
                // Only timers from ScheduleRepeating match. A one-shot timer passed here returns
                // false and keeps running.
                if (_repeatingTimers.ContainsKey(timer)) {
                    timer.Enabled = false;

                    _repeatingTimers.Remove(timer);

                    timer.Dispose();

                    return true;
                }

                return false;
            }
        }

        public bool CancelOneShot(Timer timer)
        {
            if (timer == null) {
                return false;
            }

            lock (_lock) {
                if (_oneShotTimers.ContainsKey(timer)) {
                    timer.Enabled = false;

                    _oneShotTimers.Remove(timer);

                    timer.Dispose();

                    return true;
                }
                return false;
            }
        }

        public Timer ScheduleOneShot(double ticks, TimerCallback callback, object userData)
        {
            // A zero or negative delay runs the callback synchronously on the caller's thread and
            // returns null.
            if (ticks <= 0) {
                InvokeCallback(callback, userData);
                return null;
            }

            lock (_lock) {
                Timer timer = new Timer(ticks);
                timer.AutoReset = false;

                timer.Elapsed += new ElapsedEventHandler(this.OnOneShotElapsed);

                _oneShotTimers.Add(timer, new ScheduledEntry(callback, userData));
                timer.Enabled = true;

                return timer;
            }
        }

        public void ScheduleOneShotAt(DateTime time, TimerCallback callback, object userData)
        {
            // A target time already past gives a negative interval and an immediate call; for
            // example, a time 90 s ahead gives 90000 ms. DateTime subtraction ignores Kind, so the
            // argument must be local time here and UTC in the Utc variant.
            TimeSpan interval = time.Subtract(DateTime.Now);

            ScheduleOneShot(interval.TotalMilliseconds, callback, userData);
        }

        public void ScheduleOneShotAtUtc(DateTime time, TimerCallback callback, object userData)
        {
            TimeSpan interval = time.Subtract(DateTime.Now.ToUniversalTime());

            ScheduleOneShot(interval.TotalMilliseconds, callback, userData);
        }

        public void CancelAll()
        {
            lock (_lock) {
                foreach (var p in _repeatingTimers.Keys) {
                    p.Enabled = false;
                    p.Dispose();
                }
                foreach (var p in _oneShotTimers.Keys) {
                    p.Enabled = false;
                    p.Dispose();
                }
                _repeatingTimers.Clear();
                _oneShotTimers.Clear();
            }
        }

        private void InvokeCallback(TimerCallback function, object userData)
        {
            try {
                // A throwing callback is logged and never reaches the timer thread, so a repeating
                // timer keeps firing. A null callback throws NullReferenceException here, which is
                // caught the same way.
                function(userData);
            }
            catch (Exception exc) {
                logger.Error(ResourceStrings.Text30() + exc);
            }
        }

        private void OnRepeatingElapsed(object sender, ElapsedEventArgs e)
        {
            ScheduledEntry callBackInfo;

            lock (_lock)
            {
                // A timer cancelled after its event was queued finds no entry here, so nothing
                // runs.
                _repeatingTimers.TryGetValue((Timer)sender, out callBackInfo);
            }

            if (callBackInfo != null && callBackInfo.GetCallback() != null)
            {
                InvokeCallback(callBackInfo.GetCallback(), callBackInfo.GetState());
            }
        }

        private void OnOneShotElapsed(object sender, ElapsedEventArgs e)
        {
            Timer timer = (Timer)sender;

            // The entry stays registered while the callback runs and is removed only after
            // Dispose. A CancelOneShot made from inside the callback therefore still finds the
            // timer.
            timer.Enabled = false;

            ScheduledEntry callBackInfo;

            lock (_lock)
            {
                _oneShotTimers.TryGetValue(timer, out callBackInfo);
            }

            if (callBackInfo != null && callBackInfo.GetCallback() != null)
            {
                InvokeCallback(callBackInfo.GetCallback(), callBackInfo.GetState());
            }

            timer.Dispose();

            lock (_lock)
            {
                _oneShotTimers.Remove(timer);
            }
        }
    }
}
