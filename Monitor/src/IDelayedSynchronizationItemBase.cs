/*
 * Contract of a single delayed-synchronization item: its name, binding a subjacent item, and three
 * state switches.
 */
namespace QUAREVIA.Monitor.Model.DelayedSynchronizationStudyEngine
{
    internal interface IDelayedSynchronizationItemBase<I>
    {
        string Name { get; }

        void SetSubjacentItem(I subjacentItem);

        void SwitchToInProgressState();

        void SwitchToUnattachedState();

        void SwitchToSubjacentObjectState();
    }
}
