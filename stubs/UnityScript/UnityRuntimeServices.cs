// Stand-in for UnityScript's runtime helpers (UnityScript.Lang.UnityRuntimeServices and
// UnityScript.Lang.Extensions) that the code compiled from UnityScript calls.
using System;
using System.Collections;

namespace UnityScript.Lang
{
	public static class UnityRuntimeServices
	{
		// what a coroutine of UnityScript returns when it has nothing to yield
		public static readonly IEnumerator EmptyEnumerator = new object[0].GetEnumerator();

		// the enumerator of a for-in loop
		public static IEnumerator GetEnumerator(object collection)
		{
			return ((IEnumerable)collection).GetEnumerator();
		}

		// writes the loop value of a for-in loop back into the array it walks
		public static void Update(IEnumerator enumerator, object newValue)
		{
			Array.Enumerator arrayEnumerator = enumerator as Array.Enumerator;
			if (arrayEnumerator != null)
				arrayEnumerator.Update(newValue);
		}

		// the property or field of that name of the target
		public static object GetProperty(object target, string name)
		{
			return Boo.Lang.Runtime.RuntimeServices.GetMember(target, name);
		}

		// calls the method of that name of the target that takes these arguments
		public static object Invoke(object target, string name, object[] args, Type scriptBaseType)
		{
			return Boo.Lang.Runtime.RuntimeServices.InvokeMethod(target, name, args);
		}
	}

	public static class Extensions
	{
		public static int get_length(System.Array array)
		{
			return array.Length;
		}

		public static int get_length(string s)
		{
			return s.Length;
		}
	}
}
