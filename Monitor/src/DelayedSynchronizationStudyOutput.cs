/*
 * Wraps one study output and answers its visibility flags through the base class's GetIndicator on
 * every access. The flags therefore follow whatever indicator that method returns at the time,
 * while everything else comes from DelayedSynchronizationMarketIndicatorBase.
 */
using QUAREVIA.Market.Service.StudyEngineContract;

namespace QUAREVIA.Monitor.Model.DelayedSynchronizationStudyEngine
{
    /// <summary>
    /// Represents a study output which is synchronized
    /// with another study output with a delay.
    /// </summary>
    internal sealed class DelayedSynchronizationStudyOutput : DelayedSynchronizationMarketIndicatorBase<IStudyOutput, FormattedExpressionData>, IStudyOutput
    {
        /// <summary>
        /// Initializes a new instance of the DelayedSynchronizationStudyOutput class with the specified study output.
        /// </summary>
        /// <param name="superjacentStudyOutput">The superjacent study output.</param>
        public DelayedSynchronizationStudyOutput (IStudyOutput superjacentStudyOutput)
            : base (superjacentStudyOutput)
        {
        }

        #region IStudyOutput members

        /// <summary>
        /// Never cached; each read goes back to the current indicator.
        /// </summary>
        bool IStudyOutput.IsVisible
        {
            get
            {
                return GetIndicator ().IsVisible;
            }
        }

        bool IStudyOutput.CanBeVisible
        {
            get
            {
                return GetIndicator ().CanBeVisible;
            }
        }

        #endregion
    }
}
