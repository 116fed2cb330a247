/*
 * COM interface the chart calls on each indicator: Create, then Initialize, then Calculate for
 * each bar, with GetCalculatedPrimitives after any Calculate that reports shapes. Each
 * SizeParamIndex names the parameter that holds an array's length.
 */
using System;
using System.Runtime.InteropServices;

namespace OperatorProxy
{
	[GuidAttribute( "7124FE05-2FA1-4039-811C-58219B69AF77" )]
	[ComVisibleAttribute( true )]
	[InterfaceType( ComInterfaceType.InterfaceIsIUnknown )]
	public interface IOperatorProxy : IDisposable
	{
		void Create([ MarshalAs( UnmanagedType.BStr ), In ] string i_className
					, [ In ] IOperatorUpdateSink i_updateSink
		);
		int Initialize( [ In ] int i_inputsCount, [ In ] int i_paramsCount
						, [ In ] [ MarshalAs( UnmanagedType.LPArray, SizeParamIndex = 1 ) ] OperatorParameter[] i_params
		);

		void Calculate( [ In ] int i_inputsCount
						, [ In ][ MarshalAs( UnmanagedType.LPArray, SizeParamIndex = 0 ) ] double[] i_inputs
						, [ In ] int i_outputsCount
						, [ In ][ Out ] [ MarshalAs( UnmanagedType.LPArray, SizeParamIndex = 2 ) ] double[] io_outputs
						, [ In ][ Out ] ref int	o_primitivesCount
		);
		void GetCalculatedPrimitives( [ In ] int i_primitivesCount
									, [ In ][ Out ]
									  [ MarshalAs( UnmanagedType.LPArray, SizeParamIndex = 0 ) ] Primitive[] o_primitives
		);

		void SaveState();

		void RestoreState();

		void ResetState();

		/// <summary>
		/// Redeclared so that Dispose sits in this interface's own COM method table, which does not
		/// take in members inherited from IDisposable.
		/// </summary>
		new void Dispose();
	}
}
