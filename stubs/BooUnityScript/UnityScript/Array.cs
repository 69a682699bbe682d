// Stand-in for the UnityScript runtime's Array (UnityScript.Lang): a growable list of objects with the JavaScript-style members the callers use.
using System;
using System.Collections;

namespace UnityScript.Lang
{
	[Serializable]
	public class Array : CollectionBase
	{
		public Array()
		{
		}

		/// <summary>An array of the given length, filled with null.</summary>
		public Array(int length)
		{
			if (length < 0) throw new ArgumentOutOfRangeException(nameof(length));
			for (int i = 0; i < length; i++) InnerList.Add(null);
		}

		public Array(params object[] items)
		{
			if (items != null) InnerList.AddRange(items);
		}

		/// <summary>The items of a collection; a string counts as one item.</summary>
		public Array(IEnumerable items)
		{
			if (items == null) return;
			if (items is string)
			{
				InnerList.Add(items);
				return;
			}
			foreach (object item in items) InnerList.Add(item);
		}

		public static implicit operator Array(System.Array array)
		{
			return array == null ? null : new Array((IEnumerable)array);
		}

		/// <summary>Null items are allowed (the base class refuses them).</summary>
		protected override void OnValidate(object value)
		{
		}

		public object this[int index]
		{
			get { return InnerList[index]; }
			set { InnerList[index] = value; }
		}

		/// <summary>The number of items; setting it cuts the array or pads it with null.</summary>
		public int length
		{
			get { return InnerList.Count; }
			set
			{
				if (value < 0) throw new ArgumentOutOfRangeException(nameof(value));
				if (value < InnerList.Count) InnerList.RemoveRange(value, InnerList.Count - value);
				while (InnerList.Count < value) InnerList.Add(null);
			}
		}

		/// <summary>Appends an item and returns the new length.</summary>
		public int Push(object value)
		{
			InnerList.Add(value);
			return InnerList.Count;
		}

		public void Add(object value)
		{
			InnerList.Add(value);
		}

		/// <summary>A new array holding this array's items followed by the items of the given collection.</summary>
		public Array Concat(ICollection items)
		{
			Array result = new Array((IEnumerable)InnerList);
			if (items != null) result.InnerList.AddRange(items);
			return result;
		}

		/// <summary>A new array holding this array's items followed by the items of each given collection.</summary>
		public Array Concat(params ICollection[] collections)
		{
			Array result = new Array((IEnumerable)InnerList);
			if (collections != null)
			{
				foreach (ICollection items in collections)
				{
					if (items != null) result.InnerList.AddRange(items);
				}
			}
			return result;
		}

		/// <summary>A typed built-in array (for example Character[]) holding the items, each converted to the element type.</summary>
		public System.Array ToBuiltin(Type elementType)
		{
			if (elementType == null) throw new ArgumentNullException(nameof(elementType));
			System.Array result = System.Array.CreateInstance(elementType, InnerList.Count);
			for (int i = 0; i < InnerList.Count; i++)
			{
				result.SetValue(Boo.Lang.Runtime.RuntimeServices.Coerce(InnerList[i], elementType), i);
			}
			return result;
		}
	}
}
