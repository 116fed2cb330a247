/*
 * Example of the preferences framework: a typed preferences interface, values in the global and
 * a child context, a save and a read back through a new manager, and a preview that is committed.
 */
using System;
using System.ComponentModel;
using System.IO;
using QUAREVIA.Metadata.Service.Preferences;
using QUAREVIA.Metadata.Service.PreferencesContract;

namespace PreferencesExample
{
    /// <summary>
    /// The value for this descriptor is given as the string "4" while PreferenceValueType names
    /// int.
    /// </summary>
    [PreferenceNamespace("Editor"), PreferenceValueType(typeof(int)), DefaultValue("4")]
    public class TabSize : PreferencesPropertyDescriptor { }

    [PreferenceNamespace("Editor"), PreferenceValueType(typeof(string)), DefaultValue("Courier")]
    public class FontName : PreferencesPropertyDescriptor { }

    /// <summary>
    /// Unlike the other two descriptors, WordWrap has no DefaultValue attribute.
    /// </summary>
    [PreferenceNamespace("Editor"), PreferenceValueType(typeof(bool))]
    public class WordWrap : PreferencesPropertyDescriptor { }

    public interface IEditorPreferences : IPreferencesBase
    {
        /// <summary>
        /// The Preference attribute links each property to its descriptor class.
        /// </summary>
        [Preference(typeof(TabSize))]
        int TabSize { get; set; }

        event EventHandler TabSizeChanged;

        void ResetTabSize();

        bool IsTabSizeDefault { get; }

        [Preference(typeof(FontName))]
        string FontName { get; set; }

        [Preference(typeof(WordWrap))]
        bool WordWrap { get; set; }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            // The settings file is named after this program and kept in the roaming folder.
            var manager = new PreferencesManager();
            IPreferencesContext global = manager.GetGlobalContext(string.Empty);
            IPreferencesContext document = global.CreateChildContext("Document1", string.Empty);

            // Start from a clean global context, whatever an earlier run saved.
            manager.Delete(global);
            var globalPreferences = manager.CreatePreferences<IEditorPreferences>(global);
            var documentPreferences = manager.CreatePreferences<IEditorPreferences>(document);
            Console.WriteLine("Defaults: TabSize={0} FontName={1} WordWrap={2}",
                globalPreferences.TabSize, globalPreferences.FontName, globalPreferences.WordWrap);

            // The handler is attached before TabSize is set to 8, so that change is printed.
            globalPreferences.TabSizeChanged += (sender, e) => Console.WriteLine("TabSizeChanged in the global context");
            globalPreferences.TabSize = 8;
            globalPreferences.FontName = "Consolas";
            // WordWrap is set only in the document context, while TabSize and FontName are set in
            // the global one.
            documentPreferences.WordWrap = true;
            // TabSize is read before the document sets its own value, then again after, so the two
            // lines show the inherited value and the document's own.
            Console.WriteLine("Document inherits TabSize={0}, IsTabSizeDefault={1}",
                documentPreferences.TabSize, documentPreferences.IsTabSizeDefault);
            documentPreferences.TabSize = 2;
            Console.WriteLine("Document sets its own TabSize={0}, IsTabSizeDefault={1}",
                documentPreferences.TabSize, documentPreferences.IsTabSizeDefault);
            // Saving comes before a second manager is created, so that manager reads back what
            // this one wrote.
            manager.Save();

            var reread = new PreferencesManager();
            IPreferencesContext rereadGlobal = reread.GetGlobalContext(string.Empty);
            var rereadGlobalPreferences = reread.CreatePreferences<IEditorPreferences>(rereadGlobal);
            // The child context is recreated under the same name, "Document1", so it should find
            // the values saved for the first manager's document.
            var rereadDocumentPreferences = reread.CreatePreferences<IEditorPreferences>(rereadGlobal.CreateChildContext("Document1", string.Empty));
            Console.WriteLine("Read back: global TabSize={0} FontName={1}; document TabSize={2} FontName={3} WordWrap={4}",
                rereadGlobalPreferences.TabSize, rereadGlobalPreferences.FontName,
                rereadDocumentPreferences.TabSize, rereadDocumentPreferences.FontName, rereadDocumentPreferences.WordWrap);

            var settings = new StringWriter();
            // Writes the document context into a StringWriter, which the next lines print as text.
            manager.Write(document, settings);
            Console.WriteLine("Document context as text:");
            Console.WriteLine(settings);

            IPreviewPreferencesManager preview = manager.CreatePreview();
            var previewPreferences = preview.CreatePreferences<IEditorPreferences>(preview.GetGlobalContext(string.Empty));
            previewPreferences.FontName = "Verdana";
            // The preview changes FontName only through its own preferences. The main manager is
            // printed before Commit and after it, so the two lines compare the value from each
            // side.
            preview.AssignToContext(previewPreferences, preview.GetGlobalContext(string.Empty));
            Console.WriteLine("Preview set FontName=Verdana; main manager still has {0}", globalPreferences.FontName);
            preview.Commit();
            Console.WriteLine("After Commit the main manager has FontName={0}", globalPreferences.FontName);
        }
    }
}
