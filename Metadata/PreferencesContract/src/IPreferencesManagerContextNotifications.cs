/*
 * Lets a manager raise PreferenceChanged with the changed descriptor type and, optionally, the
 * context it belongs to.
 */
#region Using directives

using System;

#endregion

namespace QUAREVIA.Metadata.Service.PreferencesContract
{
  /// <summary>
  /// Defines an interface that should be implemented preferences managers
  /// instances of which can be passed to the propertie descriptor classes.
  /// </summary>
  public interface IPreferencesManagerContextNotifications
  {
    event EventHandler<PreferenceChangedEventArgs>
      PreferenceChanged;
  }
}
