/*
 * Internal contract for producing a SignalEvent each time it is called.
 */
namespace Bradeto
{
    internal interface ISignalProducer
    {
        SignalEvent ProduceSignal();
    }
}
