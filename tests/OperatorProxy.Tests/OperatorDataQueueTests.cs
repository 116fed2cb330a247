/*
 * The history queue of one input: a fixed window that drops its oldest value, a snapshot that
 * survives later values, and enumerators that fail after a change.
 */
using System;
using System.Linq;
using Xunit;

namespace OperatorProxy.Tests
{
	/// <summary>
	/// The helper builds a queue of a given size and enqueues the values in order. Once the queue
	/// is full each new value drops the oldest one, and index 0 always holds the oldest value kept.
	/// </summary>
	public class OperatorDataQueueTests
	{
		private static OperatorDataQueue queue( int i_size, params double[] i_values )
		{
			var result = new OperatorDataQueue( i_size );
			foreach( double value in i_values )
				result.Enqueue( value );
			return result;
		}

		[Fact]
		public void TheQueueKeepsTheLatestValuesOldestFirst()
		{
			OperatorDataQueue data = queue( 3, 1, 2, 3, 4, 5 );

			Assert.True( data.IsFull );
			// Values 1 to 5 pass through a window of 3, which leaves 3, 4, 5.
			Assert.Equal( new[] { 3.0, 4, 5 }, data.ToArray() );
			Assert.Equal( 5, data[ 2 ] );
			Assert.Equal( 1, data.IndexOf( 4 ) );
			double[] copy = new double[ 3 ];
			data.CopyTo( copy, 0 );
			Assert.Equal( new[] { 3.0, 4, 5 }, copy );
		}

		[Fact]
		public void ASavedSnapshotSurvivesLaterValuesByGrowing()
		{
			OperatorDataQueue data = queue( 3, 1, 2, 3, 4 );
			data.SaveState();
			foreach( double value in new double[] { 5, 6, 7, 8, 9 } )
				data.Enqueue( value );
			Assert.Equal( new[] { 7.0, 8, 9 }, data.ToArray() );

			data.RestoreState();
			// The saved window 2, 3, 4 comes back even though five later values were enqueued, and
			// the next value pushes out 2.
			Assert.Equal( new[] { 2.0, 3, 4 }, data.ToArray() );
			data.Enqueue( 10 );
			Assert.Equal( new[] { 3.0, 4, 10 }, data.ToArray() );

			data.ClearQueue();
			Assert.Empty( data );
		}

		[Fact]
		public void EnumeratorsFailAfterAChangeAndWritesAreRefused()
		{
			OperatorDataQueue data = queue( 2, 1, 2 );
			var enumerator = data.GetEnumerator();
			enumerator.MoveNext();
			data.Enqueue( 3 );

			// Enqueue changes the queue, so the enumerator created before it fails on its next
			// step.
			Assert.Throws< InvalidOperationException >( () => enumerator.MoveNext() );
			// Values can only be written through Enqueue: setting by index and Add are both
			// refused.
			Assert.Throws< NotSupportedException >( () => data[ 0 ] = 1 );
			Assert.Throws< NotSupportedException >( () => data.Add( 1 ) );
		}
	}
}
