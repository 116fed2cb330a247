#region Using directives

using System.IO;

#endregion

namespace QUAREVIA.Metadata.Service.PreferencesContract
{
  //
  // This file describes the interfaces of the Preferences Framework mechanism that
  // can be exposed to customers.
  //

  /// <summary>
  /// Represents a preferences manager. It can be used to create a <see cref="IPreferencesBase">preferences container</see>
  /// and to change a preferences context.
  /// </summary>
  /// <remarks>
  /// This interface defines a mechanism to work with preferences. Prefereces are organized in the namespaces.
  /// Each namespobject has precisely defined valid types and values.
  /// </remarks>
  public interface IPreferencesManager : IPreferencesManagerBase
  {
    /// <summary>
    /// Deletes all preferences in the specified context.
    /// Using the preferences instances that have been created with this context
    /// is a valid operation.
    /// </summary>
    /// <param name="context">
    /// A context to be deleted.
    /// This parameter canont be null.
    /// </param>
    void Delete(IPreferencesContext context);
  
    /// <summary>
    /// Copies preferences from one context to another. The source and destination
    /// contexts cannot be the same.
    /// </summary>
    /// <param name="source">
    /// A preferences context to copy preferences from.
    /// This value cannot be null.
    /// </param>
    /// <param name="dest">
    /// A preferences context to save coped preferences to.
    /// This value cannot be null.
    /// </param>
    void Copy(IPreferencesContext source, IPreferencesContext dest);

    /// <summary>
    /// Moves preferences from one context to another. The source and destination
    /// contexts cannot be the same.
    /// </summary>
    /// <param name="source">
    /// A preferences context to move preferences from.
    /// This value cannot be null.
    /// </param>
    /// <param name="dest">
    /// A preferences context to save moved preferences to.
    /// This value cannot be null.
    /// </param>
    void Move(IPreferencesContext source, IPreferencesContext dest);

    /// <summary>
    /// Creates a preview manager.
    /// </summary>
    /// <returns>
    /// A preview manager instance.
    /// This function will not return null.
    /// </returns>
    /// <seealso cref="IPreviewPreferencesManager"/>
    /// <seealso cref="IPreferencesManager.Delete"/>
    /// <seealso cref="IPreferencesManager.Copy"/>
    /// <seealso cref="IPreferencesContextInfo.GetGlobalContext(string)"/>
    /// <seealso cref="IPreferencesContextInfo.GetTempContext"/>
    IPreviewPreferencesManager CreatePreview();    

    /// <summary>
    /// Saves the preferences into the storage the storage the manger has
    /// been created for. This method won't wipe out the preferences that
    /// values of which have been uninitialized to fetch preferences
    /// that are unused by current applications, but was used by older or
    /// future version of the application.
    /// </summary>    
    void Save(); 

    /// <summary>
    /// Saves the preferences into the specified writer. This method
    /// gives the access to the raw data format of preferences holder.
    /// </summary>
    /// <param name="writer">
    /// The destination writer object to write the preferences to.
    /// This value cannot be null.
    /// </param>
    void SaveTo(TextWriter writer);

    /// <summary>
    /// Reads preferences (appends) from the specified reader. The preferences
    /// are placed into the specified context.
    /// </summary>
    /// <param name="source">
    /// The context the preferences will be read into. This value cannot be null. 
    /// </param>
    /// <param name="reader">
    /// The reader provides a preferences data in the raw data format.
    /// </param>
    void Read(IPreferencesContext source, TextReader reader);

    /// <summary>
    /// Writes the preferences that are assigned to the specified context.
    /// The preferences are written into the specified writer.
    /// </summary>
    /// <param name="source">
    /// The context preferences are assigned to.
    /// This value cannot be null.
    /// </param>
    /// <param name="writer">
    /// The wrtiter to write preferences into. The data is in the raw data format.
    /// This value cannot be null.
    /// </param>
    void Write(IPreferencesContext source, TextWriter writer);

    /// <summary>
    /// Makes the manager keep its settings file, and look for its defaults file, in the
    /// specified folder instead of the application data folders.
    /// </summary>
    /// <param name="configPath">
    /// The folder. This value cannot be null or empty.
    /// </param>
    void SetLocalConfigPath(string configPath);
  }
}
