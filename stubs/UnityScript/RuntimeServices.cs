// Stand-in for Boo's Boo.Lang.Runtime.RuntimeServices: the dynamic operations (addition, equality,
// conversion, late-bound member access) that the code compiled from UnityScript calls.
using System;
using System.Reflection;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		const BindingFlags InstanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static string op_Addition(string lhs, string rhs)
		{
			return lhs + rhs;
		}

		// numbers (bool and enums as numbers) compare by value, anything else by Equals
		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (lhs == rhs) return true;
			if (lhs == null) return rhs.Equals(null);
			if (rhs == null) return lhs.Equals(null);
			if (IsNumber(lhs) && IsNumber(rhs)) return Convert.ToDouble(lhs) == Convert.ToDouble(rhs);
			return lhs.Equals(rhs);
		}

		// the truth of a value: null is false, a bool is itself, an object with a conversion to bool uses it
		public static bool ToBool(object value)
		{
			if (value == null) return false;
			if (value is bool) return (bool)value;
			foreach (MethodInfo method in value.GetType().GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy))
				if (method.Name == "op_Implicit" && method.ReturnType == typeof(bool) && method.GetParameters()[0].ParameterType.IsInstanceOfType(value))
					return (bool)method.Invoke(null, new object[] { value });
			return true;
		}

		// the value as the type: itself when it already is one
		public static object Coerce(object value, Type toType)
		{
			// Only null or a value already of the type passes in this stub; anything else throws,
			// unlike Boo's Coerce, which also applies numeric promotions and implicit conversion
			// operators.
			if (value == null || toType.IsInstanceOfType(value)) return value;
			throw new InvalidCastException("Cannot coerce " + value.GetType() + " to " + toType);
		}

		public static int UnboxInt32(object value)
		{
			return Convert.ToInt32(value);
		}

		// sets the property or field of that name of the target
		public static void SetProperty(object target, string name, object value)
		{
			for (Type type = target.GetType(); type != null; type = type.BaseType)
			{
				PropertyInfo property = type.GetProperty(name, InstanceMembers);
				if (property != null && property.CanWrite)
				{
					property.SetValue(target, value, null);
					return;
				}
				FieldInfo field = type.GetField(name, InstanceMembers);
				if (field != null)
				{
					field.SetValue(target, value);
					return;
				}
			}
			throw new MissingMemberException(target.GetType().FullName, name);
		}

		internal static object GetMember(object target, string name)
		{
			for (Type type = target.GetType(); type != null; type = type.BaseType)
			{
				PropertyInfo property = type.GetProperty(name, InstanceMembers);
				if (property != null && property.CanRead)
					return property.GetValue(target, null);
				FieldInfo field = type.GetField(name, InstanceMembers);
				if (field != null)
					return field.GetValue(target);
			}
			throw new MissingMemberException(target.GetType().FullName, name);
		}

		internal static object InvokeMethod(object target, string name, object[] args)
		{
			for (Type type = target.GetType(); type != null; type = type.BaseType)
				foreach (MethodInfo method in type.GetMethods(InstanceMembers))
					if (method.Name == name && Accepts(method.GetParameters(), args))
						return method.Invoke(target, args);
			throw new MissingMethodException(target.GetType().FullName, name);
		}

		static bool Accepts(ParameterInfo[] parameters, object[] args)
		{
			if (parameters.Length != args.Length) return false;
			for (int i = 0; i < args.Length; i++)
				if (args[i] != null && !parameters[i].ParameterType.IsInstanceOfType(args[i]))
					return false;
			return true;
		}

		static bool IsNumber(object value)
		{
			TypeCode code = Type.GetTypeCode(value.GetType());
			return code == TypeCode.Boolean || (code >= TypeCode.SByte && code <= TypeCode.Decimal);
		}
	}
}
