/*
 * A chart point made of a bar time and a price value; the default value, InvalidValue, marks an
 * unused or missing point.
 */
using System.Runtime.InteropServices;

namespace OperatorProxy
{
	[StructLayoutAttribute( LayoutKind.Sequential )]
	[GuidAttribute( "70E47BE5-961E-45CF-A00D-88B40ADFC967" )]
	[ComVisibleAttribute( true )]
	public struct ChartPosition
	{
		public ChartPosition( ChartTime i_chartTime, double i_value = Constants.InvalidValue )
		{
			Time	= i_chartTime;
			Value	= i_value;
		}

		public ChartTime	Time;
		public double		Value;
	}
}
