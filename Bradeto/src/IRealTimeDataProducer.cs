/*
 * Supplies a Double value and its DateTime timestamp through out parameters, and returns a bool.
 */
using System;

namespace Bradeto
{
    public interface IRealTimeDataProducer
    {
        bool GetRealTimeData(out Double aValue,
                             out DateTime aTimeStamp);
    }
}
