/*
 * One plug-in found by the folder scan: its expression from QUAREVIAOperatorAttribute and the
 * assembly-qualified class name that Create accepts.
 */
using System.Runtime.InteropServices;

namespace OperatorProxy
{
	[StructLayout( LayoutKind.Sequential, CharSet = CharSet.Unicode )]
	[GuidAttribute( "B54A15DC-4EB1-4EAB-82BA-E3E9FA6002CE" )]
	[ComVisibleAttribute( true )]
	public struct UserOperatorInfo
	{
		[MarshalAs( UnmanagedType.BStr )]
		public string	Expression;
		[MarshalAs( UnmanagedType.BStr )]
		public string	ClassName;
	}
}
