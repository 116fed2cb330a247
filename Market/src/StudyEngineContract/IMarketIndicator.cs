/*
 * A market value that a caller subscribes to and reads when it is there: study outputs and
 * conditions are market indicators. A collection of them is read by position.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using QUAREVIA.Market.Domain.Data;

namespace QUAREVIA.Market.Service.StudyEngineContract
{
    public interface IMarketIndicator<T>
    {
        event EventHandler ValueChanged;

        Guid TypeId { get; }

        string Name { get; }

        string Title { get; }

        Color Color { get; }

        ValueRequestState ValueRequestState { get; }

        T Value { get; }

        void SubscribeForValue();

        void UnsubscribeFromValue();
    }

    public interface IMarketIndicators<T> : IEnumerable<T>
    {
        int Count { get; }

        T this[int index] { get; }
    }

    /// <summary>
    /// A study output's value with its formatted text.
    /// </summary>
    public struct FormattedExpressionData
    {
        public FormattedExpressionData(double value, string text)
        {
            Value = value;
            Text = text;
        }

        public double Value { get; }

        public string Text { get; }
    }

    public interface IStudyOutput : IMarketIndicator<FormattedExpressionData?>
    {
        bool IsVisible { get; }

        bool CanBeVisible { get; }
    }

    public interface ICondition : IMarketIndicator<bool?>
    {
        int ShapeIndex { get; }

        Parameters GetParametersSnapshot();
    }

    /// <summary>
    /// A study's or a condition's parameter values by name.
    /// </summary>
    public class Parameters : Dictionary<string, object>
    {
        public Parameters()
        {
        }

        private Parameters(IDictionary<string, object> values) : base(values)
        {
        }

        public Parameters Clone()
        {
            return new Parameters(this);
        }
    }
}
