#region Using directives


#endregion

namespace QUAREVIA.Metadata.Service.PreferencesContract
{
  /// <summary>
  /// Represents a preferences context which is a unique combination of
  /// the serialization id and a context type.
  /// </summary>
  /// <seealso cref="IPreferencesManagerBase.GetGlobalContext"/>
  /// <seealso cref="IPreferencesContextInfo.GetGlobalContext"/>
  /// <seealso cref="IPreferencesContextInfo.GetTempContext"/>
  /// <seealso cref="IPreferencesContext.CreateChildContext"/>
  public interface IPreferencesContext
  {
    /// <summary>
    /// Gets an optional parent context value.
    /// </summary>
    IPreferencesContext Parent { get; }

    /// <summary>
    /// Gets the serialization ID.
    /// </summary>
    string SerializationId { get; }

    /// <summary>
    /// Gets the context kind.
    /// </summary>
    string Kind { get; }

    /// <summary>
    /// Creates a child context with the specified serialization id and context kind.
    /// The new child context will have this context as its <see cref="Parent"/>.
    /// </summary>
    /// <param name="serializationId">
    /// The serialization ID of the new context. It must be a valid Windows file name.
    /// </param>
    /// <param name="kind">
    /// The kind of the new context.
    /// </param>
    /// <returns>
    /// A new preferences context value.
    /// </returns>
    /// <seealso cref="IPreferencesContextInfo.GetGlobalContext"/>
    /// <seealso cref="IPreferencesContextInfo.GetTempContext"/>
    /// <seealso cref="IPreferencesContext"/>
    IPreferencesContext CreateChildContext(string serializationId, string kind);
  }
}
