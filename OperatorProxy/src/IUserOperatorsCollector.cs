/*
 * COM entry point for the plug-in folder scan; the out array is null when the folder does not
 * exist.
 */
using System.Runtime.InteropServices;

namespace OperatorProxy
{
	[GuidAttribute( "7F77B5ED-1B9C-45FA-90E3-E5EEC6EFCC0D" )]
	[ComVisibleAttribute( true )]
	[InterfaceType( ComInterfaceType.InterfaceIsIUnknown )]
	public interface IUserOperatorsCollector
	{
		void GetOperatorsInfo( [ In ] string i_path, out UserOperatorInfo[] o_opInfoList );
	}
}
