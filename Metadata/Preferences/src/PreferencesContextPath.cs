/*
 * Models a scope path as a singly linked chain of ids leading from a context up to its root, where
 * a null parent marks the root. Instances are never changed after construction. Equality, hash
 * code and display text all recurse along the parent chain, so their cost grows with depth.
 */
namespace QUAREVIA.Metadata.Service.Preferences
{
	using System;
	using QUAREVIA.Metadata.Service.PreferencesContract;

	/// <summary>
	/// Current settings context path.
	/// </summary>
	internal class PreferencesContextPath : IEquatable<PreferencesContextPath>
	{
		/// <summary>
		/// Null for a root path.
		/// </summary>
		private PreferencesContextPath _parent;
		private string _serializationId;

		/// <summary>
		/// Creates a context path instance with provided information.
		/// </summary>
		/// <param name="parent">Path of the parent. Set to nll to create a lowest context path.</param>
		/// <param name="serializationId">The non-empty text identifier of the context used for persistence.</param>
		public PreferencesContextPath(PreferencesContextPath parent, string serializationId)
		{
			_parent = parent;
			// The id is not checked here, but Equals and GetHashCode call into it;
			// PreferencesContext.CreateChildContext checks it for null and empty.
			_serializationId = serializationId;
		}


		/// <summary>
		/// Gets a context path of the parent for this one.
		/// </summary>
		public PreferencesContextPath Parent
		{
			get
			{
				return _parent;
			}
		}


		/// <summary>
		/// Gets a text identifier for this context path.
		/// </summary>
		public string SerializationId
		{
			get
			{
				return _serializationId;
			}
		}

		#region object members

		/// <summary>
		/// <see cref="Object.Equals"/>
		/// </summary>
		public override bool Equals(object obj)
		{
			return Equals(obj as PreferencesContextPath);
		}


		/// <summary>
		/// <see cref="IEquatable{T}.Equals"/>
		/// </summary>
		public bool Equals(PreferencesContextPath path)
		{
			if (object.ReferenceEquals(this, path))
			{
				return true;
			}

			// Paths are equal only when the ids match level by level and both chains reach a root
			// at the same depth; for example A/B equals another A/B but neither B nor X/A/B.
			return path != null
				&& _serializationId.Equals(path._serializationId)
				&& ((_parent == null && path._parent == null) || (_parent != null && _parent.Equals(path._parent)));
		}


		/// <summary>
		/// <see cref="Object.GetHashCode"/>
		/// </summary>
		public override int GetHashCode()
		{
			if (Parent != null)
			{
				// The hash is built from the parent's hash and this id, the same parts Equals
				// compares, so equal paths give equal hashes.
				return Parent.GetHashCode() ^ SerializationId.GetHashCode();
			}
			else
			{
				return SerializationId.GetHashCode();
			}
		}


		/// <summary>
		/// <see cref="Object.ToString"/>
		/// </summary>
		public override string ToString()
		{
			if (_parent != null)
			{
				// The parent's ToString recurses up to the root, so a three-level chain displays
				// as "Global/User/Layout".
				return string.Format("{0}/{1}", _parent, _serializationId);
			}
			else
			{
				return _serializationId;
			}
		}

		#endregion
	}
}
