/*
 * Supplies the prefix that PreferencesPropertyDescriptor joins with a dot to the descriptor class
 * name; namespace Editor and class TabSize give Editor.TabSize.
 */
#region Using directives

using System;

#endregion

namespace QUAREVIA.Metadata.Service.PreferencesContract
{
  /// <summary>
  /// Sets the preferences namespace. The namespace be prepended to the
  /// preferences name to create unique full preferences name.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
  public class PreferenceNamespaceAttribute : Attribute
  {
    public readonly string Namespace;

    public PreferenceNamespaceAttribute(string preferenceNamespace)
    {
      // The value is not checked; a null namespace gives a name that starts with the dot.
      this.Namespace = preferenceNamespace;
    }
  }
}
