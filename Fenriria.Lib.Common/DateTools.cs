/*
 * Converts between DateTime, date strings in the "yyyy-MM-dd" form, and packed integers: yyyyMMdd
 * or yyMMdd for dates, HHmmss for times. Most parsers return DateTime.MinValue for empty,
 * malformed or out-of-range input instead of throwing. Two-digit years are widened the same way
 * throughout: below 60 goes into the 2000s, and 60 or above into the 1900s.
 */
using System;
using System.Globalization;
namespace Fenriria.Lib.Common
{
	public static class DateTools
	{
		public static string DateTimeEssentialString( this DateTime dateTime )
		{
			// The check is against the local current date. A value from today gives only the time,
			// and any other day gives only the date.
			if( dateTime.Date == DateTime.Now.Date )
			{
				return dateTime.TimeToLogStr();
			}
			else
			{
				return dateTime.DateToDINDate();
			}
		}
		public static string DateTimeToDINDateTime( this DateTime dateTime )
		{
			return String.Format( "{0} {1}", dateTime.DateToDINDate(), dateTime.TimeToLogStr() );
		}
		public static string DateTimeToString( this DateTime dateTime )
		{
			return dateTime.DateToDINDate() + " " + dateTime.TimeOfDay.ToString();
		}
		public static string DateToDINDate( this DateTime date )
		{
			// Any date before 1899-12-31, including DateTime.MinValue, is printed as this fixed
			// string.
			if(date < new DateTime( 1899, 12, 31 ) )
				return "1899-12-30";
			else
				return date.ToString( "yyyy-MM-dd" );
		}
		public static int DateToInt( this DateTime date )
		{
			if( date == DateTime.MinValue )
				return 0;
			else
			{
				int y = date.Year;
				// For example, year 24 becomes 2024 and year 75 becomes 1975. Then 2024-03-05
				// packs to 20240305.
				if( y < 100 )
				{
					if( y < 60 )
						y += 2000;
					else
						y += 1900;
				}
				return y * 10000 + date.Month * 100 + date.Day;
			}
		}
		public static int DateToReverseDate( this int date )
		{
			int m = date > 999999 ? 100 : 1; // previously overflow could occur, applied heuristic instead (dd.MM.yy should have <= 6 digits)
			// Swaps day and year. For example, 240305 with m=1 gives 5*10000 + 3*100 + 24 = 50324.
			// Likewise, 20240305 with m=100 gives 5000000 + 30000 + 2024 = 5032024.
			return (date % 100) * 10000 * m + (date / 100 % 100) * 100 * m + (date / 10000 % (100 * m));
		}
		public static DateTime DINDateTimeToDateTime( this string s )
		{
			if( !String.IsNullOrEmpty( s ) )
			{
				// The input needs exactly one space between date and time. If it has none, or more
				// than one, or the parse fails, the result is MinValue.
				var items = s.Split( new char[] { ' ' } );
				if( items.Length == 2 )
				{
					try
					{
						return DINDateToDate( items[ 0 ] ) + TimeSpan.Parse( items[ 1 ] );
					}
					catch { }
				}
			}
			return DateTime.MinValue;
		}
		public static DateTime DINDateToDate( this string s )
		{
			try
			{
				DateTime result;
				// Length 8 is read as "yy-MM-dd" and prefixed with "20". Length 10 is the full
				// form. A null string, or any other length, gives MinValue.
				switch( s == null ? 0 : s.Length )
				{
					case 8:
						return DateTime.ParseExact( "20" + s, "yyyy-MM-dd", null );
					case 10:
						result = DateTime.ParseExact( s, "yyyy-MM-dd", null );
						// A parsed year such as 0024 is moved into the 2000s, giving 2024.
						if( result > DateTime.MinValue && result.Year < 100 )
							result = result.AddYears( 2000 );
						return result;
					default:
						return DateTime.MinValue;
				}
			}
			catch
			{
				return DateTime.MinValue;
			}
		}
		public static DateTime IntToDate( this int date )
		{
			if( date > 0 )
			{
				try
				{
					int y = date / 10000;
					if( y < 100 )
					{
						if( y < 60 )
							y += 2000;
						else
							y += 1900;
					}
					int m = date / 100 % 100;
					int d = date % 100;
					// Month and day are checked only against 1..12 and 1..31. An impossible day,
					// such as 20240231, throws in the constructor and ends up as MinValue.
					return m > 0 && m <= 12 && d > 0 && d <= 31 ? new DateTime( y, m, d ) : DateTime.MinValue;
				}
				catch
				{
					return DateTime.MinValue;
				}
			}
			else
				return DateTime.MinValue;
		}
		public static string IntToDINDate( this int date )
		{
			return date.IntToDate().DateToDINDate();
		}
		public static TimeSpan IntToTime( this int time )
		{
			// For example, 134501 becomes 13:45:01.
			return new TimeSpan( time / 10000, time / 100 % 100, time % 100 );
		}
		public static int ReverseDateToDate( this int date )
		{
			int m = date > 999999 ? 100 : 1; // previously overflow could occur, applied heuristic instead (dd.MM.yy should have <= 6 digits)
			// This reverses DateToReverseDate. 50324 gives 240000 + 300 + 5 = 240305, and 5032024
			// gives 20240000 + 300 + 5 = 20240305.
			return (date % (100 * m)) * 10000 + (date / (100 * m) % 100) * 100 + (date / (10000 * m));
		}
		public static bool SeriousDate( this DateTime date )
		{
			return date >= new DateTime( 2000, 01, 01 );
		}
		public static DateTime StringToDateTime( this string s )
		{
			// Unlike DINDateTimeToDateTime, this has no guards. Null input, a missing time part or
			// an unparsable time throws.
			var a = s.Split( new char[] { ' ' } );
			return DINDateToDate( a[ 0 ] ) + TimeSpan.Parse( a[ 1 ] );
		}
		public static int TimeToInt( this DateTime time )
		{
			return time.Hour * 10000 + time.Minute * 100 + time.Second;
		}
		public static int TimeToInt( this TimeSpan time )
		{
			return time.Hours * 10000 + time.Minutes * 100 + time.Seconds;
		}
		public static string TimeToLogStr( this DateTime time )
		{
			// The invariant format info keeps the separators as colons whatever the current
			// culture.
			return time.ToString( "HH:mm:ss", DateTimeFormatInfo.InvariantInfo );
		}
		public static string TimeToPreciseLogStr( this DateTime time )
		{
			return time.ToString( "HH:mm:ss,fff", DateTimeFormatInfo.InvariantInfo );
		}
		public static TimeSpan StripMilliseconds( this TimeSpan time )
		{
			// Drops the milliseconds and smaller ticks but keeps whole days.
			return new TimeSpan( time.Days, time.Hours, time.Minutes, time.Seconds );
		}
	}
}
