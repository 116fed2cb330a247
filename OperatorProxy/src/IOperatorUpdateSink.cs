/*
 * Implemented by the chart; asks it to rebuild bars between two minute counts since 1900, with 0
 * for an open bound.
 */
using System.Runtime.InteropServices;

namespace OperatorProxy
{
	[GuidAttribute( "362CDA66-1131-4E0B-8812-192F5C5292EA" )]
	[ComVisibleAttribute( true )]
	[InterfaceType( ComInterfaceType.InterfaceIsIUnknown )]
	public interface IOperatorUpdateSink
	{
		void Rebuild( [ In ] int i_start, [ In ] int i_end );
	}
}
