/*
 * Internal contract for receiving one SignalEvent at a time.
 */
namespace Bradeto
{
    internal interface ISignalConsumer
    {
        void ConsumeSignal(SignalEvent s);
    }
}
