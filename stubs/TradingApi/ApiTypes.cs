/*
 * Stand-in for the trading API's data types that the TWAP program uses, which only the real API
 * (a COM server this project does not have) provides: accounts, instruments with their best bid
 * and ask, orders, the parameters and properties of a placed algorithmic order, the definitions
 * of an algorithmic order type, and the collections and enums that the API's events carry.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace QUAREVIA
{
	public enum eConnectionStatus
	{
		csConnectionDown,
		csConnectionUp
	}

	[Flags]
	public enum eAccountSubscriptionLevel
	{
		assNone = 0,
		assPositions = 1,
		assOrdersExecutions = 2
	}

	public enum eAccountChangeType
	{
		actRefresh
	}

	public enum eAlgorithmicOrderPropertyType
	{
		aoptInteger
	}

	public class QUAREVIAError
	{
	}

	public class QUAREVIAPosition
	{
	}

	public class QUAREVIAAccount
	{
		public int GWAccountID { get; internal set; }
	}

	public class QUAREVIAQuote
	{
		public double Price { get; internal set; }
	}

	public class QUAREVIAInstrument
	{
		public string FullName { get; internal set; }

		public double TickSize { get; internal set; }

		/// <summary>
		/// Null until the front end gives the instrument a quote.
		/// </summary>
		public QUAREVIAQuote Bid { get; internal set; }

		public QUAREVIAQuote Ask { get; internal set; }
	}

	public class QUAREVIAAlgorithmicOrderParameters
	{
		public string InstrumentName { get; set; }

		public eOrderSide Side { get; set; }

		public eOrderType Type { get; set; }

		public int Quantity { get; set; }

		public double Price { get; set; }

		public double StopLimitPrice { get; set; }

		public int GWAccountID { get; set; }

		public eOrderExecutionInstruction ExecutionInstructions { get; set; }
	}

	public class QUAREVIAAlgorithmicOrderProperty
	{
		public QUAREVIAAlgorithmicOrderProperty(string name, object value)
		{
			Name = name;
			Value = value;
		}

		public string Name { get; private set; }

		public object Value { get; private set; }
	}

	public class QUAREVIAAlgorithmicOrderProperties
	{
		private readonly List<QUAREVIAAlgorithmicOrderProperty> _properties;

		public QUAREVIAAlgorithmicOrderProperties(IEnumerable<QUAREVIAAlgorithmicOrderProperty> properties)
		{
			_properties = new List<QUAREVIAAlgorithmicOrderProperty>(properties);
		}

		public int Count
		{
			get { return _properties.Count; }
		}

		public QUAREVIAAlgorithmicOrderProperty this[int index]
		{
			get { return _properties[index]; }
		}
	}

	public class QUAREVIAAlgorithmicOrderDefinition
	{
		public string Name { get; set; }

		public eAlgorithmicOrderPropertyType Type { get; set; }

		public string Unit { get; set; }

		public object DefaultValue { get; set; }
	}

	public class QUAREVIAAlgorithmicOrderDefinitions : IEnumerable<QUAREVIAAlgorithmicOrderDefinition>
	{
		private readonly List<QUAREVIAAlgorithmicOrderDefinition> _definitions = new List<QUAREVIAAlgorithmicOrderDefinition>();

		public QUAREVIAAlgorithmicOrderDefinition CreateDefinition()
		{
			return new QUAREVIAAlgorithmicOrderDefinition();
		}

		public void Add(QUAREVIAAlgorithmicOrderDefinition definition)
		{
			_definitions.Add(definition);
		}

		public IEnumerator<QUAREVIAAlgorithmicOrderDefinition> GetEnumerator()
		{
			return _definitions.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	/// <summary>
	/// The filters that a cancel-all carries: account ids or instrument names.
	/// </summary>
	public class QUAREVIACollection<T> : IEnumerable
	{
		private readonly List<T> _items;

		public QUAREVIACollection(IEnumerable<T> items)
		{
			_items = new List<T>(items);
		}

		public int Count
		{
			get { return _items.Count; }
		}

		public IEnumerator GetEnumerator()
		{
			return _items.GetEnumerator();
		}
	}

	public class QUAREVIAIntegerCollection : QUAREVIACollection<int>
	{
		public QUAREVIAIntegerCollection(IEnumerable<int> items) : base(items)
		{
		}
	}

	public class QUAREVIAStringCollection : QUAREVIACollection<string>
	{
		public QUAREVIAStringCollection(IEnumerable<string> items) : base(items)
		{
		}
	}

	public class QUAREVIAAccounts
	{
		private readonly QUAREVIACELClass _cel;

		internal QUAREVIAAccounts(QUAREVIACELClass cel)
		{
			_cel = cel;
		}

		/// <summary>
		/// The account with that gateway id; an unknown id gives null, or throws when the API is
		/// configured to throw from collections.
		/// </summary>
		public QUAREVIAAccount this[int gwAccountId]
		{
			get { return _cel.FindAccount(gwAccountId); }
		}
	}

	public class QUAREVIAAPIConfiguration
	{
		public eReadyStatusCheck ReadyStatusCheck { get; set; }

		public bool CollectionsThrowException { get; set; }

		public bool UseOrderSide { get; set; }

		public eTimeZone TimeZoneCode { get; set; }
	}

	public class QUAREVIAEnvironment
	{
		public eConnectionStatus GWConnectionStatus { get; internal set; }
	}

	public class QUAREVIAOrder
	{
		private readonly QUAREVIACELClass _cel;

		internal QUAREVIAOrder(QUAREVIACELClass cel)
		{
			_cel = cel;
		}

		public eOrderType Type { get; internal set; }

		public string InstrumentName { get; internal set; }

		public QUAREVIAAccount Account { get; internal set; }

		public int Quantity { get; internal set; }

		public eOrderSide Side { get; internal set; }

		public double LimitPrice { get; internal set; }

		public double StopPrice { get; internal set; }

		public string UserData { get; internal set; }

		/// <summary>
		/// Sends the order: the stand-in keeps it and prints it.
		/// </summary>
		public void Place()
		{
			_cel.Placed(this);
		}

		public override string ToString()
		{
			return string.Format("ORDER {0} {1} {2} {3} limit={4} stop={5} {6} account={7}",
				UserData, Side, Quantity, Type, LimitPrice, StopPrice, InstrumentName, Account.GWAccountID);
		}
	}
}
