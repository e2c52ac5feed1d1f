using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
namespace Fenriria.Lib.Common
{
	/// <summary>
	/// Background thread wrapper. The thread is created at construction and can be started, stopped
	/// through the Terminated flag, awaited or aborted.
	/// </summary>
	public class CommonThread : IDisposable
	{
		private bool m_disposed = false;
		private string m_Name = "Delphi.Thread";
		private int m_NameNumber = 0;
		private bool m_InExecute = false;
		private readonly Action<CommonThread> OnExecute;
		private Thread m_Handle = null;
		private Exception m_Exception = null;
		private bool m_Terminated = false;

		protected CommonThread()
		{
			// IsBackground lets the process exit while this thread is still running.
			Handle = new Thread( ThreadExecute ) { IsBackground = true };
		}

		protected CommonThread( bool leaveUnstarted )
			: this()
		{
			if ( !leaveUnstarted )
				Start();
		}

		public CommonThread( Action<CommonThread> onExecute, bool leaveUnstarted = false )
			: this()
		{
			OnExecute = onExecute;
			if ( !leaveUnstarted )
				Start();
		}

		public static int MainThreadId { get; }

		static CommonThread()
		{
			// Records the managed id of whichever thread first touches this class; WaitFor treats
			// that thread as the main thread.
			MainThreadId = Thread.CurrentThread.ManagedThreadId;
		}

		~CommonThread()
		{
			Dispose( false );
		}

		public void Dispose()
		{
			Dispose( true );
			GC.SuppressFinalize( this );
		}

		protected virtual void Dispose( bool disposing )
		{
			if ( m_disposed )
			{
				return;
			}
			// Dispose only sets Terminated; it neither joins nor aborts the thread.
			Terminate();

			// Set this flag so that extra calls to Dispose do nothing. This is not thread safe!
			// If several threads may call Dispose, then this should be set in a synchronized block.
			m_disposed = true;
		}

		public bool Finished { get; private set; }

		private void ThreadExecute()
		{
			try
			{
				m_InExecute = true;
				// Terminate called before the thread ran skips Execute, but OnTerminate still
				// fires.
				if ( !Terminated )
					Execute();
				DoTerminate();
			}
			catch( ThreadAbortException ) { }
			catch( Exception ex )
			{
				Log.HandleException( ex );
				// Also shows up through FatalException, since both read the same field.
				Exception = ex;
			}
			finally
			{ m_InExecute = false; Finished = true; }
		}

		protected virtual void Execute()
		{
			if ( OnExecute != null )
				OnExecute( this );
		}

		public void Start()
		{
			if ( Handle != null && Unstarted )
			{
				// Set before the thread runs, so a WaitFor right after Start waits for it.
				m_InExecute = true;
				Handle.Start();
			}
		}

		/// <summary>
		/// Only raises the flag; the work delegate must check Terminated and return on its own.
		/// </summary>
		public void Stop()
		{
			Terminate();
		}

		public void Abort()
		{
			try { if ( Handle != null ) Handle.Abort(); }
			catch( Exception ex ) { Log.HandleException( this, ex ); }
		}

		public bool Join( int millisecondsTimeout )
		{
			try { return Handle?.Join( millisecondsTimeout ) == true; }
			catch( Exception ex ) { Log.HandleException( this, ex ); }
			return false;
		}

		public void Terminate()
		{
			Terminated = true;
		}

		public bool Unstarted
		{
			get {
				return (Handle.ThreadState & System.Threading.ThreadState.Unstarted) != 0;
			}
		}

		public event Action<object> OnTerminate;

		public void DoTerminate()
		{
			OnTerminate?.Invoke( this );
		}

		public string Name
		{
			get {
				try { return m_Name; }
				catch( Exception ex ) { Log.HandleException( ex ); return m_Name; }
			}

			protected set {
				// Once terminated, renaming is ignored. Thread.Name can be set only once, so a
				// later rename falls back to a numbered name and is logged if that fails too.
				if ( Terminated )
					return;
				try
				{
					m_Name = value;
					Handle.Name = m_Name;
				}
				catch( Exception e )
				{
					try
					{
						m_NameNumber++;
						Handle.Name = m_Name + " " + m_NameNumber.ToString();
					}
					catch( Exception eNew )
					{
						Log.HandleException( this, e );
						Log.HandleException( this, eNew );
					}
				}
			}
		}

		private static CommonThread Run( Action<CommonThread> onExecute )
		{
			return new CommonThread( onExecute, false );
		}

		public static CommonThread Run( Action onExecute )
		{
			return Run( ( t ) => onExecute() );
		}

		public static void Sleep( int milliSeconds )
		{
			Thread.Sleep( milliSeconds );
		}

		/// <summary>
		/// Used to synchronize async calls from non-main-thread to main thread (e.g. OnInvokeOnMainThread = s=>this.Invoke(s) )
		/// </summary>
		public static Action<Delegate> OnInvokeOnMainThread
		{ get; set; }

		/// <summary>
		/// Synchronizes the execution with the main thread. This is necessary for some UI-related tasks.
		/// </summary>
		public static void Synchronize( Action method )
		{
			// Throws NullReferenceException when no handler is set; that is caught and logged
			// here.
			try { OnInvokeOnMainThread( method ); }
			catch( Exception ex ) { Log.HandleException( ex ); }
		}

		public ulong WaitFor()
		{
			ulong value;
			WaitFor( -1, out value );
			return value;
		}

		public ulong WaitFor( int timeout )
		{
			ulong value;
			WaitFor( timeout, out value );
			return value;
		}

		/// <summary>
		/// Waits in 50 ms slices up to 100 times (about 5 s), then aborts and returns false; a thread that
		/// has already finished returns true at once.
		/// </summary>
		public bool SafeWaitFor()
		{
			const int waitFor = 50;
			const int totalIterations = 100;
			int iterations = 0;
			do
			{
				try
				{
					ulong returnValue;
					if ( WaitFor( waitFor, out returnValue ) || Finished )
					{
						return true;
					}
				}
				catch( Exception ex ) { Log.HandleException( ex ); }
				iterations++;
			} while( iterations < totalIterations );

			Abort();
			return false;
		}

		/// <summary>
		/// Returns false right away when the thread is not executing, including before it starts.
		/// </summary>
		private bool WaitFor( int timeout, out ulong returnValue )
		{
			returnValue = 0;
			bool rc = false;
			if ( m_InExecute )
			{
				try
				{
					// An infinite wait on the main thread keeps pumping Synchronize between 500 ms
					// joins so main-thread calls from the worker cannot deadlock; it gives up and
					// aborts after about 30 s.
					if ( timeout == Timeout.Infinite &&
						 Thread.CurrentThread.ManagedThreadId == MainThreadId )
					{
						const int waitFor = 100;

						// Must block pump messages while waiting in the main thread.
						Stopwatch sw = Stopwatch.StartNew();
						do
						{
							rc = Handle.Join( 500 );
							if ( rc || !m_InExecute )
							{
								returnValue = this.ReturnValue;
								return rc;
							}

							for( int i = 0; i < 2; i++ )
								Synchronize( () => { } );
							Sleep( waitFor );
						} while( sw.ElapsedMilliseconds <= 30000 );
						// timeout
						Abort();
						sw.Stop();
					}
					else
					{
						rc = Handle.Join( timeout );
						if ( rc || !m_InExecute )
						{
							returnValue = this.ReturnValue;
						}
					}
				}
				catch( Exception ex ) { Log.HandleException( ex ); }
			}
			return rc;
		}

		private ulong ReturnValue { get; set; }

		[Browsable( true )]
		public Thread Handle
		{
			get { return m_Handle; }
			private set {
				if( m_Handle != value ) {
					m_Handle = value;
				}
			}
		}

		[Browsable( true )]
		public Exception Exception
		{
			get { return m_Exception; }
			private set {
				if( m_Exception != value ) {
					m_Exception = value;
				}
			}
		}

		[Browsable( true )]
		public Exception FatalException
		{
			get { return m_Exception; }
			private set {
				if( m_Exception != value ) {
					m_Exception = value;
				}
			}
		}

		public static bool Shutdown { get; set; }

		[Browsable( true )]
		public bool Terminated
		{
			// The static Shutdown flag ends every CommonThread at once.
			get { return m_Terminated || Shutdown; }
			private set {
				m_Terminated = value;
			}
		}

		[Browsable( true )]
		public int ThreadId { get { return m_Handle.ManagedThreadId; } }

		public ThreadPriority Priority
		{
			get {
				var value = ThreadPriority.Lowest;
				try { value = Handle.Priority; }
				catch( Exception ex ) { Log.HandleException( ex ); }
				return value;
			}
			set {
				try { Handle.Priority = value; }
				catch( Exception ex ) { Log.HandleException( ex ); }
			}
		}
	}
}
