/*
 * Keeps working orders in a Hashtable keyed by a four-digit ID string. AddNewOrder validates the
 * three algorithm properties, purges finished orders, takes the next ID (wrapping after 9999),
 * then stores and starts the order. RemoveOrders stops and drops every order that passes the side,
 * account and instrument filters, where an empty account or instrument list matches everything.
 * InstrumentSubscribed passes the instrument to each stored order. Both removal loops copy the
 * keys first, because a Hashtable may not be changed while it is being enumerated.
 */
using System;
using System.Collections;
using QUAREVIA;
using Microsoft.VisualBasic.CompilerServices;
namespace AO_TWAP
{
	public class WorkingOrders
	{
		/// <summary>
		/// Keys are order IDs formatted "0000", such as "0007". Values are WorkingOrder instances.
		/// </summary>
		private Hashtable m_WorkingOrdersCollection;

		/// <summary>
		/// The next ID is this count plus one. The count is reset to 0 once it reaches 9999, so IDs
		/// run from 1 to 9999 and then start again at 1.
		/// </summary>
		private int m_PlacedOrdersCount;

		public WorkingOrders()
		{
			this.m_WorkingOrdersCollection = new Hashtable();
			this.m_PlacedOrdersCount = 0;
		}

		public void AddNewOrder(QUAREVIAAlgorithmicOrderParameters @params, QUAREVIAAlgorithmicOrderProperties props)
		{
			try
			{
				if (!this.ValidateProperties(props))
				{
					Console.WriteLine("Error: Invalid parameter");
				}
				else
				{
					// Finished orders are purged before an ID is chosen, so a reused ID only
					// collides with an order that is not yet final.
					this.RemoveAllFinalOrders();
					// For example, after ID 9999 is placed the count is 9999, so it resets to 0
					// and the next order gets ID 1.
					if (this.m_PlacedOrdersCount == modConstsAndEnums.MAX_ORDERS_COUNT)
					{
						this.m_PlacedOrdersCount = 0;
					}
					int id = this.m_PlacedOrdersCount + 1;
					WorkingOrder workingOrder = new WorkingOrder();
					workingOrder.ID = id;
					workingOrder.Parameters = @params;
                    workingOrder.Size = @params.Quantity;
                    // These indexes follow the order ValidateProperties enforced.
                    workingOrder.ChunkSize = Convert.ToInt32(props[(int)modConstsAndEnums.eOrderProperties.opChunkSize].Value);
					workingOrder.TimeInterval = Convert.ToInt32(props[(int)modConstsAndEnums.eOrderProperties.opTimeInterval].Value);
					workingOrder.Distance = Convert.ToInt32(props[(int)modConstsAndEnums.eOrderProperties.opDistance].Value);
					// On a collision the count still advances, so the next call tries the next ID.
					if (!this.m_WorkingOrdersCollection.ContainsKey(id.ToString("0000")))
					{
						this.m_WorkingOrdersCollection.Add(id.ToString("0000"), workingOrder);
						this.m_PlacedOrdersCount++;
						// Start runs only after the order is in the collection, so later
						// instrument updates and removals can reach it.
						workingOrder.Start();
					}
					else
					{
						this.m_PlacedOrdersCount++;
						Console.WriteLine("Error: Orders collection is full");
					}
				}
			}
			catch (Exception ex)
			{
				// Any exception, including a failed value conversion in ValidateProperties, is
				// printed and swallowed. The caller gets no signal that it failed.
				Console.WriteLine("Error: " + ex.Message);
			}
		}

		public void RemoveOrders(eOrderSideFilter order_side_filter, QUAREVIAIntegerCollection gw_account_ids, QUAREVIAStringCollection instrument_names)
		{
			string[] ids = new string[this.m_WorkingOrdersCollection.Keys.Count];
            this.m_WorkingOrdersCollection.Keys.CopyTo(ids, 0);
			for (int i = 0; i < ids.Length; i++)
			{
				string id = ids[i];
                WorkingOrder workingOrder = (WorkingOrder)this.m_WorkingOrdersCollection[id];
                // An order is removed only when all three filters match, and the && stops at the
                // first mismatch.
				if (this.CompareOrderSides(order_side_filter, workingOrder.Parameters.Side) && this.FindGWAccountById(gw_account_ids, workingOrder.Parameters.GWAccountID) && this.FindInstrumentByName(instrument_names, workingOrder.Parameters.InstrumentName))
				{
                    // The timer is stopped before the order leaves the collection.
                    // RemoveAllFinalOrders, by contrast, drops orders without stopping anything.
                    workingOrder.StopTimer();
                    this.m_WorkingOrdersCollection.Remove(id);
				}
			}
		}

		/// <summary>
		/// BuyAndSell matches either side, while Buy and Sell need an exact side match. Any other
		/// filter value returns false.
		/// </summary>
		private bool CompareOrderSides(eOrderSideFilter order_side_filter, eOrderSide order_side)
		{
			bool result = false;
			if (order_side_filter != eOrderSideFilter.osftAll)
			{
				if (order_side_filter != eOrderSideFilter.osftBuy)
				{
					if (order_side_filter == eOrderSideFilter.osftSell)
					{
						if (order_side == eOrderSide.osdSell)
						{
							result = true;
						}
					}
				}
				else
				{
					if (order_side == eOrderSide.osdBuy)
					{
						result = true;
					}
				}
			}
			else
			{
				result = true;
			}
			return result;
		}

		private bool FindGWAccountById(QUAREVIAIntegerCollection gw_account_ids, int gw_account_id)
		{
			checked
			{
				bool result;
				// An empty account list means there is no account filter, so every account
				// matches.
				if (gw_account_ids.Count == 0)
				{
					result = true;
				}
				else
				{
					IEnumerator enumerator = default(IEnumerator);
					try
					{
						enumerator = gw_account_ids.GetEnumerator();
						while (enumerator.MoveNext())
						{
                            int account_id = Conversions.ToInteger(enumerator.Current);
							if (account_id == gw_account_id)
							{
								result = true;
								return result;
							}
						}
					}
					finally
					{
						if (enumerator is IDisposable)
						{
							(enumerator as IDisposable).Dispose();
						}
					}
					result = false;
				}
				return result;
			}
		}

		private bool FindInstrumentByName(QUAREVIAStringCollection instrument_names, string instrument_name)
		{
			checked
			{
				bool result;
				if (instrument_names.Count == 0)
				{
					result = true;
				}
				else
				{
					IEnumerator enumerator = default(IEnumerator);
					try
					{
						enumerator = instrument_names.GetEnumerator();
						while (enumerator.MoveNext())
						{
							string text = Conversions.ToString(enumerator.Current);
							// Passing false selects a binary comparison, so instrument names must
							// match case exactly.
							if (Operators.CompareString(text, instrument_name, false) == 0)
							{
								result = true;
								return result;
							}
						}
					}
					finally
					{
						if (enumerator is IDisposable)
						{
							(enumerator as IDisposable).Dispose();
						}
					}
					result = false;
				}
				return result;
			}
		}

		private void RemoveAllFinalOrders()
		{
			string[] ids = new string[this.m_WorkingOrdersCollection.Keys.Count];
            this.m_WorkingOrdersCollection.Keys.CopyTo(ids, 0);
			for (int i = 0; i < ids.Length; i++)
			{
				string id = ids[i];
				WorkingOrder workingOrder = (WorkingOrder)this.m_WorkingOrdersCollection[id];
				if (workingOrder.IsFinal)
				{
					this.m_WorkingOrdersCollection.Remove(id);
				}
			}
		}

		public void InstrumentSubscribed(QUAREVIAInstrument instrument)
		{
			// Finished orders are still reached here, because they are purged only by the next
			// AddNewOrder.
			IDictionaryEnumerator enumerator = this.m_WorkingOrdersCollection.GetEnumerator();
			while (enumerator.MoveNext())
			{
                DictionaryEntry dictionaryEntry = enumerator.Entry;
                WorkingOrder workingOrder = (WorkingOrder)dictionaryEntry.Value;
                workingOrder.InstrumentSubscribed(instrument);
            }
		}

		/// <summary>
		/// Requires exactly three properties, named ChunkSize, TimeInterval and Distance in that
		/// order. The ranges are inclusive: ChunkSize 1–100, TimeInterval 1–3600 and Distance
		/// 0–1000. For example, ChunkSize 0 is rejected but Distance 0 is accepted.
		/// </summary>
		private bool ValidateProperties(QUAREVIAAlgorithmicOrderProperties props)
		{
			bool result;
			if (props.Count != (int)modConstsAndEnums.eOrderProperties.opCount)
			{
				result = false;
			}
			else
			{
				if (Operators.CompareString(props[(int)modConstsAndEnums.eOrderProperties.opChunkSize].Name, modConstsAndEnums.PROP_CHUNK_SIZE, false) != 0)
				{
					result = false;
				}
				else
				{
					if (Operators.CompareString(props[(int)modConstsAndEnums.eOrderProperties.opTimeInterval].Name, modConstsAndEnums.PROP_TIME_INTERVAL, false) != 0)
					{
						result = false;
					}
					else
					{
						if (Operators.CompareString(props[(int)modConstsAndEnums.eOrderProperties.opDistance].Name, modConstsAndEnums.PROP_DISTANCE, false) != 0)
						{
							result = false;
						}
						else
						{
							// A value that cannot convert to Int32 throws here rather than
							// returning false, and the exception goes to the catch in AddNewOrder.
							int chunkSize = Convert.ToInt32(props[(int)modConstsAndEnums.eOrderProperties.opChunkSize].Value);
							if (chunkSize < modConstsAndEnums.PROP_CHUNK_SIZE_MIN || chunkSize > modConstsAndEnums.PROP_CHUNK_SIZE_MAX)
							{
								result = false;
							}
							else
							{
								int timeInterval = Convert.ToInt32(props[(int)modConstsAndEnums.eOrderProperties.opTimeInterval].Value);
								if (timeInterval < modConstsAndEnums.PROP_TIME_INTERVAL_MIN || timeInterval > modConstsAndEnums.PROP_TIME_INTERVAL_MAX)
								{
									result = false;
								}
								else
								{
									int distance = Convert.ToInt32(props[(int)modConstsAndEnums.eOrderProperties.opDistance].Value);
									if (distance < modConstsAndEnums.PROP_DISTANCE_MIN || distance > modConstsAndEnums.PROP_DISTANCE_MAX)
									{
										result = false;
									}
									else
									{
										result = true;
									}
								}
							}
						}
					}
				}
			}
			return result;
		}
	}
}
