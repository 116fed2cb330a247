/*
 * One name and value pair for an indicator, marshalled as BSTRs; Initialize turns an array of them
 * into the dictionary handed to the operator, where a repeated name throws.
 */
using System.Runtime.InteropServices;

namespace OperatorProxy
{
	[StructLayoutAttribute( LayoutKind.Sequential, CharSet = CharSet.Unicode )]
	[GuidAttribute( "2D99D127-6E7B-4839-8ABD-5930DB4C8475" )]
	[ComVisibleAttribute( true )]
	public struct OperatorParameter
	{
		[MarshalAs( UnmanagedType.BStr )]
		public string   Name;
		[MarshalAs( UnmanagedType.BStr )]
		public string   Value;

		public OperatorParameter( string name, string value )
		{
			Name	= name;
			Value	= value;
		}
	}
}
