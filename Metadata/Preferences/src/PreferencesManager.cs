/*
 * Finds the per-user settings file and the defaults file, and seeds the user file from the
 * defaults when it is missing. It then hands a file-based provider to a PreferencesTree, which
 * holds values per context. Delete, move and copy turn the public context into a
 * PreferencesContext and act on the tree by path, while saving, reading and writing go to the
 * provider. Stopping the component saves, so values reach disk at shutdown.
 */
using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Metadata.Service.PreferencesContract;
using System;
using System.IO;
using System.Reflection;

namespace QUAREVIA.Metadata.Service.Preferences
{
    /// <summary>
    ///  Preferences manager implementations which uses persistent storage provided by classes derived from
    /// IPreferencesProvider.
    /// </summary>
    public class PreferencesManager : PreferencesManagerBase, IPreferencesManager, IPreferencesManagerContextNotifications, IRunnableComponent
    {
        #region Public event

        /// <summary>
        /// Handlers are attached directly to the tree's event, so they get every change the tree
        /// reports.
        /// </summary>
        public event EventHandler<PreferenceChangedEventArgs> PreferenceChanged
        {
            add
            {
                _preferencesTree.PreferenceChanged += value;
            }
            remove
            {
                _preferencesTree.PreferenceChanged -= value;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Passing nulls makes both file paths fall back to names derived from the entry assembly.
        /// </summary>
        public PreferencesManager() : this(null, null)
        {
        }

        /// <summary>
        /// Creates preferences manager which uses provided preferences provider. This constructor is designed for unit testing.
        /// </summary>
        /// <param name="provider">preferences provider</param>
        protected internal PreferencesManager(IPreferencesProvider provider)
        {
            // This path does no file lookup or seeding, and both file path fields stay null.
            QUAREVIAUtils.VerifyArgumentNotNull(provider, "provider");
            _provider = provider;
            _preferencesTree = new PreferencesTree(_provider, null);
        }

        protected internal PreferencesManager(string preferencesFilePath, string defaultPreferencesFilePath)
        {
            if (string.IsNullOrEmpty(defaultPreferencesFilePath))
            {
                // E.g. an entry assembly named Trader gives Trader.defaultsettings, looked for in
                // the roaming folder first and then in the all-users folder. The all-users path is
                // kept even if that file is missing too, and the Exists check below then skips
                // seeding.
                string defaultPreferencesFileName = getPreferencesFileName(".defaultsettings");
                _defaultPreferencesFilePath = Path.Combine(ApplicationFolders.RoamingApplicationDataFolderPath, defaultPreferencesFileName);
                if (!File.Exists(_defaultPreferencesFilePath))
                {
                    _defaultPreferencesFilePath = Path.Combine(ApplicationFolders.AllUsersApplicationDataFolderPath, defaultPreferencesFileName);
                }
            }
            else
            {
                _defaultPreferencesFilePath = defaultPreferencesFilePath;
            }

            if (string.IsNullOrEmpty(preferencesFilePath))
            {
                string preferencesFileName = getPreferencesFileName(".settings");
                _preferencesFilePath = Path.Combine(ApplicationFolders.RoamingApplicationDataFolderPath, preferencesFileName);
            }
            else
            {
                _preferencesFilePath = preferencesFilePath;
            }

            string resetFlag = "RESET_PREFERENCES_FLAG";
            // The reset request comes from AppDomain data; any value that is not a bool, including
            // null, means no reset.
            object resetFlagVal = AppDomain.CurrentDomain.GetData(resetFlag);
            bool reset = false;
            if (resetFlagVal is bool)
            {
                reset = (bool)resetFlagVal;
            }

            if (reset == true)
            {
                // reset the flag so we don't keep erasing the user's existing preferences
                File.Delete(_preferencesFilePath);
               AppDomain.CurrentDomain.SetData(resetFlag, false);
            }

            // This also runs after a reset, so a deleted file is seeded again from the defaults;
            // an existing user file is never overwritten.
            if (File.Exists(_defaultPreferencesFilePath) && !File.Exists(_preferencesFilePath))
            {
                File.Copy(_defaultPreferencesFilePath, _preferencesFilePath);
            }

            _provider = new PreferencesProvider(_preferencesFilePath);
            _preferencesTree = new PreferencesTree(_provider, null);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Throws when there is no managed entry assembly, because both file names come from its
        /// simple name.
        /// </summary>
        private string getPreferencesFileName(string fileExtension)
        {
            Assembly exeAssembly = Assembly.GetEntryAssembly();
            if (exeAssembly == null)
            {
                throw new InvalidOperationException("PreferencesManager component is not designed to be executed from unmanaged code");
            }

            return exeAssembly.GetName().Name + fileExtension;
        }

        #endregion

        #region IPreferencesManager implementation

        /// <summary>
        /// Provides storage for preferences
        /// </summary>
        protected IPreferencesProvider Provider
        {
            get
            {
                return _provider;
            }
        }

        internal override PreferencesTree PreferencesTree
        {
            get
            {
                return _preferencesTree;
            }
        }

        public void Delete(IPreferencesContext context)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(context, "context");
            PreferencesContext preferencesContext = CastContext(context);
            _preferencesTree.DeleteContext(preferencesContext.Path);
        }

        public void Move(IPreferencesContext source, IPreferencesContext dest)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(source, "source");
            QUAREVIAUtils.VerifyArgumentNotNull(dest, "dest");
            // Move requires matching kinds; Copy below has no such check.
            QUAREVIAUtils.VerifyArgument(source.Kind == dest.Kind, "It is not allowed to change kind");
            PreferencesContext sourcePreferencesContext = CastContext(source);
            PreferencesContext destPreferencesContext = CastContext(dest);
            _preferencesTree.MoveContext(sourcePreferencesContext.Path, destPreferencesContext.Path);
        }

        public void Copy(IPreferencesContext source, IPreferencesContext dest)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(source, "source");
            QUAREVIAUtils.VerifyArgumentNotNull(dest, "dest");
            PreferencesContext sourcePreferencesContext = CastContext(source);
            PreferencesContext destPreferencesContext = CastContext(dest);
            _preferencesTree.CopyContext(sourcePreferencesContext.Path, destPreferencesContext.Path);
        }

        public IPreviewPreferencesManager CreatePreview()
        {
            return new PreviewPreferencesManager(PreferencesTree);
        }

        public void Save()
        {
            _provider.Save();
        }

        public void SaveTo(TextWriter writer)
        {
            _provider.SaveTo(writer);
        }

        public void Read(IPreferencesContext source, TextReader reader)
        {
            // The context is cleared first, so the reader's content replaces its existing values
            // instead of merging with them.
            Delete(source);
            _provider.Read(source, reader);
        }

        public void Write(IPreferencesContext source, TextWriter writer)
        {
            _provider.Write(source, writer);
        }

        public void SetLocalConfigPath(string configPath)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(configPath, "configPath");
            var local = new PreferencesManager(Path.Combine(configPath, getPreferencesFileName(".settings")),
                                               Path.Combine(configPath, getPreferencesFileName(".defaultsettings")));
            _provider = local._provider;
            _preferencesTree = local._preferencesTree;
            _preferencesFilePath = local._preferencesFilePath;
            _defaultPreferencesFilePath = local._defaultPreferencesFilePath;
        }

        #endregion

        #region IRunnableComponent

        void IRunnableComponent.Start()
        {
            // empty implementation
        }

        /// <summary>
        /// Stop preferences service
        /// </summary>
        void IRunnableComponent.Stop()
        {
            // Stopping persists the current values through the provider.
            Save();
        }

        #region Private fields

        private IPreferencesProvider _provider;
        private PreferencesTree _preferencesTree;
        private string _preferencesFilePath;
        private string _defaultPreferencesFilePath;

        #endregion

        #endregion
    }
}
