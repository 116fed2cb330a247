/*
 * A collection of market indicators keyed by GetKeyForItem. Keys are looked up in the items
 * themselves, never in a separate index, so an item added straight to Items is found by its key
 * like any other.
 */
using System.Collections.ObjectModel;
using QUAREVIA.Market.Service.StudyEngineContract;

namespace QUAREVIA.Market.Service.StudyEngine
{
    public abstract class MarketIndicators<T> : KeyedCollection<string, T>, IMarketIndicators<T>
    {
        /// <summary>
        /// A threshold of -1 keeps the collection from building a key dictionary.
        /// </summary>
        protected MarketIndicators() : base(null, -1)
        {
        }

        /// <summary>
        /// The item with that key, or the default of T when there is none.
        /// </summary>
        public T Find(string key)
        {
            foreach (T item in Items)
            {
                if (GetKeyForItem(item) == key)
                {
                    return item;
                }
            }
            return default(T);
        }
    }
}
