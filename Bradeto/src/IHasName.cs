/*
 * Contract for any object that exposes a read-only string Name.
 */
namespace Bradeto
{
    public interface IHasName
    {
        string Name { get; }
    }
}
