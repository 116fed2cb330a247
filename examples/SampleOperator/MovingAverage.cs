/*
 * A sample indicator plug-in: the moving average of its input over Length bars, with the count of
 * bars it averaged as its user data. It draws the window's last value as a symbol, the line from
 * the window's first value to its last, a border around the window's range and the average as
 * text. Given RebuildFrom (a date), it asks the chart to rebuild from then on; an invalid input
 * makes it ask for a full rebuild.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using HAlignment = OperatorProxy.HAlignment;
using SymbolType = OperatorProxy.SymbolType;
using VAlignment = OperatorProxy.VAlignment;
using QUAREVIA.Operators;
using QUAREVIA.Operators.Primitives;

namespace SampleOperator
{
	[QUAREVIAOperator( "MA(Input, Length)" )]
	public class MovingAverage : IOperator
	{
		public int Initialize( Dictionary< string, string > i_parameters, IBarsRebuilder i_barsRebuilder )
		{
			string value;
			_length = i_parameters.TryGetValue( "Length", out value ) ? int.Parse( value, CultureInfo.InvariantCulture ) : 3;
			_rebuilder = i_barsRebuilder;
			if( i_parameters.TryGetValue( "RebuildFrom", out value ) )
				_rebuilder.RebuildRange( DateTime.Parse( value, CultureInfo.InvariantCulture ), DateTime.MaxValue );
			return _length;
		}

		public void Calculate( IList< double >[] i_inputs, double[] io_outputs, ref IDeepCloneable io_userData, List< object > o_primitives )
		{
			IList< double > window = i_inputs[ 0 ];
			if( window.Any( double.IsNaN ) )
			{
				for( int i = 0; i < io_outputs.Length; i++ )
					io_outputs[ i ] = double.NaN;
				_rebuilder.RebuildAll();
				return;
			}

			BarCounter counter = (BarCounter)( io_userData ?? ( io_userData = new BarCounter() ) );
			counter.Bars++;
			double average = window.Average();
			double last = window[ window.Count - 1 ];
			io_outputs[ 0 ] = average;
			if( io_outputs.Length > 1 )
				io_outputs[ 1 ] = counter.Bars;

			ChartPosition first = position( 1 - window.Count, window[ 0 ] );
			ChartPosition current = position( 0, last );
			o_primitives.Add( new SymbolPrimitive
			{
				SymbolType	= last >= average ? SymbolType.UpArrow : SymbolType.DownArrow,
				SizeFactor	= 2,
				Position	= current,
				Color		= last >= average ? Color.Green : Color.Red,
				Tooltip		= "Last " + last.ToString( CultureInfo.InvariantCulture )
			} );
			o_primitives.Add( new LinePrimitive
			{
				Point1			= first,
				Point2			= current,
				EndsInPoint1	= true,
				EndsInPoint2	= true,
				Pen				= new PrimitivePen { Color = Color.Blue, Style = 0, Width = 2 }
			} );
			o_primitives.Add( new BorderPrimitive
			{
				BorderType		= BorderPrimitiveType.Rectangle,
				Point1			= position( 1 - window.Count, window.Max() ),
				Point2			= position( 0, window.Min() ),
				Pen				= new PrimitivePen { Color = Color.Gray, Style = 1 },
				BackgroundColor	= Color.FromArgb( 64, Color.Yellow )
			} );
			o_primitives.Add( new TextPrimitive
			{
				Point				= position( 0, average ),
				Text				= "MA " + average.ToString( "0.00", CultureInfo.InvariantCulture ),
				TextColor			= Color.Black,
				HorizontalAlignment	= HAlignment.Right,
				VerticalAlignment	= VAlignment.Center
			} );
		}

		private static ChartPosition position( int i_barOffset, double i_value )
		{
			return new ChartPosition { Time = new ChartTime { BarOffset = i_barOffset }, Value = i_value };
		}

		private int				_length;
		private IBarsRebuilder	_rebuilder;
	}

	public class BarCounter : IDeepCloneable
	{
		public int Bars;

		public object DeepClone()
		{
			return new BarCounter { Bars = Bars };
		}
	}
}
