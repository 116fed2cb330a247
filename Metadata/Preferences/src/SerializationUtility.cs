/*
 * Converts a preference value to a string that fits in XML and back, choosing Binary, String or
 * Xml from the descriptor's SerializeAs. Binary data goes through BinaryFormatter and Base64;
 * String uses the type's TypeConverter with the invariant culture; Xml uses XmlSerializer for the
 * value type. Read and write must use the same scheme, since each branch undoes only its own
 * encoding. Deserializing binary data goes through a binder that resolves only types reachable
 * from the preference's declared type.
 */
using System.Configuration;

namespace QUAREVIA.Metadata.Service.Preferences
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.IO;
	using System.Reflection;
	using System.Runtime.Serialization;
	using System.Runtime.Serialization.Formatters.Binary;
	using System.Text;
	using System.Xml;
	using System.Xml.Serialization;
	
	internal static class SerializationUtility
	{
		public static string ToXmlFragment(PreferenceValue preference)
		{
			switch (preference.SerializeAs)
			{
				case SettingsSerializeAs.Binary:
					using (var stream = new MemoryStream())
					{
						var formatter = new BinaryFormatter();
						formatter.Serialize(stream, preference.Value);

						// Base64 can contain '+', '/' and '=', which EncodeName escapes;
						// FromXmlFragment undoes this with DecodeName before decoding.
						return XmlConvert.EncodeName(Convert.ToBase64String(stream.ToArray()));
					}
				case SettingsSerializeAs.String:
					var converter = TypeDescriptor.GetConverter(preference.ValueType);
					// The converter must convert both to and from string, so a value written here
					// can also be read back.
					if ((converter != null) &&
						converter.CanConvertTo(typeof(string)) &&
						converter.CanConvertFrom(typeof(string)))
					{
						return XmlConvert.EncodeName(converter.ConvertToInvariantString(preference.Value));
					}
					
					throw new NotSupportedException(string.Format("Type {0} can't be converted to string so string serialization can't be used", preference.ValueType));
				case SettingsSerializeAs.Xml:
					var stringBuilder = new StringBuilder();
					var settings = new XmlWriterSettings();
					// Without the declaration, the result can be embedded as a fragment inside a
					// larger XML document.
					settings.OmitXmlDeclaration = true;

					using (var writer = XmlWriter.Create(stringBuilder, settings))
					{
						var serializer = new XmlSerializer(preference.ValueType);
						serializer.Serialize(writer, preference.Value);
						return stringBuilder.ToString();
					}
				default:
					throw new NotSupportedException(string.Format("Serialization scheme {0} is not supported", preference.SerializeAs));
			}
		}

		public static object FromXmlFragment(PreferenceValue preference, string value)
		{
			// Null and empty input both mean "no value": this returns null for reference types and
			// Nullable<T>, and throws for other value types.
			if (string.IsNullOrEmpty(value))
			{
				if (preference.ValueType.IsValueType
					&& (!preference.ValueType.IsGenericType || (preference.ValueType.GetGenericTypeDefinition() != typeof(Nullable<>))))
				{
					throw new InvalidOperationException("Cannot convert null or empty string to value type instance");
				}

				return null;
			}

			switch (preference.SerializeAs)
			{
				case SettingsSerializeAs.Binary:
					var binaryDataFragment = Convert.FromBase64String(XmlConvert.DecodeName(value));
                    using (var stream = new MemoryStream(binaryDataFragment))
					{
						var formatter = new BinaryFormatter();
						// The binder is set before Deserialize, so every type the stream names is
						// checked against the allowed set.
						formatter.Binder = new PreferenceTypeBinder(preference.ValueType);
						return formatter.Deserialize(stream);
					}
				case SettingsSerializeAs.String:
					var converter = TypeDescriptor.GetConverter(preference.ValueType);
					if ((converter != null) &&
						converter.CanConvertTo(typeof(string)) &&
						converter.CanConvertFrom(typeof(string)))
					{
						return converter.ConvertFromInvariantString(XmlConvert.DecodeName(value));
					}

					throw new NotSupportedException(string.Format("Serialized string can't be converted to Type {0} so string serialization can't be used", preference.ValueType));
				case SettingsSerializeAs.Xml:
					// Unlike the other branches, the Xml branch does not decode the text, matching
					// ToXmlFragment, which does not encode it.
					using (var reader = XmlReader.Create(new StringReader(value)))
					{
						var serializer = new XmlSerializer(preference.ValueType);
						return serializer.Deserialize(reader);						
					}
				default:
					throw new NotSupportedException(string.Format("Serialization scheme {0} is not supported", preference.SerializeAs));
			}
		}

		/// <summary>
		/// Lets a stored binary value bring back only the preference's type and the types that its
		/// fields declare, so the stored data cannot name any other type.
		/// </summary>
		private sealed class PreferenceTypeBinder : SerializationBinder
		{
			/// <summary>
			/// Every type BindToType may return; it is filled only in the constructor.
			/// </summary>
			private readonly HashSet<Type> _types = new HashSet<Type>();

			public PreferenceTypeBinder(Type valueType)
			{
				addType(valueType);
			}

			private void addType(Type type)
			{
				// Add returns false for a type already present, which stops endless recursion on
				// self-referencing types such as a node with a field of its own type.
				if (type == null || !_types.Add(type))
					return;
				// GetElementType gives null for non-array types, and the null check above ends
				// that call.
				addType(type.GetElementType());
				foreach (var argument in type.GetGenericArguments())
					addType(argument);
				// DeclaredOnly on each base type in turn also collects private fields that base
				// classes declare, which a single GetFields call on the derived type would miss.
				for (var declaringType = type; declaringType != null; declaringType = declaringType.BaseType)
					foreach (var field in declaringType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						addType(field.FieldType);
			}

			public override Type BindToType(string assemblyName, string typeName)
			{
				// Only simple assembly names are compared, so differences in version, culture or
				// public key token do not block a match.
				var assemblySimpleName = new AssemblyName(assemblyName).Name;
				foreach (var type in _types)
				{
					if (type.FullName == typeName && type.Assembly.GetName().Name == assemblySimpleName)
						return type;
				}
				// An unknown type ends deserialization with an exception instead of returning
				// null.
				throw new SerializationException(string.Format("Type {0} is not part of a stored value of this preference", typeName));
			}
		}
	}
}
