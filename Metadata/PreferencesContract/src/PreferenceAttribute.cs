/*
 * Binds a property to the descriptor class of its preference. The descriptor type is checked once,
 * when the attribute is built.
 */
#region Using directives

using System;

#endregion

namespace QUAREVIA.Metadata.Service.PreferencesContract
{
  /// <summary>
  /// Points to a preferences descriptor class used to access the preference
  /// value.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
  public class PreferenceAttribute : Attribute
  {
    public readonly Type PreferenceDescriptorType;

    public PreferenceAttribute(Type preferenceDescriptorType)
    {
      // IsSubclassOf is false for the base type itself, so only derived descriptor types pass; a
      // null type throws too.
      if (preferenceDescriptorType == null ||
        !preferenceDescriptorType.IsSubclassOf(typeof(PreferencesPropertyDescriptor)))
      {
        throw new ArgumentException("preferenceDescriptorType should be not null and derived from "
          + "PreferencesPropertyDescriptor");
      }

      this.PreferenceDescriptorType = preferenceDescriptorType;
    }
  }
}
