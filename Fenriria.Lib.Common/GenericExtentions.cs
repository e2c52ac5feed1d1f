using System;
using System.Collections.Generic;
using System.Linq;
namespace Fenriria.Lib.Common
{
	public static class GenericExtentions
	{
		public static T Assign<T>( this object self ) where T : class
		{
			return self as T;
		}

		/// <summary>
		/// Arrays have a fixed size, so the result may be a new array; callers must use the
		/// returned value. A null array throws.
		/// </summary>
		public static T[] AddIfNotExist<T>( this T[] self, T value )
		{
			if ( Array.IndexOf( self, value ) > -1 )
				return self;
			Array.Resize<T>( ref self, self.Length + 1 );
			self[ self.Length - 1 ] = value;
			return self;
		}

		/// <summary>
		/// Removes all elements n where (n > length). To clear a list, set 0.
		/// </summary>
		public static void CutToLength<T>( this List<T> list, int length )
		{
			if ( list.Count > length )
				list.RemoveRange( length, list.Count - length );
		}

		/// <summary>
		/// A null args throws here, while the generic overloads return false.
		/// </summary>
		public static bool In( this int value, int[] args )
		{
			foreach ( var item in args )
				if ( value == item )
					return true;
			return false;
		}

		public static bool In<T>( this T value, params T[] args ) where T : IComparable
		{
			return args != null && args.Contains( value );
		}

		/// <summary>
		/// Check if a value is found in a list of objects of type T (IComparable)
		/// </summary>
		/// <param name="args">List of object to search</param>
		public static bool In<T>( this T self, IEnumerable<T> args ) where T : IComparable
		{
			return args != null && args.Contains( self );
		}

		/// <summary>
		/// Both ends are included.
		/// </summary>
		public static bool InRange<T>( this T self, T low, T high ) where T : IComparable
		{
			return self.CompareTo( low ) >= 0 && (self.CompareTo( high ) <= 0);
		}

		public static bool IsNullOrEmpty<T>( this T[] array )
		{
			return array == null || array.Length == 0;
		}

		public static bool IsNullOrEmpty<T>( this IReadOnlyCollection<T> list )
		{
			return list == null || list.Count == 0;
		}
	}
}
