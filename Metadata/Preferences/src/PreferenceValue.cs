/*
 * Holds one preference's current value next to the descriptor that gives its name, type, default
 * and serialization scheme. A private sentinel object marks the "never set" state, so a stored
 * null stays distinct from an empty slot. The setter checks values against the descriptor's type,
 * and ResetValue returns the slot to empty.
 */
using System.Configuration;

namespace QUAREVIA.Metadata.Service.Preferences
{
	using System.Diagnostics;
	using QUAREVIA.Metadata.Service.PreferencesContract;

	[DebuggerDisplay("Name: {Name}, Empty: {IsEmpty}, Reference: {IsReference}, Value: {Value}")]
	public class PreferenceValue : System.ICloneable
	{
		/// <summary>
		/// Sentinel compared only by reference, so no value a caller can pass is ever taken for it.
		/// </summary>
		private readonly static object EMPTY_VALUE = new object();

		private PreferencesPropertyDescriptor _descriptor;
		private bool _isReference;
		private object _value;

		public PreferenceValue(PreferencesPropertyDescriptor descriptor)
		{
			_descriptor = descriptor;
			_isReference = false;
			_value = EMPTY_VALUE;
		}

		public string Name
		{
			[DebuggerStepThrough]
			get { return _descriptor.PropertyName; }
		}

		public System.Type ValueType
		{
			[DebuggerStepThrough]
			get { return _descriptor.ValueType; }
		}

		public object DefaultValue
		{
			[DebuggerStepThrough]
			get { return _descriptor.DefaultValue; }
		}

		public System.Type DescriptorType
		{
			get { return _descriptor.GetType(); }
		}

		public object Value
		{
			get
			{
				// An empty slot reads as the type's zero value, not the descriptor's DefaultValue:
				// for example 0 for int, and null for int? or any reference type.
				if (ReferenceEquals(_value, EMPTY_VALUE))
				{
					return ValueType.IsValueType ? System.Activator.CreateInstance(ValueType) : null;
				}

				return _value;
			}
			set
			{
				// A null value skips this type check and is judged by the next block instead.
				if ((value != null) && !ValueType.IsInstanceOfType(value))
				{
					throw new System.ArgumentException("The value should have Type specified by ValueType property");
				}

				// Null is accepted for reference types and for Nullable<T>; any other value type
				// throws here.
				if ((value == null) && ValueType.IsValueType)
				{
					if (ValueType.IsGenericType && (ValueType.GetGenericTypeDefinition() == typeof(System.Nullable<>)))
					{
						_value = null;
					}
					else
					{
						throw new System.ArgumentNullException("value", "Value-type preferences cannot be set to null");
					}
				}

				_value = value;
			}
		}

		public bool IsEmpty
		{
			get { return ReferenceEquals(EMPTY_VALUE, _value); }
		}

		public bool IsReference
		{
			[DebuggerStepThrough]
			get { return _isReference; }
			[DebuggerStepThrough]
			set { _isReference = value; }
		}

		public void ResetValue()
		{
			_value = EMPTY_VALUE;
			_isReference = false;
		}

		public SettingsSerializeAs SerializeAs
		{
			[DebuggerStepThrough]
			get { return _descriptor.SerializeAs; }
		}

		#region ICloneable Members

		public object Clone()
		{
			// The clone shares the same descriptor and the same value object reference as this
			// instance.
			var clone = new PreferenceValue(_descriptor);
			clone._isReference = _isReference;
			clone._value = _value;
			return clone;
		}

		#endregion
	}
}
