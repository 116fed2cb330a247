/*
 * Holds the shared names, GUID and value limits for the TWAP order inputs, plus the console
 * control codes that the signal handler receives.
 */
namespace AO_TWAP
{
	static class modConstsAndEnums
	{
		/// <summary>
		/// Ordinals of the three TWAP inputs; opCount equals their number, 3.
		/// </summary>
		public enum eOrderProperties
		{
			opChunkSize = 0,
			opTimeInterval,
			opDistance,

			opCount
		}

		public const string TWAP_GUID = "{880F241A-8007-11DD-8436-865A56D89593}";
		public const string TWAP_UENAME = "TWAP";

		public const string PROP_CHUNK_SIZE = "ChunkSize";
		public const string PROP_CHUNK_SIZE_UNIT = "Contract";

		public const int PROP_CHUNK_SIZE_DEF = 10;
		public const int PROP_CHUNK_SIZE_MIN = 1;
		public const int PROP_CHUNK_SIZE_MAX = 100;

		public const string PROP_TIME_INTERVAL = "TimeInterval";
		public const string PROP_TIME_INTERVAL_UNIT = "Second";

		public const int PROP_TIME_INTERVAL_DEF = 60;
		public const int PROP_TIME_INTERVAL_MIN = 1;
		public const int PROP_TIME_INTERVAL_MAX = 3600;

		public const string PROP_DISTANCE = "Distance";
		public const string PROP_DISTANCE_UNIT = "Tick";

		public const int PROP_DISTANCE_DEF = 0;
		public const int PROP_DISTANCE_MIN = 0;
		public const int PROP_DISTANCE_MAX = 1000;

		public const int MAX_ORDERS_COUNT = 9999;

		/// <summary>
		/// The implicit values 0, 1 and 2 match the codes Windows sends for Ctrl+C, Ctrl+Break and
		/// console close, because Handler receives the raw code as this enum.
		/// </summary>
		public enum eCtrlTypes
		{
			ctCtrlCEvent,
			ctCtrlBreakEvent,
			ctCloseEvent
		}
	}
}
