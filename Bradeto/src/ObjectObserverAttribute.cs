using System;

namespace Bradeto
{
	/*
          Marker class, used for finding objects in an application that should be monitored by the internal debugger.
         */

	/*
          An attribute that, when placed at the top of a class, makes the debugger's Object Observer log the construction and destruction of all objects in this class. 
         */
	public class ObjectObserverAttribute: Attribute
	{
		/// <summary>
		/// This is only a marker and holds no data. Observation depends on code that reads the
		/// attribute.
		/// </summary>
		public ObjectObserverAttribute() : base()
		{
		}
	}
}
