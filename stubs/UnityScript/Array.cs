// Stand-in for UnityScript's UnityScript.Lang.Array: the growable list of objects of UnityScript.
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang
{
	public class Array : IEnumerable
	{
		List<object> items = new List<object>();

		public Array()
		{
		}

		// an array of that many empty places
		public Array(int length)
		{
			for (int i = 0; i < length; i++)
				items.Add(null);
		}

		// an array holding the elements of the collection
		public Array(IEnumerable collection)
		{
			foreach (object item in collection)
				items.Add(item);
		}

		/// <summary>
		/// length can only be read in this stub, unlike UnityScript's Array, which also lets a
		/// script set it to resize.
		/// </summary>
		public int length
		{
			get { return items.Count; }
		}

		public object this[int index]
		{
			get { return items[index]; }
			set { items[index] = value; }
		}

		public void Add(object value)
		{
			items.Add(value);
		}

		public void push(object value)
		{
			items.Add(value);
		}

		public object Pop()
		{
			object last = items[items.Count - 1];
			items.RemoveAt(items.Count - 1);
			return last;
		}

		public object pop()
		{
			return Pop();
		}

		public void Unshift(object value)
		{
			items.Insert(0, value);
		}

		public void RemoveAt(int index)
		{
			items.RemoveAt(index);
		}

		public void Clear()
		{
			items.Clear();
		}

		public void Sort()
		{
			items.Sort();
		}

		public IEnumerator GetEnumerator()
		{
			return new Enumerator(this);
		}

		// walks the array by place, so that UnityRuntimeServices.Update can write the loop value back
		internal class Enumerator : IEnumerator
		{
			Array array;
			int index = -1;

			public Enumerator(Array array)
			{
				this.array = array;
			}

			public object Current
			{
				get { return array[index]; }
			}

			public bool MoveNext()
			{
				index++;
				return index < array.length;
			}

			public void Reset()
			{
				index = -1;
			}

			public void Update(object value)
			{
				array[index] = value;
			}
		}
	}
}
