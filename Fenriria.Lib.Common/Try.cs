/*
 * Runs optional try, catch and finally delegates around each other, optionally logging the caught
 * exception. The exception is not rethrown, but anything thrown by the catch or finally delegates
 * still propagates.
 */
using System;

namespace Fenriria.Lib.Common
{
	public static class Try
	{
		public delegate void TryDelegate();
		public delegate void TryCatchDelegate( Exception ex );
		public delegate void TryFinallyDelegate();

		public static void TryCatchFinallyLog( object sender, TryDelegate tryIt, TryCatchDelegate catchIt, TryFinallyDelegate finallyIt, bool log )
		{
			try
			{
				if( tryIt != null )
					tryIt();
			}
			catch( Exception ex )
			{
				// The exception is logged first and then passed to catchIt.
				if( log )
					Fenriria.Lib.Common.Log.HandleException( sender, ex );
				if( catchIt != null )
					catchIt( ex );
			}
			finally
			{
				if( finallyIt != null )
					finallyIt();
			}
		}

		/// <summary>
		/// A shortcut that logs and swallows any exception from tryIt.
		/// </summary>
		public static void Log( object sender, TryDelegate tryIt )
		{
			Try.TryCatchFinallyLog( sender, tryIt, null, null, true );
		}
	}
}
