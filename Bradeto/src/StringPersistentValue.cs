/*
 * Base class for a stored string value that subclasses read and write; the value is offered as a
 * string, an integer and a double, using the conversions inherited from StringConverter.
 */
using System;

namespace Bradeto
{
	/*
            Making persisted string values accessible as Object-Oriented values
         */

	public abstract class StringPersistentValue : StringConverter
	{
		public abstract bool GetValue(ref String s);
		public abstract void SetValue(String s);
		
		public string Value
		{
			get
			{
				String tmpValue=null;
				// A missing value reads as empty text, the same as a stored empty string.
				if(GetValue( ref tmpValue))
					return tmpValue;
				else
					return String.Empty;
			}
			
			set
			{
				SetValue(value);
			}
		}
		
		public int IntegerValueDef(int aDefault)
		{
				String result=null;
				if(GetValue(ref result))
					return StrToIntDef(result, aDefault);
				else
					return aDefault;
		}
		
		public int IntegerValue
		{
			
			get
			{
				return IntegerValueDef(0);
			}
			
			set
			{
				SetValue(IntToStr(value));
			}
		}

		public double DoubleValue
		{
			get
			{
				string s=null;
				// A missing value reads as 0; present text goes through StrToFloat, which throws
				// when the text does not parse.
				if(GetValue(ref s))
					return StrToFloat(s);
				else
					return 0;
			}
			
			set
			{
				SetValue(FloatToStr(value));
			}
		}
	}
}
