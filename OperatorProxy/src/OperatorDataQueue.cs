/*
 * Keeps the latest values of one input in a circular array, dropping the oldest once the set size
 * is reached, and shows them oldest first through a read-only IList. SaveState records only the
 * start and count. Enqueue then grows the array rather than write over the slot where the snapshot
 * begins, so RestoreState can return to the saved values. IList writes throw, and enumerators fail
 * once a new value has been enqueued.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace OperatorProxy
{
	[DebuggerTypeProxy( typeof( DebugView ) )]
	[DebuggerDisplay( @"Count = {Count}" )]
	class OperatorDataQueue : IList< double >
	{
	    #region Public methods and properties

		public OperatorDataQueue( int maxSize )
		{
		    _maxQueueSize = maxSize;
			_data = new double[ maxSize + 1 ];			// make maximum 1 element bigger than MaxSize to make difference for empty and full states
		}

		/// <summary>
		/// With a set size of 0 this is always true and Count stays 0, because each Enqueue then
		/// only moves the start.
		/// </summary>
		public bool IsFull => _count == _maxQueueSize;

	    public void ClearQueue()
		{
			_savedCount = 0;
			_count		= 0;
			_begin		= 0;
			_savedBegin	= 0;
		}

		/// <summary>
		/// Example with set size 3 (array of 4): a, b and c are added and saved at start 0, and d
		/// then goes to slot 3 and moves the start to 1. Next, e would land on slot 0, the saved
		/// start, so the array grows to 8 first and e goes to slot 4, which leaves a, b and c for
		/// RestoreState.
		/// </summary>
		public void Enqueue( double value ) 
		{
			int end = _begin + _count;
			if( end >= _data.Length )
				end -= _data.Length;
			
			if( _savedCount > 0 && end == _savedBegin )		// in case of inserting into saved data swap it with new memory array
			{
				increaseCapacity();
				Enqueue( value );
				return;
			}

			if( IsFull )	// if no place for value - shift queue
			{
                if( ++_begin == _data.Length )
					_begin = 0;
			}
			else		// if queue is not full - increase the queue count
				++_count;

			_data[end] = value;
			++_version;
		}

		public void SaveState()
		{
			_savedBegin = _begin;
			_savedCount	= _count;
		}

		public void RestoreState()
		{
			_begin	= _savedBegin;
			_count	= _savedCount;
		}

		#endregion 

		#region IList impl

		public int IndexOf( double item )
		{
			int i = 0;
			foreach( double t in this )
			{
			    if( t == item ) 
					return i;
			    i++;
			}
            return -1;
		}

		public void Insert( int index, double item ) => throw new NotSupportedException();

	    public void RemoveAt( int index ) => throw new NotSupportedException();

	    /// <summary>
	    /// Index 0 is the oldest value and Count - 1 the newest, mapped onto the circular array by
	    /// wrapping once past its end.
	    /// </summary>
	    public double this[ int index ]
	    {
            get
	        {
                int position = index + _begin;
                return _data[ position < _data.Length ? position : position - _data.Length ];
	        }
		    set => throw new NotSupportedException();
		}

		#endregion 
		#region ICollection impl

		public void Add( double item ) => throw new NotSupportedException();

	    public void Clear() => throw new NotSupportedException();

	    public bool Contains( double item )
		{
		    return this.Any( t => t == item );
		}

		/// <summary>
		/// With arrayIndex 0, as DebugView calls it, copies the values oldest first from the start
		/// of array, stopping early if array is shorter than Count.
		/// </summary>
		public void CopyTo( double[] array, int arrayIndex )
		{
            for( int end = _count - arrayIndex, i = arrayIndex; i < end; i++ )
			{
				int index = i - arrayIndex;
				if( index >= array.Length )
					break;
                array[index] = this[i];
			}
		}

		public int Count => _count;

	    public bool IsReadOnly => true;

	    public bool Remove( double item ) => throw new NotSupportedException();

	    #endregion 
		#region IEnumerable impl

		public IEnumerator< double > GetEnumerator()
		{
			return new Enumerator( this ); 
		}

		// uses value type -boxing will occur
		IEnumerator IEnumerable.GetEnumerator()
		{
			return new Enumerator( this );
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Called only from Enqueue while a snapshot exists: doubles the array and rotates it so
		/// the saved start lands at index 0, then shifts the live start by the same amount. Example
		/// with an array of 4 and saved start 2: live start 3 becomes 1, and live start 0 becomes 4
		/// - 2 + 0 = 2.
		/// </summary>
		private void increaseCapacity()
		{
			double[] newData = new double[ _data.Length * 2 ];
			int oldIndex = _savedCount > 0 ? _savedBegin : _begin;
			Array.Copy( _data, oldIndex, newData, 0, _data.Length - oldIndex );
			Array.Copy( _data, 0, newData, _data.Length - oldIndex, oldIndex );
			_begin = _begin >= _savedBegin ? _begin - _savedBegin : _data.Length - _savedBegin + _begin;
			_savedBegin = 0;
			_data = newData;
		}
		#endregion 

		#region Debug view

		sealed class DebugView
		{
			public DebugView( IList< double > list )
			{
				_list = list;
			}

			[DebuggerBrowsable( DebuggerBrowsableState.RootHidden )]
			public double[] Items
			{ 
				get
				{
					double[] res = new double[ _list.Count ];
					_list.CopyTo( res, 0 );
					return res;
				}
			}

			readonly IList< double >	_list;
		}
		#endregion 

		#region Enumerator

		[Serializable]
		private struct Enumerator : IEnumerator< double >
		{
			public Enumerator( OperatorDataQueue dataQueue )
			{
				_dataQueue	= dataQueue;
				_version	= _dataQueue._version;
				Debug.Assert( _dataQueue._count >= 0 );

				_currentIndex	= -1;
				_end			= _dataQueue._begin + _dataQueue._count;
				if( _end >= _dataQueue._data.Length)
					_end -= _dataQueue._data.Length;
			}

			public void Dispose()
			{
			}

			public bool MoveNext()
			{
				// Once the end is reached the index is set to Int32.MinValue, so a further
				// MoveNext throws. An empty queue ends at once because its end equals its start.
				if( _version != _dataQueue._version || _currentIndex == Int32.MinValue )
					throw new InvalidOperationException();
				if( _currentIndex < 0 )
					_currentIndex = _dataQueue._begin;
				else if( ++_currentIndex == _dataQueue._data.Length)
					_currentIndex = 0;
				if( _currentIndex == _end )
				{
					_currentIndex = Int32.MinValue;
					return false;
				}
				return true;
			}

			public double	Current
			{
				get
				{
					if( _currentIndex < 0 )
						throw new InvalidOperationException();
					return _dataQueue._data[_currentIndex];
				}
			}

			object IEnumerator.Current => Current;

		    void IEnumerator.Reset() => throw new NotSupportedException();

		    OperatorDataQueue	    _dataQueue;
			int						_version;
			int						_currentIndex;
			int						_end;
		}
		#endregion 

		#region Private data

		private double[]	_data;

		private readonly int	_maxQueueSize;

		private int			_begin;
		private int			_count;

		private int			_savedBegin;
		private int			_savedCount;
		
		private int			_version;
		#endregion 
	}
}
