/*
 * Converts between strings and integers or doubles through virtual methods that subclasses can
 * override to change the format.
 */
using System;

namespace Bradeto
{
	/*
            An object for converting between strings and numbers.
         */
        public class StringConverter
	{
		// Integers
		public virtual string IntToStr(int aValue)
		{
			return aValue.ToString();
		}

		public virtual int StrToInt(string aValue)
		{
			return aValue.ToInteger();
		}

		public virtual int StrToIntDef(string aValue, int aDefault)
		{
			return aValue.ToIntegerDef(aDefault);
		}

		// Floating point - Currently culture-specific
		public virtual string FloatToStr(double aValue)
		{
			return aValue.ToString();
		}

		public virtual double StrToFloat(string aValue)
		{
			// Throws on text that does not parse in the current culture, unlike StrToFloatDef.
			return double.Parse(aValue);
		}

		public virtual double StrToFloatDef(string aValue, double aDefault)
		{
			Double result;
			// Both unparsable and null input yield the default.
			if(Double.TryParse(aValue, out result))
				return result;
			else
				return aDefault;
			
		}
	}
}
