/*
 * Carries which preference changed and, optionally, the context it changed in, to
 * PreferenceChanged handlers. Both values are fixed at construction and only read afterwards.
 */
#region Using directives

using System;
using System.Diagnostics;

#endregion

namespace QUAREVIA.Metadata.Service.PreferencesContract
{
  /// <summary>
  /// Describes the event that is raised when a preference is changed to
  /// a different value.
  /// </summary>
  /// <seealso cref="IPreferencesBase.PreferenceChanged"/>
  public class PreferenceChangedEventArgs : EventArgs
  {
    private IPreferencesContext _context;
    private Type _preferenceDescriptorType;


    /// <summary>
    /// Gets the preference descriptor type changed.
    /// </summary>
    public Type PreferenceDescriptorType
    {
      [DebuggerStepThrough]
      get
      {
        return _preferenceDescriptorType;
      }
    }

    public IPreferencesContext Context
    {
      [DebuggerStepThrough]
      get
      {
        return _context;
      }
    }

    /// <summary>
    /// Leaves Context null, so handlers must allow for a change that is reported without a context.
    /// </summary>
    public PreferenceChangedEventArgs(Type preferenceDescriptorType)
      : this(preferenceDescriptorType, null)
    {
    }

    /// <summary>
    /// Neither argument is checked; a null descriptor type is stored as given.
    /// </summary>
    public PreferenceChangedEventArgs(Type preferenceDescriptorType, IPreferencesContext context)
    {
      _context = context;
      _preferenceDescriptorType = preferenceDescriptorType;
    }
  }
}
