/*
 * Specializes the generic delayed-synchronization collection for study outputs. Both pending and
 * synchronized outputs are keyed by their Name, so an output of the synchronized copy is paired
 * with the pending wrapper that has the same name. Each wrapper is a
 * DelayedSynchronizationStudyOutput built from the pending output.
 */
using System.Collections.Generic;
using QUAREVIA.Market.Service.StudyEngineContract;

namespace QUAREVIA.Monitor.Model.DelayedSynchronizationStudyEngine
{
    /// <summary>
    /// Represents a collection of study outputs which are synchronized with another collection of study outputs with a delay.
    /// </summary>
    internal sealed class DelayedSynchronizationStudyOutputs: DelayedSynchronizationItemsBase<IStudyOutput, IDelayedSynchronizationItemBase<IStudyOutput>, DelayedSynchronizationStudyOutput>
    {
        /// <summary>
        /// Initializes a new instance of the DelayedSynchronizationStudyOutputs class with the specified input collection.
        /// </summary>
        /// <param name="superjacentStudyOutputs">The superjacent study outputs.</param>
        public DelayedSynchronizationStudyOutputs (IEnumerable<IStudyOutput> superjacentStudyOutputs)
        {
            // Initialize runs virtual overrides from inside the constructor; they use only their
            // arguments, never fields of this class, so that is safe here.
            Initialize(superjacentStudyOutputs);
        }

        #region DelayedSynchronizationItemsBase specialization

        protected override string GetKeyForItem (IStudyOutput item)
        {
            return item.Name;
        }

        protected override DelayedSynchronizationStudyOutput CreateDelayedSynchronizationItem (IStudyOutput superjacentItem)
        {
            return new DelayedSynchronizationStudyOutput (superjacentItem);
        }

        protected override string GetSubjacentItemName (IStudyOutput subjacentItem)
        {
            return subjacentItem.Name;
        }

        protected override void SetSuperjacentItem (DelayedSynchronizationStudyOutput item, IStudyOutput superjacentItem)
        {
            item.SetSuperjacentItem (superjacentItem);
        }

        #endregion
    }
}
