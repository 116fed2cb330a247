/*
 * Wraps one indicator plug-in for the native chart. Create builds the operator from a class name,
 * Initialize passes it its parameters and sizes the input history, and Calculate feeds it one bar
 * at a time and collects its outputs and drawn shapes. GetCalculatedPrimitives turns those shapes
 * into flat Primitive structures, and the state calls save, restore or reset the history and user
 * data. Redraw requests the operator makes through IBarsRebuilder are forwarded to the chart's
 * update sink.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

using QUAREVIA.Operators;
using QUAREVIA.Operators.Primitives;

namespace OperatorProxy
{
	[ComVisibleAttribute( true )]
	public class OperatorProxy : IOperatorProxy, IBarsRebuilder
	{
		#region Public methods

		public void Create( string i_className, IOperatorUpdateSink i_updateSink )
		{
			if( _operator != null )
			{
				if( _operator is IDisposable)
					( (IDisposable)_operator ).Dispose();

				_operator		= null;
				_state			= null;
				_updateSink		= null;
				_fillInvalids	= false;
			}

			// The handler is attached only while the type is resolved. It answers with an assembly
			// already loaded in this domain whose full name matches, so the name can resolve even
			// when normal probing does not find the library.
			AppDomain.CurrentDomain.AssemblyResolve += onResolveOperatorAssembly;

			try
			{
				Type type = Type.GetType( i_className );
				// An unknown type, or one that does not implement IOperator, leaves _operator
				// null, and Initialize and Calculate then throw.
				if( type != null )
					_operator = Activator.CreateInstance( type ) as IOperator;
			}
			finally
			{
				AppDomain.CurrentDomain.AssemblyResolve -= onResolveOperatorAssembly;
			}

			if( _operator != null )
			{
				object[] opAttrs = _operator.GetType().GetCustomAttributes( typeof( QUAREVIAOperatorAttribute ), false );
				if( opAttrs.Length > 0 )
				{
					QUAREVIAOperatorAttribute opAttr = (QUAREVIAOperatorAttribute)opAttrs[ 0 ];
					_fillInvalids = opAttr.FillInvalids;
				}
			}

			_updateSink		= i_updateSink;
		}

		/// <summary>
		/// The operator returns how many past bars it needs, and each input gets a queue of that
		/// size. Earlier history and user data go with the old state. A repeated parameter name
		/// throws from Dictionary.Add.
		/// </summary>
		public int Initialize( int i_inputsCount, int i_paramsCount, OperatorParameter[] i_params )
		{
			if( _operator == null )
				throw new NullReferenceException();

			Dictionary<string, string> paramList = new Dictionary<string, string>( i_params.Length );
			foreach( OperatorParameter param in i_params )
				paramList.Add( param.Name, param.Value );

			int extraStepsCount = _operator.Initialize( paramList, this );
			_state = new OperatorState( i_inputsCount, extraStepsCount, _fillInvalids );
			return extraStepsCount;
		}

		public void Calculate( int i_inputsCount, double[] i_inputs, int i_outputsCount, double[] io_outputs,
									ref int o_primitivesCount )
		{
			if( _operator == null )
				throw new NullReferenceException();

			// AddInput returns true only once the first input's queue holds the full history;
			// until then every output is InvalidValue and no shapes are reported.
			if( _state.AddInput( i_inputs ) )
			{
				_primitives.Clear();
				_operator.Calculate( _state.Inputs, io_outputs, ref _state.UserData, _primitives );
				for( int i = 0; i < io_outputs.Length; i++ )
				{
					// NaN from the operator becomes InvalidValue, the same marker used for missing
					// inputs.
					if( double.IsNaN( io_outputs[i] ) )
						io_outputs[i] = Constants.InvalidValue;
				}
		
				o_primitivesCount = _primitives.Count;
			}
			else
			{
				for( int i = 0; i < io_outputs.Length; i++ )
					io_outputs[i] = Constants.InvalidValue;
				o_primitivesCount = 0;
			}
		}

		/// <summary>
		/// Called after Calculate with the reported count and an array of that size; a different
		/// count throws. Shapes are matched by exact runtime type, so any other type, a derived one
		/// included, leaves its slot as it was passed in.
		/// </summary>
		public void GetCalculatedPrimitives( int i_primitivesCount, Primitive[] o_primitives )
		{
			if( i_primitivesCount != _primitives.Count )
				throw new ArgumentException( @"Unexpected primitive count", nameof(i_primitivesCount) );

			for( int i = 0; i < i_primitivesCount; i++ )
			{
				Type primType = _primitives[i].GetType();

				if( primType == typeof( SymbolPrimitive ) )
					o_primitives[i] = convertSymbolPrimitive( (SymbolPrimitive)_primitives[i] );

				else if( primType == typeof( BorderPrimitive ) )
					o_primitives[i] = convertBorderPrimitive( (BorderPrimitive)_primitives[i] );

				else if( primType == typeof( TextPrimitive ) )
					o_primitives[i] = convertTextPrimitive( (TextPrimitive)_primitives[i] );

				else if( primType == typeof( LinePrimitive ) )
					o_primitives[i] = convertLinePrimitive( (LinePrimitive)_primitives[i] );
			}
		}

		public void SaveState()
		{
			if( _state != null )
				_state.SaveState();
		}

		public void RestoreState()
		{
			if( _state != null )
				_state.RestoreState();
		}

		public void ResetState()
		{
			if( _state != null )
				_state.ResetState();
		}

		public void Dispose()
		{
			if( _operator != null )
			{
				if( _operator is IDisposable )
					( (IDisposable)_operator ).Dispose();
				_operator = null;
			}
			_state = null;
			_updateSink = null;
		}

		#endregion

		#region IBarsRebuilder members

		/// <summary>
		/// Both bounds are 0, the value RebuildRange sends for any bound that is open or outside
		/// 1900 to 3000.
		/// </summary>
		void IBarsRebuilder.RebuildAll()
		{
			if( _updateSink != null )
				_updateSink.Rebuild( 0, 0 );
		}

		void IBarsRebuilder.RebuildRange( DateTime startTime, DateTime endTime )
		{
			if( _updateSink != null )
			{
				// Bounds are minutes since 1 January 1900. The start is truncated and the end
				// rounded up, so partial minutes stay inside the range; for example, 00:01:30 on
				// that day gives a start of 1 and an end of 2. Capping at year 3000 keeps the
				// count near 578 million, within int range.
				int	startMinute = ( 
					startTime != DateTime.MinValue && startTime >= _year1900 && startTime <= _year3000) ? 
					(int)( startTime - _year1900 ).TotalMinutes : 0;

				int endMinute = ( endTime != DateTime.MaxValue && endTime >= _year1900 && endTime <= _year3000) ? 
					(int)Math.Ceiling( ( endTime - _year1900 ).TotalMinutes ) : 0;

				_updateSink.Rebuild( startMinute, endMinute );
			}
		}

		#endregion 

		#region Private methods

		private static readonly DateTime _year1900 = new DateTime( 1900, 1, 1 );
		private static readonly DateTime _year3000 = new DateTime( 3000, 1, 1 );

		private static Assembly onResolveOperatorAssembly( object sender, ResolveEventArgs e )
		{
			return AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault( asm => asm.FullName == e.Name );

		}

		/// <summary>
		/// Puts R in the low byte, then G, then B, with 255 minus alpha in the top byte, so an
		/// opaque color has a top byte of 0 as in a Windows COLORREF. For example, opaque pure red
		/// becomes 0x000000FF. Color.Empty maps to 0xFFFFFFFF instead.
		/// </summary>
		private static uint convertColor( Color i_color )
		{
			if( i_color == Color.Empty )
				return _emptyColorref;

			return (uint)( ( 255 - i_color.A ) << 24 | i_color.B << 16 | i_color.G << 8 | i_color.R );
		}

		/// <summary>
		/// A missing position or time becomes an all-zero time, and a missing or NaN value becomes
		/// InvalidValue. Minutes since 1900 are truncated, and MsecInMinute takes the seconds and
		/// milliseconds of the bar time within its minute.
		/// </summary>
		private static ChartPosition convertChartPosition( QUAREVIA.Operators.Primitives.ChartPosition i_pos )
		{
			if( i_pos == null )
				return new ChartPosition( new ChartTime(), Constants.InvalidValue );

			return new ChartPosition
			{
				Time = i_pos.Time != null ? new ChartTime
				{
					MinuteSince1900 = i_pos.Time.BarTime == DateTime.MinValue
						? 0
						: (int)(i_pos.Time.BarTime - _year1900).TotalMinutes
					,
					MsecInMinute	= i_pos.Time.BarTime.Second * 1000 + i_pos.Time.BarTime.Millisecond
					,
					IndexInMinute	= i_pos.Time.BarIndex
					,
					BarOffset		= i_pos.Time.BarOffset
				} : new ChartTime(),

				Value = double.IsNaN( i_pos.Value ) ? Constants.InvalidValue : i_pos.Value
			};
		}

		/// <summary>
		/// A symbol uses its one color for both outline and fill, leaves Pt2 without a value, and
		/// flags a non-empty tooltip as one.
		/// </summary>
		private static Primitive convertSymbolPrimitive( SymbolPrimitive primitive )
		{
			uint	color = convertColor( primitive.Color );

			return new Primitive
			{
				Type					= PrimitiveType.Symbol
			,	SymbolType				= primitive.SymbolType
			,	SymbolSizeFactor		= primitive.SizeFactor
			,	Pt1						= convertChartPosition( primitive.Position )
			,	Pt2						= new ChartPosition( new ChartTime(), Constants.InvalidValue )
			,	Pen						= new PrimitivePen( color, PS_SOLID )
			,	BackColor				= color
			,	Label					= primitive.Tooltip
			,	LabelIsTooltip			= !String.IsNullOrEmpty( primitive.Tooltip )
			,	TextColor				= _emptyColorref
			,	Padding					= 0.0
			,	HorzLabelAlignment		= HAlignment.Default
			,	VertLabelAlignment		= VAlignment.Default
			,	LabelSizeFactorMultiplier = 1.0
			};
		}

		/// <summary>
		/// Any border type other than Rectangle is drawn as an ellipse; without a pen, the outline
		/// gets style PS_NULL and width 0.
		/// </summary>
		private static Primitive convertBorderPrimitive( BorderPrimitive primitive )
		{
			return new Primitive
			{
				Type					= primitive.BorderType == BorderPrimitiveType.Rectangle 
											? PrimitiveType.Rectangle : PrimitiveType.Ellipse
			,	SymbolType				= SymbolType.None
			,	SymbolSizeFactor		= 0
			,	Pt1						= convertChartPosition( primitive.Point1 )
			,	Pt2						= convertChartPosition( primitive.Point2 )
			,	Pen						= primitive.Pen != null ? new PrimitivePen( convertColor( primitive.Pen.Color )
												, primitive.Pen.Style, primitive.Pen.Width ) : new PrimitivePen( 0, PS_NULL, 0.0 )
			,	BackColor				= convertColor( primitive.BackgroundColor )
			,	Label					= primitive.Tooltip
			,	LabelIsTooltip			= !String.IsNullOrEmpty( primitive.Tooltip )
			,	TextColor				= _emptyColorref
			,	Padding					= 0.0
			,	HorzLabelAlignment		= HAlignment.Default
			,	VertLabelAlignment		= VAlignment.Default
			,	LabelSizeFactorMultiplier = 1.0
			};
		}

		/// <summary>
		/// Only text carries a text color, padding, alignments and a size multiplier; an empty
		/// border color sets the border style to PS_NULL.
		/// </summary>
		private static Primitive convertTextPrimitive( TextPrimitive primitive )
		{
			return new Primitive
			{
				Type					= PrimitiveType.Text
			,	SymbolType				= SymbolType.None
			,	SymbolSizeFactor		= 0
			,	Pt1						= convertChartPosition( primitive.Point )
			,	Pt2						= new ChartPosition( new ChartTime(), Constants.InvalidValue )
			,	Pen						= new PrimitivePen( convertColor( primitive.BorderColor ), primitive.BorderColor.IsEmpty ? PS_NULL : PS_SOLID
												, primitive.BorderWidth )
			,	BackColor				= convertColor( primitive.BackgroundColor )
			,	Label					= primitive.Text
			,	LabelIsTooltip			= false
			,	TextColor				= convertColor( primitive.TextColor )
			,	Padding					= primitive.Padding
			,	HorzLabelAlignment		= primitive.HorizontalAlignment
			,	VertLabelAlignment		= primitive.VerticalAlignment
			,	LabelSizeFactorMultiplier = primitive.SizeFactorMultiplier
			};
		}

		private static Primitive convertLinePrimitive( LinePrimitive primitive )
		{
			// Which ends are bounded picks the type: both give a segment, only Point1 a ray, only
			// Point2 a reverse ray, and neither an unbounded line.
			PrimitiveType primType;
			if( primitive.EndsInPoint1 )
				primType = primitive.EndsInPoint2 ? PrimitiveType.Segment : PrimitiveType.Ray;
			else
				primType = primitive.EndsInPoint2 ? PrimitiveType.ReverseRay : PrimitiveType.Line;

			return new Primitive
			{
				Type					= primType
			,	SymbolType				= SymbolType.None
			,	SymbolSizeFactor		= 0
			,	Pt1						= convertChartPosition( primitive.Point1 )
			,	Pt2						= convertChartPosition( primitive.Point2 )
			,	Pen						= new PrimitivePen( convertColor( primitive.Pen.Color ), primitive.Pen.Style, primitive.Pen.Width )
			,	BackColor				= _emptyColorref
			,	Label					= primitive.Tooltip
			,	LabelIsTooltip			= !String.IsNullOrEmpty( primitive.Tooltip )
			,	TextColor				= _emptyColorref
			,	Padding					= 0.0
			,	HorzLabelAlignment		= HAlignment.Default
			,	VertLabelAlignment		= VAlignment.Default
			,	LabelSizeFactorMultiplier = 1.0
			};
		}

		#endregion 

		#region Private data

		/// <summary>
		/// PS_ values are Windows GDI pen styles for PrimitivePen.Style; BS_ values are the GDI
		/// solid and null brush styles.
		/// </summary>
		private const int		PS_SOLID		= 0;
		private const int		PS_NULL			= 5;
		private const int		BS_SOLID		= 0;
		private const int		BS_NULL			= 1;
		/// <summary>
		/// Marks no color; it is used for Color.Empty and wherever a shape has no fill or text
		/// color.
		/// </summary>
		private const uint		_emptyColorref	= 0xFFFFFFFF;

		private IOperator				_operator;
		private IOperatorUpdateSink		_updateSink;
		private OperatorState			_state;
		private bool					_fillInvalids;

		#endregion

		/// <summary>
		/// Filled by the operator during Calculate and read by GetCalculatedPrimitives until the
		/// next Calculate reaches the operator.
		/// </summary>
		private List< object >	_primitives = new List< object >( 0 );
	}
}
