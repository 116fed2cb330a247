/*
 * One drawn shape in a fixed layout the chart can read, used for every kind. Fields a kind does
 * not use get neutral values such as SymbolType.None, InvalidValue points and 0xFFFFFFFF colors.
 */
using System.Runtime.InteropServices;

namespace OperatorProxy
{
	[StructLayoutAttribute( LayoutKind.Sequential )]
	[GuidAttribute( "E0710B4F-2B6E-43B9-A124-08A0E895B199" )]
	[ComVisibleAttribute( true )]
	public struct Primitive
	{
		public PrimitiveType	Type;				

		public SymbolType		SymbolType;
		public int				SymbolSizeFactor;

		public ChartPosition	Pt1;
		public ChartPosition	Pt2;


		public PrimitivePen		Pen;
		public uint				BackColor;
		
		[MarshalAsAttribute( UnmanagedType.BStr )]
		public string			Label;
													
		public uint				TextColor;
		public double			Padding;
		 
		public HAlignment		HorzLabelAlignment;
		public VAlignment		VertLabelAlignment;
		 
		[MarshalAsAttribute( UnmanagedType.Bool )]
		public bool				LabelIsTooltip;
		public double			LabelSizeFactorMultiplier;
	}
}
