// Stand-in for the Boo runtime's GenericGeneratorEnumerator<T> (Boo.Lang): the state machine base of compiled generators; MoveNext resumes at _state, Yield stores the next state and value.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Boo.Lang
{
	public abstract class GenericGeneratorEnumerator<T> : IEnumerator<T>
	{
		/// <summary>The value handed out by the last Yield.</summary>
		protected T _current;

		/// <summary>Where MoveNext resumes; 0 before the first step.</summary>
		protected int _state;

		public T Current
		{
			get { return _current; }
		}

		object IEnumerator.Current
		{
			get { return _current; }
		}

		public abstract bool MoveNext();

		public void Reset()
		{
			throw new NotSupportedException("A generator cannot be reset; ask the generator for a new enumerator.");
		}

		public void Dispose()
		{
		}

		/// <summary>Hands out a value and remembers where to resume; always true.</summary>
		protected bool Yield(int state, T value)
		{
			_state = state;
			_current = value;
			return true;
		}

		/// <summary>Hands out the default value (a plain frame wait when run as a coroutine) and remembers where to resume; always true.</summary>
		protected bool YieldDefault(int state)
		{
			_state = state;
			_current = default(T);
			return true;
		}
	}
}
