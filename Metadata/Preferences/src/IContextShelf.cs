/*
 * Declares a per-context holder of preference values keyed by descriptor type, which can set,
 * reset and test values for default and raises PreferenceChanged when notified.
 */
namespace QUAREVIA.Metadata.Service.Preferences
{
	using System;
	using QUAREVIA.Metadata.Service.PreferencesContract;

	internal interface IContextShelf
	{
		IPreferencesContext Context { get; }
		
		bool IsAlive { get; }

		event EventHandler<PreferenceChangedEventArgs> PreferenceChanged;

		object GetValue(Type descriptorType);
		
		void SetValue(Type descriptorType, object value);

		void ResetValue(Type descriptorType);

		void NotifyValueChanged(Type descriptorType);

		bool IsDefault(Type descriptorType);
	}
}
