/*
 * Vertical placement of a text primitive's label, passed through unchanged.
 */
using System.Runtime.InteropServices;

namespace OperatorProxy
{
	[ComVisibleAttribute( true )]
	public enum VAlignment
	{
		Default,
		Top,
		Bottom,
		Center,
		Invisible
	}
}
