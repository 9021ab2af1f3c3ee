using System;

namespace DiagnosticExplorer
{
    /// <summary>
    /// Counts events, and gives their rate per second over the last few seconds and their total.
    /// </summary>
    public class RateCounter
    {
        private int[] _samples;
        private long _second;
        private long _total;
        private object _lock = new object();

        /// <summary>
        /// The rate is taken over the last given number of seconds.
        /// </summary>
        public RateCounter(int seconds)
        {
            _samples = new int[Math.Max(seconds, 1)];
            _second = CurrentSecond();
        }

        public void Register(int count)
        {
            lock (_lock)
            {
                Advance();
                _samples[_second % _samples.Length] += count;
                _total += count;
            }
        }

        public double Rate
        {
            get
            {
                lock (_lock)
                {
                    Advance();
                    int sum = 0;
                    foreach (int sample in _samples)
                        sum += sample;
                    return (double)sum / _samples.Length;
                }
            }
        }

        public long Total
        {
            get { return _total; }
        }

        /// <summary>
        /// Clears the samples of the seconds that passed since the last call.
        /// </summary>
        private void Advance()
        {
            long now = CurrentSecond();
            for (long second = Math.Max(_second + 1, now - _samples.Length + 1); second <= now; second++)
                _samples[second % _samples.Length] = 0;
            _second = now;
        }

        private static long CurrentSecond()
        {
            return DateTime.UtcNow.Ticks / TimeSpan.TicksPerSecond;
        }
    }
}
