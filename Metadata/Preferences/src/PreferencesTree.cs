/*
 * Holds preference values in memory as a tree of Node objects, one per context path, where each
 * node keeps one NodeShelf per context kind and the empty string key is the general shelf. A value
 * flagged IsReference gets its content from GetReferenceValue, which looks at nearer shelves and
 * ancestors before falling back to the descriptor default. Every write goes through the provider,
 * and each changed shelf/type pair is recorded in a shared set that firePreferenceChangedEvents
 * drains to raise notices. InitializePreferences must load a type on a shelf before that shelf's
 * GetValue or SetValue can be used for it. AssignToContext applies values to this tree at once and
 * queues them, so CommitToTree can replay them later onto another tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Metadata.Service.PreferencesContract;

namespace QUAREVIA.Metadata.Service.Preferences
{
	/// <summary>
	/// Represents preferences tree (in memory)
	/// </summary>
	internal class PreferencesTree
	{
        #region NodeShelf subclass

        /// <summary>
        /// Holds the values of one context kind on one node, keyed by descriptor type. A value is
        /// either local or, when IsReference is true, a mirror of a value resolved from parents or
        /// defaults.
        /// </summary>
        [System.Diagnostics.DebuggerDisplay("Context: {Context}, Values: {_values.Keys.Count}")]
        private class NodeShelf : IContextShelf
        {
            #region Properties

            /// <summary>
            /// Gets parent node
            /// </summary>
            public Node ParentNode
            {
                [System.Diagnostics.DebuggerStepThrough]
                get { return _parentNode; }
            }

            /// <summary>
            /// Gets preference values for this context shelf
            /// </summary>
            public IDictionary<Type, PreferenceValue> Values
            {
                [System.Diagnostics.DebuggerStepThrough]
                get { return _values; }
            }


            #endregion


            #region Constructors

            /// <summary>
            /// Constructor
            /// </summary>
            public NodeShelf(Node parentNode)
            {
                _parentNode = parentNode;
                _values = new Dictionary<Type, PreferenceValue>();
            }

            #endregion

            #region Methods


            /// <summary>
            /// Assigns to value within this context shelf
            /// </summary>
            /// <param name="value">Value to assign</param>
            public void SetValue(PreferenceValue value)
            {
                // A new type is stored as a clone, so the shelf never keeps the caller's object.
                // An existing entry keeps its own object and only its content is overwritten.
                Type descriptorType = value.DescriptorType;
                PreferenceValue containedValue;
                bool isModified = false;
                if (!_values.TryGetValue(descriptorType, out containedValue))
                {
                    containedValue = (PreferenceValue)value.Clone();
                    _values.Add(descriptorType, containedValue);
                    isModified = true;
                }
                else if (!Equals(containedValue.Value, value.Value))
                {
                    containedValue.Value = value.Value;
                    isModified = true;
                }
                // The reference flag is copied even when the content is equal, so switching only
                // the flag records no change and writes nothing to the provider.
                containedValue.IsReference = value.IsReference;
                // A change is recorded for the next event firing and passed to OnValueChanged,
                // which writes it and refreshes dependent references. No events are raised here;
                // the caller must fire them.
                if (isModified)
                {
                    _parentNode.Tree.registerShelfChange(this, descriptorType);
                    _parentNode.OnValueChanged(containedValue, Context);
                }
            }

            /// <summary>
            /// Updates value if it is a reference
            /// </summary>
            /// <returns>true if value has been updated, false otherwise</returns>
            public bool UpdateValue(Type descriptorType)
            {
                // Only reference values are refreshed, by recomputing them through
                // GetReferenceValue for this shelf's kind. A difference is recorded for the next
                // firing but is neither written to the provider nor propagated further.
                PreferenceValue preferenceValue;
                if (_values.TryGetValue(descriptorType, out preferenceValue) && preferenceValue.IsReference)
                {
                    // Context is rebuilt on each access, so the kind used here follows this
                    // shelf's current key in its node.
                    object newValue = _parentNode.GetReferenceValue(preferenceValue, Context.Kind);
                    if (!Equals(preferenceValue.Value, newValue))
                    {
                        preferenceValue.Value = newValue;
                        _parentNode.Tree.registerShelfChange(this, descriptorType);

                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// Raised when preference has been changed within this shelf
            /// </summary>
            public event EventHandler<PreferenceChangedEventArgs> PreferenceChanged;

            /// <summary>
            /// Fires PreferenceChanged event
            /// </summary>
            public void OnPreferenceChanged(Type descriptorType)
            {
                // Checking for null skips building the event arguments when nobody is subscribed.
                if (PreferenceChanged != null)
                {
                    PreferenceChanged(this, new PreferenceChangedEventArgs(descriptorType, Context));
                }
            }

            #endregion

            #region IContextShelf Members

            /// <summary>
            /// Built fresh on every access from the node's current path and a linear search for
            /// this shelf's kind, so it follows renames and moves. It throws once the node is
            /// detached, because GetShelfKind validates the node.
            /// </summary>
            public IPreferencesContext Context
            {
                [System.Diagnostics.DebuggerStepThrough]
                get { return new PreferencesContext(_parentNode.ContextPath, _parentNode.GetShelfKind(this)); }
            }

            /// <summary>
            /// False only for a node detached by RemoveChild and not added back; the descendants of
            /// that node keep their tree reference.
            /// </summary>
            public bool IsAlive
            {
                [System.Diagnostics.DebuggerStepThrough]
                get { return _parentNode.Tree != null; }
            }

            /// <summary>
            /// Throws KeyNotFoundException for a type that InitializePreferences has not yet loaded
            /// on this shelf.
            /// </summary>
            public object GetValue(Type descriptorType)
            {
                return _values[descriptorType].Value;
            }

            /// <summary>
            /// The value always becomes local, even when the content is equal. Only an actual
            /// change is written, propagated and raised, and raising drains every other pending
            /// change in the tree as well.
            /// </summary>
            public void SetValue(Type descriptorType, object value)
            {
                PreferenceValue preferenceValue = _values[descriptorType];
                preferenceValue.IsReference = false;

                if (!Equals(preferenceValue.Value, value))
                {
                    preferenceValue.Value = value;
                    _parentNode.Tree.registerShelfChange(this, descriptorType);
                    _parentNode.OnValueChanged(preferenceValue, Context);
                    _parentNode.Tree.firePreferenceChangedEvents();
                }
            }

            /// <summary>
            /// Turns the value back into a reference and recomputes it from parents or the default.
            /// For example, local 5 with a parent local 3 becomes 3, which is written and raised;
            /// if the parent also holds 5, nothing is written or raised.
            /// </summary>
            public void ResetValue(Type descriptorType)
            {
                PreferenceValue preferenceValue = _values[descriptorType];
                preferenceValue.IsReference = true;
                if (UpdateValue(descriptorType))
                {
                    _parentNode.OnValueChanged(preferenceValue, Context);
                    _parentNode.Tree.firePreferenceChangedEvents();
                }
            }

            /// <summary>
            /// Unlike SetValue, this does no equality check: it always marks the value local,
            /// records it, writes it and fires events. It is for content already changed in place.
            /// </summary>
            public void NotifyValueChanged(Type descriptorType)
            {
                PreferenceValue preferenceValue = _values[descriptorType];
                preferenceValue.IsReference = false;
                _parentNode.Tree.registerShelfChange(this, descriptorType);
                _parentNode.OnValueChanged(preferenceValue, Context);
                _parentNode.Tree.firePreferenceChangedEvents();
            }

            /// <summary>
            /// True means the value is a reference, resolved from parents or the default rather
            /// than set locally.
            /// </summary>
            public bool IsDefault(Type descriptorType)
            {
                return _values[descriptorType].IsReference;
            }

            #endregion

            private readonly Node _parentNode;
            private readonly Dictionary<Type, PreferenceValue> _values;

        }//end of NodeShelf subclass

        #endregion


        #region Node subclass

        /// <summary>
        /// One context in the tree, holding its serialization id, its parent and children, and a
        /// shelf per kind. The general shelf under the empty key exists from construction, and
        /// lookups rely on it.
        /// </summary>
        [System.Diagnostics.DebuggerDisplay("Context: {ContextPath}, Kinds: {_kindShelves.Keys.Count}")]
        private class Node : IEnumerable<NodeShelf>
        {

            #region Properties

            /// <summary>
            /// Gets tree
            /// </summary>
            public PreferencesTree Tree
            {
                [System.Diagnostics.DebuggerStepThrough]
                get { return _tree; }
            }

            /// <summary>
            /// Gets context serialization id. Never null.
            /// Serialization id is used as a file name when storing context
            /// </summary>
            public string SerializationId
            {
                [System.Diagnostics.DebuggerStepThrough]
                get { return _serializationId; }
                // Changed by moveContextPath; because ContextPath is derived from this id and the
                // parent chain, the node's path changes with it.
                [System.Diagnostics.DebuggerStepThrough]
                set { _serializationId = value; }
            }

            /// <summary>
            /// Gets context path along with root context
            /// </summary>
            public PreferencesContextPath ContextPath
            {
                // Rebuilt recursively up the parent chain on every call, so the cost grows with
                // depth and the result follows moves.
                [System.Diagnostics.DebuggerStepThrough]
                get { return new PreferencesContextPath(_parent == null ? null : _parent.ContextPath, _serializationId); }
            }

            /// <summary>
            /// Gets parent node
            /// </summary>
            public Node Parent
            {
                [System.Diagnostics.DebuggerStepThrough]
                get { return _parent; }
            }

            /// <summary>
            /// Gets child nodes
            /// </summary>
            public IEnumerable<Node> Nodes
            {
                [System.Diagnostics.DebuggerStepThrough]
                get { return _children; }
            }


            /// <summary>
            /// Gets shelf for specified context kind
            /// </summary>
            /// <param name="contextKind">context kind</param>
            public NodeShelf this [string contextKind]
            {
                [System.Diagnostics.DebuggerStepThrough]
                get
                {
                    // A null kind maps to the general shelf. A missing kind shelf is created and
                    // kept, so reading never returns null but can add entries.
                    string kindKey = contextKind ?? string.Empty;
                    NodeShelf shelf;
                    _kindShelves.TryGetValue(kindKey, out shelf);
                    if (shelf == null)
                    {
                        shelf = new NodeShelf(this);
                        _kindShelves.Add(kindKey, shelf);
                    }
                    return shelf;
                }
            }


            #endregion

            #region Constructors

            /// <summary>
            /// Constructor
            /// </summary>
            public Node(PreferencesTree tree, PreferencesContextPath contextPath)
            {
                // Only the last segment's id is taken from the path. The parent link is set later
                // by AddChild, so a new node acts as a root until it is added.
                _tree = tree;
                _parent = null;
                _serializationId = contextPath.SerializationId;
                _children = new List<Node>();
                _kindShelves = new Dictionary<string, NodeShelf>();
                NodeShelf defaultShelf = new NodeShelf(this);
                _kindShelves.Add(string.Empty, defaultShelf);
            }

            #endregion

            #region Methods

            /// <summary>
            /// There is no duplicate-id check here; getNodeForContext searches existing children
            /// before adding one. The child takes this node's tree, and the call throws if this
            /// node itself is detached.
            /// </summary>
            public void AddChild(Node childNode)
            {
                validateNodeState();

                _children.Add(childNode);
                childNode._tree = _tree;
                childNode._parent = this;
            }

            /// <summary>
            /// Only the direct child loses its tree and parent; its own descendants keep their
            /// links.
            /// </summary>
            public void RemoveChild(Node childNode)
            {
                validateNodeState();

                _children.Remove(childNode);
                childNode._tree = null;
                childNode._parent = null;
            }

            /// <summary>
            /// Writes the single value to the provider under the given context, then refreshes the
            /// reference values in this subtree that may depend on it.
            /// </summary>
            public void OnValueChanged(PreferenceValue value, IPreferencesContext context)
            {
                validateNodeState();

                _tree.updateValues(new[] { value }, context);
                processValueChanged(value.DescriptorType, context.Kind, false);
            }

            /// <summary>
            /// The shelf that changed already holds the new value, so same-kind shelves are
            /// refreshed only on descendants (updateTheSameKindShelf true). A general change also
            /// refreshes each visited node's kinded shelves, because kinded lookups fall back to
            /// the general shelf. For example, a general change at A updates A's kinded shelves and
            /// every shelf of every descendant, while a change of kind x updates only the x shelves
            /// below A.
            /// </summary>
            private void processValueChanged(Type descriptorType, string kind, bool updateTheSameKindShelf)
            {
                NodeShelf shelf;
                if (updateTheSameKindShelf && _kindShelves.TryGetValue(kind ?? string.Empty, out shelf))
                {
                    shelf.UpdateValue(descriptorType);
                }

                if (string.IsNullOrEmpty(kind))
                {
                    foreach (KeyValuePair<string, NodeShelf> item in _kindShelves)
                    {
                        //If the saved kind is the empty string then update all kind shelves, not just the empty kind shelf
                        //Otherwise don't update the empty shelf because it has its own non-updatable kinded values
                        if (!string.IsNullOrEmpty(item.Key))
                        {
                            item.Value.UpdateValue(descriptorType);
                        }
                    }
                }

                // NOT very efficient
                foreach (Node childNode in _children)
                {
                    // Recursion continues below children that hold local values. Their descendants
                    // resolve to that unchanged local value, so UpdateValue reports no change
                    // there.
                    childNode.processValueChanged(descriptorType, kind, true);
                }
            }

            /// <summary>
            /// For kind K the order is: this node's general shelf, then for each ancestor its K
            /// shelf and then its general shelf; the first non-reference value wins, otherwise the
            /// descriptor default is used. This node's own K shelf is skipped because it is the one
            /// asking. For example, if B's general shelf is local 7 the result is 7, otherwise
            /// parent A's K shelf with local 4 gives 4.
            /// </summary>
            public object GetReferenceValue(PreferenceValue targetPreferenceValue, string kind)
            {
                validateNodeState();

                Type descriptorType = targetPreferenceValue.DescriptorType;

                PreferenceValue referencedPreferenceValue;

                // A kindless lookup skips this node entirely and checks only the ancestors'
                // general shelves.
                bool kindless = string.IsNullOrEmpty(kind);

                if (!kindless && _kindShelves[string.Empty].Values.TryGetValue(descriptorType, out referencedPreferenceValue) && !referencedPreferenceValue.IsReference)
                {
                    return referencedPreferenceValue.Value;
                }

                // Look for a parent's appropriate shelf, which is not a reference itself

                for (Node node = Parent; node != null; node = node.Parent)
                {
                    NodeShelf nodeKindShelf;
                    // TryGetValue is used here instead of the indexer, so resolving never creates
                    // kind shelves on ancestors.
                    if (!kindless && node._kindShelves.TryGetValue(kind, out nodeKindShelf))
                    {
                        if (nodeKindShelf.Values.TryGetValue(descriptorType, out referencedPreferenceValue) && !referencedPreferenceValue.IsReference)
                        {
                            return referencedPreferenceValue.Value;
                        }
                    }

                    if (node._kindShelves[string.Empty].Values.TryGetValue(descriptorType, out referencedPreferenceValue) && !referencedPreferenceValue.IsReference)
                    {
                        return referencedPreferenceValue.Value;
                    }
                }

                return targetPreferenceValue.DefaultValue;
            }

            /// <summary>
            /// Guards operations that need the tree or the parent links after RemoveChild has
            /// detached this node.
            /// </summary>
            private void validateNodeState()
            {
                if (_tree == null)
                {
                    throw new InvalidOperationException(
                        string.Format("Node {0} has been removed from tree", SerializationId));
                }
            }

            #endregion

            #region IEnumerable<NodeShelf> Members

            /// <summary>
            /// Yields every shelf, the general one included, in dictionary order.
            /// </summary>
            IEnumerator<NodeShelf> IEnumerable<NodeShelf>.GetEnumerator()
            {
                return _kindShelves.Values.GetEnumerator();
            }

            #endregion

            #region IEnumerable Members

            public System.Collections.IEnumerator GetEnumerator()
            {
                return ((IEnumerable<NodeShelf>)this).GetEnumerator();
            }

            #endregion

            /// <summary>
            /// Linear search by reference; it throws if the shelf does not belong to this node.
            /// </summary>
            public string GetShelfKind(NodeShelf shelf)
            {
                validateNodeState();

                foreach (KeyValuePair<string, NodeShelf> item in _kindShelves)
                {
                    if (ReferenceEquals(shelf, item.Value))
                    {
                        return item.Key;
                    }
                }

                throw new InvalidOperationException("NodeShelf object does not exists");
            }

            /// <summary>
            /// Null only while this node is detached by RemoveChild; validateNodeState checks it.
            /// </summary>
            private PreferencesTree _tree;
            private string _serializationId;
            private Node _parent;
            private readonly List<Node> _children;
            /// <summary>
            /// Keyed by kind with the empty string for the general shelf; a null key never occurs
            /// because the indexer maps null to empty.
            /// </summary>
            private readonly Dictionary<string, NodeShelf> _kindShelves;
        }//end of Node subclass

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
		public PreferencesTree(IPreferencesProvider provider, PreferencesTree sourceTree)
		{
            // When given a source tree, deep-copies its nodes and clones every value, so the two
            // trees share no PreferenceValue objects. Pending assignments and recorded changes are
            // never copied.
            _provider = provider;
            _modifiedShelves = new HashSet<KeyValuePair<NodeShelf, Type>>();
            if (sourceTree != null && sourceTree._root != null)
            {
                _root = new Node(this, sourceTree._root.ContextPath);
                initializeNode(_root, sourceTree._root);
            }
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Fills values through Values.Add directly, bypassing SetValue, so copying records no
        /// changes, raises nothing and writes nothing to the provider.
        /// </summary>
        private void initializeNode(Node treeNode, Node sourceNode)
        {
            foreach (NodeShelf sourceShelf in sourceNode)
            {
                NodeShelf shelf = treeNode[sourceShelf.Context.Kind];
                foreach (KeyValuePair<Type, PreferenceValue> pair in sourceShelf.Values)
                {
                    shelf.Values.Add(pair.Key, (PreferenceValue)(pair.Value).Clone());
                }
            }

            foreach (Node sourceChild in sourceNode.Nodes)
            {
                Node child = new Node(this, sourceChild.ContextPath);
                treeNode.AddChild(child);
                initializeNode(child, sourceChild);
            }
        }

        /// <summary>
        /// Gets pending assignment operations
        /// </summary>
        private IList<KeyValuePair<PreferencesBase, PreferencesContextPath>> pendingAssignOperations
        {
            // Created on first use, so a tree that never assigns keeps the field null.
            get
            {
                // Create list on demand
                if (_pendingAssignOperations == null)
                {
                    _pendingAssignOperations = new List<KeyValuePair<PreferencesBase, PreferencesContextPath>>();
                }
                return _pendingAssignOperations;
            }
        }

        /// <summary>
        /// Walks from the root along the path segments, matching children by serialization id. The
        /// root is created from the outermost path even when createIfNotFound is false, and its id
        /// is never compared with the path. Returns null only when a deeper segment is missing and
        /// creation is off.
        /// </summary>
        private Node getNodeForContext(PreferencesContextPath contextPath, bool createIfNotFound)
        {
            Stack<PreferencesContextPath> contextStack = getContextChain(contextPath);

            PreferencesContextPath currentPreferencesContextPath = contextStack.Pop();
            if (_root == null)
            {
                _root = new Node(this, currentPreferencesContextPath);
            }
            Node node = _root;

            // Enumerating a Stack goes from top to bottom, so after the pop this walks the
            // remaining segments from outermost to innermost.
            foreach (PreferencesContextPath preferencesContextPath in contextStack)
            {
                Node groupNode = null;
                foreach (Node dataNode in node.Nodes)
                {
                    // String.Equals here is an ordinal, case-sensitive match.
                    if (dataNode.ContextPath.SerializationId.Equals(preferencesContextPath.SerializationId))
                    {
                        groupNode = dataNode;
                        break;
                    }
                }
                if (groupNode == null)
                {
                    if (!createIfNotFound)
                    {
                        return null;
                    }
                    groupNode = new Node(this, preferencesContextPath);
                    node.AddChild(groupNode);
                }
                node = groupNode;
            }

            return node;
        }

        /// <summary>
        /// The requested path ends up at the bottom and the outermost ancestor at the top. For a
        /// path a/b/c, Pop gives a and enumeration then gives b and c.
        /// </summary>
        private static Stack<PreferencesContextPath> getContextChain(PreferencesContextPath contextPath)
        {
            var preferencesContextStack = new Stack<PreferencesContextPath>();
            var currentPath = contextPath;
            do
            {
                preferencesContextStack.Push(currentPath);
                currentPath = currentPath.Parent;
            }
            while (currentPath != null);
            return preferencesContextStack;
        }

        private void updateValues(IEnumerable<PreferenceValue> values, IPreferencesContext context)
        {
            _provider.SetValues(values, context, false);
        }

        /// <summary>
        /// Set semantics merge repeated changes of one type on one shelf into a single notice until
        /// the next firing.
        /// </summary>
        private void registerShelfChange(NodeShelf shelf, Type descriptorType)
        {
            _modifiedShelves.Add(new KeyValuePair<NodeShelf, Type>(shelf, descriptorType));
        }

        /// <summary>
        /// Enumerates shelves of the start node and its parents, the kind shelf first, then the general one
        /// </summary>
        private static IEnumerable<NodeShelf> enumerateParentShelves(Node startNode, string kind)
        {
            Node node = startNode;
            do
            {
                yield return node[kind];
                if (!string.IsNullOrEmpty(kind))
                {
                    yield return node[string.Empty];
                }
                node = node.Parent;
            }
            while (node != null);
        }

        /// <summary>
        /// Enumerates shelves of the start node and all its descendants.
        /// All shelves of each node are returned when kind is empty, otherwise only the shelves of that kind
        /// </summary>
        private static IEnumerable<NodeShelf> enumerateChildrenShelves(Node startNode, string kind)
        {
            // Pre-order depth-first walk. For a non-empty kind the indexer creates that kind's
            // shelf on every descendant that lacks it.
            if (string.IsNullOrEmpty(kind))
            {
                foreach (NodeShelf shelf in startNode)
                {
                    yield return shelf;
                }
            }
            else
            {
                yield return startNode[kind];
            }

            foreach (Node childNode in startNode.Nodes)
            {
                foreach (NodeShelf childShelf in enumerateChildrenShelves(childNode, kind))
                {
                    yield return childShelf;
                }
            }
        }

        /// <summary>
        /// Only the in-memory node is moved; MoveContext has already moved the stored data. The
        /// node is reparented and renamed before its shelves are reinitialized, so each shelf's
        /// Context yields the new path.
        /// </summary>
        private void moveContextPath(PreferencesContextPath sourcePath, PreferencesContextPath destPath)
        {
            Node sourceNode = getNodeForContext(sourcePath, false);
            if (sourceNode != null)
            {
                Node destParentNode = getNodeForContext(destPath.Parent, true);
                sourceNode.Parent.RemoveChild(sourceNode);
                destParentNode.AddChild(sourceNode);
                sourceNode.SerializationId = destPath.SerializationId;
                foreach (NodeShelf shelf in enumerateChildrenShelves(sourceNode, string.Empty))
                {
                    // Every key passed is already on the shelf, so no value is restored. The call
                    // resolves the shelf's node by its new path, and its parent walk adds matching
                    // kind shelves on the new ancestors.
                    InitializePreferences(shelf.Values.Keys, (PreferencesContext)shelf.Context);
                }
            }
        }

        /// <summary>
        /// The provider delete runs even when no node is loaded, so stored data is removed even for
        /// a context never brought into memory.
        /// </summary>
        private void deleteContextPath(PreferencesContextPath contextPath)
        {
            Node node = getNodeForContext(contextPath, false);
            if (node != null)
            {
                QUAREVIAUtils.Verify(node.Parent != null, "Cannot delete root context");
                node.Parent.RemoveChild(node);
            }
            _provider.Delete(new PreferencesContext(contextPath, string.Empty));
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Gets current provider
        /// </summary>
        public IPreferencesProvider Provider
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _provider; }
        }

        /// <summary>
        /// Gets preference values for specified context. If requested preference values do not exist, they are restored
        /// in this method using existing preference values from parent contexts or the default values of the same
        /// preference descriptors
        /// </summary>
        /// <returns>The preference values object</returns>
        public IContextShelf InitializePreferences(IEnumerable<Type> descriptorTypes, PreferencesContext context)
        {
            // Missing nodes along the path are created, so this works for a context that is not
            // yet in memory.
            Node contextNode = getNodeForContext(context.Path, true);
            string contextShelfKind = context.Kind ?? string.Empty;
            NodeShelf shelf = contextNode[contextShelfKind];

            List<PreferenceValue> preferencesToRestore = new List<PreferenceValue>();
            // Only types not yet on the shelf are loaded; calling again with the same types leaves
            // the shelf's values untouched.
            foreach (Type descriptorType in descriptorTypes)
            {
                if (!shelf.Values.ContainsKey(descriptorType))
                {
                    // Each descriptor type must derive from PreferencesPropertyDescriptor and have
                    // a parameterless constructor, or the creation or the cast throws.
                    PreferencesPropertyDescriptor descriptor =
                        (PreferencesPropertyDescriptor)Activator.CreateInstance(descriptorType);
                    PreferenceValue preferenceToRestore = new PreferenceValue(descriptor);
                    preferencesToRestore.Add(preferenceToRestore);
                }
            }

            _provider.GetValues(preferencesToRestore, context);

            List<PreferenceValue> undefinedLocalValues = new List<PreferenceValue>(preferencesToRestore.Count);
            Dictionary<Type, PreferenceValue> undefinedReferenceValues = new Dictionary<Type, PreferenceValue>(preferencesToRestore.Count);
            foreach (PreferenceValue inputValue in preferencesToRestore)
            {
                //don't trust external provider implementation to provide non-clone 
                //values thus clone preferences to be restored
                PreferenceValue value = (PreferenceValue)inputValue.Clone();
                
                // Empty means nothing is stored for this context. A missing value without the
                // reference flag becomes a reference and is queued for write-back; every empty
                // value waits to be resolved from parents or the default.
                if (inputValue.IsEmpty)
                {
                    if (!inputValue.IsReference)
                    {
                        value.IsReference = true;
                        undefinedLocalValues.Add(value);
                    }
                    undefinedReferenceValues.Add(value.DescriptorType, value);
                }
                // The clone is put on the shelf before resolution, so the later parent lookup
                // fills this same object in place.
                shelf.Values[value.DescriptorType] = value;

                // Clearing the input lets the same list be passed again to GetValues for each
                // parent shelf below, where IsEmpty then reflects that parent's stored data.
                inputValue.ResetValue();
            }

            if (undefinedLocalValues.Count > 0)
            {
                _provider.SetValues(undefinedLocalValues, context, false);
            }

            // Walks the context node's other shelf and its ancestors, nearest first, matching
            // GetReferenceValue's order. Each non-empty stored value is cached on that shelf, and
            // the first one found for an unresolved type fills it and is removed, so farther
            // ancestors cannot override it. For example, if the context stores nothing and the
            // parent stores 5, the value becomes 5.
            foreach (var parentShelf in enumerateParentShelves(contextNode, contextShelfKind))
            {
                if (!ReferenceEquals(parentShelf, shelf))
                {
                    _provider.GetValues(preferencesToRestore, parentShelf.Context);
                    foreach (PreferenceValue storedValue in preferencesToRestore)
                    {
                        //don't trust external provider implementation to provide non-clone 
                        //values thus clone preferences to be restored
                        if (!storedValue.IsEmpty)
                        {
                            var value = (PreferenceValue)storedValue.Clone();
                            parentShelf.Values[value.DescriptorType] = value;

                            PreferenceValue undefinedReferenceValue;
                            if (undefinedReferenceValues.TryGetValue(storedValue.DescriptorType, out undefinedReferenceValue))
                            {
                                undefinedReferenceValue.Value = value.Value;
                                undefinedReferenceValues.Remove(storedValue.DescriptorType);
                            }
                        }
                        storedValue.ResetValue();
                    }
                }
            }

            // Types with no stored value anywhere take their descriptor default and are written
            // and propagated. No events fire here; changes recorded by descendant refreshes wait
            // for the next firing.
            foreach (PreferenceValue undefinedReferenceValue in undefinedReferenceValues.Values)
            {
                undefinedReferenceValue.Value = undefinedReferenceValue.DefaultValue;
                contextNode.OnValueChanged(undefinedReferenceValue, context);
            }
            
            return shelf;
        }

        /// <summary>
        /// Removes specified context tree branch
        /// </summary>
        public void DeleteContext(PreferencesContextPath contextPath)
        {
            deleteContextPath(contextPath);
        }

        /// <summary>
        /// Moves specified context
        /// </summary>
        /// <param name="sourcePath">Source context path</param>
        /// <param name="destPath">Destination context path</param>
        public void MoveContext(PreferencesContextPath sourcePath, PreferencesContextPath destPath)
        {
            // Order matters: clear the destination in memory and in storage, copy the stored
            // source data, delete the stored source, then move the in-memory node.
            deleteContextPath(destPath);
            _provider.Copy(new PreferencesContext(sourcePath, string.Empty), new PreferencesContext(destPath, string.Empty));
            _provider.Delete(new PreferencesContext(sourcePath, string.Empty));
            moveContextPath(sourcePath, destPath);
        }

        /// <summary>
        /// Copies specified context
        /// </summary>
        /// <param name="sourcePath">Source context path</param>
        /// <param name="destPath">Destination context path</param>
        public void CopyContext(PreferencesContextPath sourcePath, PreferencesContextPath destPath)
        {
            // Only stored data is copied; the destination node was removed from memory, so its
            // values load from the copied store on the next InitializePreferences.
            deleteContextPath(destPath);
            _provider.Copy(new PreferencesContext(sourcePath, string.Empty), new PreferencesContext(destPath, string.Empty));
        }

        /// <summary>
        /// Replays queued assignments in order onto destinationTree. For each, the writable
        /// descriptors are first written there as fresh reference values under the source shelf's
        /// kind, then copied with assignToContext, which needs the destination context already
        /// loaded in destinationTree.
        /// </summary>
        public void CommitToTree(PreferencesTree destinationTree)
        {
            if (pendingAssignOperations.Count > 0)
            {
                foreach (KeyValuePair<PreferencesBase, PreferencesContextPath> assignOperation in pendingAssignOperations)
                {
                    var preferencesBase = assignOperation.Key;
                    PreferencesContextPath destinationContextPath = assignOperation.Value;

                    List<PreferenceValue> newValues = new List<PreferenceValue>();

                    foreach (Type descriptorType in preferencesBase.DescriptorTypes)
                    {
                        if (!preferencesBase.IsPreferenceReadonly(descriptorType))
                        {
                            PreferencesPropertyDescriptor descriptor =
                                (PreferencesPropertyDescriptor)Activator.CreateInstance(descriptorType);
                            PreferenceValue newValue = new PreferenceValue(descriptor);
                            newValue.IsReference = true;
                            newValues.Add(newValue);
                        }
                    }
                    if (newValues.Count > 0)
                    {
                        var destinationContext = new PreferencesContext(destinationContextPath,
                                                                        preferencesBase.ContextShelf.Context.Kind);
                        destinationTree._provider.SetValues(newValues, destinationContext, true);
                    }
                    assignToContext(preferencesBase, destinationContextPath, destinationTree);
                } //end of foreach
                // The queue is cleared only after every assignment succeeds; if one throws, all of
                // them stay queued.
                pendingAssignOperations.Clear();
            }
            // Fired even with an empty queue, draining whatever changes destinationTree already
            // had pending.
            destinationTree.firePreferenceChangedEvents();
        }

        /// <summary>
        /// Assigns to context
        /// </summary>
        public void AssignToContext(PreferencesBase preferences, PreferencesContextPath destinationContextPath)
        {
            // The PreferencesBase object itself is queued, so CommitToTree reads its values as
            // they are at commit time.
            pendingAssignOperations.Add(new KeyValuePair<PreferencesBase, PreferencesContextPath>(preferences, destinationContextPath));
            assignToContext(preferences, destinationContextPath, this);
            firePreferenceChangedEvents();
        }


        /// <summary>
        /// Within the same context of the same tree, writable values simply become local in place,
        /// with no write or event. Otherwise each one goes through the destination shelf's
        /// SetValue, with references cloned and made local, so the destination holds a concrete
        /// value. The destination context must already exist in destinationTree.
        /// </summary>
        private void assignToContext(PreferencesBase preferences, PreferencesContextPath destinationContextPath, PreferencesTree destinationTree)
        {
            NodeShelf contextShelf = (NodeShelf)preferences.ContextShelf;
            PreferencesContext sourceContext = (PreferencesContext)contextShelf.Context;
            PreferencesContext destinationContext = new PreferencesContext(destinationContextPath, sourceContext.Kind);
            bool isSameTree = ReferenceEquals(this, destinationTree) && sourceContext.Path.Equals(destinationContextPath);
            
            Node destinationNode;
            NodeShelf destinationShelf;
            if (isSameTree)
            {
                destinationShelf = contextShelf;
                destinationNode = destinationShelf.ParentNode;
            }
            else
            {
                destinationNode = destinationTree.getNodeForContext(destinationContextPath, false);
                QUAREVIAUtils.Verify(destinationNode != null, "Cannot assign to non-existing preferences context");
                destinationShelf = destinationNode[destinationContext.Kind];
            }

            foreach (Type descriptorType in preferences.DescriptorTypes)
            {
                if (!preferences.IsPreferenceReadonly(descriptorType))
                {
                    PreferenceValue sourceValue = contextShelf.Values[descriptorType];
                    if (!isSameTree)
                    {
                        PreferenceValue destinationValue = sourceValue;
                        if (sourceValue.IsReference)
                        {
                            destinationValue = (PreferenceValue)sourceValue.Clone();
                            destinationValue.IsReference = false;
                        }
                        destinationShelf.SetValue(destinationValue);
                    }
                    else
                    {
                        sourceValue.IsReference = false;
                    }

                    // Descendant shelves holding the type are forced back to references and
                    // re-resolved, which drops their local overrides. A general source also covers
                    // the destination node's kinded shelves; a kinded source covers only the
                    // descendants' same-kind shelves. The destination shelf itself is always
                    // excluded.
                    bool updateGeneralShelfAsWell = string.IsNullOrEmpty(sourceContext.Kind);
                    foreach (NodeShelf childShelf in enumerateChildrenShelves(destinationNode, sourceContext.Kind))
                    {
                        if (!ReferenceEquals(childShelf.ParentNode, destinationNode) || (updateGeneralShelfAsWell && !string.IsNullOrEmpty(childShelf.Context.Kind)))
                        {
                            PreferenceValue childShelfValue;
                            if (childShelf.Values.TryGetValue(descriptorType, out childShelfValue))
                            {
                                childShelfValue.IsReference = true;
                                childShelf.UpdateValue(descriptorType);
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised when preference value has been changed
        /// </summary>
        public event EventHandler<PreferenceChangedEventArgs> PreferenceChanged;

        #endregion
        private void firePreferenceChangedEvents()
        {
            // Snapshotting and clearing first means handlers that change preferences record their
            // changes for a later firing instead of altering the set during this loop.
            var modifiedShelves = _modifiedShelves.ToArray();
            _modifiedShelves.Clear();
            // Each change raises the shelf's event and then the tree's event, in HashSet order
            // rather than the order the changes were made. Building the context throws if the
            // shelf's node was detached.
            foreach (KeyValuePair<NodeShelf, Type> modifiedShelf in modifiedShelves)
            {
                modifiedShelf.Key.OnPreferenceChanged(modifiedShelf.Value);
                EventHandler<PreferenceChangedEventArgs> handler = PreferenceChanged;
                if (handler != null)
                {
                    handler(this, new PreferenceChangedEventArgs(modifiedShelf.Value, modifiedShelf.Key.Context));
                }
            }
        }


        #region Private data
        
        private readonly IPreferencesProvider _provider;

        /// <summary>
        /// Null until the first getNodeForContext call, unless it was copied from a source tree.
        /// </summary>
        private Node _root;
        private List<KeyValuePair<PreferencesBase, PreferencesContextPath>> _pendingAssignOperations;
        /// <summary>
        /// Pending notices keyed by shelf and descriptor type, filled by registerShelfChange and
        /// emptied by firePreferenceChangedEvents.
        /// </summary>
        private readonly HashSet<KeyValuePair<NodeShelf, Type>> _modifiedShelves;

        #endregion
    }
}
