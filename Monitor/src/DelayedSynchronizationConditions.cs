/*
 * Holds the condition wrappers of one study curve, keyed and matched by condition name, and lets
 * conditions be added, replaced or removed through the shared wrapper collection.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Monitor.Model.DelayedSynchronizationStudyEngineContract;

namespace QUAREVIA.Monitor.Model.DelayedSynchronizationStudyEngine
{
    internal sealed class DelayedSynchronizationConditions
        : DelayedSynchronizationItemsBase<ICondition, IDelayedSynchronizationItemBase<ICondition>, 
                                          DelayedSynchronizationCondition>
    {
        public DelayedSynchronizationConditions(IEnumerable<ICondition> superjacentConditions)
        {
            Initialize(superjacentConditions);
        }

        public void AddCondition(ICondition superjacentCondition)
        {
            QUAREVIAUtils.Verify(! (superjacentCondition is IDelayedSynchronizationCondition), "Can't set wrapper in wrapper.");
            DelayedSynchronizationCondition conditionWrapper = new DelayedSynchronizationCondition(superjacentCondition);
            Items.Add(conditionWrapper);
        }

        public void ReplaceConditions(IList<ICondition> superjacentConditions)
        {
            SetSuperjacentItems(superjacentConditions);
        }

        /// <summary>
        /// Looks up by the key from GetKeyForItem, which is the name of the wrapper's current
        /// condition.
        /// </summary>
        public bool RemoveCondition(string conditionName)
        {
            return Remove(conditionName);
        }

        protected override string GetKeyForItem(ICondition item)
        {
            return item.Name;
        }

        protected override DelayedSynchronizationCondition CreateDelayedSynchronizationItem(ICondition superjacentItem)
        {
            return new DelayedSynchronizationCondition(superjacentItem);
        }

        protected override string GetSubjacentItemName(ICondition subjacentItem)
        {
            return subjacentItem.Name;
        }

        protected override void SetSuperjacentItem(DelayedSynchronizationCondition item, ICondition superjacentItem)
        {
            item.SetSuperjacentItem(superjacentItem);
        }
    }
}
