/*
 * Adds a liveness flag to the preferences container contract, which callers check before they use
 * a container.
 */
#region Using directives


#endregion

namespace QUAREVIA.Metadata.Service.PreferencesContract
{
  /// <summary>
  /// Adds "IsAlive" property to <see cref="IPreferencesBase"/>. This can be used
  /// in a general context to check whether a context of this preferences is still alive.
  /// </summary>
  /// <example>
  /// <code>
  /// void test(IPreferencesBaseInfo pref)
  /// {
  ///   if (pref.IsAlive == false)
  ///   {
  ///     pref.Dispose();
  ///     return;
  ///   }
  ///   
  ///   // Do some work.
  /// }
  /// </code>
  /// </example>
  /// <seealso cref="IPreferencesManagerBase.GetGlobalContext"/>
  /// <seealso cref="IPreferencesContextInfo.GetGlobalContext"/>
  /// <seealso cref="IPreferencesContextInfo.GetTempContext"/>
  /// <seealso cref="IPreferencesContext.CreateChildContext"/>
  public interface IPreferencesBaseInfo : IPreferencesBase
  {
    /// <summary>
    /// False means the container's context is gone. As the example shows, the caller should then
    /// dispose the container and stop using it.
    /// </summary>
    bool IsAlive { get; }
  }
}
