// Stand-in for the Boo runtime's GenericGenerator<T> (Boo.Lang): base of the compiled generator classes; each call of GetEnumerator starts a fresh run.
using System.Collections;
using System.Collections.Generic;

namespace Boo.Lang
{
	public abstract class GenericGenerator<T> : IEnumerable<T>
	{
		public abstract IEnumerator<T> GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
