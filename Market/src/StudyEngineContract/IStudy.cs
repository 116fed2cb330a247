/*
 * The study engine's contract: a study manager holds the studies of one chart, a root study with
 * studies over it; a study has curves, and a curve has outputs and conditions. The study factory
 * writes and reads study managers, and observers tell of changes to a curve.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Market.Service.StudyEngineContract
{
    /// <summary>
    /// Declares no members, so the contract only passes chart specifications between
    /// BuildChartSpecification, ReplaceChartSpecification and the three-argument Clone.
    /// </summary>
    public interface IChartSpecification
    {
    }

    /// <summary>
    /// Extends IDisposable, so a manager obtained from Clone or DeserializeStudyManager is a
    /// separate object the caller must dispose.
    /// </summary>
    public interface IStudyManager : IDisposable
    {
        string Symbol { get; }

        IStudy RootStudy { get; }

        ReadOnlyCollection<IStudy> Studies { get; }

        bool NeedToCheckUnderlyingStudyCompatibility { get; set; }

        IChartSpecification BuildChartSpecification();

        IStudy GetStudyByTag(object tag);

        void ReplaceSymbol(string symbol);

        void ReplaceChartSpecification(IChartSpecification chartSpecification);

        /// <summary>
        /// The new study is placed over the given underlying study and is chosen by type id, the
        /// same Guid that IStudy.TypeId reports.
        /// </summary>
        IStudy AddStudy(IStudy underlyingStudy, Guid studyTypeId);

        IStudy AddStudyClone(IStudy underlyingStudy, IStudy cloningStudy, bool keepUnderlyingConditions);

        void RemoveStudy(IStudy study);

        IList<object> RemoveCustomStudy(Guid studyTypeId);

        IStudyManager Clone();

        /// <summary>
        /// The only Clone overload that takes a chart specification, a symbol and the compatibility
        /// flag for the copy.
        /// </summary>
        IStudyManager Clone(IChartSpecification newChartSpecification, string newSymbol, bool needToCheckUnderlyingStudyCompatibility);

        bool CheckUnderlyingStudyCompatibility(IStudy study, IStudy underlyingStudy);

        bool CheckUnderlyingStudyCompatibilityIfNecessary(IStudy study, IStudy underlyingStudy);
    }

    public interface IStudy
    {
        Guid TypeId { get; }

        bool IsCustomStudy { get; }

        bool IsCustomTradingSystem { get; }

        Guid InstanceId { get; }

        string Name { get; }

        string Abbreviation { get; }

        int LabelNumber { get; }

        bool IsHidden { get; }

        bool IsRootStudy { get; }

        object Tag { get; }

        /// <summary>
        /// UnderlyingStudy and DerivedStudies link studies into a tree, with the manager's
        /// RootStudy at its top.
        /// </summary>
        IStudy UnderlyingStudy { get; }

        ReadOnlyCollection<IStudy> DerivedStudies { get; }

        IStudyCurves Curves { get; }

        IEnumerable<Guid> GetCustomObjectsTypeIds();

        /// <summary>
        /// Returns a Parameters dictionary of values by name, which ApplyParameters takes back.
        /// </summary>
        Parameters GetParametersSnapshot();

        void ApplyParameters(Parameters parameters);

        void UpdateSelf();

        void UpdateSelfAndDerived();
    }

    /// <summary>
    /// Curves are read by Count and position through IMarketIndicators, or looked up by their
    /// string Tag.
    /// </summary>
    public interface IStudyCurves : IMarketIndicators<IStudyCurve>
    {
        IStudyCurve GetCurveByTag(string tag);
    }

    public interface IStudyCurve
    {
        string Name { get; }

        string Tag { get; }

        bool IsSwitchedOff { get; }

        bool IsHidden { get; }

        Color Color { get; }

        bool HasColors { get; }

        /// <summary>
        /// Outputs and conditions are each read by Count and position.
        /// </summary>
        IMarketIndicators<IStudyOutput> StudyOutputs { get; }

        IMarketIndicators<ICondition> Conditions { get; }

        bool CanAddCondition { get; }

        bool CanBeUnderlyingForStudy { get; }

        void AddConditionClone(ICondition condition);

        void ReplaceConditions(IList<ICondition> conditions);

        /// <summary>
        /// Conditions are addressed by name here and in SetConditionColor, and the bool result
        /// reports the outcome of the removal.
        /// </summary>
        bool RemoveCondition(string conditionName);

        void SetConditionColor(string conditionName, Color color);

        void SetOutputColor(string outputName, Color color);
    }

    public interface IStudyManagerDeserializationData
    {
        string Symbol { get; }
    }

    public interface IStudyFactory
    {
        /// <summary>
        /// The same kind of tag serializer is passed when writing and reading, so study tags are
        /// written and read through one serializer type.
        /// </summary>
        void SerializeStudyManager(IBitWriter archive, IStudyManager studyManager, IArchiveSerializer<object> studyTagSerializer);

        /// <summary>
        /// Reading is done in two steps: this call turns the archive into data that exposes the
        /// symbol, and DeserializeStudyManager then builds the manager from that data.
        /// </summary>
        IStudyManagerDeserializationData CreateStudyManagerDeserializationData(IBitReader archive, IArchiveSerializer<object> studyTagSerializer);

        IStudyManager DeserializeStudyManager(IStudyManagerDeserializationData deserializationData, IStudyEngineObjectObserverRegister<IStudyCurve> studyCurveObserverRegister);
    }

    public interface IStudyEngineObjectObserverRegister<T>
    {
        /// <summary>
        /// Gives the observer for one curve, whose ObjectStateChanged event reports changes to it.
        /// </summary>
        IStudyEngineObjectObserver GetStudyEngineObjectObserver(T studyEngineObject);
    }

    public interface IStudyEngineObjectObserver
    {
        event EventHandler ObjectStateChanged;
    }
}
