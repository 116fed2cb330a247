/*
 * Scans one folder, not its subfolders, for libraries and reports every exported class that
 * implements IOperator and carries QUAREVIAOperatorAttribute. Each result pairs the class's
 * assembly-qualified name with the attribute's expression, and that name is what
 * OperatorProxy.Create later turns back into an indicator.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.AccessControl;

using QUAREVIA.Operators;

namespace OperatorProxy
{
	[ComVisible(true)]
	public sealed class UserOperatorsCollector : IUserOperatorsCollector
	{
		#region Public methods

		public void GetOperatorsInfo( string i_path, out UserOperatorInfo[] o_opInfoList )
		{
			// A missing folder leaves the result null, while an existing folder with no matching
			// classes yields an empty array.
			o_opInfoList = null;

			if( !Directory.Exists( i_path ) )
				return;

			List<UserOperatorInfo> resultOpInfoList = new List<UserOperatorInfo>();

			foreach( string fileName in Directory.EnumerateFiles( i_path, "*.dll", SearchOption.TopDirectoryOnly ) )
			{
				Type[] exportedTypes;
				try
				{
					exportedTypes = Assembly.LoadFrom( fileName ).GetExportedTypes();
				}
				catch( Exception )
				{
					// A file that cannot be loaded as an assembly, or whose types cannot be listed,
					// is skipped, and the scan goes on with the next one.
					continue;
				}

				foreach( Type opType in exportedTypes )
				{
					if( opType.IsClass && typeof( IOperator ).IsAssignableFrom( opType ) )
					{
						object[] opAttrs = opType.GetCustomAttributes( typeof( QUAREVIAOperatorAttribute ), false );
						if( opAttrs.Length > 0 )
						{
							QUAREVIAOperatorAttribute opAttr = (QUAREVIAOperatorAttribute)opAttrs[ 0 ];
							UserOperatorInfo opInfo = new UserOperatorInfo
							{
								ClassName	= opType.AssemblyQualifiedName
							,	Expression	= opAttr.Expression
							};

							resultOpInfoList.Add( opInfo );
						}
					}
				}
			}

			o_opInfoList = resultOpInfoList.ToArray();
		}

		#endregion
	}
}
