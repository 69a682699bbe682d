// Stand-in for the Boo runtime's RuntimeServices (Boo.Lang.Runtime): string building, casts and conversions, equality and truthiness as the compiled UnityScript/Boo code calls them.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Reflection;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		// ---- string building ----

		public static string op_Addition(string lhs, string rhs)
		{
			return string.Concat(lhs, rhs);
		}

		public static string op_Addition(string lhs, object rhs)
		{
			return string.Concat(lhs, Format(rhs));
		}

		public static string op_Addition(object lhs, string rhs)
		{
			return string.Concat(Format(lhs), rhs);
		}

		/// <summary>The runtime's text for a value: null is empty, numbers use the invariant culture.</summary>
		internal static string Format(object value)
		{
			if (value == null) return string.Empty;
			if (value is string s) return s;
			if (value is IFormattable f) return f.ToString(null, CultureInfo.InvariantCulture);
			return value.ToString() ?? string.Empty;
		}

		// ---- casts and conversions ----

		public static object Coerce(object value, Type toType)
		{
			if (toType == null) throw new ArgumentNullException(nameof(toType));
			if (value == null)
			{
				if (!toType.IsValueType || Nullable.GetUnderlyingType(toType) != null) return null;
				throw new InvalidCastException("Cannot convert null to " + toType.FullName + ".");
			}
			if (toType.IsInstanceOfType(value)) return value;

			Type target = Nullable.GetUnderlyingType(toType) ?? toType;
			if (target.IsInstanceOfType(value)) return value;

			Type from = value.GetType();
			if (target.IsEnum)
			{
				if (IsNumeric(from)) return Enum.ToObject(target, Convert.ChangeType(value, Enum.GetUnderlyingType(target), CultureInfo.InvariantCulture));
				if (from.IsEnum) return Enum.ToObject(target, Convert.ChangeType(value, Enum.GetUnderlyingType(target), CultureInfo.InvariantCulture));
			}
			if (IsNumeric(target) || target == typeof(char) || target == typeof(bool))
			{
				if (from.IsEnum) return Convert.ChangeType(Convert.ChangeType(value, Enum.GetUnderlyingType(from), CultureInfo.InvariantCulture), target, CultureInfo.InvariantCulture);
				if (IsNumeric(from) || from == typeof(char) || from == typeof(bool))
					return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
			}

			MethodInfo op = FindConversion(from, target);
			if (op != null) return op.Invoke(null, new object[] { value });

			throw new InvalidCastException("Cannot cast from source type '" + from.FullName + "' to destination type '" + toType.FullName + "'.");
		}

		/// <summary>A user-defined implicit or explicit conversion operator from 'from' to 'to', declared on either type.</summary>
		private static MethodInfo FindConversion(Type from, Type to)
		{
			MethodInfo found = FindConversionOn(to, from, to, "op_Implicit") ?? FindConversionOn(from, from, to, "op_Implicit");
			if (found != null) return found;
			return FindConversionOn(to, from, to, "op_Explicit") ?? FindConversionOn(from, from, to, "op_Explicit");
		}

		private static MethodInfo FindConversionOn(Type owner, Type from, Type to, string name)
		{
			for (Type t = owner; t != null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || !to.IsAssignableFrom(m.ReturnType)) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(from)) return m;
				}
			}
			return null;
		}

		// ---- unboxing ----

		public static int UnboxInt32(object value)
		{
			return (int)Coerce(value, typeof(int));
		}

		public static float UnboxSingle(object value)
		{
			return (float)Coerce(value, typeof(float));
		}

		// ---- equality ----

		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (ReferenceEquals(lhs, rhs)) return true;
			if (lhs is bool lb && !(rhs is bool)) return ToBool(rhs) == lb;
			if (rhs is bool rb && !(lhs is bool)) return ToBool(lhs) == rb;
			if (lhs == null) return EqualsNull(rhs);
			if (rhs == null) return EqualsNull(lhs);

			Type lt = lhs.GetType(), rt = rhs.GetType();
			if ((IsNumeric(lt) || lt == typeof(char)) && (IsNumeric(rt) || rt == typeof(char))) return NumericEquals(lhs, rhs);

			MethodInfo op = FindEquality(lt, rt) ?? FindEquality(rt, lt);
			if (op != null) return (bool)op.Invoke(null, new object[] { lhs, rhs });
			return lhs.Equals(rhs);
		}

		/// <summary>Arrays are equal when both are null, or they have the same length and equal items.</summary>
		public static bool op_Equality(System.Array lhs, System.Array rhs)
		{
			if (ReferenceEquals(lhs, rhs)) return true;
			if (lhs == null || rhs == null || lhs.Length != rhs.Length) return false;
			for (int i = 0; i < lhs.Length; i++)
			{
				if (!EqualityOperator(lhs.GetValue(i), rhs.GetValue(i))) return false;
			}
			return true;
		}

		/// <summary>A value that is not null equals null only when its own == operator says so (a destroyed engine object).</summary>
		private static bool EqualsNull(object value)
		{
			if (value.GetType().IsValueType) return false;
			MethodInfo op = FindEquality(value.GetType(), value.GetType());
			if (op == null) return false;
			return (bool)op.Invoke(null, new object[] { value, null });
		}

		private static readonly ConcurrentDictionary<(Type, Type), MethodInfo> equalityOperators = new ConcurrentDictionary<(Type, Type), MethodInfo>();

		private static MethodInfo FindEquality(Type a, Type b)
		{
			return equalityOperators.GetOrAdd((a, b), key => FindEqualityUncached(key.Item1, key.Item2));
		}

		private static MethodInfo FindEqualityUncached(Type a, Type b)
		{
			for (Type t = a; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly))
				{
					if (m.Name != "op_Equality" || m.ReturnType != typeof(bool)) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 2 && ps[0].ParameterType.IsAssignableFrom(a) && ps[1].ParameterType.IsAssignableFrom(b)) return m;
				}
			}
			return null;
		}

		private static bool NumericEquals(object lhs, object rhs)
		{
			if (IsIntegral(lhs.GetType()) && IsIntegral(rhs.GetType()))
			{
				if (lhs is ulong || rhs is ulong)
				{
					decimal dl = Convert.ToDecimal(lhs, CultureInfo.InvariantCulture), dr = Convert.ToDecimal(rhs, CultureInfo.InvariantCulture);
					return dl == dr;
				}
				return Convert.ToInt64(lhs, CultureInfo.InvariantCulture) == Convert.ToInt64(rhs, CultureInfo.InvariantCulture);
			}
			if (lhs is decimal || rhs is decimal)
				return Convert.ToDecimal(lhs, CultureInfo.InvariantCulture) == Convert.ToDecimal(rhs, CultureInfo.InvariantCulture);
			return Convert.ToDouble(lhs, CultureInfo.InvariantCulture) == Convert.ToDouble(rhs, CultureInfo.InvariantCulture);
		}

		// ---- truthiness ----

		private static readonly ConcurrentDictionary<Type, MethodInfo> boolConversions = new ConcurrentDictionary<Type, MethodInfo>();

		/// <summary>Boo truthiness: null is false; bools as they are; numbers when not zero; strings when not empty;
		/// a type with an implicit conversion to bool (engine objects) through that conversion; anything else true.</summary>
		public static bool ToBool(object value)
		{
			if (value == null) return false;
			if (value is bool b) return b;
			if (value is string s) return s.Length != 0;
			Type t = value.GetType();
			if (IsNumeric(t)) return Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0.0;
			if (value is char c) return c != '\0';
			MethodInfo op = boolConversions.GetOrAdd(t, type => FindConversionOn(type, type, typeof(bool), "op_Implicit") ?? FindConversionOn(type, type, typeof(bool), "op_Explicit"));
			if (op != null) return (bool)op.Invoke(null, new object[] { value });
			return true;
		}

		// ---- helpers ----

		internal static bool IsNumeric(Type t)
		{
			switch (Type.GetTypeCode(t))
			{
				case TypeCode.SByte:
				case TypeCode.Byte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.UInt64:
				case TypeCode.Single:
				case TypeCode.Double:
				case TypeCode.Decimal:
					return !t.IsEnum;
				default:
					return false;
			}
		}

		private static bool IsIntegral(Type t)
		{
			switch (Type.GetTypeCode(t))
			{
				case TypeCode.SByte:
				case TypeCode.Byte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.UInt64:
				case TypeCode.Char:
					return !t.IsEnum;
				default:
					return false;
			}
		}
	}
}
