/*
 * Drives one TWAP order: the owner sets the properties, then calls Start. Start either places the
 * first chunk at once or first subscribes to the instrument and waits for InstrumentSubscribed.
 * Each later chunk is placed by the timer's Elapsed event until the remaining size reaches zero;
 * the timer is then dropped and IsFinal turns true. Chunks are priced from the live best bid/ask
 * when an instrument is needed, and otherwise from the prices in the placed order's parameters.
 */
using System;
using QUAREVIA;
using Microsoft.VisualBasic.CompilerServices;

namespace AO_TWAP
{
	public class WorkingOrder
	{
		
		/// <summary>
		/// Distance and Parameters must be set first, since they decide m_NeedInstrument. The first
		/// chunk goes out immediately and the first timer tick follows one interval later.
		/// </summary>
		public void Start()
		{
			if (m_NeedInstrument)
			{
				m_InstrumentSubscribed = false;
				modAlgorithmicOrder.CEL.NewInstrument(m_AOParameters.InstrumentName);
			}
			else
			{
                m_Timer.Start();
				PlaceOrder();
			}
		}

		/// <summary>
		/// Ends the order early: with the remainder at zero and IsFinal set, no further chunks are
		/// sent.
		/// </summary>
		public void StopTimer()
		{
			m_RemainingSize = 0;
			// A finished order has dropped its timer already.
			m_Timer?.Stop();
			m_Timer = null;
			m_IsFinal = true;
		}

		public void InstrumentSubscribed(QUAREVIAInstrument instrument)
		{
			if (!m_NeedInstrument)
				return;

			if (m_InstrumentSubscribed)
				return;

			// Binary, case-sensitive comparison; subscriptions for other orders' instruments are
			// skipped.
			if (Operators.CompareString(instrument.FullName, m_AOParameters.InstrumentName, false) != 0)
				return;

			m_Instrument = instrument;

            m_Timer.Start();
			PlaceOrder();

			// Set only after the first chunk, so repeated subscription events for this instrument
			// neither restart the timer nor send extra chunks.
			m_InstrumentSubscribed = true;
		}

		/// <summary>
		/// System.Timers.Timer raises this on a thread-pool thread, so later chunks are placed off
		/// the thread that placed the first.
		/// </summary>
		private void m_Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			PlaceOrder();
		}

		private void PlaceOrder()
		{
			// A timer tick already under way when the order ended places nothing.
			if (m_IsFinal)
				return;

			// A chunk skipped here leaves m_RemainingSize and m_Count unchanged, so the next tick
			// retries the same chunk; the other early returns below behave the same way.
			if (modAlgorithmicOrder.CEL.Environment.GWConnectionStatus != eConnectionStatus.csConnectionUp)
				return;

            QUAREVIAAccount account = modAlgorithmicOrder.CEL.Accounts[m_AOParameters.GWAccountID];
			if (account == null)
			{
				System.Console.WriteLine("Error: Invalid account GW ID");
				return;
			}

			if (m_AOParameters.ExecutionInstructions != eOrderExecutionInstruction.oeiUndefined)
			{
				System.Console.WriteLine("Error: Invalid order type. Smart orders are not supported");
				return;
			}

			QUAREVIAOrder order;
			int size;
			string userId;

			// Example: ID 7 on its third chunk (m_Count 2) gives TWAP00070003.
			userId = modConstsAndEnums.TWAP_UENAME + m_AOID.ToString("0000") + (m_Count + 1).ToString("0000");
			// Takes the smaller of remainder and chunk size: Size 25 with ChunkSize 10 sends 10,
			// 10, then 5.
			size = m_RemainingSize <= m_AOChunkSize ? m_RemainingSize : m_AOChunkSize;

			// order by instrument
			if (m_NeedInstrument)
			{
				double 
					price = 0,
					stop_price = 0;

				if (!modAlgorithmicOrder.CEL.IsValid(m_Instrument.Ask))
				{
					System.Console.WriteLine("Error: Invalid best ask");
					return;
				}
				if (!modAlgorithmicOrder.CEL.IsValid(m_Instrument.Bid))
				{
					System.Console.WriteLine("Error: Invalid best bid");
					return;
				}

				price = 0;
				stop_price = 0;
				
				if (m_AOParameters.Type == eOrderType.otLimit)
				{
					if (m_AOParameters.Side == eOrderSide.osdBuy)
					{
						// Example: ask 100.50, tick 0.25, Distance 2 gives a buy limit at 100.00.
						// Order types other than these three keep both prices at 0.
						price = m_Instrument.Ask.Price - m_Instrument.TickSize * m_AODistance;
					}
					else
					{
						price = m_Instrument.Bid.Price + m_Instrument.TickSize * m_AODistance;
					}
				}
				else if (m_AOParameters.Type == eOrderType.otStop)
				{
					if (m_AOParameters.Side == eOrderSide.osdBuy)
					{
						stop_price = m_Instrument.Bid.Price + m_Instrument.TickSize * m_AODistance;
					}
					else
					{
						stop_price = m_Instrument.Ask.Price - m_Instrument.TickSize * m_AODistance;
					}
				}
				else if (m_AOParameters.Type == eOrderType.otStopLimit)
				{
					if (m_AOParameters.Side == eOrderSide.osdBuy)
					{
						price = m_Instrument.Ask.Price - m_Instrument.TickSize * m_AODistance;
						stop_price = m_Instrument.Bid.Price + m_Instrument.TickSize * m_AODistance;
					}
					else
					{
						price = m_Instrument.Bid.Price + m_Instrument.TickSize * m_AODistance;
						stop_price = m_Instrument.Ask.Price - m_Instrument.TickSize * m_AODistance;
					}

				}
				order = modAlgorithmicOrder.CEL.CreateOrder(m_AOParameters.Type, m_Instrument, account, size, m_AOParameters.Side, price, stop_price, userId);
			}
			// order by instrument name
			else
			{

                double
                price = 0d,
                stop_price = 0d;
                switch (m_AOParameters.Type)
                {
                    case eOrderType.otLimit:
                        // Without live quotes, the price entered with the original order is reused
                        // for every chunk; for stop-limit, Price is the stop and StopLimitPrice is
                        // the limit.
                        price = m_AOParameters.Price;
                        break;
                    case eOrderType.otStop:
                        stop_price = m_AOParameters.Price;
                        break;
                    case eOrderType.otStopLimit:
                        price = m_AOParameters.StopLimitPrice;
                        stop_price = m_AOParameters.Price;
                        break;
                }
                
				order = modAlgorithmicOrder.CEL.CreateOrderByInstrumentName(m_AOParameters.Type, m_AOParameters.InstrumentName, account, size, m_AOParameters.Side, price, stop_price, userId);
			}

			order.Place();

			// An equal remainder also takes the else branch, so the last chunk always zeroes the
			// remainder and stops the timer.
			if (m_RemainingSize > m_AOChunkSize)
			{
				m_RemainingSize -= m_AOChunkSize;
			}
			else
			{
				m_RemainingSize = 0;
                // we already did the last order. Stop the timer, unless StopTimer has dropped it
				m_Timer?.Stop();
				m_Timer = null;
				m_IsFinal = true;
			}

			m_Count++;
		}

        public int ID
		{
			get
			{
				return m_AOID;
			}
			set
			{
				m_AOID = value;
			}
		}
        public int Size
		{
			get
			{
				return m_AOSize;
			}
			set
			{
				m_AOSize = value;
				m_RemainingSize = value;
			}
		}
        public int ChunkSize
		{
			get
			{
				return m_AOChunkSize;
			}
			set
			{
				m_AOChunkSize = value;
			}
		}
        public int TimeInterval
		{
			get
			{
				return m_AOTimeInterval;
			}
			set
			{
				m_AOTimeInterval = value;
				// Converts seconds to milliseconds, e.g. 60 becomes 60000; relies on the timer the
				// constructor creates.
				m_Timer.Interval = m_AOTimeInterval * 1000;
			}
		}
        public int Distance
		{
			get
			{
				return m_AODistance;
			}
			set
			{
				m_AODistance = value;
				// The &= lets the flag only go from true to false: with Distance 0, or a market
				// order, chunks are priced from the order's own parameters and no instrument is
				// subscribed.
				m_NeedInstrument &= (m_AODistance != 0);
			}
		}

        public QUAREVIAAlgorithmicOrderParameters Parameters
		{
			get
			{
				return m_AOParameters;
			}
			set
			{
				m_AOParameters = value;
				m_NeedInstrument &= (m_AOParameters.Type != eOrderType.otMarket);
			}
		}
        public bool IsFinal
		{
			get
			{
				return m_IsFinal;
			}
		}
		
		private int m_AOID;
		private int m_AOSize;
		private int m_AOChunkSize;
		private int m_AOTimeInterval;
		private int m_AODistance;

		private QUAREVIAAlgorithmicOrderParameters m_AOParameters;

        private System.Timers.Timer _m_Timer;
        private System.Timers.Timer m_Timer
        {
            get
            {
                return _m_Timer;
            }
            // Each call builds a new delegate, yet it still removes the earlier one, because
            // delegates compare equal by target and method.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                System.Timers.ElapsedEventHandler handler = new System.Timers.ElapsedEventHandler(m_Timer_Elapsed);
                if (_m_Timer != null)
                {
                    _m_Timer.Elapsed -= handler;
                }

                _m_Timer = value;
                if (_m_Timer != null)
                {
                    _m_Timer.Elapsed += handler;
                }
            }
        }
		private QUAREVIAInstrument m_Instrument;

		int m_RemainingSize;
		int m_Count;
		bool m_NeedInstrument;
		bool m_InstrumentSubscribed;
		bool m_IsFinal;

		/// <summary>
		/// The timer exists before any property is set, since the TimeInterval setter writes to it.
		/// m_NeedInstrument starts true, so only Distance or Parameters can clear it.
		/// </summary>
		public WorkingOrder()
		{
			m_Timer = new System.Timers.Timer();
			m_NeedInstrument = true;
			m_IsFinal = false;
		}
	}
}
