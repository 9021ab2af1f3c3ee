using System;

namespace Bradeto
{
    /// <summary>
    /// A serializable Parameter subclass that adds no members of its own.
    /// </summary>
    [Serializable]
    public class Status : Parameter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public Status ()
        {
        }
    }
}
