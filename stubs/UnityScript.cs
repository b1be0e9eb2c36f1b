// Small working replacement for the UnityScript runtime (UnityScript.Lang), which ships only
// inside Unity: the dynamic array and the reflection services that converted scripts call.
using System.Collections;
using System.Reflection;

namespace UnityScript.Lang
{
	public class Array : ArrayList
	{
		public Array() { }
		public Array(params object[] items) : base(items) { }
		public int length { get { return Count; } }
		public void push(object item) { Add(item); }

		public object Shift()
		{
			object first = this[0];
			RemoveAt(0);
			return first;
		}
	}

	public static class UnityRuntimeServices
	{
		private const BindingFlags members = BindingFlags.Public | BindingFlags.Instance;

		// The overload is picked by the arguments' types.
		public static object Invoke(object target, string name, object[] args, Type scriptBaseType)
		{
			return target.GetType().InvokeMember(name, members | BindingFlags.InvokeMethod, null, target, args);
		}

		public static object GetProperty(object target, string name)
		{
			return target.GetType().InvokeMember(name, members | BindingFlags.GetField | BindingFlags.GetProperty, null, target, null);
		}

		public static void PropagateValueTypeChanges(ValueTypeChange[] changes)
		{
			foreach (ValueTypeChange change in changes) change.Propagate();
		}

		public abstract class ValueTypeChange
		{
			public abstract void Propagate();
		}

		public class MemberValueTypeChange : ValueTypeChange
		{
			private object target, value;
			private string member;

			public MemberValueTypeChange(object target, string member, object value)
			{
				this.target = target;
				this.member = member;
				this.value = value;
			}

			// A reference is already where it belongs; only a copied value type is written back.
			public override void Propagate()
			{
				if (value is ValueType) Boo.Lang.Runtime.RuntimeServices.SetProperty(target, member, value);
			}
		}
	}
}
