/*
 * Contract for any object that exposes a read-only Parent of type T.
 */
namespace Bradeto
{
    public interface IHasParent<T>
    {
        T Parent { get; }
    }
}
