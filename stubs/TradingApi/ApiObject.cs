/*
 * Stand-in for the trading API object (a COM server with its gateway and trading front end,
 * which this project does not have). It raises its events on the message loop of the thread
 * that called Startup, in the order a real start gives: started, gateway up, and, when asked,
 * registration complete and account refresh. The front end's actions arrive as lines on standard
 * input, or through Execute:
 *   account ID                          an account the gateway knows
 *   quote INSTRUMENT BID ASK TICKSIZE   the instrument's best bid and ask and its tick size
 *   place INSTRUMENT buy|sell market|limit|stop|stoplimit QUANTITY ACCOUNT [price=P]
 *         [stoplimit=P] [ei=INSTRUCTION] [NAME=VALUE ...]
 *                                       a TWAP order; each NAME is a registered property, and
 *                                       a property not given takes its registered default
 *   cancelall [side=buy|sell|all] [accounts=ID,...] [instruments=NAME,...]
 *   gw down | gw up                     the gateway connection
 * A line it cannot read is reported through DataError. Every order placed is kept and printed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace QUAREVIA
{
	public delegate void QUAREVIACEL_CELStartedEventHandler();
	public delegate void QUAREVIACEL_DataErrorEventHandler(object quarevia_error, string error_description);
	public delegate void QUAREVIACEL_AlgorithmicOrderPlacedEventHandler(string guid_, QUAREVIAAlgorithmicOrderParameters main_params, QUAREVIAAlgorithmicOrderProperties algorithmic_props);
	public delegate void QUAREVIACEL_AlgorithmicOrderRegistrationCompleteEventHandler(string guid_, QUAREVIAError quarevia_error);
	public delegate void QUAREVIACEL_InstrumentSubscribedEventHandler(string symbol_, QUAREVIAInstrument quarevia_instrument);
	public delegate void QUAREVIACEL_GWConnectionStatusChangedEventHandler(eConnectionStatus new_status);
	public delegate void QUAREVIACEL_AccountChangedEventHandler(eAccountChangeType change_type, QUAREVIAAccount quarevia_account, QUAREVIAPosition quarevia_position);
	public delegate void QUAREVIACEL_AllOrdersCanceledEventHandler(eOrderSideFilter order_side, QUAREVIAIntegerCollection gw_account_ids, QUAREVIAStringCollection instrument_names);

	public interface QUAREVIACEL
	{
		event QUAREVIACEL_CELStartedEventHandler CELStarted;
		event QUAREVIACEL_DataErrorEventHandler DataError;
		event QUAREVIACEL_AlgorithmicOrderPlacedEventHandler AlgorithmicOrderPlaced;
		event QUAREVIACEL_AlgorithmicOrderRegistrationCompleteEventHandler AlgorithmicOrderRegistrationComplete;
		event QUAREVIACEL_InstrumentSubscribedEventHandler InstrumentSubscribed;
		event QUAREVIACEL_GWConnectionStatusChangedEventHandler GWConnectionStatusChanged;
		event QUAREVIACEL_AccountChangedEventHandler AccountChanged;
		event QUAREVIACEL_AllOrdersCanceledEventHandler AllOrdersCanceled;

		QUAREVIAAPIConfiguration APIConfiguration { get; }
		QUAREVIAEnvironment Environment { get; }
		QUAREVIAAccounts Accounts { get; }
		eAccountSubscriptionLevel AccountSubscriptionLevel { set; }

		void Startup();
		void Shutdown();
		bool IsValid(object value);
		QUAREVIAAlgorithmicOrderDefinitions CreateAlgorithmicOrderDefinitions();
		void RegisterAlgorithmicOrder(string guid, string name, string shortName, string description, QUAREVIAAlgorithmicOrderDefinitions definitions, int version);
		void UnregisterAlgorithmicOrder(string guid);
		void NewInstrument(string symbol);
		QUAREVIAOrder CreateOrder(eOrderType type, QUAREVIAInstrument instrument, QUAREVIAAccount account, int quantity, eOrderSide side, double limitPrice, double stopPrice, string userData);
		QUAREVIAOrder CreateOrderByInstrumentName(eOrderType type, string instrumentName, QUAREVIAAccount account, int quantity, eOrderSide side, double limitPrice, double stopPrice, string userData);
	}

	public class QUAREVIACELClass : QUAREVIACEL
	{
		private readonly object _sync = new object();
		private readonly Dictionary<int, QUAREVIAAccount> _accounts = new Dictionary<int, QUAREVIAAccount>();
		private readonly Dictionary<string, QUAREVIAInstrument> _instruments = new Dictionary<string, QUAREVIAInstrument>();
		private readonly HashSet<string> _pendingSubscriptions = new HashSet<string>();
		private QUAREVIAAlgorithmicOrderDefinitions _registered;
		private string _registeredGuid;
		private Control _loop;

		/// <summary>
		/// Every order placed, in the order they were placed; it is written, and is to be read,
		/// under its own lock.
		/// </summary>
		public readonly List<QUAREVIAOrder> PlacedOrders = new List<QUAREVIAOrder>();

		public event QUAREVIACEL_CELStartedEventHandler CELStarted;
		public event QUAREVIACEL_DataErrorEventHandler DataError;
		public event QUAREVIACEL_AlgorithmicOrderPlacedEventHandler AlgorithmicOrderPlaced;
		public event QUAREVIACEL_AlgorithmicOrderRegistrationCompleteEventHandler AlgorithmicOrderRegistrationComplete;
		public event QUAREVIACEL_InstrumentSubscribedEventHandler InstrumentSubscribed;
		public event QUAREVIACEL_GWConnectionStatusChangedEventHandler GWConnectionStatusChanged;
		public event QUAREVIACEL_AccountChangedEventHandler AccountChanged;
		public event QUAREVIACEL_AllOrdersCanceledEventHandler AllOrdersCanceled;

		public QUAREVIACELClass()
		{
			APIConfiguration = new QUAREVIAAPIConfiguration();
			Environment = new QUAREVIAEnvironment();
			Accounts = new QUAREVIAAccounts(this);
		}

		public QUAREVIAAPIConfiguration APIConfiguration { get; private set; }

		public QUAREVIAEnvironment Environment { get; private set; }

		public QUAREVIAAccounts Accounts { get; private set; }

		public eAccountSubscriptionLevel AccountSubscriptionLevel
		{
			set
			{
				if (value != eAccountSubscriptionLevel.assNone)
				{
					raise(() => AccountChanged?.Invoke(eAccountChangeType.actRefresh, null, null));
				}
			}
		}

		public void Startup()
		{
			_loop = new Control();
			IntPtr handle = _loop.Handle;
			raise(() => CELStarted?.Invoke());
			raise(() => setGateway(eConnectionStatus.csConnectionUp));
			var input = new Thread(readInput) { IsBackground = true, Name = "Front end" };
			input.Start();
		}

		public void Shutdown()
		{
			_loop.Dispose();
		}

		public bool IsValid(object value)
		{
			return value is QUAREVIAQuote;
		}

		public QUAREVIAAlgorithmicOrderDefinitions CreateAlgorithmicOrderDefinitions()
		{
			return new QUAREVIAAlgorithmicOrderDefinitions();
		}

		public void RegisterAlgorithmicOrder(string guid, string name, string shortName, string description, QUAREVIAAlgorithmicOrderDefinitions definitions, int version)
		{
			lock (_sync)
			{
				_registeredGuid = guid;
				_registered = definitions;
			}
			raise(() => AlgorithmicOrderRegistrationComplete?.Invoke(guid, null));
		}

		public void UnregisterAlgorithmicOrder(string guid)
		{
			lock (_sync)
			{
				if (guid == _registeredGuid)
				{
					_registered = null;
					_registeredGuid = null;
				}
			}
		}

		public void NewInstrument(string symbol)
		{
			lock (_sync)
			{
				QUAREVIAInstrument instrument;
				if (_instruments.TryGetValue(symbol, out instrument))
				{
					raise(() => InstrumentSubscribed?.Invoke(symbol, instrument));
				}
				else
				{
					_pendingSubscriptions.Add(symbol);
				}
			}
		}

		public QUAREVIAOrder CreateOrder(eOrderType type, QUAREVIAInstrument instrument, QUAREVIAAccount account, int quantity, eOrderSide side, double limitPrice, double stopPrice, string userData)
		{
			return CreateOrderByInstrumentName(type, instrument.FullName, account, quantity, side, limitPrice, stopPrice, userData);
		}

		public QUAREVIAOrder CreateOrderByInstrumentName(eOrderType type, string instrumentName, QUAREVIAAccount account, int quantity, eOrderSide side, double limitPrice, double stopPrice, string userData)
		{
			return new QUAREVIAOrder(this)
			{
				Type = type, InstrumentName = instrumentName, Account = account, Quantity = quantity, Side = side,
				LimitPrice = limitPrice, StopPrice = stopPrice, UserData = userData
			};
		}

		internal QUAREVIAAccount FindAccount(int gwAccountId)
		{
			lock (_sync)
			{
				QUAREVIAAccount account;
				if (!_accounts.TryGetValue(gwAccountId, out account) && APIConfiguration.CollectionsThrowException)
				{
					throw new ArgumentException("Unknown account " + gwAccountId);
				}
				return account;
			}
		}

		internal void Placed(QUAREVIAOrder order)
		{
			lock (PlacedOrders)
			{
				PlacedOrders.Add(order);
			}
			Console.WriteLine(order);
		}

		/// <summary>
		/// Carries out one of the front end's actions, as typed on standard input.
		/// </summary>
		public void Execute(string line)
		{
			string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
			{
				return;
			}
			try
			{
				lock (_sync)
				{
					execute(words);
				}
			}
			catch (Exception ex)
			{
				string message = string.Format("cannot read '{0}': {1}", line, ex.Message);
				raise(() => DataError?.Invoke(null, message));
			}
		}

		private void execute(string[] words)
		{
			Dictionary<string, string> options = words.Where(w => w.Contains('='))
				.ToDictionary(w => w.Substring(0, w.IndexOf('=')), w => w.Substring(w.IndexOf('=') + 1), StringComparer.OrdinalIgnoreCase);
			string[] arguments = words.Where(w => !w.Contains('=')).ToArray();
			switch (arguments[0].ToLowerInvariant())
			{
				case "account":
					int id = int.Parse(arguments[1]);
					_accounts[id] = new QUAREVIAAccount { GWAccountID = id };
					break;
				case "quote":
					quote(arguments[1], number(arguments[2]), number(arguments[3]), number(arguments[4]));
					break;
				case "place":
					place(arguments, options);
					break;
				case "cancelall":
					cancelAll(options);
					break;
				case "gw":
					eConnectionStatus status = arguments[1] == "up" ? eConnectionStatus.csConnectionUp
						: arguments[1] == "down" ? eConnectionStatus.csConnectionDown
						: throw new ArgumentException("gw takes up or down");
					raise(() => setGateway(status));
					break;
				default:
					throw new ArgumentException("unknown action " + arguments[0]);
			}
		}

		private void quote(string symbol, double bid, double ask, double tickSize)
		{
			QUAREVIAInstrument instrument;
			if (!_instruments.TryGetValue(symbol, out instrument))
			{
				instrument = new QUAREVIAInstrument { FullName = symbol };
				_instruments[symbol] = instrument;
			}
			instrument.TickSize = tickSize;
			instrument.Bid = new QUAREVIAQuote { Price = bid };
			instrument.Ask = new QUAREVIAQuote { Price = ask };
			if (_pendingSubscriptions.Remove(symbol))
			{
				raise(() => InstrumentSubscribed?.Invoke(symbol, instrument));
			}
		}

		private void place(string[] arguments, Dictionary<string, string> options)
		{
			if (_registered == null)
			{
				throw new InvalidOperationException("no algorithmic order type is registered");
			}
			var parameters = new QUAREVIAAlgorithmicOrderParameters
			{
				InstrumentName = arguments[1],
				Side = arguments[2] == "buy" ? eOrderSide.osdBuy : arguments[2] == "sell" ? eOrderSide.osdSell : throw new ArgumentException("side is buy or sell"),
				Type = orderType(arguments[3]),
				Quantity = int.Parse(arguments[4]),
				GWAccountID = int.Parse(arguments[5]),
				Price = number(take(options, "price", "0")),
				StopLimitPrice = number(take(options, "stoplimit", "0")),
				ExecutionInstructions = (eOrderExecutionInstruction)Enum.Parse(typeof(eOrderExecutionInstruction), take(options, "ei", "oeiUndefined"))
			};
			var properties = new QUAREVIAAlgorithmicOrderProperties(_registered.Select(definition =>
				new QUAREVIAAlgorithmicOrderProperty(definition.Name, options.ContainsKey(definition.Name)
					? int.Parse(take(options, definition.Name, null)) : definition.DefaultValue)).ToList());
			if (options.Count > 0)
			{
				throw new ArgumentException("unknown property " + options.Keys.First());
			}
			string guid = _registeredGuid;
			raise(() => AlgorithmicOrderPlaced?.Invoke(guid, parameters, properties));
		}

		private void cancelAll(Dictionary<string, string> options)
		{
			string side = take(options, "side", "all");
			eOrderSideFilter filter = side == "buy" ? eOrderSideFilter.osftBuy : side == "sell" ? eOrderSideFilter.osftSell
				: side == "all" ? eOrderSideFilter.osftAll : throw new ArgumentException("side is buy, sell or all");
			var accounts = new QUAREVIAIntegerCollection(list(take(options, "accounts", "")).Select(int.Parse));
			var instruments = new QUAREVIAStringCollection(list(take(options, "instruments", "")));
			raise(() => AllOrdersCanceled?.Invoke(filter, accounts, instruments));
		}

		private static string take(Dictionary<string, string> options, string name, string otherwise)
		{
			string value;
			if (options.TryGetValue(name, out value))
			{
				options.Remove(name);
				return value;
			}
			return otherwise;
		}

		private static IEnumerable<string> list(string text)
		{
			return text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
		}

		private static double number(string text)
		{
			return double.Parse(text, CultureInfo.InvariantCulture);
		}

		private static eOrderType orderType(string text)
		{
			switch (text)
			{
				case "market": return eOrderType.otMarket;
				case "limit": return eOrderType.otLimit;
				case "stop": return eOrderType.otStop;
				case "stoplimit": return eOrderType.otStopLimit;
				default: throw new ArgumentException("type is market, limit, stop or stoplimit");
			}
		}

		private void setGateway(eConnectionStatus status)
		{
			Environment.GWConnectionStatus = status;
			GWConnectionStatusChanged?.Invoke(status);
		}

		private void raise(Action action)
		{
			_loop.BeginInvoke(action);
		}

		[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
		private struct PollFd
		{
			public int Fd;
			public short Events;
			public short ReturnedEvents;
		}

		private const short POLLIN = 1;

		[System.Runtime.InteropServices.DllImport("libc")]
		private static extern int poll(ref PollFd fds, uint count, int timeout);

		private void readInput()
		{
			// Not Console.In: at a terminal that starts Mono's console driver, whose SIGINT handler would take Ctrl+C from ConsoleCtrl
			var input = new System.IO.StreamReader(Console.OpenStandardInput());
			var standardInput = new PollFd { Fd = 0, Events = POLLIN };
			while (true)
			{
				// Waits for input in polls of a tenth of a second, not in a read: at exit Mono ends this
				// thread, and a read it fails to interrupt would keep the program from ending.
				if (poll(ref standardInput, 1, 100) <= 0)
				{
					continue;
				}
				// Lines already read ahead are taken before the next poll.
				do
				{
					string line = input.ReadLine();
					if (line == null)
					{
						return;
					}
					Execute(line);
				}
				while (input.Peek() >= 0);
			}
		}
	}
}
