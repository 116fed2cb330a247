/*
 * The shapes an operator draws, added to the primitives list of Calculate: a symbol at a point, a
 * rectangle or ellipse border, a text label and a line whose ends may be bounded. Points are chart
 * positions: a bar time and a value.
 */
using System;
using System.Drawing;
using OperatorProxy;

namespace QUAREVIA.Operators.Primitives
{
	public class ChartTime
	{
		public DateTime	BarTime { get; set; }

		/// <summary>
		/// The bar's index within its minute.
		/// </summary>
		public int		BarIndex { get; set; }

		/// <summary>
		/// How many bars to the right of BarTime's bar the point lies.
		/// </summary>
		public int		BarOffset { get; set; }
	}

	public class ChartPosition
	{
		public ChartTime	Time { get; set; }

		public double		Value { get; set; }
	}

	public class PrimitivePen
	{
		public Color	Color { get; set; }

		/// <summary>
		/// A Windows GDI pen style: 0 solid, 1 dash, 2 dot, 5 none.
		/// </summary>
		public int		Style { get; set; }

		public double	Width { get; set; } = 1.0;
	}

	public class SymbolPrimitive
	{
		public SymbolType		SymbolType { get; set; }

		public int				SizeFactor { get; set; }

		public ChartPosition	Position { get; set; }

		public Color			Color { get; set; }

		public string			Tooltip { get; set; }
	}

	public enum BorderPrimitiveType
	{
		Rectangle,
		Ellipse
	}

	public class BorderPrimitive
	{
		public BorderPrimitiveType	BorderType { get; set; }

		public ChartPosition		Point1 { get; set; }

		public ChartPosition		Point2 { get; set; }

		/// <summary>
		/// Null draws no outline.
		/// </summary>
		public PrimitivePen			Pen { get; set; }

		public Color				BackgroundColor { get; set; }

		public string				Tooltip { get; set; }
	}

	public class TextPrimitive
	{
		public ChartPosition		Point { get; set; }

		public string				Text { get; set; }

		public Color				TextColor { get; set; }

		public Color				BackgroundColor { get; set; }

		/// <summary>
		/// Color.Empty draws no border.
		/// </summary>
		public Color				BorderColor { get; set; }

		public double				BorderWidth { get; set; }

		public double				Padding { get; set; }

		public HAlignment			HorizontalAlignment { get; set; }

		public VAlignment			VerticalAlignment { get; set; }

		public double				SizeFactorMultiplier { get; set; } = 1.0;
	}

	public class LinePrimitive
	{
		public ChartPosition	Point1 { get; set; }

		public ChartPosition	Point2 { get; set; }

		/// <summary>
		/// Whether the line stops at Point1, and at Point2; an unbounded end goes on across the
		/// chart.
		/// </summary>
		public bool				EndsInPoint1 { get; set; }

		public bool				EndsInPoint2 { get; set; }

		public PrimitivePen		Pen { get; set; }

		public string			Tooltip { get; set; }
	}
}
