#region Using directives


#endregion

namespace QUAREVIA.Metadata.Service.PreferencesContract
{
  /// <summary>
  /// A preview preferences manager.
  /// </summary>
  /// <seealso cref="IPreferencesManager.CreatePreview"/>
  public interface IPreviewPreferencesManager : IPreferencesManagerBase
  {
    /// <summary>
    /// Moves the preferences when the <see cref="Commit"/> method is called.
    /// </summary>
    void AssignToContext(IPreferencesBase preferences, IPreferencesContext context);

    /// <summary>
    /// Applies all modified values assigned with <see cref="AssignToContext"/>
    /// to the preferences.
    /// </summary>
    void Commit();
  }
}
