/*
 * Identifies a preferences scope as an immutable pair of a hierarchical path and a kind string. A
 * null kind is stored as empty, so an untyped context compares equal whichever of the two was
 * passed. Equality and hashing combine path and kind, so equal contexts can serve as dictionary
 * keys. Parent goes one path level up and always gives an untyped context, while
 * CreateChildContext appends a non-empty id to the path.
 */
namespace QUAREVIA.Metadata.Service.Preferences
{
	using System;
	using QUAREVIA.Metadata.Service.PreferencesContract;
	using QUAREVIA.Framework.Core.Utility;

	/// <summary>
	/// Represents an immutable materialization identifier.
	/// </summary>
	internal class PreferencesContext : IPreferencesContext, IEquatable<PreferencesContext>
	{
	# region fields

		/// <summary>
		/// Context path.
		/// </summary>
		private PreferencesContextPath _path;
		/// <summary>
		/// Never null; an empty string marks an untyped context.
		/// </summary>
		private string _kind;

	# endregion


	# region constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PreferencesContext"/> class.
		/// </summary>
		/// <param name="path">Context path</param>
		/// <param name="contextKind">The context kind or <code>null</code> for an untyped context.</param>
		public PreferencesContext(PreferencesContextPath path, string contextKind)
		{
			// A null path is rejected here, so _path can be used without null checks everywhere
			// else.
			QUAREVIAUtils.VerifyArgumentNotNull(path, "path");

			_path = path;
			_kind = contextKind != null ? contextKind : string.Empty;
		}


		/// <summary>
		/// Gets the context path.
		/// </summary>
		public PreferencesContextPath Path
		{
			get
			{
				return _path;
			}
		}

	# endregion


	# region methods

		/// <summary>
		/// <see cref="Object.Equals(Object)"/>
		/// </summary>
		public override bool Equals(object obj)
		{
			// Any object that is not a PreferencesContext becomes null through the as cast and so
			// compares unequal.
			return Equals(obj as PreferencesContext);
		}


		/// <summary>
		/// <see cref="IEquatable{T}.Equals(T)"/>
		/// </summary>
		public bool Equals(PreferencesContext context)
		{
			if (object.ReferenceEquals(this, context))
			{
				return true;
			}

			// _kind needs no null check, because the constructor never stores null in it.
			return context != null
				&& _path.Equals(context.Path)
				&& _kind.Equals(context._kind);
		}


		/// <summary>
		/// <see cref="Object.GetHashCode"/>
		/// </summary>
		public override int GetHashCode()
		{
			// Both parts that Equals compares go into the hash, so equal contexts always hash the
			// same.
			return this.Path.GetHashCode() ^ this.Kind.GetHashCode();
		}


		/// <summary>
		/// <see cref="Object.ToString"/>
		/// </summary>
		public override string ToString()
		{
			// For example, a path Global/User with an empty kind displays as
			// "Global/User[Untyped]".
			return string.Format("{0}[{1}]", this.Path, string.IsNullOrEmpty(this.Kind) ? "Untyped" : this.Kind);
		}

	# endregion


	# region IPreferencesContext Members

		/// <summary>
		/// <see cref="IPreferencesContext.Parent"/>
		/// </summary>
		public IPreferencesContext Parent
		{
			get
			{
				// The kind is not inherited, so the parent is always untyped; a root path has no
				// parent and gives null.
				if (this._path.Parent != null)
				{
					return new PreferencesContext(this._path.Parent, string.Empty);
				}
				return null;
			}
		}


		/// <summary>
		/// <see cref="IPreferencesContext.SerializationId"/>
		/// </summary>
		public string SerializationId
		{
			get
			{
				return _path.SerializationId;
			}
		}


		/// <summary>
		/// <see cref="IPreferencesContext.Kind"/>
		/// </summary>
		public string Kind
		{
			get
			{
				return _kind;
			}
		}


		/// <summary>
		/// <see cref="IPreferencesContext.CreateChildContext"/>
		/// </summary>
		public IPreferencesContext CreateChildContext(string serializationId, string kind)
		{
			// A null or empty id is rejected, so every path built through this method has a usable
			// SerializationId.
			QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(serializationId, "serializationId");

			var childPath = new PreferencesContextPath(this.Path, serializationId);
			return new PreferencesContext(childPath, kind != null ? kind : string.Empty);
		}

	# endregion
	}
}
