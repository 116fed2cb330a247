/*
 * Gives typed preference classes a shared base that sends value reads, writes, resets, default
 * checks and change notifications to an IContextShelf. A derived class passes the descriptor types
 * it supports to the constructor, each with an optional per-property event key and a readonly
 * flag. The ContextShelf setter then subscribes to the shelf's PreferenceChanged event. Shelf
 * notifications for supported types are raised again as the general PreferenceChanged event and as
 * the matching per-property handler stored in Events. The protected value accessors need
 * ContextShelf to be set first, and Dispose detaches from the shelf by clearing it.
 */
namespace QUAREVIA.Metadata.Service.Preferences
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Xml.Serialization;
	using QUAREVIA.Metadata.Service.PreferencesContract;


	/// <summary>
	/// Returns 'base' for all preferences objects containing strongly typed properties
	/// with respect of the context materialization.
	/// Base classes from this library aim to hide subscriptions (internal using ShelfObserver) 
	/// to 'internal' preferences type changes events from the concrete logical context (shelf), 
	/// provide single property value accessor, getter and possibly observer.
	/// </summary>
	public abstract class PreferencesBase : IPreferencesBaseInfo, IPreferencesBase, IDisposable
	{
#	region nested types

		/// <summary>
		/// Represents information about preference decsriptor type.
		/// </summary>
		public struct PreferencePropertyInfo
		{
			/// <summary>
			/// Creates info instance with specified properties.
			/// </summary>
			/// <param name="eventKey">The event key for preference descriptor type or null if it has no one.</param>
			/// <param name="isReadonly">The readonly flag.</param>
			public PreferencePropertyInfo(object eventKey, bool isReadonly)
			{
				// Both readonly fields are assigned here, since a struct constructor has to set
				// every field before it returns.
				this.EventKey = eventKey;
				this.IsReadonly = isReadonly;
			}


			/// <summary>
			/// Gets an event key for the preference descriptor type or null if it has no one.
			/// </summary>
			public readonly object EventKey;

			/// <summary>
			/// Gets whether the preference descriptor type is readonly from context backing store point of view.
			/// </summary>
			/// <remarks>
			/// Preference property may be readonly on the class level if it doesn't have a public setter and readonly on the store level
			/// if the store is readonly(StateStoreType.Readonly).
			/// </remarks>
			public readonly bool IsReadonly;
		}

#	endregion


#	region fields

		/// <summary>
		/// A list of event handlers that are attached to the framework element instance.
		/// </summary>
		private EventHandlerList _events;

		/// <summary>
		/// A dictionary of supported preference descriptor types.
		/// </summary>
		private readonly Dictionary<Type, PreferencePropertyInfo> _descriptorTypeInfos;

		/// <summary>
		/// Logical context shelf.
		/// </summary>
		private IContextShelf _shelf;

#	endregion


#	region constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PreferencesBase"/> class.
		/// This class constructor mustn't be call directly.
		/// </summary>
		/// <param name="descriptorTypeAttributes">A dictionary of information about supported preference descriptor types.
		///   You can create info entries with the <see cref="PreferencePropertyInfo"/> constructor.</param>
		protected PreferencesBase(KeyValuePair<Type, PreferencePropertyInfo>[] descriptorTypeAttributes)
		{
			// The capacity matches the array size. A descriptor type that appears twice makes
			// Dictionary.Add throw ArgumentException, so each type may be listed only once.
			_descriptorTypeInfos = new Dictionary<Type, PreferencePropertyInfo>(descriptorTypeAttributes.Length);
			foreach (var kvp in descriptorTypeAttributes)
			{
				_descriptorTypeInfos.Add(kvp.Key, kvp.Value);
			}
		}


		/// <summary>
		/// Gets the preference context.
		/// </summary>
		internal IContextShelf ContextShelf
		{
			get
			{
				return _shelf;
			}
			set
			{
				// Assigning the shelf that is already set does nothing, so the handler is never
				// subscribed twice to the same shelf.
				if (!object.ReferenceEquals(_shelf, value))
				{
					if (_shelf != null)
					{
						// A new delegate for the same target and method removes the one added
						// earlier, because delegates compare by target and method. Without this,
						// the old shelf would keep raising events on this object and keep it
						// reachable.
						_shelf.PreferenceChanged -= new EventHandler<PreferenceChangedEventArgs>(this.shelf_PreferenceChanged);
					}

					_shelf = value;

					if (_shelf != null)
					{
						_shelf.PreferenceChanged += new EventHandler<PreferenceChangedEventArgs>(this.shelf_PreferenceChanged);
					}
				}
			}
		}


		/// <summary>
		/// <see cref="IPreferencesBase.IsAlive"/>
		/// </summary>
		public bool IsAlive
		{
			get
			{
				// A detached instance, for example after Dispose, reports false; otherwise the
				// result follows the shelf's own IsAlive.
				return _shelf != null && _shelf.IsAlive;
			}
		}

#	endregion


#	region events

		/// <summary>
		/// <see cref="IPreferencesBase.PreferenceChanged"/>
		/// </summary>
		public event EventHandler<PreferenceChangedEventArgs> PreferenceChanged;

#	endregion


#	region methods

		/// <summary>
		/// Is raised by shelf.
		/// </summary>
		private void shelf_PreferenceChanged(object sender, PreferenceChangedEventArgs e)
		{
			PreferencePropertyInfo propertyInfo;

			// Only descriptor types passed to the constructor are relayed; a notification for any
			// other type is dropped without raising anything.
			if (_descriptorTypeInfos.TryGetValue(e.PreferenceDescriptorType, out propertyInfo))
			{
				// Copying the delegate to a local first means a handler removed on another thread
				// between the null check and the call cannot cause a null invocation.
				var handler = this.PreferenceChanged;
				if (handler != null)
				{
					handler(this, e);
				}

				// The general event is raised before the per-property event; types registered with
				// a null EventKey get only the general one.
				if (propertyInfo.EventKey != null)
				{
					// The cast means derived classes must store a plain EventHandler under the
					// EventKey, since any other delegate type makes this cast throw
					// InvalidCastException.
					var propHandler = (EventHandler) Events[propertyInfo.EventKey];
					if (propHandler != null)
					{
						propHandler(this, EventArgs.Empty);
					}
				}
			}
		}


		/// <summary>
		/// <see cref="IPreferencesBaseInfo.DescriptorTypes"/>
		/// </summary>
		public IEnumerable<Type> DescriptorTypes
		{
			get
			{
				// Returns the dictionary's live key collection; it never changes after the
				// constructor, so callers see a fixed set.
				return _descriptorTypeInfos.Keys;
			}
		}


		/// <summary>
		/// <see cref="IPreferencesBase.IsPreferenceReadonly"/>
		/// </summary>
		public bool IsPreferenceReadonly(Type preferenceDescriptorType)
		{
			// This call performs validation of the preferenceDescriptorType
			return _descriptorTypeInfos[preferenceDescriptorType].IsReadonly;
		}


		/// <summary>
		/// <see cref="IPreferencesBase.IsGeneralContextUsageOnly"/>
		/// </summary>
		public bool IsGeneralContextUsageOnly
		{
			get
			{
				// GetType gives the runtime type, so the attribute is looked up on the concrete
				// derived class rather than on this base.
				var attr = (GeneralContextUseOnlyAttribute)Attribute.GetCustomAttribute(GetType(), typeof(GeneralContextUseOnlyAttribute));
				return attr != null;
			}
		}


		/// <summary>
		/// Gets a list of event handlers that are attached to the framework
		/// element instance.
		/// </summary>
		protected EventHandlerList Events
		{
			get
			{
				// The list is created on first use, so instances that no derived property event
				// ever touches allocate nothing.
				if (_events == null)
				{
					_events = new EventHandlerList();
				}
				return _events;
			}
		}


		/// <summary>
		/// Calls <see cref="IContextShelf.GetValue"/> for the preference descriptor type.
		/// </summary>
		protected object GetValue(Type preferenceDescriptorType)
		{
			// This and the other accessors below require ContextShelf to be set; with no shelf, or
			// after Dispose, the call throws NullReferenceException.
			return _shelf.GetValue(preferenceDescriptorType);
		}


		/// <summary>
		/// Calls <see cref="IContextShelf.ResetValue"/> for the preference descriptor type.
		/// </summary>
		protected void ResetValue(Type preferenceDescriptorType)
		{
			_shelf.ResetValue(preferenceDescriptorType);
		}


		/// <summary>
		/// Calls <see cref="IContextShelf.NotifyValueChanged"/> for the preference descriptor type.
		/// </summary>
		protected void UpdateValue(Type preferenceDescriptorType)
		{
			_shelf.NotifyValueChanged(preferenceDescriptorType);
		}


		/// <summary>
		/// Calls <see cref="IContextShelf.SetValue"/> for the preference descriptor type.
		/// </summary>
		protected void SetValue(Type preferenceDescriptorType, object value)
		{
			_shelf.SetValue(preferenceDescriptorType, value);
		}


		/// <summary>
		/// Calls <see cref="IContextShelf.IsDefault"/> for the preference descriptor type.
		/// </summary>
		protected bool IsDefault(Type preferenceDescriptorType)
		{
			return _shelf.IsDefault(preferenceDescriptorType);
		}


		/// <summary>
		/// <see cref="IDisposable.Dispose"/>
		/// </summary>
		public void Dispose()
		{
			// A second call is harmless, because the ContextShelf setter does nothing when the
			// shelf is already null.
			this.Dispose(true);
		}


		/// <summary>
		/// Disposes the instance and releases unmanaged resources.
		/// </summary>
		/// <param name="disposing">whether the method is called from the Dispose.</param>
		protected virtual void Dispose(bool disposing)
		{
			// Clearing ContextShelf unsubscribes from the shelf's event, so the shelf no longer
			// holds a reference to this object. When disposing is false nothing is done here.
			if (disposing)
			{
				// de-attach from the shelf
				ContextShelf = null;
			}
		}

#	endregion
	}
}
