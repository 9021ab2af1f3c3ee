/*
 * A dictionary of IHasName items, keyed by each item's Name.
 */
namespace Bradeto
{
    public class NamedCollection<T> : KeyedCollection<string, T> where T : IHasName
    {
        protected override string GetKey(T aObject)
        {
            return aObject.Name;
        }
    }
}
