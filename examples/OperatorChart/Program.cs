/*
 * Plays the native chart for the operator proxy: scans the plugins folder, creates the operator
 * it finds with an update sink of its own, initializes it, feeds it a series of bars (one input
 * invalid), reads the outputs and the shapes, and saves, restores and resets its state.
 * OperatorChart.exe [PLUGIN-FOLDER] [LENGTH]
 */
using System;
using System.Globalization;
using System.IO;
using OperatorProxy;

namespace OperatorChart
{
	internal class UpdateSink : IOperatorUpdateSink
	{
		public void Rebuild( int i_start, int i_end )
		{
			Console.WriteLine( "chart: rebuild from minute {0} to minute {1} since 1900", i_start, i_end );
		}
	}

	internal static class Program
	{
		/// <summary>
		/// The chart's marker for a missing value.
		/// </summary>
		private const double InvalidValue = -2147483648.0;

		static int Main( string[] args )
		{
			string folder = args.Length > 0 ? args[ 0 ] : Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "plugins" );
			string length = args.Length > 1 ? args[ 1 ] : "3";

			UserOperatorInfo[] operators;
			new UserOperatorsCollector().GetOperatorsInfo( folder, out operators );
			if( operators == null )
			{
				Console.WriteLine( "no plug-in folder {0}", folder );
				return 1;
			}
			foreach( UserOperatorInfo info in operators )
				Console.WriteLine( "found {0}: {1}", info.Expression, info.ClassName );
			if( operators.Length == 0 )
			{
				Console.WriteLine( "no operators found in {0}", folder );
				return 1;
			}

			var proxy = new OperatorProxy.OperatorProxy();
			proxy.Create( operators[ 0 ].ClassName, new UpdateSink() );
			OperatorParameter[] parameters = { new OperatorParameter( "Length", length ), new OperatorParameter( "RebuildFrom", "2026-12-01T09:30:00" ) };
			int history = proxy.Initialize( 1, parameters.Length, parameters );
			Console.WriteLine( "initialized with Length {0}: {1} bars of history", length, history );

			double[] bars = { 10, 11, 12, 13, InvalidValue, 15, 16 };
			for( int i = 0; i < bars.Length; i++ )
			{
				calculate( proxy, bars[ i ] );
				if( i == 3 )
				{
					proxy.SaveState();
					Console.WriteLine( "state saved" );
				}
			}
			proxy.RestoreState();
			Console.WriteLine( "state restored" );
			calculate( proxy, 20 );
			proxy.ResetState();
			Console.WriteLine( "state reset" );
			calculate( proxy, 30 );
			proxy.Dispose();
			return 0;
		}

		private static void calculate( OperatorProxy.OperatorProxy i_proxy, double i_bar )
		{
			double[] outputs = new double[ 2 ];
			int primitivesCount = 0;
			i_proxy.Calculate( 1, new[] { i_bar }, outputs.Length, outputs, ref primitivesCount );
			Console.WriteLine( "bar {0}: average {1}, bars averaged {2}, {3} shapes", text( i_bar ), text( outputs[ 0 ] ), text( outputs[ 1 ] ), primitivesCount );

			// As the chart does: shapes are read only after a Calculate that reports some.
			if( primitivesCount == 0 )
				return;
			Primitive[] primitives = new Primitive[ primitivesCount ];
			i_proxy.GetCalculatedPrimitives( primitivesCount, primitives );
			foreach( Primitive p in primitives )
				Console.WriteLine( "  {0} {1} pt1=({2}, {3}) pt2=({4}, {5}) pen={6:X8}/{7}/{8} back={9:X8} text={10:X8} label='{11}'{12}",
					p.Type, p.Type == PrimitiveType.Symbol ? p.SymbolType.ToString() : "", p.Pt1.Time.BarOffset, text( p.Pt1.Value ),
					p.Pt2.Time.BarOffset, text( p.Pt2.Value ), p.Pen.Color, p.Pen.Style, p.Pen.Width, p.BackColor, p.TextColor, p.Label,
					p.LabelIsTooltip ? " (tooltip)" : "" );
		}

		private static string text( double i_value )
		{
			return i_value == InvalidValue ? "invalid" : i_value.ToString( "0.##", CultureInfo.InvariantCulture );
		}
	}
}
