#region Using directives

using System;

#endregion

namespace QUAREVIA.Metadata.Service.PreferencesContract
{
  //
  // This file describes the interfaces of the Preferences Framework mechanism that
  // can be exposed to customers.
  //

  /// <summary>
  /// Defines the base for all use-case-specific preferences container
  /// interfaces such as <see cref="IPreferencesBaseInfo"/>.
  /// </summary>
  public interface IPreferencesBase : IDisposable
  {
    /// <summary>
    /// Raised when a preference value is changed.
    /// </summary>
    event EventHandler<PreferenceChangedEventArgs> PreferenceChanged;    
  }
}
