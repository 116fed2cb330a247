/*
 * Wraps one alert condition in the shared indicator wrapper and also exposes the condition's shape
 * index and parameters from whichever object is current.
 */
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Monitor.Model.DelayedSynchronizationStudyEngineContract;

namespace QUAREVIA.Monitor.Model.DelayedSynchronizationStudyEngine
{
    internal sealed class DelayedSynchronizationCondition : DelayedSynchronizationMarketIndicatorBase<ICondition, bool>,
                                                          IDelayedSynchronizationCondition, ICondition
    {
        public DelayedSynchronizationCondition(ICondition superjacentCondition): base(superjacentCondition)
        {
        }

        ICondition IDelayedSynchronizationCondition.GetCondition()
        {
            return GetIndicator();
        }

        int ICondition.ShapeIndex
        {
            get
            {
                return GetIndicator().ShapeIndex;
            }
        }
        Parameters ICondition.GetParametersSnapshot()
        {
            return (SubjacentIndicator == null)? SuperjacentIndicator.GetParametersSnapshot():
                                                 SubjacentIndicator.GetParametersSnapshot();
        }
    }
}
