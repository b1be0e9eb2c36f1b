// Small working replacement for the Boo runtime services (Boo.Lang.Runtime), which NuGet does not
// serve: the dynamic conversions and member access that converted scripts call.
using System.Collections;
using System.Reflection;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static bool ToBool(object value)
		{
			if (value == null) return false;
			if (value is bool b) return b;
			if (value is string s) return s.Length > 0;
			if (value is IConvertible) return Convert.ToDouble(value) != 0;
			return true;
		}

		public static void SetProperty(object target, string name, object value)
		{
			target.GetType().InvokeMember(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.SetField | BindingFlags.SetProperty, null, target, new[] { value });
		}

		public static object Coerce(object value, Type type)
		{
			if (value == null || type.IsInstanceOfType(value)) return value;
			return Convert.ChangeType(value, type);
		}

		// target[index] of a list or a table.
		public static object GetSlice(object target, string name, object[] args)
		{
			if (target is IList list) return list[Convert.ToInt32(args[0])];
			return ((IDictionary)target)[args[0]];
		}

		public static bool EqualityOperator(object a, object b)
		{
			return Equals(a, b);
		}
	}
}
