/*
 * The operator proxy as the chart calls it: the plug-in folder scan, creating, initializing and
 * calculating an operator, its shapes, its state and its rebuild requests; then the history queue
 * that the proxy keeps for each input.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using OperatorProxy;
using QUAREVIA.Operators;
using QUAREVIA.Operators.Primitives;
using Xunit;

namespace OperatorProxy.Tests
{
	using ChartPosition = QUAREVIA.Operators.Primitives.ChartPosition;
	using ChartTime = QUAREVIA.Operators.Primitives.ChartTime;
	using PrimitivePen = QUAREVIA.Operators.Primitives.PrimitivePen;

	/// <summary>
	/// Two test operators run behind the proxy. SumOperator writes the sum of its input window and
	/// the number of bars it has been called for, and keeps that count in a Counter that it stores
	/// through the ref user data; the proxy hands the same object back on every call. Its static
	/// fields record what it saw and are shared by all proxies and tests, so tests that set Draw
	/// reset it afterwards. Every test follows the order Create, Initialize, Calculate, and
	/// GetCalculatedPrimitives comes after a Calculate.
	/// </summary>
	public class Counter : IDeepCloneable
	{
		public int Bars;

		public object DeepClone()
		{
			return new Counter { Bars = Bars };
		}
	}

	/// <summary>
	/// Outputs the sum of its window and the count of bars it calculated, draws what Draw holds,
	/// and keeps the window it last saw and the rebuilder it was given.
	/// </summary>
	[QUAREVIAOperator( "Sum(Input, History)" )]
	public class SumOperator : IOperator
	{
		/// <summary>
		/// Copied into the primitives list on every Calculate.
		/// </summary>
		public static List< object > Draw = new List< object >();
		/// <summary>
		/// The window passed to the most recent Calculate, oldest value first.
		/// </summary>
		public static double[] LastWindow;
		/// <summary>
		/// The rebuilder from the most recent Initialize, which tests call directly.
		/// </summary>
		public static IBarsRebuilder Rebuilder;

		public int Initialize( Dictionary< string, string > i_parameters, IBarsRebuilder i_barsRebuilder )
		{
			Rebuilder = i_barsRebuilder;
			// The return value sets how many values of history the proxy keeps for each input; a
			// missing History key makes the dictionary lookup throw.
			return int.Parse( i_parameters[ "History" ] );
		}

		public void Calculate( IList< double >[] i_inputs, double[] io_outputs, ref IDeepCloneable io_userData, List< object > o_primitives )
		{
			LastWindow = i_inputs[ 0 ].ToArray();
			// The first call creates the counter and stores it through the ref, so later calls
			// find it already set.
			Counter counter = (Counter)( io_userData ?? ( io_userData = new Counter() ) );
			counter.Bars++;
			io_outputs[ 0 ] = LastWindow.Sum();
			io_outputs[ 1 ] = counter.Bars;
			o_primitives.AddRange( Draw );
		}
	}

	/// <summary>
	/// FillInvalids asks the proxy to replace invalid inputs with the last value before them;
	/// everything else is SumOperator's behaviour.
	/// </summary>
	[QUAREVIAOperator( "Filled(Input)", FillInvalids = true )]
	public class FillingOperator : SumOperator
	{
	}

	public class OperatorProxyTests
	{
		/// <summary>
		/// The value the proxy writes for outputs it has no result for and accepts as a missing
		/// input, equal to int.MinValue.
		/// </summary>
		private const double Invalid = -2147483648.0;

		private static OperatorProxy create( Type i_type, int i_history, IOperatorUpdateSink i_sink = null )
		{
			var proxy = new OperatorProxy();
			proxy.Create( i_type.AssemblyQualifiedName, i_sink );
			// History sets the window length, so the operator is first called on the bar that
			// fills it.
			proxy.Initialize( 1, 1, new[] { new OperatorParameter( "History", i_history.ToString() ) } );
			return proxy;
		}

		private static double[] calculate( OperatorProxy i_proxy, double i_input, out int o_primitivesCount )
		{
			double[] outputs = new double[ 2 ];
			o_primitivesCount = 0;
			// One input value and two output slots go in; the proxy writes the number of
			// primitives drawn into the ref argument.
			i_proxy.Calculate( 1, new[] { i_input }, 2, outputs, ref o_primitivesCount );
			return outputs;
		}

		private static double[] calculate( OperatorProxy i_proxy, double i_input )
		{
			int count;
			return calculate( i_proxy, i_input, out count );
		}

		[Fact]
		public void TheScanListsThePlugInOperatorsOfAFolder()
		{
			string folder = Directory.CreateDirectory( Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString() ) ).FullName;
			File.Copy( typeof( SampleOperator.MovingAverage ).Assembly.Location, Path.Combine( folder, "SampleOperator.dll" ) );
			// A text file with a .dll name, next to one real operator library.
			File.WriteAllText( Path.Combine( folder, "notes.dll" ), "not an assembly" );
			// A library whose class derives from one in a library that is not there.
			AssemblyBuilder absent = AppDomain.CurrentDomain.DefineDynamicAssembly( new AssemblyName( "Absent" ), AssemblyBuilderAccess.Save, folder );
			TypeBuilder baseType = absent.DefineDynamicModule( "Absent", "Absent.dll" ).DefineType( "Base", TypeAttributes.Public );
			baseType.CreateType();
			AssemblyBuilder orphan = AppDomain.CurrentDomain.DefineDynamicAssembly( new AssemblyName( "Orphan" ), AssemblyBuilderAccess.Save, folder );
			// Orphan.dll is saved but Absent.dll is not, so loading Derived cannot find its base
			// type.
			orphan.DefineDynamicModule( "Orphan", "Orphan.dll" ).DefineType( "Derived", TypeAttributes.Public, baseType ).CreateType();
			orphan.Save( "Orphan.dll" );
			UserOperatorInfo[] found;

			new UserOperatorsCollector().GetOperatorsInfo( folder, out found );

			// Both broken libraries are skipped without failing the scan, and only the sample
			// moving average is listed, under its assembly-qualified name.
			Assert.Equal( "MA(Input, Length)", found.Single().Expression );
			Assert.Equal( typeof( SampleOperator.MovingAverage ).AssemblyQualifiedName, found.Single().ClassName );
			new UserOperatorsCollector().GetOperatorsInfo( Path.Combine( folder, "missing" ), out found );
			// A folder that does not exist gives a null result rather than an empty array.
			Assert.Null( found );
			Directory.Delete( folder, true );
		}

		[Fact]
		public void AnOperatorIsCreatedInitializedAndCalculated()
		{
			SumOperator.Draw.Clear();
			OperatorProxy proxy = create( typeof( SumOperator ), 2 );

			// With a window of 2 the first bar cannot fill it, so both outputs are Invalid and the
			// operator is not called; it first runs on bar two.
			Assert.Equal( new[] { Invalid, Invalid }, calculate( proxy, 1 ) );
			// The window is 1, 2, so the sum is 3 on the first counted bar; the next bar gives 2 +
			// 3 = 5 and a count of 2.
			Assert.Equal( new[] { 3.0, 1 }, calculate( proxy, 2 ) );
			Assert.Equal( new[] { 5.0, 2 }, calculate( proxy, 3 ) );
			// The operator still runs, receives NaN in place of the Invalid input, and its NaN sum
			// comes back out as Invalid.
			Assert.Equal( new[] { Invalid, 3 }, calculate( proxy, Invalid ) );
			Assert.True( double.IsNaN( SumOperator.LastWindow[ 1 ] ) );
		}

		[Fact]
		public void InitializeRefusesARepeatedParameterAndNeedsACreatedOperator()
		{
			var proxy = new OperatorProxy();
			proxy.Create( typeof( SumOperator ).AssemblyQualifiedName, null );
			// Two parameters with the same name throw ArgumentException.
			Assert.Throws< ArgumentException >( () => proxy.Initialize( 1, 2, new[] { new OperatorParameter( "History", "1" ), new OperatorParameter( "History", "2" ) } ) );

			proxy.Create( "NoSuch.Operator, NoSuchAssembly", null );
			// Create does not throw for a type that cannot be found; the failure only shows when
			// Initialize is called.
			Assert.Throws< NullReferenceException >( () => proxy.Initialize( 1, 0, new OperatorParameter[ 0 ] ) );
		}

		[Fact]
		public void InvalidInputsAreFilledFromTheLastValueWhenTheOperatorAsks()
		{
			OperatorProxy proxy = create( typeof( FillingOperator ), 2 );

			calculate( proxy, Invalid );
			calculate( proxy, 4 );
			// The operator has run only once so far and sees 4, 4: the trailing Invalid was filled
			// from the 4 before it, giving a sum of 8.
			Assert.Equal( new[] { 8.0, 1 }, calculate( proxy, Invalid ) );
			Assert.Equal( new[] { 4.0, 4.0 }, SumOperator.LastWindow );
		}

		[Fact]
		public void ShapesAreConvertedToPrimitives()
		{
			// 00:02:30.250 on the first day of 1900 gives minute 2 since 1900 and 30250
			// milliseconds into that minute, as checked below.
			var time = new ChartTime { BarTime = new DateTime( 1900, 1, 1, 0, 2, 30, 250 ), BarIndex = 3, BarOffset = -1 };
			var point = new ChartPosition { Time = time, Value = 7 };
			SumOperator.Draw = new List< object >
			{
				new SymbolPrimitive { SymbolType = SymbolType.UpArrow, SizeFactor = 2, Position = point, Color = Color.FromArgb( 128, 1, 2, 3 ), Tooltip = "tip" },
				new BorderPrimitive { BorderType = BorderPrimitiveType.Ellipse, Point1 = null, Point2 = new ChartPosition { Value = double.NaN }, BackgroundColor = Color.Empty },
				new TextPrimitive { Point = point, Text = "t", TextColor = Color.Red, BorderColor = Color.Empty, BorderWidth = 2, HorizontalAlignment = HAlignment.Center, VerticalAlignment = VAlignment.Top },
				new LinePrimitive { EndsInPoint1 = true, EndsInPoint2 = true, Pen = new PrimitivePen { Color = Color.Blue, Style = 2, Width = 3 } },
				new LinePrimitive { EndsInPoint1 = true, Pen = new PrimitivePen() },
				new LinePrimitive { EndsInPoint2 = true, Pen = new PrimitivePen() },
				new LinePrimitive { Pen = new PrimitivePen() },
				"not a shape"
			};
			OperatorProxy proxy = create( typeof( SumOperator ), 1 );
			int count;
			calculate( proxy, 1, out count );
			Primitive[] primitives = new Primitive[ count ];
			// Slot 7 matches the string in Draw; it still counts toward the total, but no
			// primitive is written for it.
			primitives[ 7 ].Label = "untouched";
			proxy.GetCalculatedPrimitives( count, primitives );
			SumOperator.Draw = new List< object >();

			Primitive symbol = primitives[ 0 ];
			Assert.Equal( PrimitiveType.Symbol, symbol.Type );
			// ARGB 128, 1, 2, 3 becomes 0x7F030201: red lands in the low byte, blue in the third,
			// and the alpha byte is 255 - 128 = 127.
			Assert.Equal( 0x7F030201u, symbol.BackColor );
			Assert.Equal( new[] { 2, 3, 30250, -1 }, new[] { symbol.Pt1.Time.MinuteSince1900, symbol.Pt1.Time.IndexInMinute, symbol.Pt1.Time.MsecInMinute, symbol.Pt1.Time.BarOffset } );
			Assert.True( symbol.LabelIsTooltip );
			Primitive border = primitives[ 1 ];
			Assert.Equal( PrimitiveType.Ellipse, border.Type );
			// A missing point and a NaN value both come out as Invalid.
			Assert.Equal( new[] { Invalid, Invalid }, new[] { border.Pt1.Value, border.Pt2.Value } );
			Assert.Equal( new[] { 5, 0 }, new[] { border.Pen.Style, (int)border.Pen.Width } );
			// Color.Empty becomes 0xFFFFFFFF.
			Assert.Equal( 0xFFFFFFFFu, border.BackColor );
			Primitive text = primitives[ 2 ];
			// Red becomes 0x000000FF: full alpha turns into 0 and red takes the low byte.
			Assert.Equal( new object[] { PrimitiveType.Text, 5, 0x000000FFu, HAlignment.Center, VAlignment.Top }, new object[] { text.Type, text.Pen.Style, text.TextColor, text.HorzLabelAlignment, text.VertLabelAlignment } );
			Assert.Equal( new object[] { 0x00FF0000u, 2, 3.0 }, new object[] { primitives[ 3 ].Pen.Color, primitives[ 3 ].Pen.Style, primitives[ 3 ].Pen.Width } );
			// The line type follows the end flags: both ends give Segment, only point 1 gives Ray,
			// only point 2 gives ReverseRay, and neither gives Line.
			Assert.Equal( new[] { PrimitiveType.Segment, PrimitiveType.Ray, PrimitiveType.ReverseRay, PrimitiveType.Line }, primitives.Skip( 3 ).Take( 4 ).Select( p => p.Type ).ToArray() );
			Assert.Equal( "untouched", primitives[ 7 ].Label );
			// A count smaller than the number of primitives computed is refused.
			Assert.Throws< ArgumentException >( () => proxy.GetCalculatedPrimitives( count - 1, primitives ) );
		}

		[Fact]
		public void StateIsSavedRestoredAndReset()
		{
			OperatorProxy proxy = create( typeof( SumOperator ), 2 );
			calculate( proxy, 1 );
			calculate( proxy, 2 );
			// The saved state holds the window 1, 2 and a counter of 1.
			proxy.SaveState();
			calculate( proxy, 10 );
			calculate( proxy, 20 );

			proxy.RestoreState();
			// After the restore the window is 2, 3 and the counter moves from 1 to 2, so the bars
			// 10 and 20 no longer count.
			Assert.Equal( new[] { 5.0, 2 }, calculate( proxy, 3 ) );

			proxy.ResetState();
			// Resetting empties the window, so this bar gives Invalid again, and it also drops the
			// counter, so the next bar gives 4 + 5 = 9 with a count of 1.
			Assert.Equal( new[] { Invalid, Invalid }, calculate( proxy, 4 ) );
			Assert.Equal( new[] { 9.0, 1 }, calculate( proxy, 5 ) );
		}

		private class Sink : IOperatorUpdateSink
		{
			public readonly List< int[] > Rebuilds = new List< int[] >();

			public void Rebuild( int i_start, int i_end )
			{
				Rebuilds.Add( new[] { i_start, i_end } );
			}
		}

		[Fact]
		public void RebuildRequestsReachTheSinkAsMinutesSince1900()
		{
			var sink = new Sink();
			// The sink passed to Create is what the rebuilder handed to the operator reports to.
			create( typeof( SumOperator ), 1, sink );
			DateTime time = new DateTime( 1900, 1, 1, 0, 1, 30 );

			SumOperator.Rebuilder.RebuildAll();
			SumOperator.Rebuilder.RebuildRange( time, time );
			SumOperator.Rebuilder.RebuildRange( DateTime.MinValue, DateTime.MaxValue );
			SumOperator.Rebuilder.RebuildRange( new DateTime( 1899, 12, 31 ), new DateTime( 3000, 1, 2 ) );

			// RebuildAll gives (0, 0). 00:01:30 gives start minute 1 and end minute 2, since the
			// end is rounded up to the next minute. The full DateTime range and a range starting
			// before 1900 both give (0, 0), the same as RebuildAll.
			Assert.Equal( new[] { new[] { 0, 0 }, new[] { 1, 2 }, new[] { 0, 0 }, new[] { 0, 0 } }, sink.Rebuilds );
		}
	}
}
