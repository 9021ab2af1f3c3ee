/*
 * Computing module that wraps one object of type T, which only subclasses can set.
 */
using System;

namespace Bradeto
{
	public abstract class EncapsulatingComputingModule<T> : ComputingModule, IEncapsulation<T>
	{
    private T _Object;

		public T EncapsulatedObject
		{
			get
			{
				return _Object;
			}

      protected set
      {
        _Object=value;
      }
		}

		public override String ArgumentsText
		{
			get
			{
				// A null object falls back to the base module's text.
				if(_Object == null)
					return base.ArgumentsText;
				else
					return _Object.ToString();
			}
		}
	}
}
