#region Using directives


#endregion

namespace QUAREVIA.Metadata.Service.PreferencesContract
{
  /// <summary>
  /// Declares the means to get a global context and a special "temp" context.
  /// 
  /// The global contexts provides access to the preferences that can be created
  /// in the general context and be saved in the global storage
  /// (represented by the <see cref="IPreferencesManager">managers</see>).
  /// 
  /// The temp context is used to access the preferences stored in the memory only.
  /// I.e. they won't be saved and cannot be created in the general context.
  /// 
  /// The <see cref="IPreferencesContext"/> can be used to create
  /// a child context which will be a combination of the parent context
  /// and the new context (the context the <see cref="IPreferencesContext.CreateChildContext"/>
  /// method was called on).
  /// 
  /// To get a <see cref="IPreviewPreferencesManager">preview manager</see>
  /// use the <see cref="IPreferencesManager.CreatePreview"/> method.
  /// </summary>
  /// <seealso cref="IPreferencesContext.CreateChildContext"/>
  /// <seealso cref="IPreferencesManagerBase.GetGlobalContext"/>
  /// <seealso cref="IPreferencesContextInfo.GetGlobalContext"/>
  /// <seealso cref="IPreferencesContextInfo.GetTempContext"/>
  public interface IPreferencesContextInfo
  {
    /// <summary>
    /// Creates or retrieves *the one and only* a global context for the specified context type.
    /// </summary>
    /// <param name="kind">
    /// A context type. This cannot be null.
    /// </param>
    /// <returns>
    /// An instance of the global context for the specified context type.
    /// </returns>
    /// <remarks>
    /// Whenever the <paramref name="kind"/> has a different value
    /// the call to this method must return the new different context value.
    /// 
    /// Once the global context is created, subsequent calls to this function
    /// with the same <paramref name="kind"/> value must return
    /// the global context (equal to the one creted while the very first call).
    /// </remarks>
    /// <seealso cref="IPreferencesContext"/>
    /// <seealso cref="IPreferencesManagerBase.GetGlobalContext"/>
    IPreferencesContext GetGlobalContext(string kind);

    /// <summary>
    /// Creates a new context for the purpose of using the in-memory-only
    /// preferences. This method always return a new context value.
    /// </summary>
    /// <remarks>
    /// Every call to this function must create a new instance of an
    /// <see cref="IPreferencesContext"/>.
    /// 
    /// The temp context defines the storage for the temporary preferences. 
    /// The temporary preferences wont't be saved into a persisted storage.
    /// This storage can be used to store the preferences while the application
    /// is running only.
    /// 
    /// Multiple calls to this method must return unique values because they are
    /// used to define a unique storage for temporary preferences. Each call must
    /// return a new unique context value.
    /// </remarks>
    /// <returns>
    /// A new instance of an <see cref="IPreferencesContext"/> for accessing
    /// temporary storage.
    /// </returns>
    /// <seealso cref="IPreferencesContext"/>
    IPreferencesContext GetTempContext();    
  }
}
