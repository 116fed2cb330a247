/*
 * Builds and restores delayed-synchronization study managers on top of an IStudyFactory, which
 * does all the real reading, writing and building. CreateStudyManager and DeserializeStudyManager
 * both return a wrapper whose subjacent manager is still unset. Serialization writes only the
 * wrapper's subjacent manager, so the pending state is never stored. Restoring is split into
 * steps. DeserializeStudyManager reads the deserialization data and keeps it on the wrapper, while
 * DeserializeSubjacentStudyManager builds a manager from such data as a separate call.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Monitor.Model.DelayedSynchronizationStudyEngineContract;
using QUAREVIA.Market.Service.StudyEngineContract;

namespace QUAREVIA.Monitor.Model.DelayedSynchronizationStudyEngine
{
    /// <summary>
    /// Represents a factory for study managers with the delayed synchronization behavior.
    /// </summary>
    public sealed class DelayedSynchronizationStudyManagerFactory : IDelayedSynchronizationStudyManagerFactory
    {
        /// <summary>
        /// Initializes a new instance of the DelayedSynchronizationStudyManagerFactory class with the specified study factory and study curve observer register.
        /// </summary>
        /// <param name="studyFactory">A factory for creation an instance of the IStudy interface.</param>
        /// <param name="studyCurveObserverRegister">A register which notify about of the IStudyCurve object state changes.</param>
        public DelayedSynchronizationStudyManagerFactory (IStudyFactory studyFactory, IStudyEngineObjectObserverRegister<IStudyCurve> studyCurveObserverRegister)
        {
            // The study factory is required because every operation delegates to it. The observer
            // register is passed on unchecked to every wrapper created here.
            _studyFactory = studyFactory.EnsureArgumentNotNull ("studyFactory");
            _studyCurveObserverRegister = studyCurveObserverRegister;
        }

        /// <summary>
        /// Returns a study manager with the delayed synchronization behavior.
        /// </summary>
        /// <param name="superjacentStudyManager">The superjacent (pending) manager of studies.</param>
        /// <param name="chartSpecification">A reference to the new chart specification.</param>
        /// <param name="symbol">A reference to the new symbol.</param>
        /// <returns>A reference to the new study manager instance.</returns>
        IStudyManager IDelayedSynchronizationStudyManagerFactory.CreateStudyManager (IStudyManager superjacentStudyManager, IChartSpecification chartSpecification, string symbol)
        {
            // The given manager becomes the wrapper's superjacent source: its studies are wrapped,
            // and the wrapper's subjacent manager stays null until it is assigned.
            return new DelayedSynchronizationStudyManager (superjacentStudyManager, chartSpecification, symbol, _studyCurveObserverRegister);
        }

        /// <summary>
        /// Stores the state of the current delayed synchronization study manager to a storage.
        /// </summary>
        /// <param name="archive">A bit writer to the storage.</param>
        /// <param name="studyManager">The current study manager to be serialized.</param>
        /// <param name="studyTagSerializer">The serializer of the instances of IStudy.</param>
        /// <exception cref="System.ArgumentNullException">
        /// <para><paramref name="studyManager"/> must not be null.</para>
        /// </exception>
        void IDelayedSynchronizationStudyManagerFactory.SerializeStudyManager (IBitWriter archive, IStudyManager studyManager, IArchiveSerializer<object> studyTagSerializer)
        {
            studyManager.VerifyArgumentNotNull ("studyManager");
            // A manager that does not implement IDelayedSynchronizationStudyManager makes this
            // cast yield null, which fails the check on the next line.
            var studyManagerRouter = studyManager as IDelayedSynchronizationStudyManager;
            studyManagerRouter.EnsureValueNotNull ("The study manager was created outside this library.");

            // Only the subjacent manager is written. A wrapper whose subjacent manager was never
            // assigned passes null to the factory here.
            _studyFactory.SerializeStudyManager (archive, studyManagerRouter.SubjacentStudyManager, studyTagSerializer);
        }

        /// <summary>
        /// Restores a state of the study manager from a storage.
        /// </summary>
        /// <param name="archive">A read from the storage.</param>
        /// <param name="studyTagSerializer">The serializer of the instances of IStudy.</param>
        /// <param name="superjacentStudyManager">A reference to the new study manager used by API.</param>
        /// <param name="superjacentChartSpecification">A reference to the new chart specification used by API.</param>
        /// <returns>A reference to the new instance of the IStudyManager class.</returns>
        IStudyManager IDelayedSynchronizationStudyManagerFactory.DeserializeStudyManager (IBitReader archive, IArchiveSerializer<object> studyTagSerializer,
            IStudyManager superjacentStudyManager, IChartSpecification superjacentChartSpecification)
        {
            archive.VerifyArgumentNotNull ("archive");
            studyTagSerializer.VerifyArgumentNotNull ("studyTagSerializer");

            // The archive is read before the wrapper exists, and the wrapper takes its symbol from
            // this data. The superjacent manager and chart specification are null-checked by the
            // wrapper's constructor rather than here.
            IStudyManagerDeserializationData studyManagerDeserializationData = _studyFactory.CreateStudyManagerDeserializationData (archive, studyTagSerializer);
            return new DelayedSynchronizationStudyManager (superjacentStudyManager, superjacentChartSpecification, studyManagerDeserializationData, _studyCurveObserverRegister);
        }

        /// <summary>
        /// Deserializes the subjacent study manager.
        /// </summary>
        /// <param name="deserializationData">The study manager deserialization data.</param>
        /// <returns>A reference to the new instance of the IStudyManager class.</returns>
        IStudyManager IDelayedSynchronizationStudyManagerFactory.DeserializeSubjacentStudyManager (IStudyManagerDeserializationData deserializationData)
        {
            // Passes the factory's own observer register, the same one given to every wrapper this
            // factory creates.
            return _studyFactory.DeserializeStudyManager (deserializationData, _studyCurveObserverRegister);
        }

        /// <summary>
        /// Creates a container for intermediate data of the study manager deserialization.
        /// </summary>
        /// <param name="archive">Storage containing a piece of information to be loaded.</param>
        /// <param name="studyTagSerializer">The serializer of the instances of IStudy.</param>
        /// <returns>A reference to the new study manager deserialization data.</returns>
        IStudyManagerDeserializationData IDelayedSynchronizationStudyManagerFactory.CreateStudyManagerDeserializationData (IBitReader archive, IArchiveSerializer<object> studyTagSerializer)
        {
            // Lets a caller read the data without creating a wrapper; DeserializeStudyManager
            // makes the same call itself.
            return _studyFactory.CreateStudyManagerDeserializationData (archive, studyTagSerializer);
        }

        /// <summary>
        /// Every operation delegates its reading, writing or building to this factory.
        /// </summary>
        private readonly IStudyFactory _studyFactory;
        private readonly IStudyEngineObjectObserverRegister<IStudyCurve> _studyCurveObserverRegister;
    }
}
