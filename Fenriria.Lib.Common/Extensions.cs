using System;
using System.Collections.Generic;
using System.Linq;
namespace Fenriria.Lib.Common
{
	/// <summary>
	/// Contains extension methods for <see cref="string"/> and numeric type conversion
	/// </summary>
	public static class Extensions
	{
		/// <summary>
		/// Returns the default for null or anything bool.TryParse rejects.
		/// </summary>
		public static bool ToBoolDef( this string value, bool defaultValue = false )
		{
			bool result;
			if ( !bool.TryParse( value, out result ) )
			{
				return defaultValue;
			}

			return result;
		}

		public static char ToChar( this byte value )
		{
			return System.Convert.ToChar( value );
		}

		public static char ToChar( this int value )
		{
			return System.Convert.ToChar( value );
		}

		/// <summary>
		/// Uses != 0, so negative odd numbers (remainder -1) also count as odd.
		/// </summary>
		public static bool IsOdd( this int value )
		{
			return value % 2 != 0;
		}

		/// <summary>
		/// Restricts a value between a min and max value.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="min">Minimum value.</param>
		/// <param name="max">Maximum value.</param>
		/// <returns>The resulting value.</returns>
		/// <example>
		/// 5.MinMax(0, 10); // 5
		/// 100.MinMax(0, 99); // 99
		/// </example>
		public static int MinMax( this int value, int min, int max )
		{
			// If min is greater than max, the result is always min.
			return Math.Max( min, Math.Min( max, value ) );
		}

		/// <summary>
		/// Convert a string to int. Returns defualtValue if no conversion is possible.
		/// </summary>
		/// <param name="value">String to convert.</param>
		/// <param name="defaultValue">Value to return if string couldn't be converted.</param>
		public static int ToIntDef( this string value, int defaultValue = 0 )
		{
			int result;
			if ( !int.TryParse( value, out result ) )
			{
				return defaultValue;
			}

			return result;
		}

		public static bool IsValid( this double value )
		{
			return !double.IsInfinity( value ) && !double.IsNaN( value );
		}

		/// <summary>
		/// Returns true if any item occurs in the value. A null value throws when the first item is
		/// checked, and a null item throws too.
		/// </summary>
		public static bool InContains( this string value, IEnumerable<string> args )
		{
			if ( args != null )
			{
				foreach ( var item in args )
				{
					if ( value.Contains( item ) )
					{
						return true;
					}
				}
			}

			return false;
		}

		public static bool InContains( this string value, params string[] args )
		{
			return InContains( value, (IEnumerable<string>)args );
		}

		/// <summary>
		/// Returns the last count characters, or the whole string if it is shorter. A negative
		/// count throws.
		/// </summary>
		public static string RightStr( this string value, int count )
		{
			return value.Substring( value.Length - Math.Min( count, value.Length ) );
		}

		/// <summary>
		/// Returns a <see cref="string"/> which is guaranteed to be without any
		/// leading or trailing whitespace. Returns <c>null</c> if source was <c>null</c>.
		/// </summary>
		/// <returns>The string or <c>null</c>.</returns>
		/// <param name="value">String to be cleared of whitespace.</param>
		public static string SafeTrim( this string value )
		{
			return String.IsNullOrEmpty( value ) ? value : value.Trim();
		}

		/// <summary>
		/// Returns the text from startIndex before the next until, or the whole rest from startIndex
		/// if until is missing or sits at startIndex.
		/// </summary>
		public static string Substring( this string source, int startIndex, string until )
		{
			if ( source?.IndexOf( until, startIndex ) > startIndex )
				return source.Substring( startIndex, source.IndexOf( until, startIndex ) - startIndex );
			else
				return source?.Substring( startIndex );
		}
	}
}
