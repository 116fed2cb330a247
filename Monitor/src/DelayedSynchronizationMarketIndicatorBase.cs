using System;
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.StudyEngineContract;

namespace QUAREVIA.Monitor.Model.DelayedSynchronizationStudyEngine
{
    internal class DelayedSynchronizationMarketIndicatorBase<I, TValue> : IDelayedSynchronizationItemBase<I>, IMarketIndicator<TValue?>
        where I : class, IMarketIndicator<TValue?> where TValue : struct
    {
        /// <summary>
        /// Records the client's subscription request even while nothing is forwarded, so the switch
        /// methods know whether to subscribe the real indicator.
        /// </summary>
        private bool _isSubscribed;
        private bool _isInProgressState;
        private bool _isAttached;
        /// <summary>
        /// A null SuperjacentIndicator marks the wrapper as synchronized; SubjacentIndicator holds
        /// the real indicator once it is attached.
        /// </summary>
        protected I SubjacentIndicator;
        protected I SuperjacentIndicator;
        public event EventHandler ValueChanged;

        public DelayedSynchronizationMarketIndicatorBase(I superjacentIndicator)
        {
            SubjacentIndicator = null;
            SuperjacentIndicator = QUAREVIAUtils.EnsureArgumentNotNull(superjacentIndicator, "superjacentIndicator");
        }

        Guid IMarketIndicator<TValue?>.TypeId
        {
            get
            {
                return GetIndicator().TypeId;
            }
        }

        string IMarketIndicator<TValue?>.Name
        {
            get
            {
                return GetIndicator().Name;
            }
        }

        string IMarketIndicator<TValue?>.Title
        {
            get
            {
                return GetIndicator().Title;
            }
        }

        Color IMarketIndicator<TValue?>.Color
        {
            get
            {
                return GetIndicator().Color;
            }
        }

        ValueRequestState IMarketIndicator<TValue?>.ValueRequestState
        {
            get
            {
                if (!_isAttached)
                {
                    return ValueRequestState.NotRequested;
                }

                if (isSynchronized() && !_isInProgressState)
                {
                    return SubjacentIndicator.ValueRequestState;
                }

                return ValueRequestState.InProgress;
            }
        }

        TValue? IMarketIndicator<TValue?>.Value
        {
            get
            {
                if (!_isAttached)
                {
                    return null;
                }

                if (isSynchronized() && !_isInProgressState)
                {
                    return SubjacentIndicator.Value;
                }
                return null;
            }
        }

        /// <summary>
        /// When forwarding is live the real indicator is subscribed at once; otherwise only the
        /// flag is set, and SwitchToSubjacentObjectState subscribes later.
        /// </summary>
        void IMarketIndicator<TValue?>.SubscribeForValue()
        {
            if (_isAttached && isSynchronized() && !_isInProgressState)
            {
                subscribeEvent();
                subscribeIndicator();
            }
            _isSubscribed = true;
        }

        void IMarketIndicator<TValue?>.UnsubscribeFromValue()
        {
            if (_isAttached && isSynchronized() && !_isInProgressState)
            {
                unsubscribeEvent();
                unsubscribeIndicator();
            }
            _isSubscribed = false;
        }


        string IDelayedSynchronizationItemBase<I>.Name
        {
            get
            {
                return GetIndicator().Name;
            }
        }

        void IDelayedSynchronizationItemBase<I>.SetSubjacentItem(I subjacentItem)
        {
            SubjacentIndicator = subjacentItem;
            SuperjacentIndicator = null;
            _isAttached = true;
        }

        /// <summary>
        /// Detaches from the real indicator and raises ValueChanged once with this wrapper as
        /// sender, so listeners re-read and now get null or InProgress.
        /// </summary>
        void IDelayedSynchronizationItemBase<I>.SwitchToInProgressState()
        {
            _isInProgressState = true;
            if (_isSubscribed)
            {
                if (SubjacentIndicator != null)
                {
                    unsubscribeEvent();
                    unsubscribeIndicator();
                }

                invokeEvent();
            }
        }

        void IDelayedSynchronizationItemBase<I>.SwitchToUnattachedState()
        {
            QUAREVIAUtils.Verify(SuperjacentIndicator != null, "Wrapper shall use superjacent object when in attached state.");
            _isAttached = false;
            _isInProgressState = false;
        }

        /// <summary>
        /// Reverses SwitchToInProgressState and notifies listeners so they read the forwarded
        /// value.
        /// </summary>
        void IDelayedSynchronizationItemBase<I>.SwitchToSubjacentObjectState()
        {
            _isInProgressState = false;
            if (_isSubscribed)
            {
                if (SubjacentIndicator != null)
                {
                    subscribeEvent();
                    subscribeIndicator();
                }

                invokeEvent();
            }
        }

        /// <summary>
        /// Listeners are detached from the real indicator and notified before it is dropped;
        /// _isAttached stays set until SwitchToUnattachedState.
        /// </summary>
        public void SetSuperjacentItem(I superjacentItem)
        {
            SuperjacentIndicator = superjacentItem;
            if (_isSubscribed && SubjacentIndicator != null)
            {
                unsubscribeEvent();
                unsubscribeIndicator();
                invokeEvent();
            }

            SubjacentIndicator = null;
        }

        protected I GetIndicator()
        {
            if (!isSynchronized())
            {
                return SuperjacentIndicator;
            }
            return SubjacentIndicator;
        }

        private bool isSynchronized()
        {
            return SuperjacentIndicator == null;
        }

        private void subscribeIndicator()
        {
            SubjacentIndicator.SubscribeForValue();
        }

        private void unsubscribeIndicator()
        {
            SubjacentIndicator.UnsubscribeFromValue();
        }

        private void subscribeEvent()
        {
            SubjacentIndicator.ValueChanged += onValueChanged;
        }

        private void unsubscribeEvent()
        {
            SubjacentIndicator.ValueChanged -= onValueChanged;
        }

        private void invokeEvent()
        {
            EventsHelper.InvokeEventHandler(ValueChanged, this, EventArgs.Empty);
        }

        /// <summary>
        /// Forwards the real indicator's notifications with their original sender, unlike
        /// invokeEvent, which passes this wrapper as sender.
        /// </summary>
        private void onValueChanged(object sender, EventArgs e)
        {
            EventsHelper.InvokeEventHandler(ValueChanged, sender, e);
        }
    }
}
