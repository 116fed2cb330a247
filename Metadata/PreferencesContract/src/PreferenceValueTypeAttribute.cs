/*
 * Names the value type a descriptor class holds. PreferencesPropertyDescriptor requires this
 * attribute, and the type is stored here unchecked.
 */
#region Using directives

using System;

#endregion

namespace QUAREVIA.Metadata.Service.PreferencesContract
{
  /// <summary>
  /// Defines the preference value type.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
  public class PreferenceValueTypeAttribute : Attribute
  {
    public readonly Type ValueType;

    public PreferenceValueTypeAttribute(Type type)
    {
      this.ValueType = type;
    }
  }
}
