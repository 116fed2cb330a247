using System.Configuration;

namespace QUAREVIA.Metadata.Service.Preferences
{
	using System;
	using System.ComponentModel;
	using System.IO;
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

						return XmlConvert.EncodeName(Convert.ToBase64String(stream.ToArray()));
					}
				case SettingsSerializeAs.String:
					var converter = TypeDescriptor.GetConverter(preference.ValueType);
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
					using (var reader = XmlReader.Create(new StringReader(value)))
					{
						var serializer = new XmlSerializer(preference.ValueType);
						return serializer.Deserialize(reader);						
					}
				default:
					throw new NotSupportedException(string.Format("Serialization scheme {0} is not supported", preference.SerializeAs));
			}
		}
	}
}
