/*
 * Wraps every study of a given study manager in a DelayedSynchronizationStudy, so callers keep
 * working against a pending set while a separate synchronized manager is attached later.
 * Construction copies the given manager's studies and their underlying links. The symbol and chart
 * specification given at construction answer queries until SwitchToSubjacentStudyManager runs.
 * That switch needs SubjacentStudyManager to be assigned first. It clears the pending values, then
 * rebinds each wrapper by tag to a subjacent study or marks it unattached. Replacing the symbol or
 * chart specification later puts every wrapper back into the in-progress state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.Model.DelayedSynchronizationStudyEngineContract;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.StudyEngineContract;

namespace QUAREVIA.Monitor.Model.DelayedSynchronizationStudyEngine
{
	internal sealed class DelayedSynchronizationStudyManager : IDelayedSynchronizationStudyManager
	{
		/// <summary>
		/// Restoring path: the symbol comes from the deserialization data, and the data is kept
		/// until SwitchToSubjacentStudyManager clears it.
		/// </summary>
		public DelayedSynchronizationStudyManager (IStudyManager superjacentStudyManager, IChartSpecification superjacentChartSpecification,
			IStudyManagerDeserializationData deserializationData, IStudyEngineObjectObserverRegister<IStudyCurve> studyCurveObserverRegister)
			: this (superjacentStudyManager, superjacentChartSpecification, deserializationData.Symbol, studyCurveObserverRegister)
		{
			_deserializationData = deserializationData.EnsureArgumentNotNull ("deserializationData");
		}

		public DelayedSynchronizationStudyManager (IStudyManager superjacentStudyManager, IChartSpecification superjacentChartSpecification,
			string superjacentSymbol, IStudyEngineObjectObserverRegister<IStudyCurve> studyCurveObserverRegister)
		{
			superjacentStudyManager.VerifyArgumentNotNull ("superjacentStudyManager");
			superjacentChartSpecification.VerifyArgumentNotNull ("superjacentChartSpecification");
			superjacentSymbol.VerifyArgumentNotNullOrEmpty ("superjacentSymbol");
			(!(superjacentStudyManager is DelayedSynchronizationStudyManager)).Verify ("Can't create wrapper for wrapper.");

			_studyCurveObserverRegister = studyCurveObserverRegister;
			_studies = new List<IStudy> ();
			// Wrappers must exist before the root lookup below, because GetStudyByTag searches
			// only _studies. The root is the wrapper whose tag matches the given manager's root
			// study.
			createDelayedSynchronizationStudies (superjacentStudyManager);

			_rootStudy = GetStudyByTag (superjacentStudyManager.RootStudy.Tag);

			// There is no synchronized manager yet, so Symbol and BuildChartSpecification rely on
			// the pending values until one is assigned and switched to.
			_subjacentStudyManager = null;
			_superjacentSymbol = superjacentSymbol;
			_superjacentChartSpecification = superjacentChartSpecification;
		}

		/// <summary>
		/// Must be assigned before SwitchToSubjacentStudyManager, which dereferences it; a wrapper
		/// is refused so that wrappers never nest.
		/// </summary>
		IStudyManager IDelayedSynchronizationStudyManager.SubjacentStudyManager
		{
			get
			{
				return _subjacentStudyManager;
			}

			set
			{
				(!(value is DelayedSynchronizationStudyManager)).Verify ("Can't set wrapper in wrapper.");
				_subjacentStudyManager = value;
			}
		}

		public IStudyManagerDeserializationData DeserializationData
		{
			get
			{
				return _deserializationData;
			}
		}

		public void SetSuperjacentRootStudy (IStudy superjacentStudy, bool needToSetConditions)
		{
			((DelayedSynchronizationStudy)_rootStudy).SetSuperjacentRootStudy (superjacentStudy, needToSetConditions);
		}

		/// <summary>
		/// Order matters: the pending symbol and chart specification are cleared first, so Symbol
		/// and BuildChartSpecification fall through to the subjacent manager. Each wrapper is then
		/// matched by tag. For example, with wrappers tagged A and B and a subjacent manager
		/// holding only A, A is bound and switched to the subjacent state while B becomes
		/// unattached.
		/// </summary>
		public void SwitchToSubjacentStudyManager ()
		{
			_superjacentSymbol = null;
			_superjacentChartSpecification = null;
			_deserializationData = null;

			SetSuperjacentRootStudy (_subjacentStudyManager.RootStudy, true);

			foreach (DelayedSynchronizationStudy study in _studies)
			{
				IStudy subjacentStudy = _subjacentStudyManager.GetStudyByTag (study.Tag);

				if (subjacentStudy != null)
				{
					study.SetSubjacentStudy (subjacentStudy);
					study.SwitchToSubjacentObjectState ();
				}
				else
				{
					study.SwitchToUnattachedState ();
				}
			}
		}


		#region IStudyManager members

		string IStudyManager.Symbol
		{
			get
			{
				// The pending symbol wins. After SwitchToSubjacentStudyManager nulls it, the
				// subjacent manager answers, and ReplaceSymbol can shadow it again.
				return _superjacentSymbol ?? _subjacentStudyManager.Symbol;
			}
		}

		IStudy IStudyManager.RootStudy
		{
			[DebuggerStepThrough]
			get
			{
				return _rootStudy;
			}
		}

		ReadOnlyCollection<IStudy> IStudyManager.Studies
		{
			get
			{
				return _studies.AsReadOnly ();
			}
		}

		IChartSpecification IStudyManager.BuildChartSpecification ()
		{
			return _superjacentChartSpecification ?? _subjacentStudyManager.BuildChartSpecification ();
		}

		/// <summary>
		/// Returns the first wrapper whose tag equals the given one, or null when none matches.
		/// Every wrapper's Tag must be non-null, since Equals is called on it.
		/// </summary>
		public IStudy GetStudyByTag (object tag)
		{
			return _studies.Find (item => item.Tag.Equals (tag));
		}

		/// <summary>
		/// The new symbol is only recorded; every wrapper is marked in progress so its outputs
		/// count as pending until the next synchronization.
		/// </summary>
		void IStudyManager.ReplaceSymbol (string symbol)
		{
			_superjacentSymbol = symbol;
			switchToInProgressState ();
		}

		void IStudyManager.ReplaceChartSpecification (IChartSpecification chartSpecification)
		{
			_superjacentChartSpecification = chartSpecification;
			switchToInProgressState ();
		}

		IStudy IStudyManager.AddStudy (IStudy underlyingStudy, Guid studyTypeId)
		{
			throw new NotImplementedException ("The method shall not be called for delayed synchronization study manager.");
		}

		/// <summary>
		/// The clone is wrapped as a new pending study and linked under the wrapper of its
		/// underlying study, which also adds it to that wrapper's derived list.
		/// </summary>
		IStudy IStudyManager.AddStudyClone (IStudy underlyingStudy, IStudy cloningStudy, bool keepUnderlyingConditions)
		{
			(underlyingStudy is DelayedSynchronizationStudy).VerifyArgument ("Invalid underlying study.");
			(!(cloningStudy is DelayedSynchronizationStudy)).VerifyArgument ("Can't create wrapper for wrapper.");

			var underlyingStudyWrapper = (DelayedSynchronizationStudy)underlyingStudy;

			var studyWrapper = new DelayedSynchronizationStudy (cloningStudy, _studyCurveObserverRegister);
			studyWrapper.SetUnderlyingStudy (underlyingStudyWrapper);

			_studies.Add (studyWrapper);
			return studyWrapper;
		}

		/// <summary>
		/// Unlinks the study from its underlying wrapper's derived list and clears its own
		/// underlying link before dropping it from the list.
		/// </summary>
		void IStudyManager.RemoveStudy (IStudy study)
		{
			(study is DelayedSynchronizationStudy).VerifyArgument ("Invalid study.");
			var studyWrapper = (DelayedSynchronizationStudy)study;

			if (study.UnderlyingStudy != null)
			{
				((DelayedSynchronizationStudy)study.UnderlyingStudy).RemoveDerivedStudy (studyWrapper);
			}

			_studies.Remove (study);
		}

		IList<object> IStudyManager.RemoveCustomStudy (Guid studyTypeId)
		{
			throw new NotImplementedException ("The method shall not be called for delayed synchronization study manager.");
		}

		IStudyManager IStudyManager.Clone ()
		{
			throw new NotImplementedException ("The method shall not be called for delayed synchronization study manager.");
		}

		IStudyManager IStudyManager.Clone (IChartSpecification newChartSpecification, string newSymbol, bool needToCheckUnderlyingStudyCompatibility)
		{
			throw new NotImplementedException ("The method shall not be called for delayed synchronization study manager.");
		}

		/// <summary>
		/// Compatibility is never checked here: this flag reads false and both check methods accept
		/// any pair.
		/// </summary>
		bool IStudyManager.NeedToCheckUnderlyingStudyCompatibility
		{
			get
			{
				return false;
			}

			set
			{
				throw new NotImplementedException ("The method shall not be called for delayed synchronization study manager.");
			}
		}

		bool IStudyManager.CheckUnderlyingStudyCompatibility (IStudy study, IStudy underlyingStudy)
		{
			return true;
		}

		bool IStudyManager.CheckUnderlyingStudyCompatibilityIfNecessary (IStudy study, IStudy underlyingStudy)
		{
			return true;
		}


		#endregion


		#region IDisposable members

		/// <summary>
		/// Only the subjacent manager is disposed; the superjacent manager passed in at
		/// construction is left alone.
		/// </summary>
		void IDisposable.Dispose ()
		{
			if (_subjacentStudyManager != null)
			{
				((IDisposable)_subjacentStudyManager).Dispose ();
			}
		}


		#endregion


		#region Private members

		/// <summary>
		/// Two passes: all wrappers are created first, so the second pass can find the wrapper of
		/// any underlying study by tag, whatever order the source manager lists them in. A study
		/// whose underlying study has no wrapper gets a null link.
		/// </summary>
		private void createDelayedSynchronizationStudies (IStudyManager superjacentStudyManager)
		{
			foreach (IStudy study in superjacentStudyManager.Studies)
			{
				var studyWrapper = new DelayedSynchronizationStudy (study, _studyCurveObserverRegister);
				_studies.Add (studyWrapper);
			}

			foreach (DelayedSynchronizationStudy studyWrapper in _studies)
			{
				IStudy superjacentStudy = superjacentStudyManager.GetStudyByTag (studyWrapper.Tag);
				IStudy superjacentUnderlyingStudy = superjacentStudy.UnderlyingStudy;

				if (superjacentUnderlyingStudy != null)
				{
					var underlyingStudyWrapper = (DelayedSynchronizationStudy)GetStudyByTag (superjacentUnderlyingStudy.Tag);
					studyWrapper.SetUnderlyingStudy (underlyingStudyWrapper);
				}
			}
		}

		private void switchToInProgressState ()
		{
			foreach (DelayedSynchronizationStudy study in _studies)
			{
				study.SwitchToInProgressState ();
			}
		}

		/// <summary>
		/// Holds only DelayedSynchronizationStudy instances; the loops cast each item to that type.
		/// </summary>
		private readonly List<IStudy> _studies;

		/// <summary>
		/// Fixed for the manager's life; SetSuperjacentRootStudy changes what this wrapper points
		/// at rather than replacing it.
		/// </summary>
		private readonly IStudy _rootStudy;

		private IStudyManager _subjacentStudyManager;
		private string _superjacentSymbol;
		private IChartSpecification _superjacentChartSpecification;

		private readonly IStudyEngineObjectObserverRegister<IStudyCurve> _studyCurveObserverRegister;
		/// <summary>
		/// Set only by the deserializing constructor and cleared by SwitchToSubjacentStudyManager.
		/// </summary>
		private IStudyManagerDeserializationData _deserializationData;

		#endregion
	}
}
