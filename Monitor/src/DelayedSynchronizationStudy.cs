/*
 * Wraps one study so that it points either at a pending (superjacent) study or at a synchronized
 * (subjacent) one, never both at once. While pending, the tag, label number and parameters are
 * snapshotted from the pending study and can be overridden locally. Reads fall back to whichever
 * study is set. The wrapper keeps its own underlying and derived links between wrappers and
 * forwards state switches to its curve collection. Binding a subjacent study first checks that the
 * tag, label number and underlying study agree, then drops the pending study and its snapshots.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.Model.DelayedSynchronizationStudyEngineContract;
using QUAREVIA.Market.Service.StudyEngineContract;

namespace QUAREVIA.Monitor.Model.DelayedSynchronizationStudyEngine
{
    /// <summary>
    /// Represents an instance of a study which is synchronized with another study with a delay.
    /// </summary>
    internal sealed class DelayedSynchronizationStudy: IDelayedSynchronizationStudy
    {
        /// <summary>
        /// Initializes a new instance of the DelayedSynchronizationStudy class with the specified data.
        /// </summary>
        /// <param name="superjacentStudy">The superjacent study.</param>
        /// <param name="studyCurveObserverRegister">The study curve state change observer register.</param>
        public DelayedSynchronizationStudy (IStudy superjacentStudy, IStudyEngineObjectObserverRegister<IStudyCurve> studyCurveObserverRegister)
        {
            // Starts in pending mode, with the curve collection built from the pending study's
            // curves.
            setData (null, superjacentStudy);
            _studyCurves = new DelayedSynchronizationStudyCurves (superjacentStudy.Curves, studyCurveObserverRegister);
            _derivedStudies = new List<IStudy> ();
        }

        /// <summary>
        /// Makes the same choice as getStudy: the pending study when one is set, otherwise the
        /// synchronized one.
        /// </summary>
        IStudy IDelayedSynchronizationStudy.GetStudy ()
        {
            return _superjacentStudy ?? _subjacentStudy;
        }

        /// <summary>
        /// The root study goes through the root-curve path, while other studies replace their curve
        /// items; either way the wrapper ends in progress. The tag, label and parameter snapshots
        /// are retaken, which discards earlier local overrides and drops any bound subjacent study.
        /// </summary>
        public void SetSuperjacentStudy (IStudy superjacentStudy, bool needToSetConditions)
        {
            (!(superjacentStudy is DelayedSynchronizationStudy)).Verify ("Can't set wrapper in wrapper.");

            setData (null, superjacentStudy);

            if (IsRootStudy)
            {
                _studyCurves.SetSuperjacentRootStudyCurve (superjacentStudy.Curves, needToSetConditions);
            }
            else
            {
                _studyCurves.SetSuperjacentItems (superjacentStudy.Curves, needToSetConditions);
            }

            SwitchToInProgressState ();
        }

        /// <summary>
        /// Has no effect until a subjacent study is bound; after that, the curve items are re-read
        /// from it.
        /// </summary>
        public void UpdateOutputs ()
        {
            if (_subjacentStudy != null)
            {
                _studyCurves.SetSubjacentItems (_subjacentStudy.Curves);
            }
        }


        #region IStudy members

        Guid IStudy.TypeId
        {
            get
            {
                return getStudy ().TypeId;
            }
        }

        bool IStudy.IsCustomStudy
        {
            get
            {
                return getStudy ().IsCustomStudy;
            }
        }

        bool IStudy.IsCustomTradingSystem
        {
            get
            {
                return getStudy ().IsCustomTradingSystem;
            }
        }

        Guid IStudy.InstanceId
        {
            get
            {
                return getStudy ().InstanceId;
            }
        }

        string IStudy.Name
        {
            get
            {
                return getStudy ().Name;
            }
        }

        string IStudy.Abbreviation
        {
            get
            {
                return getStudy ().Abbreviation;
            }
        }

        public int LabelNumber
        {
            get
            {
                // A value set here or snapshotted from the pending study wins. Binding a subjacent
                // study clears it, so the synchronized study's number is used instead.
                return _superjacentLabelNumber ?? getStudy ().LabelNumber;
            }

            [DebuggerStepThrough]
            set
            {
                _superjacentLabelNumber = value;
            }
        }

        bool IStudy.IsHidden
        {
            get
            {
                return getStudy ().IsHidden;
            }
        }

        public bool IsRootStudy
        {
            get
            {
                return getStudy ().IsRootStudy;
            }
        }

        public object Tag
        {
            get
            {
                return _superjacentTag ?? getStudy ().Tag;
            }

            [DebuggerStepThrough]
            set
            {
                _superjacentTag = value;
            }
        }

        IStudy IStudy.UnderlyingStudy
        {
            [DebuggerStepThrough]
            get
            {
                return _underlyingStudy;
            }
        }

        ReadOnlyCollection<IStudy> IStudy.DerivedStudies
        {
            get
            {
                return _derivedStudies.AsReadOnly ();
            }
        }

        IStudyCurves IStudy.Curves
        {
            [DebuggerStepThrough]
            get
            {
                return _studyCurves;
            }
        }

        IEnumerable<Guid> IStudy.GetCustomObjectsTypeIds ()
        {
            return getStudy ().GetCustomObjectsTypeIds ();
        }

        Parameters IStudy.GetParametersSnapshot ()
        {
            // Pending parameters, from ApplyParameters or the snapshot taken in setData, take
            // precedence, and a clone of them is returned.
            return _superjacentParameters is null ? getStudy ().GetParametersSnapshot () : _superjacentParameters.Clone ();
        }

        /// <summary>
        /// Parameters are only stored, not pushed to the wrapped study. This wrapper and its direct
        /// derived studies are marked in progress; studies derived from those are not touched.
        /// </summary>
        void IStudy.ApplyParameters (Parameters parameters)
        {
            _superjacentParameters = parameters;
            SwitchToInProgressState ();

            foreach (DelayedSynchronizationStudy derivedStudy in _derivedStudies)
            {
                derivedStudy.SwitchToInProgressState ();
            }
        }

        /// <summary>
        /// Without a pending study, the synchronized study S is refreshed and then passed through
        /// both setters. SetSuperjacentStudy(S) sets S as pending and clears the subjacent link.
        /// SetSubjacentStudy(S) then swaps it back and clears the snapshots, and the curves return
        /// to the subjacent state. With a pending study, any synchronized study is refreshed, then
        /// the pending study is reapplied. That drops the subjacent link and leaves the wrapper in
        /// progress.
        /// </summary>
        public void UpdateSelf ()
        {
            if (_superjacentStudy is null)
            {
                _subjacentStudy.UpdateSelf ();
                SetSuperjacentStudy (_subjacentStudy, true);
                SetSubjacentStudy (_superjacentStudy);
                SwitchToSubjacentObjectState ();
            }
            else
            {
                if (_subjacentStudy != null)
                {
                    _subjacentStudy.UpdateSelf ();
                }

                SetSuperjacentStudy (_superjacentStudy, true);
            }
        }

        /// <summary>
        /// Depth-first: this study is updated first, then each derived study recursively through
        /// its own UpdateSelfAndDerived.
        /// </summary>
        void IStudy.UpdateSelfAndDerived()
        {
            UpdateSelf ();

            foreach (IStudy derivedStudy in _derivedStudies)
            {
                derivedStudy.UpdateSelfAndDerived ();
            }
        }


        #endregion


        /// <summary>
        /// The checks run before setData, because setData clears the snapshotted tag and label
        /// number these comparisons read. Either both sides lack an underlying study, or both have
        /// one and their tags must match.
        /// </summary>
        public void SetSubjacentStudy (IStudy subjacentStudy)
        {
            (Tag != null && Tag.Equals (subjacentStudy.Tag)).Verify ("Invalid tag.");
            (LabelNumber == subjacentStudy.LabelNumber).Verify ("Invalid label number.");
            ((_underlyingStudy is null && subjacentStudy.UnderlyingStudy is null) || ((_underlyingStudy != null) && (subjacentStudy.UnderlyingStudy != null) && Equals (_underlyingStudy.Tag, subjacentStudy.UnderlyingStudy.Tag))).Verify ("Invalid underlying study.");

            setData (subjacentStudy, null);
            _studyCurves.SetSubjacentItems (subjacentStudy.Curves);
        }

        /// <summary>
        /// Unlike SetSuperjacentStudy, this always uses the root-curve path and does not switch the
        /// wrapper to in progress.
        /// </summary>
        public void SetSuperjacentRootStudy (IStudy superjacentStudy, bool needToSetConditions)
        {
            (!(superjacentStudy is DelayedSynchronizationStudy)).Verify ("Can't set wrapper in wrapper.");

            setData (null, superjacentStudy);

            _studyCurves.SetSuperjacentRootStudyCurve (superjacentStudy.Curves, needToSetConditions);
        }

        /// <summary>
        /// Also registers this wrapper in the new underlying wrapper's derived list; passing null
        /// only clears the link.
        /// </summary>
        public void SetUnderlyingStudy (DelayedSynchronizationStudy underlyingStudy)
        {
            _underlyingStudy = underlyingStudy;
            if (underlyingStudy != null)
            {
                underlyingStudy._derivedStudies.Add (this);
            }
        }

        /// <summary>
        /// Breaks the link from both sides: the derived list here and the underlying link on the
        /// other wrapper.
        /// </summary>
        public void RemoveDerivedStudy (DelayedSynchronizationStudy derivedStudy)
        {
            _derivedStudies.Remove (derivedStudy);
            derivedStudy.SetUnderlyingStudy (null);
        }

        public void SwitchToInProgressState ()
        {
            _studyCurves.SwitchToInProgressState ();
        }

        public void SwitchToUnattachedState ()
        {
            _studyCurves.SwitchToUnattachedState ();
        }

        public void SwitchToSubjacentObjectState ()
        {
            _studyCurves.SwitchToSubjacentObjectState ();
        }

        #region Private members

        /// <summary>
        /// At most one argument may be non-null. Snapshots are taken only from a pending study and
        /// cleared otherwise, so Tag, LabelNumber and GetParametersSnapshot then fall back to the
        /// synchronized study.
        /// </summary>
        private void setData (IStudy subjacentStudy, IStudy superjacentStudy)
        {
            (subjacentStudy is null || superjacentStudy is null).Verify ("Invalid data provided.");

            _subjacentStudy = subjacentStudy;
            _superjacentStudy = superjacentStudy;

            _superjacentParameters = superjacentStudy is null ? null : superjacentStudy.GetParametersSnapshot ();
            _superjacentTag = superjacentStudy is null ? null : superjacentStudy.Tag;
            _superjacentLabelNumber = superjacentStudy is null ? null : (int?)superjacentStudy.LabelNumber;
        }

        private IStudy getStudy ()
        {
            return (_superjacentStudy != null) ? _superjacentStudy : _subjacentStudy;
        }

        /// <summary>
        /// Created once; every state switch on the wrapper is forwarded here.
        /// </summary>
        private readonly DelayedSynchronizationStudyCurves _studyCurves;

        private IStudy _underlyingStudy;

        /// <summary>
        /// Filled by SetUnderlyingStudy on other wrappers; ApplyParameters and UpdateSelfAndDerived
        /// walk it.
        /// </summary>
        private readonly List<IStudy> _derivedStudies;

        private IStudy _subjacentStudy;
        private IStudy _superjacentStudy;

        /// <summary>
        /// Local overrides of the pending study's values; null means the value is read from the
        /// wrapped study.
        /// </summary>
        private Parameters _superjacentParameters;
        private object _superjacentTag;
        private int? _superjacentLabelNumber;

        #endregion
    }
}
