// Stand-in for the UnityScript runtime's UnityRuntimeServices (UnityScript.Lang): the enumerators behind `for (x in coll)` and the write-back of the loop variable into the collection.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang
{
	public static class UnityRuntimeServices
	{
		/// <summary>An enumerator with nothing in it (what an empty coroutine body returns).</summary>
		public static readonly IEnumerator EmptyEnumerator = new EmptyEnumeratorImpl();

		/// <summary>The enumerator of `for (x in collection)`. Arrays and lists (also UnityScript Arrays) are walked by
		/// index so that Update can write the loop variable back; any other enumerable (Transform, dictionaries, ...)
		/// uses its own enumerator; an enumerator is used as it is.</summary>
		public static IEnumerator GetEnumerator(object collection)
		{
			if (collection == null) throw new NullReferenceException("Cannot iterate over null.");
			if (collection is IEnumerator enumerator) return enumerator;
			if (collection is IList list) return new ListUpdateableEnumerator(list);
			if (collection is IEnumerable enumerable) return enumerable.GetEnumerator();
			throw new ArgumentException("Cannot iterate over an object of type " + collection.GetType().FullName + ".", nameof(collection));
		}

		/// <summary>Writes the loop variable back into the collection at the current position, where the collection
		/// allows it (an array or a list whose element type takes the value); other enumerators ignore it.</summary>
		public static void Update(IEnumerator enumerator, object newValue)
		{
			if (enumerator is ListUpdateableEnumerator updateable) updateable.Update(newValue);
		}

		private sealed class ListUpdateableEnumerator : IEnumerator
		{
			private readonly IList list;
			private readonly Type elementType;
			private int index = -1;
			private object current;

			public ListUpdateableEnumerator(IList list)
			{
				this.list = list;
				elementType = ElementTypeOf(list.GetType());
			}

			public object Current
			{
				get
				{
					if (index < 0 || index >= list.Count) throw new InvalidOperationException("The enumerator is not on an element.");
					return current;
				}
			}

			public bool MoveNext()
			{
				if (index < list.Count) index++;
				if (index >= list.Count) return false;
				current = list[index];
				return true;
			}

			public void Reset()
			{
				index = -1;
				current = null;
			}

			public void Update(object newValue)
			{
				if (index < 0 || index >= list.Count || list.IsReadOnly) return;
				object stored = list[index];
				// The list was changed under the loop (the element at this position is another one): leave it alone.
				if (!ReferenceEquals(stored, current) && !Equals(stored, current)) return;
				if (ReferenceEquals(stored, newValue) || Equals(stored, newValue)) { current = newValue; return; }
				if (newValue == null ? elementType.IsValueType && Nullable.GetUnderlyingType(elementType) == null : !elementType.IsInstanceOfType(newValue)) return;
				list[index] = newValue;
				current = newValue;
			}

			private static Type ElementTypeOf(Type listType)
			{
				if (listType.IsArray) return listType.GetElementType();
				foreach (Type i in listType.GetInterfaces())
				{
					if (i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IList<>)) return i.GetGenericArguments()[0];
				}
				return typeof(object);
			}
		}

		private sealed class EmptyEnumeratorImpl : IEnumerator
		{
			public object Current
			{
				get { throw new InvalidOperationException("The enumerator is empty."); }
			}

			public bool MoveNext()
			{
				return false;
			}

			public void Reset()
			{
			}
		}
	}
}
