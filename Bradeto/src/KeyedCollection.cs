/*
 * A dictionary whose items can be added by value alone, with the key taken from GetKey. A
 * duplicate key throws, as Dictionary.Add does.
 */
using System.Collections.Generic;

namespace Bradeto
{
    public abstract class KeyedCollection<K,T> : Dictionary<K,T>
    {
        protected abstract K GetKey(T aObject);

        public void Add (T aObject)
        {
            this.Add(this.GetKey(aObject), aObject);
        }
    }
}
