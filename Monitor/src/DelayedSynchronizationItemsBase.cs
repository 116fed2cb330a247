/*
 * Holds one wrapper per object and reuses wrappers as the objects behind them change. Initialize
 * adds a new wrapper for each superjacent item it is given. SetSubjacentItems and
 * SetSuperjacentItems rebuild the list through setItems, which matches each incoming item to an
 * existing wrapper by name, retargets a match and creates a wrapper for anything unmatched. The
 * Switch methods cast each held item to TItem and pass the state change to it. Subclasses supply
 * wrapper creation, naming and superjacent assignment.
 */
using System.Collections.Generic;
using QUAREVIA.Market.Service.StudyEngine;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.StudyEngineContract;

namespace QUAREVIA.Monitor.Model.DelayedSynchronizationStudyEngine
{
    internal abstract class DelayedSynchronizationItemsBase<IItem, IDelayedSynchronizationItem, TItem>:
                                                                      MarketIndicators<IItem>
             where IItem : class  where IDelayedSynchronizationItem : IDelayedSynchronizationItemBase<IItem>
                                  where TItem: IItem, IDelayedSynchronizationItem
    {
        /// <summary>
        /// Called by Initialize, and by setItems when no held wrapper has the incoming item's name.
        /// </summary>
        protected abstract TItem CreateDelayedSynchronizationItem(IItem superjacentItem);
        /// <summary>
        /// setItems calls this on held wrappers and on incoming objects alike, so a wrapper is
        /// reused only when both calls return equal strings.
        /// </summary>
        protected abstract string GetSubjacentItemName(IItem subjacentItem);
        protected abstract void SetSuperjacentItem(TItem item, IItem superjacentItem);

        /// <summary>
        /// Adds to whatever is already held; nothing is cleared first.
        /// </summary>
        protected void Initialize(IEnumerable<IItem> superjacentItems)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(superjacentItems, "superjacentItems");

            foreach(IItem superjacentItem in superjacentItems)
            {
                Add(CreateDelayedSynchronizationItem(superjacentItem));
            }
        }

        /// <summary>
        /// Virtual, so a subclass can change how setItems points a reused wrapper at a real object.
        /// </summary>
        protected virtual void SetSubjacentItem(TItem item, IItem subjacentItem)
        {
            item.SetSubjacentItem(subjacentItem);
        }

        public void SetSubjacentItems(IMarketIndicators<IItem> subjacentItems)
        {
            setItems(subjacentItems, false);
        }

        public void SetSuperjacentItems(IEnumerable<IItem> superjacentItems)
        {
            setItems(superjacentItems, true);
        }

        public void SwitchToInProgressState()
        {
            foreach(IItem item in Items)
            {
                ((TItem)item).SwitchToInProgressState();
            }
        }

        public void SwitchToUnattachedState()
        {
            foreach(IItem item in Items)
            {
                ((TItem)item).SwitchToUnattachedState();
            }
        }

        public void SwitchToSubjacentObjectState()
        {
            foreach (IItem item in Items)
            {
                ((TItem)item).SwitchToSubjacentObjectState();
            }
        }

        /// <summary>
        /// Example: with wrappers A and B held and items B and C incoming, B's wrapper is
        /// retargeted, C gets a new wrapper and A is dropped; the result follows the incoming
        /// order.
        /// </summary>
        private void setItems(IEnumerable<IItem> items, bool setSuperjacent)
        {
            // The snapshot is taken before Clear so that existing wrappers can still be found and
            // reused; otherwise every wrapper would be rebuilt.
            List<IItem> oldItems = new List<IItem>(this);
            Clear();

            foreach(IItem superjacentItem in items)
            {
                // Incoming items must be plain objects, never other wrappers.
                QUAREVIAUtils.Verify(! (superjacentItem is IDelayedSynchronizationItem), "Can't set wrapper in wrapper.");
                // A wrapper's name comes from its current object, and that name is compared with
                // the incoming item's name.
                IItem newItemWrapper = oldItems.Find(item => GetSubjacentItemName(item) == GetSubjacentItemName(superjacentItem));
                // An unmatched name gets a fresh wrapper built from the incoming item, even when
                // subjacent items are being set.
                if(newItemWrapper == null)
                {
                    newItemWrapper = CreateDelayedSynchronizationItem(superjacentItem);
                }
                else if(setSuperjacent)
                {
                    SetSuperjacentItem((TItem)newItemWrapper, superjacentItem);
                }
                else
                {
                    SetSubjacentItem((TItem)newItemWrapper, superjacentItem);
                }

                // If two incoming items share a name, both match the same old wrapper, which is
                // then added once for each match.
                Add(newItemWrapper);
            }
        }
    }
}
