/*
 * Holds an operator's history and user data: one queue per input, each sized to the extra step
 * count, plus an IDeepCloneable that the operator may replace. AddInput pushes each bar and
 * reports when the history is complete.
 */
using QUAREVIA.Operators;

namespace OperatorProxy
{
	class OperatorState
	{
		public OperatorState( int i_inputsCount, int i_extraStepsCount, bool i_fillInvalids )
		{
			if( i_inputsCount <= 0 || i_extraStepsCount < 0 )
				throw new System.ArgumentOutOfRangeException();

			Inputs = new OperatorDataQueue[ i_inputsCount ];
			for( int i = 0; i < i_inputsCount; i++ )
				Inputs[i] = new OperatorDataQueue( i_extraStepsCount );

			_fillInvalids = i_fillInvalids;
		}

		/// <summary>
		/// With fill on, bars with an invalid input are refused while history is empty, so the fill
		/// below always has a prior value to copy. For example, a queue holding 1.5 and 2.0 that
		/// receives an invalid input enqueues 2.0 again.
		/// </summary>
		public bool AddInput( double[] i_inputs )
		{
			if( Inputs[0].Count == 0 && _fillInvalids )
			{
				for( int i = 0; i < i_inputs.Length; i++ )
				{
					if( i_inputs[i] == Constants.InvalidValue )
						return false;
				}
			}

			for( int i = 0; i < i_inputs.Length; i++ )
			{
				if( i_inputs[i] != Constants.InvalidValue )
					Inputs[i].Enqueue( i_inputs[i] );
				else if( !_fillInvalids )
					Inputs[i].Enqueue( double.NaN );
				else
					Inputs[i].Enqueue( Inputs[i][ Inputs[i].Count - 1 ] );
			}

			return Inputs[0].IsFull;
		}

		/// <summary>
		/// User data is cloned on save and again on restore, so later changes do not alter the
		/// snapshot and it can be restored more than once.
		/// </summary>
		public void SaveState()
		{
			_savedUserData = UserData != null ? (IDeepCloneable)UserData.DeepClone() : null;
			for( int n = 0; n < Inputs.Length; n++)
				Inputs[n].SaveState();
		}

		public void RestoreState()
		{
			UserData = _savedUserData != null ? (IDeepCloneable)_savedUserData.DeepClone() : null;
			for( int n = 0; n < Inputs.Length; n++ )
				Inputs[n].RestoreState();
		}

		public void ResetState()
		{
			UserData		= null;
			_savedUserData	= null;
			for( int n = 0; n < Inputs.Length; n++ )
				Inputs[ n ].ClearQueue();
		}

		public OperatorDataQueue[] Inputs;

		public IDeepCloneable UserData;

		#region Private methods and fields

		private IDeepCloneable	_savedUserData;
		private readonly bool	_fillInvalids;
		#endregion 
	}
}
