/*
 * Shape kinds passed to the chart as integers, so their order matters.
 */
using System.Runtime.InteropServices;

namespace OperatorProxy
{
	[ComVisibleAttribute( true )]
	public enum PrimitiveType
	{
		Segment,   
		Line,    
		Ray, 
		ReverseRay,       
		Rectangle,   
		Ellipse,   
		Text,
		Symbol
	}
}
