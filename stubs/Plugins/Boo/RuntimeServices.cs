// Replacement for the UnityScript runtime helpers (Boo.Lang.Runtime.RuntimeServices,
// UnityScript.Lang.UnityRuntimeServices) that the decompiled scripts call: UnityScript's `+`, casts,
// truth tests and for-in loops.
using System;
using System.Collections;
using System.Globalization;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static string op_Addition(string lhs, string rhs)
		{
			return lhs + rhs;
		}

		public static string op_Addition(object lhs, string rhs)
		{
			return lhs + rhs;
		}

		public static object Coerce(object value, Type toType)
		{
			return value == null || toType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, toType, CultureInfo.InvariantCulture);
		}

		// null, false and a destroyed engine object are false; anything else is true.
		public static bool ToBool(object value)
		{
			return value is bool b ? b : value is UnityEngine.Object o ? o : value != null;
		}
	}
}

namespace UnityScript.Lang
{
	public static class UnityRuntimeServices
	{
		public static IEnumerator GetEnumerator(object obj)
		{
			return obj is IList list ? new ListEnumerator(list) : ((IEnumerable)obj).GetEnumerator();
		}

		// A for-in loop hands its variable back: a list takes a changed element at the current place; other
		// collections (dictionary keys, a transform's children) are left as they are.
		public static void Update(IEnumerator enumerator, object value)
		{
			if (enumerator is ListEnumerator e && !Equals(e.Current, value))
				e.list[e.index] = value;
		}

		sealed class ListEnumerator : IEnumerator
		{
			internal readonly IList list;
			internal int index = -1;

			public ListEnumerator(IList list)
			{
				this.list = list;
			}

			public object Current => list[index];
			public bool MoveNext() => ++index < list.Count;
			public void Reset() => index = -1;
		}
	}
}
