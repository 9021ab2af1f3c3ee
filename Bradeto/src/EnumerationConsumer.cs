using System.Collections.Generic;

namespace Bradeto
{
	/*
           A helper based on the C# specific looping semantics. Using the semantics of Pascal loops, where the first 
           item is read, when the pstream conainer i sopened, an examination of the Eof property without reading an item
           becomes indeterminate.
         */
	public class EnumerationConsumer<T>
	{
		private IEnumerator<T> _Source;
		private bool _More;
		
		public EnumerationConsumer(IEnumerator<T> aSource)
		{
			_Source=aSource;
			// The first item is read up front, so More and Eof are correct before any item is
			// used. An empty source gives Eof straight away.
			MoveNext();
		}
		public EnumerationConsumer(IEnumerable<T> aSource):this(aSource.GetEnumerator())
		{
		}
		
		public bool More
		{
			get
			{
				return _More;
			}
		}
		
		public bool Eof
		{
			get
			{
				return !_More;
			}
		}
		
		/// <summary>
		/// Current is only valid while More is true.
		/// </summary>
		public bool MoveNext()
		{
			_More=_Source.MoveNext();
			return _More;
		}
		
		public T Current
		{
			get
			{
				return _Source.Current;
			}
		}
	}
}
