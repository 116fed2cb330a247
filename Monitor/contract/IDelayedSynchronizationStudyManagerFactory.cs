/*
 * The library's contract: the factory that the monitor model creates delayed-synchronization study
 * managers with, the manager that waits for its synchronized (subjacent) manager, and the study
 * and condition wrappers it hands out.
 */
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Service.StudyEngineContract;

namespace QUAREVIA.Monitor.Model.DelayedSynchronizationStudyEngineContract
{
    public interface IDelayedSynchronizationStudyManagerFactory
    {
        IStudyManager CreateStudyManager(IStudyManager superjacentStudyManager, IChartSpecification chartSpecification, string symbol);

        void SerializeStudyManager(IBitWriter archive, IStudyManager studyManager, IArchiveSerializer<object> studyTagSerializer);

        IStudyManager DeserializeStudyManager(IBitReader archive, IArchiveSerializer<object> studyTagSerializer,
            IStudyManager superjacentStudyManager, IChartSpecification superjacentChartSpecification);

        IStudyManager DeserializeSubjacentStudyManager(IStudyManagerDeserializationData deserializationData);

        IStudyManagerDeserializationData CreateStudyManagerDeserializationData(IBitReader archive, IArchiveSerializer<object> studyTagSerializer);
    }

    public interface IDelayedSynchronizationStudyManager : IStudyManager
    {
        /// <summary>
        /// The synchronized manager; it must be assigned before SwitchToSubjacentStudyManager.
        /// </summary>
        IStudyManager SubjacentStudyManager { get; set; }

        IStudyManagerDeserializationData DeserializationData { get; }

        void SetSuperjacentRootStudy(IStudy superjacentStudy, bool needToSetConditions);

        void SwitchToSubjacentStudyManager();
    }

    public interface IDelayedSynchronizationStudy : IStudy
    {
        /// <summary>
        /// The study the wrapper reads from now: the pending one, else the synchronized one.
        /// </summary>
        IStudy GetStudy();

        void SetSuperjacentStudy(IStudy superjacentStudy, bool needToSetConditions);

        void UpdateOutputs();
    }

    public interface IDelayedSynchronizationCondition
    {
        ICondition GetCondition();
    }
}
