/*
 * The TWAP program on the trading API stand-in: the program's own start and event handlers run on
 * a message loop of their own, the front end's actions go in as the stand-in's input lines, and
 * the orders the stand-in keeps and the program's console output are read back.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AO_TWAP;
using QUAREVIA;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AO_TWAP.Tests
{
	/// <summary>
	/// Each test gets a new instance, so the constructor starts the program's message loop and
	/// Dispose stops it. Parallel runs are turned off for the assembly because every instance
	/// writes the same static fields of modAlgorithmicOrder and redirects the one Console.Out.
	/// </summary>
	public class TwapTests : IDisposable
	{
		private readonly StringWriter _output = new StringWriter();
		/// <summary>
		/// The loop thread writes through this wrapper while the test thread reads, so writes and
		/// reads take the same lock.
		/// </summary>
		private readonly TextWriter _synchronizedOutput;
		/// <summary>
		/// The console writer from before the redirect, put back in Dispose, or in the constructor
		/// when start fails.
		/// </summary>
		private readonly TextWriter _console = Console.Out;
		/// <summary>
		/// The API object that InitializeCQGCEL creates, read from modAlgorithmicOrder.CEL once the
		/// loop thread has signalled; the tests send the front end's input lines through its
		/// Execute.
		/// </summary>
		private QUAREVIACELClass _cel;
		private Thread _loop;
		/// <summary>
		/// Calls are marshalled onto the loop thread through this form's Invoke, and closing it
		/// ends the loop.
		/// </summary>
		private Form _loopForm;
		/// <summary>
		/// A fresh WorkingOrders put into the program's static field, so each test's order numbers
		/// start over and tests can call AddNewOrder on it directly.
		/// </summary>
		private readonly WorkingOrders _orders = new WorkingOrders();

		public TwapTests()
		{
			_synchronizedOutput = TextWriter.Synchronized(_output);
			// The redirect must come before start, because start waits for text the program prints
			// while it starts.
			Console.SetOut(_synchronizedOutput);
			try
			{
				start();
			}
			catch
			{
				// xunit does not dispose a test whose constructor fails.
				Console.SetOut(_console);
				throw;
			}
		}

		/// <summary>
		/// Resets the program's statics, runs initialization and the message loop on a thread of
		/// its own, waits for the ready line, then sets up accounts 1001 and 1002 and an EP quote.
		/// </summary>
		private void start()
		{
			// As Main does before the API starts.
			typeof(modAlgorithmicOrder).GetField("m_WorkingOrders", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, _orders);
			// Reset so that each instance's start registers the order type again, as a new process
			// would, instead of keeping the flag left by an earlier test.
			typeof(modAlgorithmicOrder).GetField("m_IsAlgorithmicOrderRegistered", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
			// Set once the form's handle exists, so that later Invoke calls on _loopForm have a
			// window to post to.
			var started = new ManualResetEvent(false);
			_loop = new Thread(() =>
			{
				typeof(modAlgorithmicOrder).GetMethod("InitializeCQGCEL", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
				// Under Mono a loop on a thread other than the first ends only by closing its
				// main form.
				_loopForm = new Form();
				// Reading Handle creates the window now; without a handle, Invoke from the test
				// thread would throw.
				IntPtr handle = _loopForm.Handle;
				started.Set();
				Application.Run(new ApplicationContext(_loopForm));
			});
			// A background thread cannot keep the test process alive if the loop fails to end.
			_loop.IsBackground = true;
			_loop.Start();
			started.WaitOne();
			// The cast to the concrete class reaches Execute and PlacedOrders, which the tests use
			// to drive the program and read its orders.
			_cel = (QUAREVIACELClass)modAlgorithmicOrder.CEL;
			// waitFor never fails on a timeout, so if the program does not start, the later
			// assertions are the ones that report it.
			waitFor(() => output.Contains("Now you can place algorithmic orders..."));
			_cel.Execute("account 1001");
			_cel.Execute("account 1002");
			// The prices with Distance in WithDistanceChunksArePricedFromTheLiveBidAndAsk come
			// from this 100.25/100.5 quote and its 0.25 tick.
			_cel.Execute("quote EP 100.25 100.5 0.25");
		}

		/// <summary>
		/// Cancels every order first, so that chunk timers stop placing orders, then ends the loop
		/// on its own thread and checks that the thread exits within 5 s.
		/// </summary>
		public void Dispose()
		{
			_cel.Execute("cancelall");
			// A condition that is already true turns waitFor into a plain 100 ms pause, which
			// gives the loop time to handle the cancel.
			waitFor(() => true);
			// Application.Exit must run on the loop thread to end that thread's loop, so it goes
			// through Invoke.
			_loopForm.Invoke(new MethodInvoker(Application.Exit));
			Console.SetOut(_console);
			Assert.True(_loop.Join(5000));
		}

		/// <summary>
		/// A snapshot of all console output so far, taken under the writer's lock so it never
		/// catches a write halfway.
		/// </summary>
		private string output
		{
			get
			{
				// The synchronized writer's writes lock the writer itself.
				lock (_synchronizedOutput)
				{
					return _output.ToString();
				}
			}
		}

		/// <summary>
		/// Polls the condition every 20 ms until it is true or the time runs out, and never throws.
		/// waitFor(() =&gt; false, 1200) is therefore a fixed pause of about 1.3 s.
		/// </summary>
		private static void waitFor(Func<bool> condition, int milliseconds = 5000)
		{
			var clock = Stopwatch.StartNew();
			while (!condition() && clock.ElapsedMilliseconds < milliseconds)
			{
				Thread.Sleep(20);
			}
			// The trailing 100 ms lets work that follows the awaited event, such as more output,
			// land before the caller asserts.
			Thread.Sleep(100);
		}

		/// <summary>
		/// Each kept order as "UserData Side Quantity LimitPrice StopPrice account". The list is
		/// copied to an array under a lock on itself, so later additions do not change the result.
		/// </summary>
		private string[] placed()
		{
			lock (_cel.PlacedOrders)
			{
				return _cel.PlacedOrders.Select(o => string.Format("{0} {1} {2} {3} {4} {5}", o.UserData, o.Side, o.Quantity, o.LimitPrice, o.StopPrice, o.Account.GWAccountID)).ToArray();
			}
		}

		/// <summary>
		/// Reads the arguments as name, value pairs. An odd last element is dropped by the integer
		/// division, and ("ChunkSize", 1, "TimeInterval", 1) gives two properties.
		/// </summary>
		private static QUAREVIAAlgorithmicOrderProperties properties(params object[] nameValues)
		{
			return new QUAREVIAAlgorithmicOrderProperties(Enumerable.Range(0, nameValues.Length / 2)
				.Select(i => new QUAREVIAAlgorithmicOrderProperty((string)nameValues[2 * i], nameValues[2 * i + 1])));
		}

		[Fact]
		public void TheStartRegistersTheOrderTypeAndGetsAccounts()
		{
			Assert.Contains("Initializing CQGCEL...OK", output);
			Assert.Contains("Connecting to GW...OK", output);
			Assert.Contains("Registering TWAP algorithmic order...OK", output);
			Assert.Contains("Getting Accounts...OK", output);
		}

		[Fact]
		public void WithoutDistanceChunksArePlacedEachIntervalAtTheOrdersOwnPrice()
		{
			// 25 in chunks of 10 gives chunks of 10, 10 and 5, one per second. Ids are TWAP, a
			// four-digit order number and a four-digit chunk number.
			_cel.Execute("place EP buy limit 25 1001 price=99.5 ChunkSize=10 TimeInterval=1 Distance=0");
			waitFor(() => placed().Length == 3);

			Assert.Equal(new[] { "TWAP00010001 osdBuy 10 99.5 0 1001", "TWAP00010002 osdBuy 10 99.5 0 1001", "TWAP00010003 osdBuy 5 99.5 0 1001" }, placed());
		}

		[Fact]
		public void WithDistanceChunksArePricedFromTheLiveBidAndAsk()
		{
			string[] orders = { "buy limit", "sell limit", "buy stop", "sell stop", "buy stoplimit", "sell stoplimit" };
			for (int i = 0; i < orders.Length; i++)
			{
				// Each pass places a new order, so order numbers run from 0001 to 0006 with one
				// chunk each. The loop waits for each order in turn so the expected list keeps
				// this order.
				_cel.Execute("place EP " + orders[i] + " 1 1001 price=1 stoplimit=2 ChunkSize=1 TimeInterval=1 Distance=2");
				waitFor(() => placed().Length == i + 1);
			}

			// With a 0.25 tick and Distance=2, each expected price sits two ticks (0.5) from one
			// side of the quote: 100 for buy limit and sell stop, 100.75 for sell limit and buy
			// stop.
			Assert.Equal(new[]
			{
				"TWAP00010001 osdBuy 1 100 0 1001", "TWAP00020001 osdSell 1 100.75 0 1001",
				"TWAP00030001 osdBuy 1 0 100.75 1001", "TWAP00040001 osdSell 1 0 100 1001",
				"TWAP00050001 osdBuy 1 100 100.75 1001", "TWAP00060001 osdSell 1 100.75 100 1001"
			}, placed());
		}

		[Fact]
		public void AnOrderWithAParameterOutOfRangeIsRefused()
		{
			// 101 is one above the largest ChunkSize that PropertiesAreCheckedByNameOrderAndRange
			// shows is accepted.
			_cel.Execute("place EP buy limit 5 1001 price=1 ChunkSize=101");
			waitFor(() => output.Contains("Error: Invalid parameter"));

			Assert.Contains("Error: Invalid parameter", output);
			Assert.Empty(placed());
		}

		[Fact]
		public void PropertiesAreCheckedByNameOrderAndRange()
		{
			var parameters = new QUAREVIAAlgorithmicOrderParameters { InstrumentName = "EP", Side = eOrderSide.osdBuy, Type = eOrderType.otMarket, Quantity = 1, GWAccountID = 1001 };
			// These calls run AddNewOrder on the test thread. The five sets are refused in turn
			// for the order of names, the missing Distance, TimeInterval 0, Distance 1001 and a
			// value that does not parse.
			_orders.AddNewOrder(parameters, properties("TimeInterval", 1, "ChunkSize", 1, "Distance", 0));
			_orders.AddNewOrder(parameters, properties("ChunkSize", 1, "TimeInterval", 1));
			_orders.AddNewOrder(parameters, properties("ChunkSize", 1, "TimeInterval", 0, "Distance", 0));
			_orders.AddNewOrder(parameters, properties("ChunkSize", 1, "TimeInterval", 1, "Distance", 1001));
			_orders.AddNewOrder(parameters, properties("ChunkSize", "many", "TimeInterval", 1, "Distance", 0));
			// Only the first four refusals print Invalid parameter; the unparsable value prints
			// the parse error instead.
			Assert.Equal(4, output.Split('\n').Count(line => line.Trim() == "Error: Invalid parameter"));
			Assert.Contains("Error: Input string was not in a correct format.", output);

			// The largest accepted values. The order is market, so both prices are 0, and the
			// refused sets took no order number, since this order gets 0001.
			_orders.AddNewOrder(parameters, properties("ChunkSize", 100, "TimeInterval", 3600, "Distance", 1000));
			Assert.Equal(new[] { "TWAP00010001 osdBuy 1 0 0 1001" }, placed());
		}

		[Fact]
		public void AnUnknownAccountGetsNoOrder()
		{
			// 999 is not one of the accounts that start set up.
			_cel.Execute("place EP buy market 5 999 ChunkSize=5 TimeInterval=1");
			waitFor(() => output.Contains("Error: Invalid account GW ID"));

			Assert.Contains("Error: Invalid account GW ID", output);
			Assert.Empty(placed());
		}

		[Fact]
		public void CancelAllStopsTheOrdersThatMatchItsFilters()
		{
			_cel.Execute("quote NQ 20 21 1");
			// The last order finishes with its first chunk and stays among the working orders,
			// where cancel all meets it before the fourth.
			string[] orders = { "EP sell market 50 1001", "EP buy market 50 1002", "NQ buy market 50 1001", "EP buy market 50 1001", "EP buy market 1 1001" };
			foreach (string order in orders)
			{
				_cel.Execute("place " + order + " ChunkSize=1 TimeInterval=1");
			}
			waitFor(() => placed().Length == 5);

			// Only the fourth order matches all three filters. The first is a sell, the second is
			// on 1002, and the expected ids show that lowercase nq does not match the third
			// order's NQ.
			_cel.Execute("cancelall side=buy accounts=1001 instruments=EP,nq");
			// The three orders left place their second chunks on their own timers, so the ids are
			// sorted before they are compared.
			waitFor(() => placed().Length >= 8);

			Assert.Equal(new[] { "TWAP00010002", "TWAP00020002", "TWAP00030002" }, placed().Skip(5).Select(o => o.Substring(0, 12)).OrderBy(id => id).ToArray());
		}

		[Fact]
		public void AGatewayReconnectGetsAccountsWithoutRegisteringAgain()
		{
			_cel.Execute("gw down");
			waitFor(() => output.Contains("Waiting for GW connection..."));
			_cel.Execute("place EP buy market 2 1001 ChunkSize=1 TimeInterval=1");
			// A fixed pause longer than the 1 s interval, so a chunk would have been placed while
			// the gateway was down if the order had been accepted.
			waitFor(() => false, 1200);
			Assert.Empty(placed());

			_cel.Execute("gw up");
			waitFor(() => placed().Length == 2);

			Assert.Contains("GW Connection is Down, please log on to GW from CQGIC", output);
			// The reconnect prints the ready line a second time but does not register again.
			Assert.Equal(1, output.Split('\n').Count(line => line.Contains("Registering TWAP algorithmic order")));
			Assert.Equal(2, output.Split('\n').Count(line => line.Contains("Now you can place algorithmic orders...")));
			Assert.Equal(2, placed().Length);
		}

		[Fact]
		public void ARefusedRegistrationIsMadeAgainOnTheNextConnection()
		{
			// As after a start whose registration the gateway refused.
			typeof(modAlgorithmicOrder).GetField("m_IsAlgorithmicOrderRegistered", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
			MethodInfo registrationComplete = typeof(modAlgorithmicOrder).GetMethod("CEL_AlgorithmicOrderRegistrationComplete", BindingFlags.Static | BindingFlags.NonPublic);
			// Calls the registration-complete handler on the loop thread with an error object,
			// which makes the program print Failed.
			_loopForm.Invoke(new MethodInvoker(() => registrationComplete.Invoke(null, new object[] { "{880F241A-8007-11DD-8436-865A56D89593}", new QUAREVIAError() })));
			// Counts the successful registrations: one from start and, once the gateway comes up,
			// one more.
			Func<int> registrations = () => output.Split('\n').Count(line => line.Contains("Registering TWAP algorithmic order...OK"));

			_cel.Execute("gw up");
			waitFor(() => registrations() == 2);

			Assert.Contains("Failed", output);
			Assert.Equal(2, registrations());
		}

		[Fact]
		public void OrderIdsWrapAfter9999AndAnIdInUseIsNotTakenAgain()
		{
			// The order counter of the injected WorkingOrders. Setting it to 9998 makes the next
			// order number 9999.
			FieldInfo count = typeof(WorkingOrders).GetField("m_PlacedOrdersCount", BindingFlags.Instance | BindingFlags.NonPublic);
			_cel.Execute("place EP buy market 50 1001 ChunkSize=1 TimeInterval=3600");
			waitFor(() => placed().Length == 1);
			count.SetValue(_orders, 9998);
			// The first order's 3600 s interval keeps it working, so number 0001 is still taken
			// when the third order's number would wrap round to it.
			_cel.Execute("place EP sell market 50 1001 ChunkSize=1 TimeInterval=3600");
			_cel.Execute("place EP sell market 50 1001 ChunkSize=1 TimeInterval=3600");
			waitFor(() => output.Contains("Error: Orders collection is full"));

			// The third order got no number, and the program reported the collection as full
			// instead.
			Assert.Equal(new[] { "TWAP00010001", "TWAP99990001" }, placed().Select(o => o.Substring(0, 12)).ToArray());
			Assert.Contains("Error: Orders collection is full", output);
		}

		[Fact]
		public void SigtermUnregistersTheOrderTypeAndShutsDown()
		{
			// The built program runs as a separate process under mono, so that the signal reaches
			// a whole process and not this test run.
			string exe = Path.Combine(Path.GetDirectoryName(typeof(WorkingOrders).Assembly.Location), "AO_TWAP.exe");
			var start = new ProcessStartInfo("mono", "\"" + exe + "\"") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardInput = true };
			using (Process program = Process.Start(start))
			{
				var text = new StringWriter();
				// Output lines arrive on a reader thread, so they are added and read under a lock
				// on the writer.
				program.OutputDataReceived += (sender, e) => { lock (text) text.WriteLine(e.Data); };
				program.BeginOutputReadLine();
				waitFor(() => { lock (text) return text.ToString().Contains("Now you can place algorithmic orders..."); }, 20000);

				// Sends SIGTERM through kill. The process must then exit within 10 s and print its
				// unregister line.
				Process.Start("kill", "-TERM " + program.Id).WaitForExit();

				Assert.True(program.WaitForExit(10000));
				lock (text)
				{
					Assert.Contains("Unregistering TWAP algorithmic order...", text.ToString());
				}
			}
		}
	}
}
