/*
 * Passes GetValues through to the wrapped provider and turns every other member into a call that
 * does nothing.
 */
namespace QUAREVIA.Metadata.Service.Preferences
{
	using System.Collections.Generic;
	using System.IO;
	using QUAREVIA.Framework.Core.Utility;
	using QUAREVIA.Metadata.Service.PreferencesContract;

	/// <summary>
	/// Read-only decorator
	/// </summary>
	internal class ReadonlyPreferencesProvider : IPreferencesProvider
	{
		/// <summary>
		/// Reads go to this provider; nothing in this class ever passes a write to it.
		/// </summary>
		private readonly IPreferencesProvider _provider;

		public ReadonlyPreferencesProvider(IPreferencesProvider preferencesProvider)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(preferencesProvider, "preferencesProvider");
			_provider = preferencesProvider;
		}

		#region IPreferencesProvider Members

		public void GetValues(IEnumerable<PreferenceValue> values, IPreferencesContext context)
		{
			_provider.GetValues(values, context);
		}

		/// <summary>
		/// Writes are dropped without an exception, so callers see success while nothing is stored.
		/// </summary>
		public void SetValues(IEnumerable<PreferenceValue> values, IPreferencesContext context, bool deep)
		{
			// readonly
		}

		public void Copy(IPreferencesContext contextFrom, IPreferencesContext contextTo)
		{
			// readonly
		}

		public void Delete(IPreferencesContext contextToDelete)
		{
			// readonly
		}

		public void Save()
		{
			// readonly
		}

		public void SaveTo(TextWriter writer)
		{
			// readonly
		}

		public void Write(IPreferencesContext context, TextWriter writer)
		{
			// readonly
		}

		public void Read(IPreferencesContext context, TextReader reader)
		{
			// readonly
		}

		#endregion
	}
}
