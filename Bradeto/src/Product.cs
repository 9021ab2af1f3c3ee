/*
 * Declares a serializable Parameter subtype that adds no members.
 */
using System;

namespace Bradeto
{
	[Serializable]
	public class Product : Parameter
	{
		public Product() : base()
		{
		}
	}
}
