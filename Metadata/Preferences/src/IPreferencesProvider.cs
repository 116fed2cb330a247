/*
 * Declares the storage back end for preferences: it fills and stores PreferenceValue lists per
 * context, copies or deletes contexts, saves everything, and reads or writes a single context as
 * text.
 */
namespace QUAREVIA.Metadata.Service.Preferences
{
	using System.Collections.Generic;
	using System.IO;
	using QUAREVIA.Metadata.Service.PreferencesContract;

	public interface IPreferencesProvider
	{
		void GetValues(IEnumerable<PreferenceValue> values, IPreferencesContext context);

		void SetValues(IEnumerable<PreferenceValue> values, IPreferencesContext context, bool deep);

		void Copy(IPreferencesContext contextFrom, IPreferencesContext contextTo);

		void Delete(IPreferencesContext contextToDelete);

		void Save();

		void SaveTo(TextWriter writer);

		void Write(IPreferencesContext context, TextWriter writer);

		void Read(IPreferencesContext context, TextReader reader);
	}
}
