/*
 * Bar time as filled by convertChartPosition; all fields are zero when no time is given.
 */
using System.Runtime.InteropServices;

namespace OperatorProxy
{
	[StructLayoutAttribute( LayoutKind.Sequential )]
	[GuidAttribute( "675D4DE3-E039-4391-9BCE-86080DEBBA8D" )]
	[ComVisibleAttribute( true )]
	public struct ChartTime
	{
		public int MinuteSince1900;
		public int IndexInMinute;
		public int MsecInMinute;
		public int BarOffset;
	}
}
