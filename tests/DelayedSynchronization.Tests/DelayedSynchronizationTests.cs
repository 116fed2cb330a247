/*
 * The delayed-synchronization library through its factory and manager, over the example's
 * in-memory study engine: wrapping, values before and after the switch, subscriptions, the
 * in-progress switches, studies and conditions added and removed, and serialization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DelayedSynchronizationExample;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Monitor.Model.DelayedSynchronizationStudyEngine;
using QUAREVIA.Monitor.Model.DelayedSynchronizationStudyEngineContract;
using Xunit;

namespace DelayedSynchronization.Tests
{
    /// <summary>
    /// Each test builds two charts of the same shape, _pending and _synchronized, and _manager
    /// wraps _pending. switchToSynchronized then binds the wrappers to _synchronized.
    /// </summary>
    public class DelayedSynchronizationTests
    {
        /// <summary>
        /// An IArchiveSerializer&lt;object&gt; with no members of its own, passed where the
        /// factory's serialize and deserialize calls ask for one.
        /// </summary>
        private class TagSerializer : IArchiveSerializer<object>
        {
        }

        /// <summary>
        /// The second argument may be null; only a null study factory makes the constructor throw,
        /// as the first test shows.
        /// </summary>
        private readonly IDelayedSynchronizationStudyManagerFactory _factory = new DelayedSynchronizationStudyManagerFactory(new MemoryStudyFactory(), null);
        private readonly MemoryStudyManager _pending = chart("EP", 1, "price");
        /// <summary>
        /// Built exactly like _pending, so every tag, label number and underlying study agrees and
        /// the switch binds every study.
        /// </summary>
        private readonly MemoryStudyManager _synchronized = chart("EP", 1, "price");
        private readonly IDelayedSynchronizationStudyManager _manager;

        public DelayedSynchronizationTests()
        {
            _manager = (IDelayedSynchronizationStudyManager)_factory.CreateStudyManager(_pending, _pending.ChartSpecification, "EP");
        }

        /// <summary>
        /// Label 0 for price and averageLabel for the average. With "volume", the average's
        /// underlying is a volume study that is not passed to the manager.
        /// </summary>
        private static MemoryStudyManager chart(string symbol, int averageLabel, string averageOver)
        {
            var price = new MemoryStudy("Price", "price", 0, null, "Close:Close");
            var volume = new MemoryStudy("Volume", "volume", 2, null, "Volume:Volume");
            var average = new MemoryStudy("Moving average", "ma", averageLabel, averageOver == "price" ? price : volume, "MA:MA,Signal:CrossUp");
            return new MemoryStudyManager(symbol, new MemoryChartSpecification("1 minute"), price, average);
        }

        /// <summary>
        /// Looks the wrapper up again on each call, so a test always reads the manager's current
        /// wrappers.
        /// </summary>
        private IStudyOutput output(string name = "MA")
        {
            return _manager.GetStudyByTag("ma").Curves[0].StudyOutputs.Single(o => o.Name == name);
        }

        private IStudyCurve curve()
        {
            return _manager.GetStudyByTag("ma").Curves[0];
        }

        /// <summary>
        /// The subjacent manager must be set before the switch, which binds the wrappers to it.
        /// </summary>
        private void switchToSynchronized()
        {
            _manager.SubjacentStudyManager = _synchronized;
            _manager.SwitchToSubjacentStudyManager();
        }

        [Fact]
        public void TheFactoryWrapsEveryStudyButNotAWrapper()
        {
            Assert.Equal(new object[] { "price", "ma" }, _manager.Studies.Select(s => s.Tag));
            // Underlying links point at the manager's wrappers, not at the wrapped studies.
            Assert.Same(_manager.GetStudyByTag("price"), _manager.GetStudyByTag("ma").UnderlyingStudy);
            Assert.Same(_manager.GetStudyByTag("price"), _manager.RootStudy);
            // A manager that is already a wrapper cannot be wrapped again.
            Assert.Throws<InvalidOperationException>(() => _factory.CreateStudyManager(_manager, _pending.ChartSpecification, "EP"));
            Assert.Throws<ArgumentNullException>(() => new DelayedSynchronizationStudyManagerFactory(null, null));
        }

        [Fact]
        public void ValuesAreReadOnlyFromTheSynchronizedManager()
        {
            // Values are published on both charts, yet before the switch the wrapper shows nothing
            // and has no request open.
            _pending.Study("ma").Curve.Output("MA").Publish(new FormattedExpressionData(1, "1"));
            _synchronized.Study("ma").Curve.Output("MA").Publish(new FormattedExpressionData(2, "2"));
            Assert.Null(output().Value);
            Assert.Equal(ValueRequestState.NotRequested, output().ValueRequestState);

            switchToSynchronized();
            Assert.Equal(2, output().Value.Value.Value);
            Assert.Equal(ValueRequestState.Ready, output().ValueRequestState);
            // Only outputs that the switch gives a value become Ready; Signal got none and stays
            // NotRequested.
            Assert.Equal(ValueRequestState.NotRequested, output("Signal").ValueRequestState);

            // Replacing the symbol clears the value and reopens the request until new data comes.
            _manager.ReplaceSymbol("NQ");
            Assert.Null(output().Value);
            Assert.Equal(ValueRequestState.InProgress, output().ValueRequestState);
            Assert.Equal("NQ", _manager.Symbol);
        }

        [Fact]
        public void TheSwitchBindsStudiesByTagAndLeavesTheOthersUnattached()
        {
            var price = new MemoryStudy("Price", "price", 0, null, "Close:Close");
            // This manager has only a price study, and it uses another symbol and chart spec.
            var synchronized = new MemoryStudyManager("ES", new MemoryChartSpecification("5 minutes"), price);
            price.Curve.Output("Close").Publish(new FormattedExpressionData(3, "3"));
            _manager.SubjacentStudyManager = synchronized;

            _manager.SwitchToSubjacentStudyManager();

            Assert.Equal(3, _manager.GetStudyByTag("price").Curves[0].StudyOutputs[0].Value.Value.Value);
            // ma has no match by tag, so it stays unattached and keeps its name from the pending
            // chart.
            Assert.Null(output().Value);
            Assert.Equal(ValueRequestState.NotRequested, output().ValueRequestState);
            Assert.Equal("Moving average", _manager.GetStudyByTag("ma").Name);
            Assert.Equal("ES", _manager.Symbol);
            // Symbol and chart specification now come from the synchronized manager.
            Assert.Equal("5 minutes", _manager.BuildChartSpecification().ToString());
        }

        [Fact]
        public void SubscriptionsBeforeAndAfterTheSwitchAndValueChangesAreForwarded()
        {
            int changes = 0;
            output().ValueChanged += (sender, e) => changes++;
            // This subscription is made before the switch, and the switch carries it to the
            // synchronized output.
            output().SubscribeForValue();
            MemoryOutput synchronizedOutput = _synchronized.Study("ma").Curve.Output("MA");

            switchToSynchronized();
            Assert.Equal(1, synchronizedOutput.Subscribers);
            // The switch itself raises one ValueChanged, as the wrapper's value goes from none to
            // the synchronized one.
            Assert.Equal(1, changes);

            synchronizedOutput.Publish(new FormattedExpressionData(5, "5"));
            Assert.Equal(2, changes);
            output().UnsubscribeFromValue();
            Assert.Equal(0, synchronizedOutput.Subscribers);
            synchronizedOutput.Publish(new FormattedExpressionData(6, "6"));
            // After unsubscribing, the synchronized output has no subscribers and a publish raises
            // no event.
            Assert.Equal(2, changes);

            output().SubscribeForValue();
            synchronizedOutput.Publish(new FormattedExpressionData(7, "7"));
            Assert.Equal(1, synchronizedOutput.Subscribers);
            Assert.Equal(3, changes);
        }

        [Fact]
        public void ReplacingTheChartOrParametersPutsWrappersInProgress()
        {
            switchToSynchronized();
            // Replacing the chart puts the wrappers back InProgress until the next switch.
            _manager.ReplaceChartSpecification(new MemoryChartSpecification("tick"));
            Assert.Equal(ValueRequestState.InProgress, output().ValueRequestState);
            Assert.Equal("tick", _manager.BuildChartSpecification().ToString());

            switchToSynchronized();
            IStudy price = _manager.GetStudyByTag("price");
            var parameters = new Parameters { ["Period"] = 14 };
            // Parameters applied to price put price and its derived ma InProgress. The snapshot is
            // a copy, not the dictionary that was passed in.
            price.ApplyParameters(parameters);
            Assert.Equal(ValueRequestState.InProgress, output().ValueRequestState);
            Assert.Equal(ValueRequestState.InProgress, price.Curves[0].StudyOutputs[0].ValueRequestState);
            Assert.Equal(14, price.GetParametersSnapshot()["Period"]);
            Assert.NotSame(parameters, price.GetParametersSnapshot());
        }

        [Fact]
        public void AddedAndRemovedStudiesKeepTheirUnderlyingAndDerivedLinks()
        {
            IStudy price = _manager.GetStudyByTag("price");
            // The clone is linked both ways: it points to price, and price lists it among its
            // derived studies.
            IStudy clone = _manager.AddStudyClone(price, new MemoryStudy("Clone", "clone", 3, null, "C:C"), false);
            Assert.Same(price, clone.UnderlyingStudy);
            Assert.Contains(clone, price.DerivedStudies);
            Assert.Contains(clone, _manager.Studies);

            _manager.RemoveStudy(clone);
            Assert.DoesNotContain(clone, price.DerivedStudies);
            Assert.DoesNotContain(clone, _manager.Studies);
            // Removal undoes both links.
            Assert.Null(clone.UnderlyingStudy);
            // An underlying study taken from the pending chart, which is not a wrapper, is
            // refused, and so is a study cloned onto itself.
            Assert.Throws<ArgumentException>(() => _manager.AddStudyClone(_pending.Study("price"), _pending.Study("ma"), false));
            Assert.Throws<ArgumentException>(() => _manager.AddStudyClone(price, price, false));
        }

        [Fact]
        public void ConditionsAreAddedReplacedAndRemovedByName()
        {
            curve().AddConditionClone(new MemoryCondition("Breakout"));
            // The added condition follows the one the chart built, CrossUp.
            Assert.Equal(new[] { "CrossUp", "Breakout" }, curve().Conditions.Select(c => c.Name));
            Assert.True(curve().RemoveCondition("Breakout"));
            // RemoveCondition reports whether a condition with that name was there.
            Assert.False(curve().RemoveCondition("Breakout"));

            ICondition kept = curve().Conditions[0];
            curve().ReplaceConditions(new List<ICondition> { new MemoryCondition("CrossUp"), new MemoryCondition("CrossDown") });
            // Replacing by name keeps the existing wrapper for CrossUp and adds one for CrossDown.
            Assert.Same(kept, curve().Conditions[0]);
            Assert.Equal(new[] { "CrossUp", "CrossDown" }, curve().Conditions.Select(c => c.Name));
            // A condition object that is already on the curve cannot be added again.
            Assert.Throws<InvalidOperationException>(() => curve().AddConditionClone(kept));
        }

        [Fact]
        public void SerializationWritesTheSynchronizedManagerThroughTheStudyFactory()
        {
            var archive = new MemoryArchive();
            switchToSynchronized();
            // The symbol is changed on the synchronized manager after the switch, so ES in the
            // archive shows that serialization reads that manager.
            _synchronized.ReplaceSymbol("ES");

            _factory.SerializeStudyManager(archive, _manager, new TagSerializer());
            var restored = (IDelayedSynchronizationStudyManager)_factory.DeserializeStudyManager(archive, new TagSerializer(), _pending, _pending.ChartSpecification);

            Assert.Equal("ES", restored.DeserializationData.Symbol);
            Assert.Equal("ES", restored.Symbol);
            // The deserialization data lets the factory rebuild the subjacent manager with the
            // same study tags.
            IStudyManager subjacent = _factory.DeserializeSubjacentStudyManager(restored.DeserializationData);
            Assert.Equal(new object[] { "price", "ma" }, subjacent.Studies.Select(s => s.Tag));
            // Only wrapper managers can be serialized, and a null archive is refused.
            Assert.Throws<InvalidOperationException>(() => _factory.SerializeStudyManager(archive, _pending, new TagSerializer()));
            Assert.Throws<ArgumentNullException>(() => _factory.DeserializeStudyManager(null, new TagSerializer(), _pending, _pending.ChartSpecification));
        }

        [Fact]
        public void ReplacedItemsKeepTheirWrapperWhenTheNameMatches()
        {
            switchToSynchronized();
            IStudyOutput before = output();
            // Rebinding ma to another chart's study whose outputs have the same names keeps the
            // same output wrapper, which then waits for data.
            MemoryStudyManager other = chart("EP", 1, "price");
            ((IDelayedSynchronizationStudy)_manager.GetStudyByTag("ma")).SetSuperjacentStudy(other.Study("ma"), true);

            Assert.Same(before, output());
            Assert.Equal(ValueRequestState.InProgress, output().ValueRequestState);
        }

        private static MemoryStudyManager chartWithNumberTags()
        {
            // Each manager boxes its own tags, and the signal is listed before its underlying study.
            var price = new MemoryStudy("Price", 0, 0, null, "Close:Close");
            // Tags are boxed ints, so the two managers' equal tags are different objects.
            var average = new MemoryStudy("Moving average", 1, 1, price, "MA:MA");
            return new MemoryStudyManager("EP", new MemoryChartSpecification("1 minute"), price, new MemoryStudy("Signal", 2, 2, average, "Signal:Signal"), average);
        }

        [Fact]
        public void StudiesBindByEqualTagsThatAreOtherObjects()
        {
            MemoryStudyManager pending = chartWithNumberTags();
            var manager = (IDelayedSynchronizationStudyManager)_factory.CreateStudyManager(pending, pending.ChartSpecification, "EP");
            manager.SubjacentStudyManager = chartWithNumberTags();

            manager.SwitchToSubjacentStudyManager();

            // Binding by equal tags still resolves Signal's underlying study to the average's
            // wrapper, even though Signal is listed first.
            Assert.Same(manager.GetStudyByTag(1), manager.GetStudyByTag(2).UnderlyingStudy);
        }

        [Fact]
        public void ASynchronizedStudyMustAgreeInLabelNumberAndUnderlyingStudy()
        {
            // A label number of 9 against the pending chart's 1 stops the switch with this
            // message.
            _manager.SubjacentStudyManager = chart("EP", 9, "price");
            Assert.Equal("Invalid label number.", Assert.Throws<InvalidOperationException>(() => _manager.SwitchToSubjacentStudyManager()).Message);

            IDelayedSynchronizationStudyManager manager = (IDelayedSynchronizationStudyManager)_factory.CreateStudyManager(_pending, _pending.ChartSpecification, "EP");
            var volume = new MemoryStudy("Volume", "volume", 2, null, "Volume:Volume");
            var price = new MemoryStudy("Price", "price", 0, null, "Close:Close");
            // The average here sits on volume rather than price, so the switch fails on its
            // underlying study, not on its label.
            manager.SubjacentStudyManager = new MemoryStudyManager("EP", null, price, volume, new MemoryStudy("Moving average", "ma", 1, volume, "MA:MA"));
            Assert.Equal("Invalid underlying study.", Assert.Throws<InvalidOperationException>(() => manager.SwitchToSubjacentStudyManager()).Message);
        }
    }
}
