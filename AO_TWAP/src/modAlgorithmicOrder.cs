/*
 * Runs a console host that starts the QUAREVIA API and registers the TWAP algorithmic order type once
 * the gateway connection is up. It then hands each placed TWAP order, instrument subscription and
 * cancel-all to one shared WorkingOrders instance. Startup is a chain of events: CEL start,
 * gateway connection up, registration complete, then account subscription and its refresh, with
 * progress printed at each step. The main thread stays in a Windows Forms message loop until a
 * console control signal ends it. Main then unregisters the order type if registration had
 * completed, and shuts the API down.
 */
using System;
using System.Linq;
using QUAREVIA;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace AO_TWAP
{
	static class modAlgorithmicOrder
	{
		
		/// <summary>
		/// Signature for the native console control callback; the enum parameter receives the raw
		/// control code Windows passes.
		/// </summary>
		public delegate bool HandlerRoutine(modConstsAndEnums.eCtrlTypes CtrlType);
		/// <summary>
		/// Set only by the registration-complete event; it decides whether a reconnect registers
		/// again and whether Main unregisters on exit.
		/// </summary>
		private static bool m_IsAlgorithmicOrderRegistered = false;

		[DllImport("Kernel32", EntryPoint = "SetConsoleCtrlHandler")]
		private static extern bool SetConsoleCtrlHandler(HandlerRoutine Handler, bool Add);
		
		private static QUAREVIACEL _CEL;
		public static QUAREVIACEL CEL
		{
			get
			{
				return _CEL;
			}
			set
			{
				// Detaching every handler from the old object before the swap means a reassignment
				// never leaves events arriving twice or from two objects.
				if (_CEL != null)
				{
					_CEL.CELStarted -= CEL_CELStarted;
					_CEL.DataError -= CEL_DataError;
					_CEL.AlgorithmicOrderPlaced -= CEL_AlgorithmicOrderPlaced;
					_CEL.AlgorithmicOrderRegistrationComplete -= CEL_AlgorithmicOrderRegistrationComplete;
					_CEL.InstrumentSubscribed -= CEL_InstrumentSubscribed;
					_CEL.GWConnectionStatusChanged -= CEL_GWConnectionStatusChanged;
					_CEL.AccountChanged -= CEL_AccountChanged;
					_CEL.AllOrdersCanceled -= CEL_AllOrdersCanceled;
				}

				_CEL = value;
				if (_CEL != null)
				{
					_CEL.CELStarted += CEL_CELStarted;
					_CEL.DataError += CEL_DataError;
					_CEL.AlgorithmicOrderPlaced += CEL_AlgorithmicOrderPlaced;
					_CEL.AlgorithmicOrderRegistrationComplete += CEL_AlgorithmicOrderRegistrationComplete;
					_CEL.InstrumentSubscribed += CEL_InstrumentSubscribed;
					_CEL.GWConnectionStatusChanged += CEL_GWConnectionStatusChanged;
					_CEL.AccountChanged += CEL_AccountChanged;
					_CEL.AllOrdersCanceled += CEL_AllOrdersCanceled;
				}
			}
		}
		
		/// <summary>
		/// Created in Main before the API starts, because the placement, subscription and cancel
		/// events all forward into it.
		/// </summary>
		private static WorkingOrders m_WorkingOrders;
		
		[STAThread]
		public static void Main()
		{

			System.Console.WriteLine("This application will register the Time Weighted Average Price (TWAP) order");
			System.Console.WriteLine("type in CQGIC.");
			System.Console.WriteLine();

			System.Console.WriteLine("After the registration, you will be able to place TWAP orders from within the");
			System.Console.WriteLine("CQGIC. However, the placed orders will be managed through this application.");
			System.Console.WriteLine("Hence, any partially filled orders will not be continued after the application");
			System.Console.WriteLine("is terminated.");
			System.Console.WriteLine();

			System.Console.WriteLine("To place a TWAP order you must enter the following parameters:");
			System.Console.WriteLine("\tChunkSize - Must be a positive integer. Specifies the order's contract");
			System.Console.WriteLine("\t\tquantity to be placed at each time interval.");
			System.Console.WriteLine("\tTimeInterval - Must be a positive integer. Specifies time interval in");
			System.Console.WriteLine("\t\tseconds between each partial order.");
			System.Console.WriteLine("\tDistance - Must be a non-negative integer. Specifies the number of");
			System.Console.WriteLine("\t\tticks the order should be placed at, calculated from the");
			System.Console.WriteLine("\t\tcorresponding current best bid/ask.");
			System.Console.WriteLine("\t\tIf the order type is Market, this parameter is not effective.");
			System.Console.WriteLine("\t\tIf Distance is set to null, the original order price placed");
			System.Console.WriteLine("\t\tin CQGIC will be used. Otherwise, the original order price will");
			System.Console.WriteLine("\t\tbe ignored and the partial order’s price will be calculated as");
			System.Console.WriteLine("\t\tfollowing:");
			System.Console.WriteLine("\t\t*) Limit buy: BA - Distance * TickSize");
			System.Console.WriteLine("\t\t*) Limit sell: BB + Distance * TickSize");
			System.Console.WriteLine("\t\t*) Stop buy: BB + Distance * TickSize");
			System.Console.WriteLine("\t\t*) Stop sell: BA - Distance * TickSize");
			System.Console.WriteLine();

			System.Console.WriteLine("The TWAP order type will be automatically unregistered when this console");
			System.Console.WriteLine("application is terminated.");
			System.Console.WriteLine("_________________________________________________________");

			try
			{
				m_WorkingOrders = new WorkingOrders();
				m_IsAlgorithmicOrderRegistered = false;
				
				InitializeCQGCEL();

                // CTRL + C handling
				
				RunApplication();
				
				if (m_IsAlgorithmicOrderRegistered)
				{
					UnRegisterAlgorithmicOrder();
				}
				
				// Reached only after the message loop returns, so the unregistration above happens
				// while the API is still running.
				CEL.Shutdown();
				
			}
			catch (Exception ex)
			{
				Console.WriteLine("Error: " + ex.Message);
			}
		}

		/// <summary>
		/// The handler delegate is passed to native code, which the garbage collector cannot see.
		/// GC.KeepAlive after the loop keeps it reachable for as long as the loop runs; otherwise a
		/// collection could free it, and a later Ctrl+C would call into a freed delegate.
		/// </summary>
		private static void RunApplication()
		{
			HandlerRoutine registration = new HandlerRoutine(Handler);
			SetConsoleCtrlHandler(registration, true);

			GC.Collect();
			GC.WaitForPendingFinalizers();
			GC.Collect();

			Application.Run();

			GC.KeepAlive(registration);
		}
		
		private static void InitializeCQGCEL()
		{
			
			Console.Write("Initializing CQGCEL...");
			
			// Assigning through the property attaches all handlers before Startup, so CELStarted
			// and the events after it are not missed.
			CEL = new QUAREVIACELClass();
			
			CEL.APIConfiguration.ReadyStatusCheck = eReadyStatusCheck.rscOff;
			// With this off, a collection lookup of an unknown key is expected to give null
			// instead of throwing. PlaceOrder in WorkingOrder checks its account lookup for null
			// on that basis.
			CEL.APIConfiguration.CollectionsThrowException = false;
			CEL.APIConfiguration.UseOrderSide = true;
			CEL.APIConfiguration.TimeZoneCode = eTimeZone.tzUTC;

			CEL.Startup();
		}

		private static void CEL_CELStarted()
		{
			System.Console.WriteLine("OK");
			System.Console.Write("Connecting to GW...");
		}

		/// <summary>
		/// Starts with a blank line because the progress messages use Write and leave the cursor
		/// mid-line.
		/// </summary>
		private static void CEL_DataError(object quarevia_error, string error_description)
		{
			System.Console.WriteLine();
			System.Console.WriteLine("Data Error - " + error_description);
		}

		/// <summary>
		/// Fires for each TWAP order placed from the trading front end; the catch means a failing
		/// order only prints an error.
		/// </summary>
		private static void CEL_AlgorithmicOrderPlaced(string guid_, QUAREVIAAlgorithmicOrderParameters main_params, QUAREVIAAlgorithmicOrderProperties algorithmic_props)
		{
			try
			{
				m_WorkingOrders.AddNewOrder(main_params, algorithmic_props);
			}
			catch (Exception ex)
			{
				Console.WriteLine("Error: " + ex.Message);
			}
		}
		
		/// <summary>
		/// Declares the three integer inputs a user fills in for a TWAP order, with the names, units
		/// and defaults of the PROP_ constants in modConstsAndEnums.
		/// </summary>
		private static void RegisterAlgorithmicOrder()
		{
			QUAREVIAAlgorithmicOrderDefinition AO_def;

			QUAREVIAAlgorithmicOrderDefinitions AO_defs = CEL.CreateAlgorithmicOrderDefinitions();

			AO_def = AO_defs.CreateDefinition();
			AO_def.Name = modConstsAndEnums.PROP_CHUNK_SIZE;
			AO_def.Type = eAlgorithmicOrderPropertyType.aoptInteger;
			AO_def.Unit = modConstsAndEnums.PROP_CHUNK_SIZE_UNIT;
			AO_def.DefaultValue = modConstsAndEnums.PROP_CHUNK_SIZE_DEF;
			AO_defs.Add(AO_def);
			
			AO_def = AO_defs.CreateDefinition();
			AO_def.Name = modConstsAndEnums.PROP_TIME_INTERVAL;
			AO_def.Type = eAlgorithmicOrderPropertyType.aoptInteger;
			AO_def.Unit = modConstsAndEnums.PROP_TIME_INTERVAL_UNIT;
			AO_def.DefaultValue = modConstsAndEnums.PROP_TIME_INTERVAL_DEF;
			AO_defs.Add(AO_def);
			
			AO_def = AO_defs.CreateDefinition();
			AO_def.Name = modConstsAndEnums.PROP_DISTANCE;
			AO_def.Type = eAlgorithmicOrderPropertyType.aoptInteger;
			AO_def.Unit = modConstsAndEnums.PROP_DISTANCE_UNIT;
			AO_def.DefaultValue = modConstsAndEnums.PROP_DISTANCE_DEF;
			AO_defs.Add(AO_def);
			
			// UnRegisterAlgorithmicOrder passes the same GUID, so that unregistration at exit
			// targets this registration.
			CEL.RegisterAlgorithmicOrder(modConstsAndEnums.TWAP_GUID, "Time Weighted Average Price", "TWAP", "Time Weighted Average Price Algorithmic Order", AO_defs, 1);
		}

		private static void UnRegisterAlgorithmicOrder()
		{
			Console.WriteLine("Unregistering TWAP algorithmic order...");
			CEL.UnregisterAlgorithmicOrder(modConstsAndEnums.TWAP_GUID);
		}

		/// <summary>
		/// Requesting positions and orders/executions here leads to the account refresh that
		/// CEL_AccountChanged reports as readiness.
		/// </summary>
		private static void CEL_AlgorithmicOrderRegistrationComplete(string guid_, QUAREVIAError quarevia_error)
		{
			// A refused registration leaves the type unregistered, so the next connection-up
			// registers it again and exit does not unregister it.
			if (quarevia_error != null)
			{
				System.Console.WriteLine("Failed");
				return;
			}
			System.Console.WriteLine("OK");
			m_IsAlgorithmicOrderRegistered = true;
			System.Console.Write("Getting Accounts...");
			CEL.AccountSubscriptionLevel = eAccountSubscriptionLevel.assPositions | eAccountSubscriptionLevel.assOrdersExecutions;
		}
		
		private static void CEL_InstrumentSubscribed(string symbol_, QUAREVIAInstrument quarevia_instrument)
		{
			try
			{
				m_WorkingOrders.InstrumentSubscribed(quarevia_instrument);
			}
			catch (Exception ex)
			{
				Console.WriteLine("Error: " + ex.Message);
			}
		}

		/// <summary>
		/// Every connection-up event either registers the order type (first time) or, once
		/// registered, only re-requests accounts, so a gateway reconnect never registers twice.
		/// </summary>
		private static void CEL_GWConnectionStatusChanged(eConnectionStatus new_status)
		{
			try
			{
				if (new_status == eConnectionStatus.csConnectionUp)
				{
					Console.WriteLine("OK");
					if (!m_IsAlgorithmicOrderRegistered)
					{
						System.Console.Write("Registering TWAP algorithmic order...");
						RegisterAlgorithmicOrder();
					}
					else
					{
						System.Console.Write("Getting Accounts...");
						CEL.AccountSubscriptionLevel = eAccountSubscriptionLevel.assPositions | eAccountSubscriptionLevel.assOrdersExecutions;
					}

				}
				else if (new_status == eConnectionStatus.csConnectionDown)
				{
					// No retry is made here; the next csConnectionUp event resumes the startup
					// chain, and other statuses are ignored.
					Console.WriteLine("GW Connection is Down, please log on to GW from CQGIC");
					Console.Write("Waiting for GW connection...");
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine("Error: " + ex.Message);
			}
		}

		private static void CEL_AccountChanged(eAccountChangeType change_type, QUAREVIAAccount quarevia_account, QUAREVIAPosition quarevia_position)
		{
			try
			{
				// Only the full refresh signals readiness; individual account, position and order
				// updates print nothing.
				if (change_type == eAccountChangeType.actRefresh)
				{
					Console.WriteLine("OK");
					Console.WriteLine("Now you can place algorithmic orders...");
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine("Error: " + ex.Message);
			}
		}

		private static void CEL_AllOrdersCanceled(eOrderSideFilter order_side, QUAREVIAIntegerCollection gw_account_ids, QUAREVIAStringCollection instrument_names)
		{
			m_WorkingOrders.RemoveOrders(order_side, gw_account_ids, instrument_names);
		}

		/// <summary>
		/// Windows runs this on a thread it creates for the signal, not on the message-loop thread.
		/// Application.Exit ends the loop so Main can go on to unregister and shut down. Returning
		/// true marks the signal as handled, which keeps Windows from ending the process on Ctrl+C
		/// or Ctrl+Break before that cleanup.
		/// </summary>
		private static bool Handler(modConstsAndEnums.eCtrlTypes CtrlType)
		{
            switch (CtrlType)
            {
                case modConstsAndEnums.eCtrlTypes.ctCtrlCEvent:
                case modConstsAndEnums.eCtrlTypes.ctCtrlBreakEvent:
                case modConstsAndEnums.eCtrlTypes.ctCloseEvent:
                    Application.Exit(); // terminates our Message Loop
                    break;
            }
			return true;
		}

	}
}
