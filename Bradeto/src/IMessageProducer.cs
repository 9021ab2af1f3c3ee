/*
 * Contract for producing one message that is returned as a byte array.
 */
namespace Bradeto
{
    public interface IMessageProducer
    {
        byte[] ProduceMessage();
    }
}
