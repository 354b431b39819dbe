// Stand-in for the Boo runtime's Boo.Lang.Runtime.RuntimeServices and ICoercible (not available here): the dynamic helpers that compiled UnityScript calls, with Boo's rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace Boo.Lang.Runtime
{
    public interface ICoercible
    {
        object Coerce(Type toType);
    }

    public class RuntimeServices
    {
        static readonly Dictionary<KeyValuePair<Type, Type>, MethodInfo> conversionCache = new Dictionary<KeyValuePair<Type, Type>, MethodInfo>();

        // Equality as Boo's `==` on objects: numbers by value across numeric types, arrays element-wise, otherwise Equals either way.
        public static bool EqualityOperator(object lhs, object rhs)
        {
            if (lhs == rhs) return true;
            if (lhs == null) return rhs.Equals(lhs);
            if (rhs == null) return lhs.Equals(rhs);
            TypeCode lc = Type.GetTypeCode(lhs.GetType()), rc = Type.GetTypeCode(rhs.GetType());
            if (IsNumeric(lc) && IsNumeric(rc)) return NumericEquals((IConvertible)lhs, lc, (IConvertible)rhs, rc);
            var la = lhs as System.Array;
            var ra = rhs as System.Array;
            if (la != null && ra != null) return ArrayEquals(la, ra);
            return lhs.Equals(rhs) || rhs.Equals(lhs);
        }

        public static bool op_Equality(System.Array lhs, System.Array rhs)
        {
            if (lhs == rhs) return true;
            if (lhs == null || rhs == null) return false;
            return ArrayEquals(lhs, rhs);
        }

        static bool ArrayEquals(System.Array lhs, System.Array rhs)
        {
            if (lhs.Rank != 1 || rhs.Rank != 1) throw new ArgumentException("array rank must be 1");
            if (lhs.Length != rhs.Length) return false;
            for (int i = 0; i < lhs.Length; i++)
                if (!EqualityOperator(lhs.GetValue(i), rhs.GetValue(i))) return false;
            return true;
        }

        static bool IsNumeric(TypeCode code)
        {
            switch (code)
            {
                case TypeCode.Byte: case TypeCode.SByte: case TypeCode.Int16: case TypeCode.UInt16:
                case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
                case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal:
                    return true;
            }
            return false;
        }

        static bool IsPromotableNumeric(TypeCode code)
        {
            return IsNumeric(code) || code == TypeCode.Boolean || code == TypeCode.Char;
        }

        // The common type of a binary numeric operation (C#'s numeric promotion, as Boo applies it).
        static TypeCode CommonType(TypeCode l, TypeCode r)
        {
            if (l == TypeCode.Decimal || r == TypeCode.Decimal) return TypeCode.Decimal;
            if (l == TypeCode.Double || r == TypeCode.Double) return TypeCode.Double;
            if (l == TypeCode.Single || r == TypeCode.Single) return TypeCode.Single;
            bool lSigned = l == TypeCode.SByte || l == TypeCode.Int16 || l == TypeCode.Int32 || l == TypeCode.Int64;
            bool rSigned = r == TypeCode.SByte || r == TypeCode.Int16 || r == TypeCode.Int32 || r == TypeCode.Int64;
            if (l == TypeCode.UInt64) return rSigned ? TypeCode.Int64 : TypeCode.UInt64;
            if (r == TypeCode.UInt64) return lSigned ? TypeCode.Int64 : TypeCode.UInt64;
            if (l == TypeCode.Int64 || r == TypeCode.Int64) return TypeCode.Int64;
            if (l == TypeCode.UInt32) return rSigned ? TypeCode.Int64 : TypeCode.UInt32;
            if (r == TypeCode.UInt32) return lSigned ? TypeCode.Int64 : TypeCode.UInt32;
            return TypeCode.Int32;
        }

        static bool NumericEquals(IConvertible l, TypeCode lc, IConvertible r, TypeCode rc)
        {
            switch (CommonType(lc, rc))
            {
                case TypeCode.Decimal: return l.ToDecimal(null) == r.ToDecimal(null);
                case TypeCode.Double: return l.ToDouble(null) == r.ToDouble(null);
                case TypeCode.Single: return l.ToSingle(null) == r.ToSingle(null);
                case TypeCode.UInt64: return l.ToUInt64(null) == r.ToUInt64(null);
                case TypeCode.Int64: return l.ToInt64(null) == r.ToInt64(null);
                case TypeCode.UInt32: return l.ToUInt32(null) == r.ToUInt32(null);
                default: return l.ToInt32(null) == r.ToInt32(null);
            }
        }

        static IConvertible CheckNumericPromotion(object value)
        {
            var c = (IConvertible)value;
            if (IsPromotableNumeric(c.GetTypeCode())) return c;
            throw new InvalidCastException();
        }

        public static int UnboxInt32(object value)
        {
            if (value is int) return (int)value;
            return CheckNumericPromotion(value).ToInt32(null);
        }

        public static float UnboxSingle(object value)
        {
            if (value is float) return (float)value;
            return CheckNumericPromotion(value).ToSingle(null);
        }

        public static bool UnboxBoolean(object value)
        {
            if (value is bool) return (bool)value;
            return CheckNumericPromotion(value).ToBoolean(null);
        }

        // Truth of a value: null is false, a type's implicit bool conversion is used, other value types by number, other objects true.
        public static bool ToBool(object value)
        {
            if (value == null) return false;
            if (value is bool) return (bool)value;
            Type type = value.GetType();
            MethodInfo op = FindImplicitConversionOperator(type, typeof(bool));
            if (op != null) return (bool)op.Invoke(null, new[] { value });
            if (type.IsValueType) return UnboxBoolean(value);
            return true;
        }

        // Conversion as Boo's runtime cast: unchanged when it fits, ICoercible (UnityScript Array to a typed array),
        // numbers between numeric types, an implicit conversion operator, a System.Array to another element type; else unchanged.
        public static object Coerce(object value, Type toType)
        {
            if (value == null) return null;
            if (toType.IsInstanceOfType(value)) return value;
            var coercible = value as ICoercible;
            if (coercible != null) return coercible.Coerce(toType);
            Type type = value.GetType();
            TypeCode from = Type.GetTypeCode(type), to = Type.GetTypeCode(toType);
            if (IsPromotableNumeric(from) && IsPromotableNumeric(to))
            {
                object converted = Promote(CheckNumericPromotion(value), to);
                return toType.IsEnum ? Enum.ToObject(toType, converted) : converted;
            }
            MethodInfo op = FindImplicitConversionOperator(type, toType);
            if (op != null) return op.Invoke(null, new[] { value });
            var array = value as System.Array;
            if (array != null && toType.IsArray && array.Rank == 1)
            {
                Type element = toType.GetElementType();
                var result = System.Array.CreateInstance(element, array.Length);
                for (int i = 0; i < array.Length; i++) result.SetValue(Coerce(array.GetValue(i), element), i);
                return result;
            }
            return value;
        }

        static object Promote(IConvertible c, TypeCode to)
        {
            switch (to)
            {
                case TypeCode.Boolean: return c.ToBoolean(null);
                case TypeCode.Char: return c.ToChar(null);
                case TypeCode.SByte: return c.ToSByte(null);
                case TypeCode.Byte: return c.ToByte(null);
                case TypeCode.Int16: return c.ToInt16(null);
                case TypeCode.UInt16: return c.ToUInt16(null);
                case TypeCode.Int32: return c.ToInt32(null);
                case TypeCode.UInt32: return c.ToUInt32(null);
                case TypeCode.Int64: return c.ToInt64(null);
                case TypeCode.UInt64: return c.ToUInt64(null);
                case TypeCode.Single: return c.ToSingle(null);
                case TypeCode.Double: return c.ToDouble(null);
                default: return c.ToDecimal(null);
            }
        }

        // A public static op_Implicit returning exactly `to` and taking `from`, declared on either type (or their bases).
        static MethodInfo FindImplicitConversionOperator(Type from, Type to)
        {
            var key = new KeyValuePair<Type, Type>(from, to);
            lock (conversionCache)
            {
                MethodInfo found;
                if (conversionCache.TryGetValue(key, out found)) return found;
                found = FindConversionIn(from, from, to) ?? FindConversionIn(to, from, to);
                conversionCache[key] = found;
                return found;
            }
        }

        static MethodInfo FindConversionIn(Type declaring, Type from, Type to)
        {
            foreach (MethodInfo m in declaring.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy))
            {
                if (m.Name != "op_Implicit" || m.ReturnType != to) continue;
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(from)) return m;
            }
            return null;
        }

        // String concatenation as Boo's `+` with a string operand (values by their ToString, null as empty).
        public static string op_Addition(string lhs, string rhs) { return string.Concat(lhs, rhs); }
        public static string op_Addition(string lhs, object rhs) { return string.Concat(lhs, rhs); }
        public static string op_Addition(object lhs, string rhs) { return string.Concat(lhs, rhs); }

        public static IEnumerable GetEnumerable(object enumerable)
        {
            if (enumerable == null) throw new ApplicationException("GetEnumerable was given null");
            var e = enumerable as IEnumerable;
            if (e != null) return e;
            throw new ApplicationException("GetEnumerable was given a " + enumerable.GetType() + ", which is no IEnumerable");
        }
    }
}
