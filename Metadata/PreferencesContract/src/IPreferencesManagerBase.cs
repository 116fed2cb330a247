#region Using directives


#endregion

namespace QUAREVIA.Metadata.Service.PreferencesContract
{
  /// <summary>
  /// Defines the base for all use-case-specific preferences manager interfaces
  /// such as the <see cref="IPreferencesManager"/>.
  /// </summary>
  public interface IPreferencesManagerBase
  {
    /// <summary>
    /// Gets the global context of the specified context kind.
    /// </summary>
    /// <param name="kind">
    /// A context kind,
    /// </param>
    /// <seealso cref="IPreferencesContextInfo.GetGlobalContext"/>
    /// <seealso cref="IPreferencesContext"/>
    IPreferencesContext GetGlobalContext(string kind);

    /// <summary>
    /// Creates or retrieves a preferences container (i.e. instance of the
    /// <see cref="IPreferencesBase"/> or one of derived interfaces). The returned
    /// object is used to get or set preference's value in the specified context.
    /// To get information on the preferences use the IPreferencesBaseInfo
    /// interface.  
    /// </summary>
    /// <typeparam name="T">
    /// A type of preferences to create. Must be an interface derived from
    /// <see cref="IPreferencesBase"/> and marked with a special attribute.
    /// </typeparam>
    /// <param name="context">
    /// Contains an preferences context preferences container should be created for.
    /// This parameter must be either a context that was created by <see cref="IPreferencesManagerBase"/>
    /// family of interfaces or <see cref="IPreferencesContext.CreateChildContext"/>
    /// </param>
    /// <returns>
    /// A preferences container for the specified context.
    /// In case the preferences have been created beforehand the existing
    /// preferences conainer is returned.
    /// The return value type declared by the <typeparamref name="T"/>.
    /// </returns>
    /// <seealso cref="IPreferencesBaseInfo"/>
    /// <seealso cref="IPreferencesBase"/>
    /// <seealso cref="IPreferencesManagerBase.GetGlobalContext"/>
    T CreatePreferences<T>(IPreferencesContext context)
      where T : class, IPreferencesBase;
  }
}
