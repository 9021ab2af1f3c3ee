using Bradeto;

namespace MacNs
{
    /// <summary>
    /// Gives the group name that the user set for a MAC name in the [Names] section of an INI
    /// file, as in MAC001A2B3C4D5E=printer; a MAC name without one is given back as it is.
    /// </summary>
    public class MacToNameConverter
    {
        private IniFile _Names;

        public MacToNameConverter(string aFileName)
        {
            _Names = new IniFile(aFileName);
        }

        public string Convert(string aMacName)
        {
            return _Names.GetValue("Names", aMacName, aMacName);
        }
    }
}
