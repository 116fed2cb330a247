/*
 * The operator SDK: what an indicator plug-in implements and what the proxy hands it. A plug-in
 * class implements IOperator, carries QUAREVIAOperatorAttribute and has a public parameterless
 * constructor.
 */
using System;
using System.Collections.Generic;

namespace QUAREVIA.Operators
{
	public interface IOperator
	{
		/// <summary>
		/// Takes the indicator's parameters by name and the chart's rebuilder, and returns the size
		/// of the window of each input that Calculate gets: that many values, the current bar's
		/// included (0 hands it empty lists).
		/// </summary>
		int Initialize( Dictionary< string, string > i_parameters, IBarsRebuilder i_barsRebuilder );

		/// <summary>
		/// Called for each bar once every input holds the history that Initialize asked for, the
		/// oldest value first. Writes one value per output (NaN for none), may replace its user
		/// data, and adds the shapes it draws to the primitives list.
		/// </summary>
		void Calculate( IList< double >[] i_inputs, double[] io_outputs, ref IDeepCloneable io_userData, List< object > o_primitives );
	}

	/// <summary>
	/// Asks the chart to calculate its bars again, all of them or those of a time range.
	/// </summary>
	public interface IBarsRebuilder
	{
		void RebuildAll();

		void RebuildRange( DateTime i_startTime, DateTime i_endTime );
	}

	/// <summary>
	/// An operator's user data, which the proxy copies when it saves and restores state.
	/// </summary>
	public interface IDeepCloneable
	{
		object DeepClone();
	}

	[AttributeUsage( AttributeTargets.Class, AllowMultiple = false )]
	public sealed class QUAREVIAOperatorAttribute : Attribute
	{
		public QUAREVIAOperatorAttribute( string i_expression )
		{
			Expression = i_expression;
		}

		/// <summary>
		/// The indicator's expression, as the chart lists it.
		/// </summary>
		public string Expression { get; private set; }

		/// <summary>
		/// When true, an invalid input is replaced by the input's last value, and bars are not
		/// taken until every input of the first one is valid.
		/// </summary>
		public bool FillInvalids { get; set; }
	}
}
