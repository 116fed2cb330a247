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
using System.Runtime.CompilerServices;
using QUAREVIA;
using Microsoft.VisualBasic;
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
				bool flag = !this.ValidateProperties(props);
				if (flag)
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
					bool flag2 = this.m_PlacedOrdersCount == 9999;
					if (flag2)
					{
						this.m_PlacedOrdersCount = 0;
					}
					int num = this.m_PlacedOrdersCount + 1;
					WorkingOrder @object = new WorkingOrder();
					@object.ID = num;
					@object.Parameters = @params;
                    @object.Size = @params.Quantity;
                    // These indexes follow the order ValidateProperties enforced: 0 is ChunkSize,
                    // 1 is TimeInterval and 2 is Distance.
                    @object.ChunkSize = Convert.ToInt32(RuntimeHelpers.GetObjectValue(props[0].Value));
					@object.TimeInterval = Convert.ToInt32(RuntimeHelpers.GetObjectValue(props[1].Value));
					@object.Distance = Convert.ToInt32(RuntimeHelpers.GetObjectValue(props[2].Value));
					// On a collision the count still advances, so the next call tries the next ID.
					bool flag3 = !this.m_WorkingOrdersCollection.ContainsKey(num.ToString("0000"));
					if (flag3)
					{
						this.m_WorkingOrdersCollection.Add(num.ToString("0000"), @object);
						this.m_PlacedOrdersCount++;
						// Start runs only after the order is in the collection, so later
						// instrument updates and removals can reach it.
						@object.Start();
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
				ProjectData.SetProjectError(ex);
				Console.WriteLine("Error: " + ex.Message);
				ProjectData.ClearProjectError();
			}
		}

		public void RemoveOrders(eOrderSideFilter order_side_filter, QUAREVIAIntegerCollection gw_account_ids, QUAREVIAStringCollection instrument_names)
		{
			// The size works out to Keys.Count, and an empty collection gives an empty array.
			string[] array = new string[checked(this.m_WorkingOrdersCollection.Keys.Count - 1 + 1)];
            this.m_WorkingOrdersCollection.Keys.CopyTo(array, 0);
            string[] array2 = array;
			for (int i = 0; i < array2.Length; i = checked(i + 1))
			{
				string id = array2[i];
                WorkingOrder workingOrder = (WorkingOrder)this.m_WorkingOrdersCollection[id];
                // An order is removed only when all three filters match, and the && stops at the
                // first mismatch.
                bool flag = this.CompareOrderSides(order_side_filter, workingOrder.Parameters.Side) && this.FindGWAccountById(gw_account_ids, workingOrder.Parameters.GWAccountID) && this.FindInstrumentByName(instrument_names, workingOrder.Parameters.InstrumentName);
				if (flag)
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
			eOrderSideFilter eOrderSideFilter = order_side_filter;
			if (eOrderSideFilter != eOrderSideFilter.osftAll)
			{
				if (eOrderSideFilter != eOrderSideFilter.osftBuy)
				{
					if (eOrderSideFilter == eOrderSideFilter.osftSell)
					{
						bool flag = order_side == eOrderSide.osdSell;
						if (flag)
						{
							result = true;
						}
					}
				}
				else
				{
					bool flag2 = order_side == eOrderSide.osdBuy;
					if (flag2)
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
							bool flag = account_id == gw_account_id;
							if (flag)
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
							bool flag = Operators.CompareString(text, instrument_name, false) == 0;
							if (flag)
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
			string[] array = new string[checked(this.m_WorkingOrdersCollection.Keys.Count - 1 + 1)];
            this.m_WorkingOrdersCollection.Keys.CopyTo(array, 0);
            string[] array2 = array;
			for (int i = 0; i < array2.Length; i = checked(i + 1))
			{
				string text = array2[i];
				WorkingOrder workingOrder = (WorkingOrder)this.m_WorkingOrdersCollection[text];
				bool isFinal = workingOrder.IsFinal;
				if (isFinal)
				{
					this.m_WorkingOrdersCollection.Remove(text);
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
			if (props.Count != 3)
			{
				result = false;
			}
			else
			{
				bool flag = Operators.CompareString(props[0].Name, "ChunkSize", false) != 0;
				if (flag)
				{
					result = false;
				}
				else
				{
					flag = (Operators.CompareString(props[1].Name, "TimeInterval", false) != 0);
					if (flag)
					{
						result = false;
					}
					else
					{
						flag = (Operators.CompareString(props[2].Name, "Distance", false) != 0);
						if (flag)
						{
							result = false;
						}
						else
						{
							// A value that cannot convert to Int32 throws here rather than
							// returning false, and the exception goes to the catch in AddNewOrder.
							int num = Convert.ToInt32(RuntimeHelpers.GetObjectValue(props[0].Value));
							bool flag2 = (num < 1 || num > 100);
							if (flag2)
							{
								result = false;
							}
							else
							{
								int num2 = Convert.ToInt32(RuntimeHelpers.GetObjectValue(props[1].Value));
								bool flag3 = (num2 < 1 || num2 > 3600);
								if (flag3)
								{
									result = false;
								}
								else
								{
									int num3 = Convert.ToInt32(RuntimeHelpers.GetObjectValue(props[2].Value));
									bool flag4 = (num3 < 0 || num3 > 1000);
									if (flag4)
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
