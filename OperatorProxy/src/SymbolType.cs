/*
 * Marker shapes for symbol primitives, passed to the chart as their integer position in this list,
 * so the entries keep their order. None is what non-symbol primitives carry.
 */
using System.Runtime.InteropServices;

namespace OperatorProxy
{
	[ComVisibleAttribute( true )]
	public enum SymbolType
	{
		Dash,
		Cross,
		Plus,
		Dots,
		UpTirangle,
		DownTriangle,
		UpBigArrow,
		DownBigArrow,
		UpSquare,
		DownSquare,	
		UpDiamond,
		DownDiamond,
		LeftArrow,
		RightArrow,
		UpRightArrow,
		DownRightArrow,
		UpArrow,
		DownArrow,
		None,
		BigSquare,
		SmallSquare,
		BigDiamond,
		SmallDiamond,
		BigCircle,
		SmallCircle,
		LeftPosArrow,
		RightPosArrow,
		UpRightPosArrow,
		DownRightPosArrow,
		UpPosArrow,
		DownPosArrow,
		Line,
		LetterR,
	};
}
