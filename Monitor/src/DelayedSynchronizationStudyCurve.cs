using System;
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.StudyEngineContract;

namespace QUAREVIA.Monitor.Model.DelayedSynchronizationStudyEngine
{
    internal sealed class DelayedSynchronizationStudyCurve : IDelayedSynchronizationItemBase<IStudyCurve>, IStudyCurve
    {
        private IStudyCurve _subjacentStudyCurve;
        private IStudyCurve _superjacentStudyCurve;
        private readonly DelayedSynchronizationConditions _conditions;
        private readonly DelayedSynchronizationStudyOutputs _studyOutputs;
        private readonly IStudyEngineObjectObserverRegister<IStudyCurve> _studyCurveObserverRegister;
        /// <summary>
        /// Observer for whichever curve is current; it is replaced on every retarget and is null
        /// when no register was given.
        /// </summary>
        private IStudyEngineObjectObserver _studyCurveObserver;

        private DelayedSynchronizationStudyCurve(IStudyCurve superjacentStudyCurve,
                                                 IStudyEngineObjectObserverRegister<IStudyCurve> studyCurveObserverRegister)
        {
            _subjacentStudyCurve = null;
            _superjacentStudyCurve = QUAREVIAUtils.EnsureArgumentNotNull(superjacentStudyCurve, "superjacentStudyCurve");
            _studyCurveObserverRegister = studyCurveObserverRegister;

            _conditions = new DelayedSynchronizationConditions(superjacentStudyCurve.Conditions);
            _studyOutputs = new DelayedSynchronizationStudyOutputs(superjacentStudyCurve.StudyOutputs);
            _studyCurveObserver = getStudyCurveObserver(superjacentStudyCurve);
        }

        string IStudyCurve.Name
        {
            get { return getStudyCurve().Name; }
        }

        public string Tag
        {
            get { return getStudyCurve().Tag; }
        }

        bool IStudyCurve.IsSwitchedOff
        {
            get { return getStudyCurve().IsSwitchedOff; }
        }

        bool IStudyCurve.IsHidden
        {
            get { return getStudyCurve().IsHidden; }
        }

        Color IStudyCurve.Color
        {
            get { return getStudyCurve().Color; }
        }

        public bool HasColors
        {
            get { return getStudyCurve().HasColors; }
        }

        /// <summary>
        /// Clients get the same collection across switches, so references they keep stay valid.
        /// </summary>
        IMarketIndicators<IStudyOutput> IStudyCurve.StudyOutputs
        {
            get { return _studyOutputs; }
        }

        IMarketIndicators<ICondition> IStudyCurve.Conditions
        {
            get { return _conditions; }
        }

        bool IStudyCurve.CanAddCondition
        {
            get { return getStudyCurve().CanAddCondition; }
        }

        bool IStudyCurve.CanBeUnderlyingForStudy
        {
            get { return getStudyCurve().CanBeUnderlyingForStudy; }
        }

        void IStudyCurve.AddConditionClone(ICondition condition)
        {
            QUAREVIAUtils.Verify(! (condition is DelayedSynchronizationCondition), "Can't set wrapper in wrapper.");
            _conditions.AddCondition(condition);
        }

        void IStudyCurve.ReplaceConditions(System.Collections.Generic.IList<ICondition> conditions)
        {
            _conditions.ReplaceConditions(conditions);
            SwitchToInProgressState();
        }

        bool IStudyCurve.RemoveCondition(string conditionName)
        {
            return _conditions.RemoveCondition(conditionName);
        }

        void IStudyCurve.SetConditionColor(string conditionName, Color color)
        {
            throw new NotImplementedException("The method shall not be called for delayed synchronization study manager.");
        }

        void IStudyCurve.SetOutputColor(string outputName, Color color)
        {
            throw new NotImplementedException("The method shall not be called for delayed synchronization study manager.");
        }

        string IDelayedSynchronizationItemBase<IStudyCurve>.Name
        {
            get { return getStudyCurve().Name; }
        }

        /// <summary>
        /// The previous curve's observer is unhooked and dropped first; the new one is fetched but
        /// hooked up only by SwitchToSubjacentObjectState.
        /// </summary>
        void IDelayedSynchronizationItemBase<IStudyCurve>.SetSubjacentItem(IStudyCurve subjacentStudyCurve)
        {
            unsubscribeAndReleaseObserver();
            _subjacentStudyCurve = subjacentStudyCurve;
            _superjacentStudyCurve = null;
            _conditions.SetSubjacentItems(subjacentStudyCurve.Conditions);
            _studyOutputs.SetSubjacentItems(subjacentStudyCurve.StudyOutputs);
            _studyCurveObserver = getStudyCurveObserver(subjacentStudyCurve);
        }

        /// <summary>
        /// Only the nested wrappers change; the observer stays subscribed.
        /// </summary>
        public void SwitchToInProgressState()
        {
            _conditions.SwitchToInProgressState();
            _studyOutputs.SwitchToInProgressState();
        }

        public void SwitchToUnattachedState()
        {
            _conditions.SwitchToUnattachedState();
            _studyOutputs.SwitchToUnattachedState();
            unsubscribeFromObserver();
        }

        void IDelayedSynchronizationItemBase<IStudyCurve>.SwitchToSubjacentObjectState()
        {
            _conditions.SwitchToSubjacentObjectState();
            _studyOutputs.SwitchToSubjacentObjectState();
            subscribeToObserver();
        }

        public static DelayedSynchronizationStudyCurve Create(IStudyCurve superjacentStudyCurve, IStudyEngineObjectObserverRegister<IStudyCurve> studyCurveObserverRegister)
        {
            DelayedSynchronizationStudyCurve wrapper = new DelayedSynchronizationStudyCurve(superjacentStudyCurve, studyCurveObserverRegister);
            wrapper.subscribeToObserver();

            return wrapper;
        }

        /// <summary>
        /// When needToSetConditions is false, the condition wrappers keep whatever objects they
        /// held, while outputs are always retargeted; the new observer is hooked up at once, unlike
        /// in SetSubjacentItem.
        /// </summary>
        public void SetSuperjacentItem(IStudyCurve superjacentStudyCurve, bool needToSetConditions)
        {
            unsubscribeAndReleaseObserver();
            _subjacentStudyCurve = null;
            _superjacentStudyCurve = superjacentStudyCurve;
            if (needToSetConditions)
            {
                _conditions.SetSuperjacentItems(superjacentStudyCurve.Conditions);
            }
            _studyOutputs.SetSuperjacentItems(superjacentStudyCurve.StudyOutputs);
            _studyCurveObserver = getStudyCurveObserver(superjacentStudyCurve);

            subscribeToObserver();
        }

        private IStudyCurve getStudyCurve()
        {
            return (_superjacentStudyCurve != null)? _superjacentStudyCurve: _subjacentStudyCurve;
        }

        /// <summary>
        /// Re-reads the outputs from whichever curve is held; conditions are left as they are.
        /// </summary>
        private void onStudyCurveChanged(object sender, EventArgs e)
        {
            if(_subjacentStudyCurve != null)
            {
                _studyOutputs.SetSubjacentItems(_subjacentStudyCurve.StudyOutputs);
            }
            if(_superjacentStudyCurve != null)
            {
                _studyOutputs.SetSuperjacentItems(_superjacentStudyCurve.StudyOutputs);
            }
        }

        private void unsubscribeAndReleaseObserver()
        {
            unsubscribeFromObserver();
            _studyCurveObserver = null;
        }

        /// <summary>
        /// Without a register no observer exists, so subscribing and unsubscribing do nothing and
        /// the outputs are never re-read on change.
        /// </summary>
        private IStudyEngineObjectObserver getStudyCurveObserver(IStudyCurve studyCurve)
        {
            return (_studyCurveObserverRegister != null)? _studyCurveObserverRegister.GetStudyEngineObjectObserver(studyCurve): null;
        }

        private void subscribeToObserver()
        {
            if(_studyCurveObserver != null)
            {
                _studyCurveObserver.ObjectStateChanged += onStudyCurveChanged;
            }
        }

        private void unsubscribeFromObserver()
        {
            if(_studyCurveObserver != null)
            {
                _studyCurveObserver.ObjectStateChanged -= onStudyCurveChanged;
            }
        }
    }
}
