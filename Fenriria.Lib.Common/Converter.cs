/*
 * Formats and parses numbers and text through one shared culture, so the results do not depend on
 * the current thread's regional settings.
 */
using System;
namespace Fenriria.Lib.Common
{
	public static class Converter
	{
		public static string Format( string format, params object[] args )
		{
			return string.Format( CultureInfo, format, args );
		}

		public static string DoubleToString( this double value )
		{
			return value.ToString( CultureInfo );
		}

		public static double StringToDouble( this string value )
		{
			return Convert.ToDouble( value, CultureInfo );
		}

		/// <summary>
		/// The culture is created once, when the type is first used. Because this is a public,
		/// writable field, assigning another culture changes the output of all three methods.
		/// </summary>
		public static System.Globalization.CultureInfo CultureInfo = System.Globalization.CultureInfo.CreateSpecificCulture( "en-US" );
	}
}
