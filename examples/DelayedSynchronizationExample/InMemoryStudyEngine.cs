/*
 * A small in-memory study engine, the part that the monitor model hands to the library: study
 * managers with studies, curves, outputs and conditions whose values the caller publishes, and a
 * study factory that writes a manager's symbol and studies to an archive of text lines and builds
 * a manager from them again. Members that the library never calls are not supported.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.StudyEngine;
using QUAREVIA.Market.Service.StudyEngineContract;

namespace DelayedSynchronizationExample
{
    public class MemoryIndicator<T> where T : struct
    {
        public event EventHandler ValueChanged;

        public string Name { get; protected set; }

        public T? Value { get; private set; }

        public int Subscribers { get; private set; }

        public Guid TypeId => Guid.Empty;

        public string Title => Name;

        public Color Color => Color.Black;

        /// <summary>
        /// Ready once any value has been published, whatever the subscriber count; before that,
        /// InProgress while at least one subscription is open, else NotRequested. For example, one
        /// SubscribeForValue with no Publish gives InProgress, and a later Publish gives Ready.
        /// </summary>
        public ValueRequestState ValueRequestState =>
            Value.HasValue ? ValueRequestState.Ready : Subscribers > 0 ? ValueRequestState.InProgress : ValueRequestState.NotRequested;

        public void SubscribeForValue() => Subscribers++;

        public void UnsubscribeFromValue() => Subscribers--;

        /// <summary>
        /// Value is set before ValueChanged is raised, so handlers that read Value see the new one.
        /// </summary>
        public void Publish(T value)
        {
            Value = value;
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public class MemoryOutput : MemoryIndicator<FormattedExpressionData>, IStudyOutput
    {
        public MemoryOutput(string name) => Name = name;

        public bool IsVisible => true;

        public bool CanBeVisible => true;
    }

    public class MemoryCondition : MemoryIndicator<bool>, ICondition
    {
        public MemoryCondition(string name) => Name = name;

        public int ShapeIndex => 0;

        /// <summary>
        /// The snapshot holds only the indicator's name under the key "Name".
        /// </summary>
        public Parameters GetParametersSnapshot() => new Parameters { ["Name"] = Name };
    }

    public class MemoryIndicators<T> : MarketIndicators<T> where T : class
    {
        /// <summary>
        /// Picks the key by which the base collection stores and finds each item.
        /// </summary>
        private readonly Func<T, string> _key;

        public MemoryIndicators(Func<T, string> key) => _key = key;

        protected override string GetKeyForItem(T item) => _key(item);
    }

    public class MemoryCurves : MemoryIndicators<IStudyCurve>, IStudyCurves
    {
        /// <summary>
        /// Curves are keyed by Tag, so GetCurveByTag finds them through the base Find.
        /// </summary>
        public MemoryCurves() : base(curve => curve.Tag)
        {
        }

        public IStudyCurve GetCurveByTag(string tag) => Find(tag);
    }

    public class MemoryCurve : IStudyCurve
    {
        /// <summary>
        /// Builds one MemoryOutput per output name and one MemoryCondition per condition name, in
        /// the order given.
        /// </summary>
        public MemoryCurve(string tag, string[] outputs, string[] conditions)
        {
            Tag = tag;
            foreach (string output in outputs)
                Outputs.Add(new MemoryOutput(output));
            foreach (string condition in conditions)
                Conditions.Add(new MemoryCondition(condition));
        }

        /// <summary>
        /// Outputs and conditions are each keyed by their Name, which is what Output and
        /// RemoveCondition look up.
        /// </summary>
        public readonly MemoryIndicators<IStudyOutput> Outputs = new MemoryIndicators<IStudyOutput>(o => o.Name);
        public readonly MemoryIndicators<ICondition> Conditions = new MemoryIndicators<ICondition>(c => c.Name);

        public string Name => Tag;
        public string Tag { get; }
        public bool IsSwitchedOff => false;
        public bool IsHidden => false;
        public Color Color => Color.Blue;
        public bool HasColors => true;
        public bool CanAddCondition => true;
        public bool CanBeUnderlyingForStudy => true;
        IMarketIndicators<IStudyOutput> IStudyCurve.StudyOutputs => Outputs;
        IMarketIndicators<ICondition> IStudyCurve.Conditions => Conditions;

        /// <summary>
        /// The cast holds for outputs made by the constructor, which are all MemoryOutput.
        /// </summary>
        public MemoryOutput Output(string name) => (MemoryOutput)Outputs.Find(name);

        /// <summary>
        /// Stores the given condition instance itself; no copy is made here.
        /// </summary>
        public void AddConditionClone(ICondition condition) => Conditions.Add(condition);

        /// <summary>
        /// Clears first, so the curve ends with exactly the passed conditions, in their order.
        /// </summary>
        public void ReplaceConditions(IList<ICondition> conditions)
        {
            Conditions.Clear();
            foreach (ICondition condition in conditions)
                Conditions.Add(condition);
        }

        public bool RemoveCondition(string conditionName) => Conditions.Remove(conditionName);

        public void SetConditionColor(string conditionName, Color color) => throw new NotSupportedException();

        public void SetOutputColor(string outputName, Color color) => throw new NotSupportedException();
    }

    public class MemoryStudy : IStudy
    {
        private readonly List<IStudy> _derived = new List<IStudy>();
        private Parameters _parameters = new Parameters();

        /// <summary>
        /// curve is "TAG:OUTPUT,OUTPUT:CONDITION,CONDITION".
        /// </summary>
        public MemoryStudy(string name, object tag, int labelNumber, MemoryStudy underlying, string curve)
        {
            // The constructor also writes Description, the single line that the factory archives
            // and later parses to rebuild the study.
            Name = name;
            Tag = tag;
            LabelNumber = labelNumber;
            UnderlyingStudy = underlying;
            // The new study adds itself to its underlying study's derived list, so an underlying
            // study has to be built before the studies that depend on it.
            underlying?._derived.Add(this);
            // Appending "::" guarantees at least three parts even when sections are missing:
            // "C:O1,O2" becomes C, "O1,O2", "" and "", giving tag C, two outputs and no
            // conditions; a plain "C" gives a curve with neither.
            string[] parts = (curve + "::").Split(':');
            Curves.Add(new MemoryCurve(parts[0], list(parts[1]), list(parts[2])));
            // Fields are joined by '|' in the order that DeserializeStudyManager reads them back;
            // a null underlying study becomes an empty fourth field, and the tag is written as
            // text.
            Description = string.Join("|", name, tag, labelNumber, underlying?.Tag, curve);
        }

        /// <summary>
        /// RemoveEmptyEntries turns an empty section into an empty array, so no output or condition
        /// gets an empty name.
        /// </summary>
        private static string[] list(string text) => text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

        public readonly MemoryCurves Curves = new MemoryCurves();

        public string Description { get; }
        public Guid TypeId => Guid.Empty;
        public bool IsCustomStudy => false;
        public bool IsCustomTradingSystem => false;
        public Guid InstanceId { get; } = Guid.NewGuid();
        public string Name { get; }
        public string Abbreviation => Name;
        public int LabelNumber { get; }
        public bool IsHidden => false;
        /// <summary>
        /// A study counts as root only when it has no underlying study.
        /// </summary>
        public bool IsRootStudy => UnderlyingStudy == null;
        public object Tag { get; }
        public IStudy UnderlyingStudy { get; }
        public ReadOnlyCollection<IStudy> DerivedStudies => _derived.AsReadOnly();
        IStudyCurves IStudy.Curves => Curves;

        /// <summary>
        /// The constructor adds exactly one curve, so index 0 is that curve.
        /// </summary>
        public MemoryCurve Curve => (MemoryCurve)Curves[0];

        public IEnumerable<Guid> GetCustomObjectsTypeIds() => Enumerable.Empty<Guid>();

        /// <summary>
        /// Callers get a clone, while ApplyParameters keeps the passed instance as it is.
        /// </summary>
        public Parameters GetParametersSnapshot() => _parameters.Clone();

        public void ApplyParameters(Parameters parameters) => _parameters = parameters;

        public void UpdateSelf()
        {
        }

        public void UpdateSelfAndDerived()
        {
        }
    }

    public class MemoryChartSpecification : IChartSpecification
    {
        public MemoryChartSpecification(string text) => Text = text;

        public string Text { get; }

        public override string ToString() => Text;
    }

    public class MemoryStudyManager : IStudyManager
    {
        private readonly List<IStudy> _studies;

        public MemoryStudyManager(string symbol, IChartSpecification chartSpecification, params MemoryStudy[] studies)
        {
            Symbol = symbol;
            ChartSpecification = chartSpecification;
            _studies = new List<IStudy>(studies);
        }

        public string Symbol { get; private set; }
        public IChartSpecification ChartSpecification { get; private set; }
        public bool Disposed { get; private set; }
        /// <summary>
        /// First throws InvalidOperationException when no study is root.
        /// </summary>
        public IStudy RootStudy => _studies.First(s => s.IsRootStudy);
        public ReadOnlyCollection<IStudy> Studies => _studies.AsReadOnly();

        /// <summary>
        /// Returns null when no study matches; the cast fails for a matching study that is not a
        /// MemoryStudy.
        /// </summary>
        public MemoryStudy Study(object tag) => (MemoryStudy)GetStudyByTag(tag);

        /// <summary>
        /// Tags are compared with Equals, so a tag of a different type never matches: after
        /// deserialization every tag is a string, and a search with the number 1 won't find "1".
        /// </summary>
        public IStudy GetStudyByTag(object tag) => _studies.Find(s => s.Tag.Equals(tag));

        /// <summary>
        /// Hands back the stored specification object itself; nothing is built.
        /// </summary>
        public IChartSpecification BuildChartSpecification() => ChartSpecification;

        public void ReplaceSymbol(string symbol) => Symbol = symbol;

        public void ReplaceChartSpecification(IChartSpecification chartSpecification) => ChartSpecification = chartSpecification;

        /// <summary>
        /// Dispose only raises the flag; the studies are left as they are.
        /// </summary>
        public void Dispose() => Disposed = true;

        /// <summary>
        /// Reading gives false; assigning throws.
        /// </summary>
        public bool NeedToCheckUnderlyingStudyCompatibility { get => false; set => throw new NotSupportedException(); }
        public IStudy AddStudy(IStudy underlyingStudy, Guid studyTypeId) => throw new NotSupportedException();
        public IStudy AddStudyClone(IStudy underlyingStudy, IStudy cloningStudy, bool keepUnderlyingConditions) => throw new NotSupportedException();
        public void RemoveStudy(IStudy study) => throw new NotSupportedException();
        public IList<object> RemoveCustomStudy(Guid studyTypeId) => throw new NotSupportedException();
        public IStudyManager Clone() => throw new NotSupportedException();
        public IStudyManager Clone(IChartSpecification newChartSpecification, string newSymbol, bool needToCheckUnderlyingStudyCompatibility) => throw new NotSupportedException();
        /// <summary>
        /// Both checks accept any pair of studies.
        /// </summary>
        public bool CheckUnderlyingStudyCompatibility(IStudy study, IStudy underlyingStudy) => true;
        public bool CheckUnderlyingStudyCompatibilityIfNecessary(IStudy study, IStudy underlyingStudy) => true;
    }

    /// <summary>
    /// An archive of text lines, written and read in order.
    /// </summary>
    public class MemoryArchive : IBitWriter, IBitReader
    {
        /// <summary>
        /// The queue returns lines in the order they were enqueued, so a reader must take them in
        /// the order the writer wrote them.
        /// </summary>
        public readonly Queue<string> Lines = new Queue<string>();
    }

    public class MemoryDeserializationData : IStudyManagerDeserializationData
    {
        public string Symbol { get; set; }

        public string ChartSpecification { get; set; }

        public List<string> Studies { get; } = new List<string>();
    }

    public class MemoryStudyFactory : IStudyFactory
    {
        /// <summary>
        /// A null manager throws ArgumentNullException before anything is written.
        /// </summary>
        public void SerializeStudyManager(IBitWriter archive, IStudyManager studyManager, IArchiveSerializer<object> studyTagSerializer)
        {
            if (studyManager == null)
                throw new ArgumentNullException(nameof(studyManager));
            // The archive is cast to MemoryArchive, so any other IBitWriter throws
            // InvalidCastException here.
            var lines = ((MemoryArchive)archive).Lines;
            // The layout is symbol, chart specification text, study count, then one Description
            // per study; a manager "ES" with two studies gives five lines.
            lines.Enqueue(studyManager.Symbol);
            lines.Enqueue(studyManager.BuildChartSpecification().ToString());
            lines.Enqueue(studyManager.Studies.Count.ToString());
            // The loop casts each study to MemoryStudy, so a manager holding any other IStudy
            // fails partway, after its first lines are already queued.
            foreach (MemoryStudy study in studyManager.Studies)
                lines.Enqueue(study.Description);
        }

        public IStudyManagerDeserializationData CreateStudyManagerDeserializationData(IBitReader archive, IArchiveSerializer<object> studyTagSerializer)
        {
            var lines = ((MemoryArchive)archive).Lines;
            // The two Dequeue calls run in initializer order, symbol first, matching the order
            // SerializeStudyManager wrote.
            var data = new MemoryDeserializationData { Symbol = lines.Dequeue(), ChartSpecification = lines.Dequeue() };
            // The count line says how many Description lines follow; for "2" the next two lines
            // are taken and any lines after them stay queued.
            for (int count = int.Parse(lines.Dequeue()); count > 0; count--)
                data.Studies.Add(lines.Dequeue());
            return data;
        }

        public IStudyManager DeserializeStudyManager(IStudyManagerDeserializationData deserializationData, IStudyEngineObjectObserverRegister<IStudyCurve> studyCurveObserverRegister)
        {
            var data = (MemoryDeserializationData)deserializationData;
            var studies = new List<MemoryStudy>();
            // Splitting on '|' recovers name, tag, label number, underlying tag and curve text.
            foreach (string[] fields in data.Studies.Select(s => s.Split('|')))
            {
                // The underlying study is looked up among those already rebuilt, which works
                // because studies are written in list order; a root's empty fourth field matches
                // no tag, so it gets a null underlying study.
                MemoryStudy underlying = studies.Find(s => s.Tag.Equals(fields[3]));
                studies.Add(new MemoryStudy(fields[0], fields[1], int.Parse(fields[2]), underlying, fields[4]));
            }
            // The chart specification is rebuilt from its text alone.
            return new MemoryStudyManager(data.Symbol, new MemoryChartSpecification(data.ChartSpecification), studies.ToArray());
        }
    }
}
