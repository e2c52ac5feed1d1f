/*
 * Routes log text of six kinds plus exceptions to optional delegate hooks that the host assigns.
 * Each text method formats its text only when args are given, invokes its hook if one is set, and
 * sends any exception from formatting or the hook to HandleException, which swallows failures of
 * its own. The hooks are static and shared by every caller, and assigning one replaces the
 * previous handler. Their getters are private, so outside code can set hooks but cannot read or
 * chain them.
 */
using System;
using System.ComponentModel;
namespace Fenriria.Lib.Common
{
	/// <summary>
	/// Static logging hooks. Each sink is a settable delegate that can be replaced; with no handler
	/// set, logging does nothing.
	/// </summary>
	public static class Log
	{
		static Log()
		{
			// Starts every hook as null, so nothing is called until the host assigns handlers.
			RemoveHandler();
		}

		/// <summary>
		/// Sets all seven hooks back to null, after which every Log call does nothing until
		/// handlers are assigned again.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public static void RemoveHandler()
		{
			OnCommunication = null;
			OnError = null;
			OnHandleException = null;
			OnHint = null;
			OnMessage = null;
			OnRawData = null;
			OnWarning = null;
		}

		[EditorBrowsable( EditorBrowsableState.Never )]
		public delegate void DelegateHandleException( object sender, Exception ex, string prefix );
		[EditorBrowsable( EditorBrowsableState.Never )]
		public static DelegateHandleException OnHandleException { private get; set; }
		public static void HandleException( object sender, Exception ex, string prefix = "" )
		{
			// Exceptions from the handler are swallowed, so the other Log methods can send their
			// failures here without looping.
			try { OnHandleException?.Invoke( sender, ex, prefix ); }
			catch( Exception ) { }
		}

		public static void HandleException( Exception ex, string prefix = "" )
		{
			// Passes null as sender, so an exception handler must cope with a null sender.
			HandleException( null, ex, prefix );
		}

		/// <summary>
		/// OnError and OnWarning share this delegate type, while the other hooks have their own
		/// types with the same signature, so a delegate instance of one of those types cannot be
		/// assigned here without wrapping.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public delegate void DelegateWarning( object sender, string text );
		[EditorBrowsable( EditorBrowsableState.Never )]
		public static DelegateWarning OnError { private get; set; }
		/// <summary>
		/// Example: Error(this, "Port {0} failed", 5) sends "Port 5 failed". Error(this, "{1}",
		/// "a") throws FormatException inside the try, so the exception hook gets it instead of the
		/// caller.
		/// </summary>
		public static void Error( object sender, string format, params object[] args )
		{
			// The text goes through String.Format only when args are given, so a message
			// containing braces but no args reaches the handler unchanged.
			try { OnError?.Invoke( sender, (args?.Length).GetValueOrDefault() > 0 ? String.Format( format, args ) : format ); }
			catch( Exception ex ) { HandleException( sender, ex ); }
		}

		[EditorBrowsable( EditorBrowsableState.Never )]
		public static DelegateWarning OnWarning { private get; set; }
		public static void Warning( object sender, string format, params object[] args )
		{
			// If args is null, args?.Length is null, GetValueOrDefault gives 0, and format is
			// passed unformatted.
			try { OnWarning?.Invoke( sender, (args?.Length).GetValueOrDefault() > 0 ? String.Format( format, args ) : format ); }
			catch( Exception ex ) { HandleException( sender, ex ); }
		}

		[EditorBrowsable( EditorBrowsableState.Never )]
		public delegate void DelegateHint( object sender, string text );
		[EditorBrowsable( EditorBrowsableState.Never )]
		public static DelegateHint OnHint { private get; set; }
		public static void Hint( object sender, string format, params object[] args )
		{
			try { OnHint?.Invoke( sender, (args?.Length).GetValueOrDefault() > 0 ? String.Format( format, args ) : format ); }
			catch( Exception ex ) { HandleException( sender, ex ); }
		}

		[EditorBrowsable( EditorBrowsableState.Never )]
		public delegate void DelegateMessage( object sender, string text );
		[EditorBrowsable( EditorBrowsableState.Never )]
		public static DelegateMessage OnMessage { private get; set; }
		public static void Message( object sender, string format, params object[] args )
		{
			try { OnMessage?.Invoke( sender, (args?.Length).GetValueOrDefault() > 0 ? String.Format( format, args ) : format ); }
			catch( Exception ex ) { HandleException( sender, ex ); }
		}

		[EditorBrowsable( EditorBrowsableState.Never )]
		public delegate void DelegateCommunication( object sender, string text );
		[EditorBrowsable( EditorBrowsableState.Never )]
		public static DelegateCommunication OnCommunication { private get; set; }
		public static void Communication( object sender, string format, params object[] args )
		{
			// An exception thrown by this hook reaches the exception hook with this sender and an
			// empty prefix.
			try { OnCommunication?.Invoke( sender, (args?.Length).GetValueOrDefault() > 0 ? String.Format( format, args ) : format ); }
			catch( Exception ex ) { HandleException( sender, ex ); }
		}

		[EditorBrowsable( EditorBrowsableState.Never )]
		public delegate void DelegateRawData( object sender, string text );
		[EditorBrowsable( EditorBrowsableState.Never )]
		public static DelegateRawData OnRawData { private get; set; }
		public static void RawData( object sender, string format, params object[] args )
		{
			// Raw text containing braces arrives intact only when no args are given. With args,
			// the braces are parsed as format items.
			try { OnRawData?.Invoke( sender, (args?.Length).GetValueOrDefault() > 0 ? String.Format( format, args ) : format ); }
			catch( Exception ex ) { HandleException( sender, ex ); }
		}
	}
}
