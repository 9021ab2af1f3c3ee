using System.Collections.Generic;
using System.Text;

namespace MacNs
{
    /// <summary>
    /// The address of each name; a name stands at one address at a time.
    /// </summary>
    public class NameDatabase
    {
        private SortedDictionary<string, string> _Addresses = new SortedDictionary<string, string>();

        public event NameDatabaseEventHandler Changed;

        /// <summary>
        /// Raises Changed when the name is new or has moved to another address.
        /// </summary>
        public void AddMapping(string aAddress, string aName)
        {
            string lAddress;
            if (!_Addresses.TryGetValue(aName, out lAddress) || lAddress != aAddress)
            {
                _Addresses[aName] = aAddress;
                if (Changed != null)
                    Changed(this, new NameDatabaseEventArgs(aAddress, aName));
            }
        }

        /// <summary>
        /// A hosts file line "address name" for each name.
        /// </summary>
        public string AsHostsFile()
        {
            StringBuilder lBuilder = new StringBuilder();
            foreach (KeyValuePair<string, string> lEntry in _Addresses)
                lBuilder.AppendLine(lEntry.Value + " " + lEntry.Key);
            return lBuilder.ToString();
        }
    }
}
