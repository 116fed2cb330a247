/*
 * Plays the monitor model for the delayed-synchronization library: hands the factory an
 * in-memory study factory, creates a delayed manager over a pending study manager, subscribes to
 * an output, assigns and switches to the synchronized manager, and replaces the symbol.
 */
using System;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Monitor.Model.DelayedSynchronizationStudyEngine;
using QUAREVIA.Monitor.Model.DelayedSynchronizationStudyEngineContract;

namespace DelayedSynchronizationExample
{
    /// <summary>
    /// Main drives the delayed manager through three states and prints the same output after each
    /// step. The three states are pending, synchronized and replacing the symbol.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// A price study with a moving average over it, which has two outputs and a condition.
        /// </summary>
        internal static MemoryStudyManager Chart(string symbol)
        {
            // The average study is given the price study as its underlying study, which Main later
            // prints through UnderlyingStudy.
            var price = new MemoryStudy("Price", "price", 0, null, "Close:Close");
            var average = new MemoryStudy("Moving average", "ma", 1, price, "MA:MA,Signal:CrossUp");
            return new MemoryStudyManager(symbol, new MemoryChartSpecification("1 minute bars"), price, average);
        }

        /// <summary>
        /// Prints "none" when the output holds no value, and always adds the output's request
        /// state, so both the value and its progress can be compared between steps.
        /// </summary>
        private static void show(string when, IStudyManager manager, IStudyOutput output)
        {
            Console.WriteLine("{0}: symbol {1}, {2} value {3} ({4})", when, manager.Symbol, output.Name,
                output.Value.HasValue ? output.Value.Value.Text : "none", output.ValueRequestState);
        }

        private static void Main()
        {
            IDelayedSynchronizationStudyManagerFactory factory = new DelayedSynchronizationStudyManagerFactory(new MemoryStudyFactory(), null);
            MemoryStudyManager pending = Chart("EP");
            // The casted result must implement IDelayedSynchronizationStudyManager, or the cast
            // throws InvalidCastException before anything is printed.
            var manager = (IDelayedSynchronizationStudyManager)factory.CreateStudyManager(pending, pending.ChartSpecification, "EP");

            IStudy average = manager.GetStudyByTag("ma");
            IStudyOutput output = average.Curves[0].StudyOutputs[0];
            // The handler is attached before SubscribeForValue, so any ValueChanged raised from
            // the subscription onward is printed.
            output.ValueChanged += (sender, e) => Console.WriteLine("  ValueChanged");
            output.SubscribeForValue();
            Console.WriteLine("studies: {0}; {1} is over {2}", manager.Studies.Count, average.Name, average.UnderlyingStudy.Name);
            show("pending", manager, output);

            // Chart is called again with the same symbol, so the synchronized manager carries the
            // same study tags and output names as the pending one.
            MemoryStudyManager synchronized = Chart("EP");
            // A value is published before the switch, so the first report after switching reads an
            // output that already holds 4100.25.
            synchronized.Study("ma").Curve.Output("MA").Publish(new FormattedExpressionData(4100.25, "4100.25"));
            manager.SubjacentStudyManager = synchronized;
            Console.WriteLine("switching to the synchronized manager");
            manager.SwitchToSubjacentStudyManager();
            show("synchronized", manager, output);
            // Counts the subscribers of the synchronized output, which shows whether the
            // subscription made on the pending output reached it.
            Console.WriteLine("the synchronized output has {0} subscriber(s)", synchronized.Study("ma").Curve.Output("MA").Subscribers);

            Console.WriteLine("the synchronized manager publishes a new value");
            // This value goes straight to the synchronized manager's output, and the next report
            // reads it through the delayed manager's output.
            synchronized.Study("ma").Curve.Output("MA").Publish(new FormattedExpressionData(4101.5, "4101.50"));
            show("synchronized", manager, output);

            Console.WriteLine("replacing the symbol");
            manager.ReplaceSymbol("NQ");
            show("in progress", manager, output);
        }
    }
}
