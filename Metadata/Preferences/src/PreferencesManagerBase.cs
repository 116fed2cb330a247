/*
 * Holds the part shared by preferences managers: a root context, the global context under it, and
 * creation of typed preferences objects. Each object is bound to a context through the tree that
 * the derived class supplies.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Metadata.Service.PreferencesContract;
using System;

namespace QUAREVIA.Metadata.Service.Preferences
{
    public abstract class PreferencesManagerBase : IPreferencesManagerBase
    {
        #region Constructors

        /// <summary>
        /// Creates preferences manager
        /// </summary>
        protected PreferencesManagerBase()
        {
            PreferencesContextPath rootPath = new PreferencesContextPath(null, ROOT_SERIALIZATION_ID);
            // The root path has no parent, and global contexts are built as its children.
            _rootContext = new PreferencesContext(rootPath, string.Empty);
        }

        #endregion

        #region IPreferencesManagerBase implementation

        public IPreferencesContext GetGlobalContext(string kind)
        {
            // A new context object is built on every call; the kind goes on the context, not on
            // its path.
            PreferencesContextPath globalContextPath = new PreferencesContextPath(_rootContext.Path, GLOBAL_SERIALIZATION_ID);
            PreferencesContext globalContext = new PreferencesContext(globalContextPath, kind);
            return globalContext;
        }

        public virtual T CreatePreferences<T>(IPreferencesContext context) where T : class, IPreferencesBase
        {
            QUAREVIAUtils.VerifyArgumentNotNull(context, "context");
            PreferencesContext preferencesContext = CastContext(context);
            PreferencesBase preferencesBase = PreferencesFactory.CreatePreferences<T>();
            // An implementation marked general-only is rejected unless the context equals a global
            // context with an empty kind.
            if (preferencesBase.IsGeneralContextUsageOnly && !GetGlobalContext(string.Empty).Equals(context))
            {
                throw new InvalidOperationException("Preferences implementation requested for non-general context contains a setter for general only preference");
            }

            // The tree prepares entries for every descriptor type of the new object, and the
            // returned shelf is assigned before the object is handed out.
            IContextShelf shelf = PreferencesTree.InitializePreferences(preferencesBase.DescriptorTypes, preferencesContext);
            preferencesBase.ContextShelf = shelf;
            return preferencesBase as T;
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// A null context passes through as null, and any other IPreferencesContext implementation
        /// is rejected with ArgumentException.
        /// </summary>
        internal static PreferencesContext CastContext(IPreferencesContext context)
        {
            PreferencesContext preferencesContext = null;
            if (context != null)
            {
                preferencesContext = context as PreferencesContext;
                if (preferencesContext == null)
                {
                    throw new ArgumentException("Preferences context must be created with IPreferencesManagerBase.GetGlobalContext or IPreferencesContext.CreateChildContext methods", "context");
                }
            }

            return preferencesContext;
        }

        #endregion

        internal abstract PreferencesTree PreferencesTree { get; }

        #region Private fields

        private const string ROOT_SERIALIZATION_ID = "RootContext";
        private const string GLOBAL_SERIALIZATION_ID = "GlobalContext";
        private readonly PreferencesContext _rootContext;

        #endregion
    }
}
