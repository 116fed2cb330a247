/*
 * Horizontal placement of a text primitive's label, passed through unchanged.
 */
using System.Runtime.InteropServices;

namespace OperatorProxy
{
	[ComVisibleAttribute( true )]
	public enum HAlignment
	{
		Default,
		Left,
		Right,
		Center,
		Invisible
	}
}
