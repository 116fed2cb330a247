/*
 * Describes one preference by reading attributes on the concrete descriptor class. The value type
 * and namespace attributes are required, and general-context-only is optional. The storage format
 * comes from SettingsSerializeAsAttribute or else is chosen from the type's TypeConverter. The
 * constructor reads everything except the default value, which is built on the first read of
 * DefaultValue. A string default is turned into the value type by running it through a
 * System.Configuration SettingsPropertyValue.
 */
#region Using directives

using System;
using System.Configuration;
using System.ComponentModel;
using System.Reflection;
using System.Diagnostics;

#endregion

namespace QUAREVIA.Metadata.Service.PreferencesContract
{
  /// <summary>
  /// Describes a specific preference. It provides preferences
  /// name, type, default value and functions used to serialize
  /// and deserialize a preference.
  /// </summary>
  public abstract class PreferencesPropertyDescriptor
  {
    #region Private data

    /// <summary>
    /// Marks a default that has not been computed yet; a private object is needed because null is
    /// itself a legal default.
    /// </summary>
    private static readonly object EmptyValue = new object();

    private readonly string _name;
    private readonly Type _type;
    private readonly bool _isForGeneralContextOnly;
    private readonly SettingsSerializeAs _serializeAs;

    private object _defaultValue = EmptyValue;

    #endregion

    #region Constructors


    /// <summary>
    /// Runs inside every derived constructor and throws InvalidOperationException if either the
    /// value type attribute or the namespace attribute is missing, so no descriptor exists without
    /// a type and a name.
    /// </summary>
    public PreferencesPropertyDescriptor()
    {
      Type descriptorType = GetType();

      PreferenceValueTypeAttribute valueTypeAttr = ((PreferenceValueTypeAttribute)Attribute.GetCustomAttribute(
        descriptorType,
        typeof(PreferenceValueTypeAttribute)));

      if (valueTypeAttr == null)
      {
        string message = string.Format("Cannot get PreferenceValueTypeAttribute "
          + "attribute for {0} class. Cannot instantiate the class.", descriptorType.FullName);

        throw new InvalidOperationException(message);
      }

      _type = valueTypeAttr.ValueType;

      PreferenceNamespaceAttribute namespaceAttr = ((PreferenceNamespaceAttribute)Attribute.GetCustomAttribute(
        descriptorType,
        typeof(PreferenceNamespaceAttribute)));

      if (namespaceAttr == null)
      {
        string message = string.Format("Cannot get PreferenceNamespaceAttribute "
          + "attribute for {0} class. Cannot instantiate the class.", descriptorType.FullName);

        throw new InvalidOperationException(message);
      }

      // Uses the simple class name, not the full name, so only the namespace attribute keeps names
      // apart.
      _name = namespaceAttr.Namespace + "." + descriptorType.Name;

      GeneralContextUseOnlyAttribute generalContextAttr = ((GeneralContextUseOnlyAttribute)Attribute.GetCustomAttribute(
        descriptorType,
        typeof(GeneralContextUseOnlyAttribute)));
      
      _isForGeneralContextOnly = (generalContextAttr != null);

      // Determine serialization mode.

      SettingsSerializeAsAttribute serializationModeAttr = ((SettingsSerializeAsAttribute)Attribute.GetCustomAttribute(
        descriptorType,
        typeof(SettingsSerializeAsAttribute)));

      // Without an explicit mode, a type whose converter turns it into a string and back, such as
      // int or an enum, gets String; any other type gets Xml.
      if (serializationModeAttr == null)
      {
        // Try to set the string serialization mode if value type has a TypeConverter
        // that can convert the type to and from string.
        // It is common for basic types like color.

        TypeConverter typeConverter = TypeDescriptor.GetConverter(_type);

        if (typeConverter != null &&
          typeConverter.CanConvertTo(typeof(string)) &&
          typeConverter.CanConvertFrom(typeof(string)))
        {
          _serializeAs = SettingsSerializeAs.String;
        }
        else
        {
          _serializeAs = SettingsSerializeAs.Xml;
        }
      }
      else
      {
        _serializeAs = serializationModeAttr.SerializeAs;
      }
    }

    #endregion

    #region Public members

    /// <summary>
    /// Gets the name of the property.
    /// </summary>
    public string PropertyName
    {
      [DebuggerStepThrough]
      get
      {
        return _name;
      }
    }

    /// <summary>
    /// Gets the type of the property.
    /// </summary>
    public Type ValueType
    {
      [DebuggerStepThrough]
      get
      {
        return _type;
      }
    }

    /// <summary>
    /// Gets the default value of the property.
    /// </summary>
    public object DefaultValue
    {
      get
      {
        // Only the sentinel starts initialization, so a computed null default is cached and
        // returned like any other value.
        if ( object.ReferenceEquals(_defaultValue, EmptyValue) )
        {
          initializeDefaultValue();
        }

        return _defaultValue;
      }
    }

    /// <summary>
    /// Gets a value indicating whether this preference must be assigned
    /// only to the general context.
    /// </summary>
    public bool IsForGeneralContextOnly
    {
      [DebuggerStepThrough]
      get
      {
        return _isForGeneralContextOnly;
      }
    }

    /// <summary>
    /// Gets a mode of serialization.
    /// </summary>
    public SettingsSerializeAs SerializeAs
    {
      [DebuggerStepThrough]
      get
      {
        return _serializeAs;
      }
    }

    #endregion

    #region Private methods

    /// <summary>
    /// With no DefaultValueAttribute, the default is the type's zero value, an empty string or
    /// null. A null attribute value is allowed only for classes and Nullable&lt;T&gt;. A string
    /// value is parsed unless the type is string. Any other value must already be of the value
    /// type.
    /// </summary>
    private void initializeDefaultValue()
    {
      Type descriptorType = GetType();

      SettingsSerializeAsAttribute serializeAsAttribute = ((SettingsSerializeAsAttribute)Attribute.GetCustomAttribute(
        descriptorType,
        typeof(SettingsSerializeAsAttribute)));

      DefaultValueAttribute defaultValueAttr = ((DefaultValueAttribute)Attribute.GetCustomAttribute(
        descriptorType,
        typeof(DefaultValueAttribute)));

      if (defaultValueAttr == null)
      {
        // Generate default value.

        if (_type.IsValueType)
        {
          // For example, int gives 0, bool gives false and Nullable<int> gives null.
          _defaultValue = Activator.CreateInstance(_type);
        }
        else if (_type == typeof(string))
        {
          _defaultValue = string.Empty;
        }
        else
        {
          _defaultValue = null;
        }

        return;
      }

      if (defaultValueAttr.Value == null)
      {
        if (_type.IsClass)
        {
          _defaultValue = null;
        }
        else if (_type.IsGenericType && _type.GetGenericTypeDefinition() == typeof(Nullable<>))
        {
          // It is a nullable type.

          _defaultValue = Activator.CreateInstance(_type);
        }
        else
        {
          // Non-nullable value types such as int cannot hold null, so this fails on the first read
          // of DefaultValue, not in the constructor.
          throw new InvalidOperationException(string.Format(
            "Cannot use [DefaultValue(null)] attribute on a preference with type {0}",
            _type.Name));
        }
      }
      else if (defaultValueAttr.Value is string)
      {
        if (_type.Equals(typeof(string)))
        {
          _defaultValue = defaultValueAttr.Value;
        }
        else
        {
          // Parses with the declared serialization mode if one is present, otherwise with the mode
          // the constructor chose; for example, "5" on an int preference gives 5.
          _defaultValue = stringToValue(
            _type,
            (string)defaultValueAttr.Value,
            (serializeAsAttribute == null) ? _serializeAs : serializeAsAttribute.SerializeAs);          
        }
      }
      else
      {
        // Non-string values are not converted, so [DefaultValue(5)] on a long preference throws
        // here because the boxed value is an int.
        if (!_type.IsInstanceOfType(defaultValueAttr.Value))
          throw new InvalidOperationException(
            "Preference default value must have the type of the preference or string type");

        _defaultValue = defaultValueAttr.Value;
      }
    }

    /// <summary>
    /// Wraps the text in a temporary SettingsProperty of the given type and mode; reading
    /// PropertyValue makes SettingsPropertyValue deserialize it.
    /// </summary>
    private static object stringToValue(Type type, string str, SettingsSerializeAs serializeAs)
    {
      SettingsProperty prop = new SettingsProperty(
        "fakeName",
        type,
        null,
        false,
        null,
        serializeAs,
        null,
        false,
        false);

      SettingsPropertyValue propertyValue = new SettingsPropertyValue(prop);
      propertyValue.SerializedValue = str;

      return propertyValue.PropertyValue;
    }

    #endregion
  }
}
