using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.StudyEngineContract;

namespace QUAREVIA.Monitor.Model.DelayedSynchronizationStudyEngine
{
    internal sealed class DelayedSynchronizationStudyCurves
        : DelayedSynchronizationItemsBase<IStudyCurve, IDelayedSynchronizationItemBase<IStudyCurve>, 
                                          DelayedSynchronizationStudyCurve>, IStudyCurves
    {
        /// <summary>
        /// Null outside SetSuperjacentItems(…, needToSetConditions); calling the one-argument
        /// SetSuperjacentItems directly makes the hook's check fail as soon as a wrapper is
        /// matched.
        /// </summary>
        private bool? _needToSetConditions = null;
        private readonly IStudyEngineObjectObserverRegister<IStudyCurve> _studyCurveObserverRegister;

        public DelayedSynchronizationStudyCurves(IEnumerable<IStudyCurve> superjacentStudyCurves,
                                                 IStudyEngineObjectObserverRegister<IStudyCurve> studyCurveObserverRegister)
        {
            _studyCurveObserverRegister = studyCurveObserverRegister;
            Initialize(superjacentStudyCurves);
        }

        public void SetSuperjacentItems(IMarketIndicators<IStudyCurve> superjacentStudyCurves, bool needToSetConditions)
        {
            _needToSetConditions = needToSetConditions;
            SetSuperjacentItems(superjacentStudyCurves);
            _needToSetConditions = null;
        }

        public void SetSuperjacentRootStudyCurve(IMarketIndicators<IStudyCurve> superjacentRootStudyCurves, bool needToSetConditions)
        {
            // Valid only when both sides hold exactly one curve; the root curve is retargeted
            // whatever its tag.
            QUAREVIAUtils.Verify(superjacentRootStudyCurves.Count == 1 && Items.Count == 1, "Invalid study curves count.");

            DelayedSynchronizationStudyCurve studyCurve = (DelayedSynchronizationStudyCurve)Items[0];
            RemoveItem(0);
            studyCurve.SetSuperjacentItem(superjacentRootStudyCurves[0], needToSetConditions);
            Add(studyCurve);
        }

        public IStudyCurve GetCurveByTag(string tag)
        {
            return Find(tag);
        }

        protected override string GetKeyForItem(IStudyCurve item)
        {
            return item.Tag;
        }

        protected override DelayedSynchronizationStudyCurve CreateDelayedSynchronizationItem(IStudyCurve superjacentItem)
        {
            return DelayedSynchronizationStudyCurve.Create(superjacentItem, _studyCurveObserverRegister);
        }

        protected override string GetSubjacentItemName(IStudyCurve subjacentItem)
        {
            return subjacentItem.Tag;
        }

        /// <summary>
        /// Carries the flag set by the two-argument SetSuperjacentItems into each matched curve
        /// wrapper.
        /// </summary>
        protected override void SetSuperjacentItem(DelayedSynchronizationStudyCurve item, IStudyCurve superjacentItem)
        {
            QUAREVIAUtils.Verify(_needToSetConditions.HasValue, "Flag shall have a value");
            item.SetSuperjacentItem(superjacentItem, _needToSetConditions.Value);
        }
    }
}
