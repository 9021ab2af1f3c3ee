/*
 * Event data holding a computed rate and the sample array behind it. Both are set once in the
 * constructor.
 */
using System;

namespace DiagnosticExplorer
{
    public class RateSampleEventArgs : EventArgs
    {
        public RateSampleEventArgs(double rate, int[] allSamples) 
        { 
            Rate = rate; 
            // The array is kept by reference, not copied.
            Samples = allSamples; 
        }

        public double Rate
        {
            get { return _rate; }
            private set { _rate = value; }
        }

        public int[] Samples
        {
            get { return _allSamples; }
            private set { _allSamples = value; }
        }

        double _rate;
        int[] _allSamples;
    }
}
