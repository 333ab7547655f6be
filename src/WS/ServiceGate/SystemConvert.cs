/*
 * Converts loosely typed values, such as database column values, to int, long, decimal and
 * DateTime. It treats null, DBNull.Value and any INullable whose IsNull is true as a missing
 * value. Each public ToXXX pair calls one private worker: the one-argument form throws on a
 * missing value, and the two-argument form returns the given default instead. A worker first
 * returns a value already of the target type, then handles the missing case, then unwraps the
 * matching SqlTypes struct, and otherwise falls back to System.Convert with a fixed format
 * provider.
 */
namespace Velmetia.WS.ServiceGate
{
	using System;

	/// <summary>
	/// Provides methods and data type conversions similiary as are implemented in System.Convert class,
	/// but recognizees also values that implement INullable interface as NULL (€.g. SqlChars, SqlDateTime, etc.)
	/// </summary>
	internal static class SystemConvert
	{
		#region Internal methods and elements

		internal static bool IsNull(object value)
		{
			// Checks run from cheapest to costliest; the INullable test covers SqlTypes structs
			// such as SqlInt32.Null or SqlString.Null.
			if (value == null) return true;
			if (value == DBNull.Value) return true;
			if (value is System.Data.SqlTypes.INullable && ((System.Data.SqlTypes.INullable)value).IsNull) return true;
			return false;
		}

		private static int _ToInt32(object valueToConvert, int defaultValue, bool throwExceptionIfNull)
		{
			// The exact type match comes first, so a boxed int skips the null checks. E.g.
			// ToInt32(DBNull.Value, 5) gives 5, ToInt32(SqlInt32.Null) throws a
			// ServiceGateException, and ToInt32("42") reaches Convert.ToInt32 and gives 42.
			if (valueToConvert is int) return (int)valueToConvert;
			if (IsNull(valueToConvert))
			{
				if (throwExceptionIfNull) throw ThrowHelper.UnableToConvertFromNullValue(typeof(int), valueToConvert);
				return defaultValue;
			}
			// Reached only for a non-null SqlInt32, because IsNull has already returned for
			// SqlInt32.Null, so reading Value cannot hit its null state.
			if (valueToConvert is System.Data.SqlTypes.SqlInt32)
				return ((System.Data.SqlTypes.SqlInt32)valueToConvert).Value;
			return Convert.ToInt32(valueToConvert, InternalCultureInfo.Current);
		}

		private static long _ToInt64(object valueToConvert, long defaultValue, bool throwExceptionIfNull)
		{
			if (valueToConvert is long) return (long)valueToConvert;
			if (IsNull(valueToConvert))
			{
				if (throwExceptionIfNull) throw ThrowHelper.UnableToConvertFromNullValue(typeof(long), valueToConvert);
				return defaultValue;
			}
			if (valueToConvert is System.Data.SqlTypes.SqlInt64)
				return ((System.Data.SqlTypes.SqlInt64)valueToConvert).Value;
			return Convert.ToInt64(valueToConvert, InternalCultureInfo.Current);
		}

		private static decimal _ToDecimal(object valueToConvert, decimal defaultValue, bool throwExceptionIfNull)
		{
			if (valueToConvert is decimal) return (decimal)valueToConvert;
			if (IsNull(valueToConvert))
			{
				if (throwExceptionIfNull) throw ThrowHelper.UnableToConvertFromNullValue(typeof(decimal), valueToConvert);
				return defaultValue;
			}
			if (valueToConvert is System.Data.SqlTypes.SqlDecimal)
				return ((System.Data.SqlTypes.SqlDecimal)valueToConvert).Value;
			return Convert.ToDecimal(valueToConvert, InternalCultureInfo.Current);
		}

		private static DateTime _ToDateTime(object valueToConvert, DateTime defaultValue, bool throwExceptionIfNull)
		{
			if (valueToConvert is DateTime) return (DateTime)valueToConvert;
			if (IsNull(valueToConvert))
			{
				if (throwExceptionIfNull) throw ThrowHelper.UnableToConvertFromNullValue(typeof(DateTime), valueToConvert);
				return defaultValue;
			}
			if (valueToConvert is System.Data.SqlTypes.SqlDateTime)
				return ((System.Data.SqlTypes.SqlDateTime)valueToConvert).Value;
			return Convert.ToDateTime(valueToConvert, InternalCultureInfo.Current);
		}

		#region ToXXX() methods

		internal static int ToInt32(object valueToConvert)
		{
			return _ToInt32(valueToConvert, 0, true);
		}
		
		internal static int ToInt32(object valueToConvert, int defaultValue)
		{
			return _ToInt32(valueToConvert, defaultValue, false);
		}

		internal static long ToInt64(object valueToConvert)
		{
			return _ToInt64(valueToConvert, 0, true);
		}

		internal static long ToInt64(object valueToConvert, long defaultValue)
		{
			return _ToInt64(valueToConvert, defaultValue, false);
		}
		
		internal static decimal ToDecimal(object valueToConvert)
		{
			return _ToDecimal(valueToConvert, 0, true);
		}

		internal static decimal ToDecimal(object valueToConvert, decimal defaultValue)
		{
			return _ToDecimal(valueToConvert, defaultValue, false);
		}

		internal static DateTime ToDateTime(object valueToConvert)
		{
			// The MinValue default is never returned, because the throw flag is true and a missing
			// value raises an exception first.
			return _ToDateTime(valueToConvert, DateTime.MinValue, true);
		}

		internal static DateTime ToDateTime(object valueToConvert, DateTime defaultValue)
		{
			return _ToDateTime(valueToConvert, defaultValue, false);
		}

		#endregion ToXXX() methods

		#endregion
	}
}
