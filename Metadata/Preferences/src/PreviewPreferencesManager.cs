/*
 * Gives a preview of preference changes that cannot reach storage until committed. The constructor
 * wraps the main tree's provider in a ReadonlyPreferencesProvider and builds a separate tree on
 * it, passing the main tree as well. AssignToContext changes only this preview tree, and Commit
 * copies its state into the main tree through CommitToTree.
 */
namespace QUAREVIA.Metadata.Service.Preferences
{
	using System;
	using System.Diagnostics;
	using QUAREVIA.Framework.Core.Utility;
	using QUAREVIA.Metadata.Service.PreferencesContract;

	internal class PreviewPreferencesManager : PreferencesManagerBase, IPreviewPreferencesManager
	{
		private PreferencesTree _preferencesTree;
		private PreferencesTree _mainPreferencesTree;

		public PreviewPreferencesManager(PreferencesTree mainPreferencesTree)
		{
			_mainPreferencesTree = mainPreferencesTree;
			// Any write, save or delete the preview tree sends to this provider is dropped, while
			// reads still come from the main provider.
			var shadowProvider = new ReadonlyPreferencesProvider(mainPreferencesTree.Provider);
			_preferencesTree = new PreferencesTree(shadowProvider, _mainPreferencesTree);
		}

		internal override PreferencesTree PreferencesTree
		{
			[DebuggerStepThrough]
			get { return _preferencesTree; }
		}

		#region IPreviewPreferencesManager Members

		public void AssignToContext(IPreferencesBase preferences, IPreferencesContext context)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(preferences, "preferences");
			QUAREVIAUtils.VerifyArgumentNotNull(context, "context");

			// Only the concrete PreferencesBase carries the data the tree needs, so other
			// implementations of the interface are refused.
			var preferencesImpl = preferences as PreferencesBase;
			if (preferencesImpl == null)
			{
				throw new ArgumentException("Preferences object must be created with methods of IPreferencesManager", "preferences");
			}

			var contextPath = CastContext(context).Path;
			// Paths are compared because a context object obtained elsewhere may point at the
			// global context without being the same instance.
			var globalPath = ((PreferencesContext)GetGlobalContext(string.Empty)).Path;
			if (preferencesImpl.IsGeneralContextUsageOnly && !globalPath.Equals(contextPath))
			{
				throw new System.InvalidOperationException("General context only preferences cannot be assigned on another context");
			}

			_preferencesTree.AssignToContext(preferencesImpl, contextPath);
		}

		public void Commit()
		{
			// Commit can be called more than once, and each call copies the preview tree's current
			// state again.
			PreferencesTree.CommitToTree(_mainPreferencesTree);
		}

		#endregion
	}
}
