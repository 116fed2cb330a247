/*
 * Keeps user preferences in one XML document, loaded from a file or a caller-supplied stream. Each
 * context chain becomes nested elements in the context namespace, and preference values become
 * elements in the property namespace. Context paths are resolved, and created if missing, by
 * walking from the root. Values flagged IsDefault=true defer to an inherited value. Copy resolves
 * those deferred values against overrides found in sibling and ancestor contexts, and nothing
 * reaches storage until Save is called.
 */
using System;

using System.Collections.Generic;
using QUAREVIA.Metadata.Service.PreferencesContract;

using System.Xml;
using System.IO;

namespace QUAREVIA.Metadata.Service.Preferences
{
	public class PreferencesProvider: IPreferencesProvider
	{
		private const string TEMP_NODE_NAME = "TEMP_NODE_NAME";

		private const string ROOT_NODE = "Settings";
		private const string KIND_ATTRIBUTE = "Kind";
		private const string IS_DEFAULT_ATTRIBUTE = "IsDefault";

		private const string CONTEXT_NS = "uri://settings.context";
		private const string CONTEXT_PREFIX = "context";

		private const string PROPERTY_PREFIX = "property";
		private const string PROPERTY_NS = "uri://settings.property";
		private readonly XmlDocument _document;
		private readonly Stream _stream;
		private readonly string _fileName;
		private const string VERSION_ATTRIBUTE = "Version";

		public PreferencesProvider()
			: this(defaultPreferencesLocation())
		{
		}

		public PreferencesProvider(string filename)
			: this(filename, String.Empty)
		{			
		}

		public PreferencesProvider(string filename, string version)
		{
			if (String.IsNullOrEmpty(filename))
				throw new ArgumentException("filename cannot be empty", "filename");
			_fileName = filename;

			// The file is only open while loading; Save reopens it with FileMode.Create, so
			// loading an empty or new file simply yields an empty Settings root.
			using (var fileStream = new FileStream(_fileName, FileMode.OpenOrCreate))
			{
				_document = loadDocument(fileStream, version);
			}
		}

		public PreferencesProvider(Stream stream)
			: this(stream, String.Empty)
		{			
		}

		public PreferencesProvider(Stream stream, string version)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");			
			// The stream is kept so that Save can rewrite it in place, so it must stay open and
			// support seeking and SetLength.
			_stream = stream;
			_document = loadDocument(_stream, version);			
		}

		private XmlDocument loadDocument(Stream stream, string version)
		{
			var document = new XmlDocument();
			document.XmlResolver = null;
			// An empty source has no XML to parse, so Load is skipped and checkRootElement creates
			// the root.
			if (stream.Length > 0)
				document.Load(stream);
			checkRootElement(document);

			// When a version is given and differs from the stored Version attribute, RemoveAll
			// drops every child and attribute of the root, so all stored preferences are discarded
			// before the new Version is written; an empty version disables the check.
			if (!String.IsNullOrEmpty(version))
			{
				var documentVersion = getAttributeValue(document.DocumentElement, VERSION_ATTRIBUTE);
				if (documentVersion != version)
				{
					document.DocumentElement.RemoveAll();
					document.DocumentElement.Attributes.Append(document.CreateAttribute(VERSION_ATTRIBUTE)).Value = version;
				}
			}

			return document;
		}

		private static void checkRootElement(XmlDocument document)
		{						
			if (document.DocumentElement == null)
			{
				document.AppendChild(document.CreateNode(XmlNodeType.Element, ROOT_NODE, String.Empty));
				return;
			}
			if (document.DocumentElement.Name != ROOT_NODE || document.DocumentElement.NamespaceURI != String.Empty)
				throw new InvalidDataException("The xml document have an invalid format");			
		}
		/// <summary>
		/// Derives the path from the application configuration file by swapping the extension, e.g.
		/// "App.exe.config" becomes "App.exe.settings".
		/// </summary>
		private static string defaultPreferencesLocation()
		{
			var domain = AppDomain.CurrentDomain;
			return Path.ChangeExtension(domain.SetupInformation.ConfigurationFile, "settings");
		}

		/// <summary>
		/// Pushes from the leaf up to the root, so enumerating the stack yields the outermost
		/// context first, matching the order in which selectNode descends.
		/// </summary>
		private IEnumerable<IPreferencesContext> enumerateNodes(IPreferencesContext context)
		{
			var nodes = new Stack<IPreferencesContext>();
			
			for (; context != null; context = context.Parent)
				nodes.Push(context);

			return nodes;
		}

		private IEnumerable<XmlNode> enumerateNodes(XmlNode node)
		{
			return enumerateNodes(node, _document.DocumentElement);
		}

		/// <summary>
		/// Yields the path from just below parent down to child, root-side first; parent itself is
		/// excluded.
		/// </summary>
		private static Stack<XmlNode> enumerateNodes(XmlNode child, XmlNode parent)
		{
			var nodes = new Stack<XmlNode>();

			for (; child != parent; child = child.ParentNode)			
				nodes.Push(child);			

			return nodes;
		}

		/// <summary>
		/// Walks both root-first paths in step and keeps the last node they share; for root/A/B and
		/// root/A/C the result is A, and for unrelated paths it stays the document root.
		/// </summary>
		private XmlNode findCommonParent(XmlNode first, XmlNode second)
		{
			XmlNode result = _document.DocumentElement;

			var firstEnumerator = enumerateNodes(first).GetEnumerator();
			var secondEnumerator = enumerateNodes(second).GetEnumerator();

			while (firstEnumerator.MoveNext() && secondEnumerator.MoveNext())
			{
				if (firstEnumerator.Current != secondEnumerator.Current)
					break;
				result = firstEnumerator.Current;
			}

			return result;
		}

		private string xpathFromContext(IPreferencesContext context)
		{
			return xpathFromContext(context, true);
		}

		private string xpathFromContext(IPreferencesContext context, bool filterByKind)
		{
			if (filterByKind)
				return String.Format("{0}:{1}[{2}]", CONTEXT_PREFIX, XmlConvert.EncodeLocalName(context.SerializationId), formatKindExpr(context.Kind));
			return String.Format("{0}:{1}", CONTEXT_PREFIX, XmlConvert.EncodeLocalName(context.SerializationId));
		}

		private string xpathFromPreference(PreferenceValue preference)
		{
			return xpathFromPreference(preference, false);
		}

		/// <summary>
		/// The deep form prefixes ".//" so that a single query matches the property in every nested
		/// context below the container.
		/// </summary>
		private string xpathFromPreference(PreferenceValue preference, bool deep)
		{
			return String.Format("{0}{1}:{2}", deep ? ".//" : String.Empty, PROPERTY_PREFIX, XmlConvert.EncodeLocalName(preference.Name));
		}
		private string xpathFromNode(XmlNode node)
		{
			return String.Format("{0}:{1}[{2}]", CONTEXT_PREFIX, node.Name,
								 formatKindExpr(XmlConvert.DecodeName(getAttributeValue(node, KIND_ATTRIBUTE))));
		}

		private string getAttributeValue(XmlNode node, string name)
		{
			var attribute = node.Attributes[name];
			if (attribute != null)
				return attribute.Value;
			return String.Empty;
		}
		/// <summary>
		/// Resolves each level of the context chain in turn, creating any missing element with its
		/// encoded Kind, so even read operations can add empty context elements to the document.
		/// </summary>
		private XmlNode selectNode(IPreferencesContext context)
		{
			XmlNode nextNode = _document.DocumentElement;
			var manager = getNamespaceManager();
			foreach (var node in enumerateNodes(context))
			{
				var currentNode = nextNode.SelectSingleNode(xpathFromContext(node), manager);
				if (currentNode == null)
				{
					currentNode = _document.CreateElement(XmlConvert.EncodeLocalName(node.SerializationId), CONTEXT_NS);
					var kind = XmlConvert.EncodeLocalName(node.Kind);
					if (!String.IsNullOrEmpty(kind))
					{
						currentNode.Attributes.Append(_document.CreateAttribute(KIND_ATTRIBUTE)).Value = kind;
					}
					nextNode.AppendChild(currentNode);
				}
				nextNode = currentNode;
			}
			return nextNode;
		}

		private XmlNamespaceManager getNamespaceManager()
		{
			var manager = new XmlNamespaceManager(_document.NameTable);
			manager.AddNamespace(CONTEXT_PREFIX, CONTEXT_NS);
			manager.AddNamespace(PROPERTY_PREFIX, PROPERTY_NS);
			return manager;
		}

		/// <summary>
		/// A missing property yields a fresh node marked IsDefault=true, and it is only attached to
		/// the container when preserve is true.
		/// </summary>
		private XmlNode selectValueNode(XmlNode container, PreferenceValue value, bool preserve)
		{
			var manager = getNamespaceManager();
			return container.SelectSingleNode(xpathFromPreference(value), manager) ??
				createValueNode(container, value, preserve);
		}

		private XmlNode createValueNode(XmlNode container, PreferenceValue value, bool preserve)
		{
			XmlNode node = _document.CreateElement(XmlConvert.EncodeLocalName(value.Name), PROPERTY_NS);
			node.Attributes.Append(_document.CreateAttribute(IS_DEFAULT_ATTRIBUTE)).Value =
				XmlConvert.ToString(true);

			if (preserve) node = container.AppendChild(node);
			return node;
		}

		/// <summary>
		/// Reference values clear the content and set IsDefault=true. Other values are serialized
		/// into a temporary element, so the fragment is parsed, and then the children are cloned in
		/// without any XML declaration. The node must already carry the IsDefault attribute.
		/// </summary>
		private void assignValue(XmlNode node, PreferenceValue value)
		{
			if (value.IsReference)
				node.InnerXml = String.Empty;
			else
			{
				var tempnode = _document.CreateElement(TEMP_NODE_NAME);
				tempnode.InnerXml = SerializationUtility.ToXmlFragment(value);

				node.InnerXml = String.Empty;
				foreach (var n in stripXmlDeclaration(tempnode))				
					node.AppendChild(n.CloneNode(true));
			}
			node.Attributes[IS_DEFAULT_ATTRIBUTE].Value = XmlConvert.ToString(value.IsReference);
		}

		private void persistToStorage()
		{
			if (_fileName != null)
			{	
				using (var stream = new FileStream(_fileName, FileMode.Create))
				{
					saveDocument(stream);
				}
			}
			else
			{
				saveDocument(_stream);
			}
		}

		/// <summary>
		/// Rewinding and truncating before saving keeps a shorter document from leaving stale
		/// trailing bytes from the previous content.
		/// </summary>
		private void saveDocument(Stream stream)
		{
			stream.Seek(0, SeekOrigin.Begin);
			stream.SetLength(0);
			_document.Save(stream);
			stream.Flush();
		}

		/// <summary>
		/// Only default (inherited) properties are resolved. When an override is found, its content
		/// is copied in and the property becomes explicit, so the copy no longer depends on where
		/// it was inherited from.
		/// </summary>
		private XmlNode processOverrides(XmlNode node, string kind, XmlNode source, XmlNode dest, XmlNode parent)
		{
			if (isDefault(node))
			{
				var overridden = findOverride(node, kind, source, dest, parent);
				if (overridden != null)
				{
					node.Attributes[IS_DEFAULT_ATTRIBUTE].Value = XmlConvert.ToString(false);

					node.InnerXml = overridden.InnerXml;
				}
			}
			return node;
		}

		/// <summary>
		/// Searches upward from the source side to the common parent first. Only if the destination
		/// side also has an explicit value is the search continued from the common parent up to the
		/// root.
		/// </summary>
		private XmlNode findOverride(XmlNode node, string kind, XmlNode source, XmlNode dest, XmlNode parent)
		{
			var match = findDirectOverride(node.Name, kind, source, parent);
			if (match == null)
			{
				var destinationOverride = findDirectOverride(node.Name, kind, dest, parent);
				if (destinationOverride != null)
				{
					match = findDirectOverride(node.Name, kind, parent, _document.DocumentElement);
				}
			}
			return match;
		}

		private XmlNode findDirectOverride(string propertyName, string kind, XmlNode overrideFrom, XmlNode overrideTo)
		{
			var manager = getNamespaceManager();

			// Matches a property of this name that holds an explicit value (IsDefault='false').
			var childExp = String.Format("{0}:{1}[@{2}='false']", PROPERTY_PREFIX, propertyName, IS_DEFAULT_ATTRIBUTE);

			var next = overrideFrom;

			do
			{
				// Looks at the context children of next's parent (next included) whose Kind equals
				// the given kind or is absent.
				var xpath = String.Format("../{0}:*[{1} or {2}]/{3}", CONTEXT_PREFIX,
					formatKindExpr(kind), formatKindExpr(String.Empty), childExp);

				var nodeList = next.SelectNodes(xpath, manager);

				if (nodeList.Count > 0)
				{
					XmlNode result = null;
					// A kindless match wins over kinded ones; if none is kindless, the last match
					// in document order is returned.
					foreach (XmlNode node in nodeList)
					{
						result = node;

						if (String.IsNullOrEmpty(getAttributeValue(node, KIND_ATTRIBUTE)))
							break;
					}
					return result;
				}

				// Climbs one level per pass and stops before reaching overrideTo, or at the top of
				// the tree.
				next = next.ParentNode;
			} while (next != overrideTo && next != null);
			return null;
		}

		/// <summary>
		/// Recreates the context path of nodeToCopy, relative to source, beneath destination,
		/// reusing elements that match by name and Kind. ImportNode with deep=false copies the
		/// element with its attributes but without children.
		/// </summary>
		private XmlNode findDestinationNode(XmlNode nodeToCopy, XmlNode source, XmlNode destination)
		{
			var result = destination;

			var manager = getNamespaceManager();

			foreach (var node in enumerateNodes(nodeToCopy, source))
			{
				var xpath = xpathFromNode(node);

				var found = result.SelectSingleNode(xpath, manager);

				if (found == null)
				{
					found = _document.ImportNode(node, false);

					found = result.AppendChild(found);
				}
				result = found;
			}
			return result;
		}

		private string formatKindExpr(string kind)
		{
			if (String.IsNullOrEmpty(kind))
				return String.Format("not(@{0})", KIND_ATTRIBUTE);
			return String.Format("@{0}=\"{1}\"", KIND_ATTRIBUTE, XmlConvert.EncodeLocalName(kind));
		}

		private bool isDefault(XmlNode node)
		{
			return XmlConvert.ToBoolean(node.Attributes[IS_DEFAULT_ATTRIBUTE].Value);
		}
		#region IPreferencesProvider
		public void Write(IPreferencesContext context, TextWriter writer)
		{
			var node = selectNode(context);

			writer.Write(node.InnerXml);
		}

		public void Read(IPreferencesContext context, TextReader reader)
		{
			var node = selectNode(context);

			node.InnerXml = reader.ReadToEnd();
		}

		/// <summary>
		/// Properties missing from the store come back as detached default nodes, so they are
		/// reported as references and the document gains no property element.
		/// </summary>
		public void GetValues(IEnumerable<PreferenceValue> values, IPreferencesContext context)
		{
			var node = selectNode(context);
			foreach (var preference in values)
			{
				var current = selectValueNode(node, preference, false);

				if (isDefault(current))
				{
					preference.IsReference = true;
				}
				else
				{
					preference.IsReference = false;

					preference.Value = SerializationUtility.FromXmlFragment(preference, current.InnerXml);
				}
			}
		}

		/// <summary>
		/// With deep, every matching property anywhere below the context is overwritten; if none
		/// exists, one is appended directly to the context.
		/// </summary>
		public void SetValues(IEnumerable<PreferenceValue> values, IPreferencesContext context, bool deep)
		{
			var node = selectNode(context);

			foreach (var preference in values)
			{
				foreach (var preferenceNode in selectValueNodes(node, preference, true, deep))
				{
					assignValue(preferenceNode, preference);
				}
			}
		}

		private IEnumerable<XmlNode> selectValueNodes(XmlNode container, PreferenceValue value, bool preserve, bool deep)
		{
			var manager = getNamespaceManager();
			var selectedNodes = container.SelectNodes(xpathFromPreference(value, deep), manager);
			if(selectedNodes.Count > 0)
			{
				foreach(XmlNode node in selectedNodes)
					yield return node;
			}
			else
				yield return createValueNode(container, value, preserve);
		}

		private IEnumerable<XmlNode> stripXmlDeclaration(XmlNode node)
		{
			foreach(XmlNode x in node.ChildNodes)
			{
				if(x.NodeType == XmlNodeType.XmlDeclaration)
					continue;
				yield return x;
			}
		}

		/// <summary>
		/// Processes the source context and each nested context, mirrors its path under the
		/// destination, and appends imported copies of its properties there, with inherited values
		/// resolved through processOverrides.
		/// </summary>
		public void Copy(IPreferencesContext contextFrom, IPreferencesContext contextTo)
		{
			var source = selectNode(contextFrom);
			var destination = selectNode(contextTo);

			var parent = findCommonParent(source, destination);

			var manager = getNamespaceManager();

			var nodesToCopy =
				source.SelectNodes(String.Format("descendant-or-self::{0}:*", CONTEXT_PREFIX), manager);

			foreach (XmlNode node in nodesToCopy)
			{
				var target = findDestinationNode(node, source, destination);

				var kind = XmlConvert.DecodeName(getAttributeValue(node, KIND_ATTRIBUTE));

				foreach (var property in copyProperties(node))
				{
					// The parents of source and destination are passed so that the override search
					// starts one level above each context.
					target.AppendChild(processOverrides(property, kind, source.ParentNode, destination.ParentNode, parent));
				}
			}
		}

		private IEnumerable<XmlNode> copyProperties(XmlNode source)
		{
			var manager = getNamespaceManager();

			var properties = source.SelectNodes(String.Format("{0}:*", PROPERTY_PREFIX), manager);

			foreach (XmlNode next in properties)
			{
				yield return _document.ImportNode(next, true);
			}
		}

		public void Delete(IPreferencesContext contextToDelete)
		{
			var node = selectNode(contextToDelete);

			// A kindless context removes every same-named sibling whatever its Kind; a kinded one
			// removes only its own element.
			if (String.IsNullOrEmpty(contextToDelete.Kind))
			{
				var children = node.ParentNode.SelectNodes(xpathFromContext(contextToDelete, false), getNamespaceManager());
				foreach (XmlNode toDelete in children)
				{
					toDelete.ParentNode.RemoveChild(toDelete);
				}
			}
			else
			{
				node.ParentNode.RemoveChild(node);	
			}
		}

		public void Save()
		{
			persistToStorage();
		}

		/// <summary>
		/// Writes the whole in-memory document to the writer and leaves the file or stream
		/// untouched.
		/// </summary>
		public void SaveTo(TextWriter writer)
		{
			_document.Save(writer);
		}

		#endregion
	}
}
