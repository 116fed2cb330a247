/*
 * Outline of a shape: a GDI pen style, a color packed by convertColor, and a width, which by
 * default is solid and 1.
 */
using System.Runtime.InteropServices;

namespace OperatorProxy
{
	[StructLayout( LayoutKind.Sequential )]
	[GuidAttribute( "11DE279E-4F88-49F5-96F5-505B3D746D4C" )]
	[ComVisibleAttribute( true )]
	public struct PrimitivePen
	{
		public int	Style;
		public uint	Color;
		public double Width;

		public PrimitivePen( uint i_color, int i_style = 0, double i_width = 1.0 )
		{
			Style = i_style;
			Color = i_color;
			Width = i_width;
		}
	}
}
