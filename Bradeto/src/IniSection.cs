/*
 * Gives access to one named section of an INI file, passing every read and write on to the owning
 * IniFile with the section name. Key objects are created on first use and cached under the
 * upper-cased name, so names that differ only in case share one object, which keeps the spelling
 * it was first given.
 */
using System;
using System.Collections.Generic;

namespace Bradeto
{
	// A section inside an INI file
	public class IniSection: IHasName, IHasParent<IniFile>
	{
		private String _Name;
		private IniFile _File;
		
		public void SetValue(String aValueName, String aValue)
		{
				_File.SetValue(_Name,aValueName,aValue );
		}
		
		public String GetValue(String aValueName, String aDefault)
		{
				return _File.GetValue(_Name, aValueName,aDefault);
		}
		
		private Dictionary<string, IniKey> _Values=new Dictionary<String, IniKey>();
		
		public IniKey Value(String aName)
		{
			string upstr = aName.ToUpper();
			if(_Values.ContainsKey(upstr))
				return _Values[upstr];
			else
			{
				IniKey value=new IniKey(this, aName);
				_Values.Add(upstr,value);
				return value;
			}
		}

		public IniKey this[String aName]
		{
			get
			{
				return Value(aName);
			}

		}
		
		public IEnumerable<IniKey> Keys
		{
			get
			{
				foreach(String valueName in KeyNames)
					yield return this[valueName];
			}
		}
		
		public IEnumerable<String> KeyNames 
		{
			get
			{
				// Names come from the file rather than from the cache, so keys that were never
				// looked up are listed too.
				return _File.GetNames(_Name);
			}
		}
		
		internal IniSection(IniFile aFile, String aName)
		{
			_File=aFile;
			_Name=aName;
		}
		
		public String Name
		{
			get
			{
				return _Name;
			}
		}
		
		public IniFile Parent
		{
			get
			{
				return _File;
			}

		}
	}
		public class IniKey: StringPersistentValue, IHasName, IHasParent<IniSection>
	{
		private const String Nonexistent="{8548C0D5-BC88-47f7-8CDA-75A7D5CE5410}";
		private String _Name;
		private IniSection _Section;
		
		internal IniKey(IniSection aSection, String aName)
		{
			_Section=aSection;
			_Name=aName;
		}
		
		public override void SetValue(String aValue)
		{
			_Section.SetValue(_Name, aValue);
		}
		
		public override  Boolean GetValue(ref String aValue)
		{
			// Reads with a private sentinel as the default; getting the sentinel back unchanged
			// means the key is absent, so false is returned.
			aValue=_Section.GetValue(_Name, Nonexistent);
			return  aValue != Nonexistent ;
		}
		
		public IniSection Parent
		{
			get
			{
				return _Section;
			}
		}
		
		public String Name
		{
			get
			{
				return _Name;
			}
		}

	}
}
