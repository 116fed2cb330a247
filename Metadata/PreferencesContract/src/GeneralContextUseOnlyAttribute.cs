#region Using directives

using System;

#endregion

namespace QUAREVIA.Metadata.Service.PreferencesContract
{
  /// <summary>
  /// Defines a preferences class that can be used only in a general context.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
  public class GeneralContextUseOnlyAttribute : Attribute
  {
  }
}
