/*
 * A dictionary keyed by each item's Name. Adding a second item with the same Name throws
 * ArgumentException.
 */
using System.Collections.Generic;

namespace Bradeto
{
    public class NamedList<T> : Dictionary<string, T> where T : IHasName
    {
        public void Add(T AItem)
        {
            this.Add(AItem.Name, AItem);
        }
    }
}
