/*
 * Contract for accepting one message that is given as a byte array.
 */
namespace Bradeto
{
    public interface IMessageConsumer
    {
        void ConsumeMessage(byte[] aMessage);
    }
}
