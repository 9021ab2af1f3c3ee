/*
 * Exposes the wrapped object of type T through a read-only property.
 */
namespace Bradeto
{
    public interface IEncapsulation<T>
    {
        T EncapsulatedObject { get; }
    }
}
