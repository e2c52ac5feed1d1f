/*
 * Exposes get and set delegates through an indexer, so a class can offer a named property that
 * takes an index. The constructor throws ArgumentNullException when a delegate it requires is
 * null. The get-only and set-only subclasses require just one delegate and declare their own
 * indexer, which hides the base one. Reached through a base-typed reference, the missing accessor
 * calls a null delegate and throws NullReferenceException.
 */
namespace Fenriria.Lib.Common
{
	public class Indexed1Property<TIndex1, TReturnType>
	{
		public delegate TReturnType IndexedGet( TIndex1 index );
		public delegate void IndexedSet( TIndex1 index, TReturnType value );

		protected IndexedGet m_Get = null;
		protected IndexedSet m_Set = null;

		/// <summary>
		/// The flags let subclasses waive the null check for the delegate they do not use.
		/// </summary>
		internal Indexed1Property( IndexedGet get, bool exceptionIfGetIsNull, IndexedSet set, bool exceptionIfSetIsNull )
		{
			if( get == null & exceptionIfGetIsNull )
				throw new System.ArgumentNullException( "get", "call for indexed get is null" );
			m_Get = get;
			if( set == null & exceptionIfSetIsNull )
				throw new System.ArgumentNullException( "set", "call for indexed set is null" );
			m_Set = set;
		}

		public Indexed1Property( IndexedGet get, IndexedSet set ) : this( get, true, set, true ) { }

		public TReturnType this[ TIndex1 index ]
		{
			get {
				return m_Get( index );
			}

			set {
				m_Set( index, value );
			}
		}
	}

	public class Indexed1PropertyGetOnly<TIndex1, TReturnType> : Indexed1Property<TIndex1, TReturnType>
	{
		public Indexed1PropertyGetOnly( IndexedGet get ) : base( get, true, null, false ) { }

		public TReturnType this[ TIndex1 index ]
		{
			get {
				return m_Get( index );
			}
		}
	}

	public class Indexed1PropertySetOnly<TIndex1, TReturnType> : Indexed1Property<TIndex1, TReturnType>
	{
		public Indexed1PropertySetOnly( IndexedSet set ) : base( null, false, set, true ) { }

		public TReturnType this[ TIndex1 index ]
		{
			set {
				m_Set( index, value );
			}
		}
	}
}
