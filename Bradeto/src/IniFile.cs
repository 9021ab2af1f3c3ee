/*
 * Gives access to an INI file through the Windows profile API, using the file name held by the
 * DataFile base. Section objects are created on demand and cached under the upper-cased section
 * name. Section and key names are read from the file. Each GetValue and SetValue call goes
 * straight to the file, with no caching of values.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;

namespace Bradeto
{
    public class IniFile: DataFile
    {
        /// <summary>
        /// Keyed by the upper-cased name, so "Main" and "MAIN" share one IniSection, which keeps
        /// the first spelling requested.
        /// </summary>
        private Dictionary<string, IniSection> _Sections = new Dictionary<string, IniSection>();

        public IniFile(string aName) : base(aName)
        {
        }

        public IniFile(FileInfo aFileInfo): this(aFileInfo.FullName)
        {

        }

        /// <summary>
        /// Creates and caches a section without reading the file, so asking for a section that is
        /// not in the file still returns an object.
        /// </summary>
        public IniSection Section(string aSection)
        {
            string Key = aSection.ToUpper();
            if (_Sections.ContainsKey(Key))
            {
                return _Sections[Key];
            }
            else
            {
                IniSection Result = new IniSection(this, aSection);
                _Sections.Add(Key, Result);
                return Result;
            }
        }

        public IniKey Value(string aSection, string aKey)
        {
            return Section(aSection).Value(aKey);
        }

        public IniSection this[string aSection]
        {
            get { return Section(aSection); }
        }

        public IniKey this[string aSection, string aKey]
        {
            get { return Value(aSection, aKey); }
        }

        /// <summary>
        /// Each name read from the file is resolved through Section, so cached objects are reused.
        /// </summary>
        public IEnumerable<IniSection> Sections
        {
            get
            {
                foreach (string SectionName in SectionNames)
                {
                    yield return this.Section(SectionName);
                }
            }
        }

        public IEnumerable<string> SectionNames
        {
            get
            {
                return GetNames(null);
            }
        }

        #region WinApiMethods

        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section,
         string key, string val, string filePath);

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section,
                 string key, string def, System.Text.StringBuilder retVal,
            int size, string filePath);

        /// <summary>
        /// Writes to the file at once. In this API, a null key removes the section and a null value
        /// removes the key.
        /// </summary>
        public void SetValue(string aSectionName, string aKeyName, string aValue)
        {
            WritePrivateProfileString(aSectionName, aKeyName, aValue, this.Name);
        }

        /// <summary>
        /// The 4096-character buffer limits how long a value can be returned. aDefault is returned
        /// when the key is absent.
        /// </summary>
        public string GetValue(string aSectionName, string aKeyName, string aDefault)
        {
            System.Text.StringBuilder temp = new System.Text.StringBuilder(4096);
            GetPrivateProfileString(aSectionName, aKeyName, aDefault, temp,
                                     temp.Capacity, this.Name);
            return temp.ToString();
        }

        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileNames(string section,
                 string key, string def, byte[] retVal, int size, string filePath);

        /// <summary>
        /// A null section asks the profile API for the section names, and a null key for the key
        /// names of the section, as NUL-separated strings. A StringBuilder would stop at the first
        /// NUL, so they are read into bytes.
        /// </summary>
        internal IEnumerable<string> GetNames(string aSectionName)
        {
            // Names are read as ANSI bytes, matching the default marshalling of the import. length
            // counts the bytes written, and Encoding.Default decodes them before SubStrings splits
            // them.
            byte[] temp = new byte[32768];
            int length = GetPrivateProfileNames(aSectionName, null, "", temp, temp.Length, this.Name);
            return Encoding.Default.GetString(temp, 0, length).SubStrings();
        }
  
        #endregion
    }
}
