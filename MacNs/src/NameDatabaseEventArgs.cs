/*
 * Holds the address and name that NameDatabase.AddMapping reports through Changed; both are set
 * once, in the constructor.
 */
using System;

namespace MacNs
{
    /// <summary>
    /// The mapping that changed in a NameDatabase.
    /// </summary>
    public class NameDatabaseEventArgs : EventArgs
    {
        private string _Address;
        private string _Name;

        public NameDatabaseEventArgs(string aAddress, string aName)
        {
            _Address = aAddress;
            _Name = aName;
        }

        /// <summary>
        /// The address the name now stands at, not its previous one.
        /// </summary>
        public string Address
        {
            get { return _Address; }
        }

        public string Name
        {
            get { return _Name; }
        }
    }
}
