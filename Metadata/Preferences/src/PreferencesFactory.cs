/*
 * Builds, at run time, a class that implements a preferences interface on top of PreferencesBase,
 * and returns a new instance of it. The built type is cached per interface.
 * generateInterfaceImplementation walks the interface's properties that carry PreferenceAttribute.
 * For each one it emits a getter, and a setter if the interface has one, that route through
 * GetValue and SetValue keyed by the descriptor's type. It also adds an optional Changed event,
 * Reset and Update commands and an IsDefault property, each found by naming convention. All event
 * key fields share one static constructor whose IL is appended per event and closed only after
 * every property is processed, and the instance constructor hands the base class an array pairing
 * each descriptor type with its event key and read-only flag.
 */
using QUAREVIA.Metadata.Service.PreferencesContract;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;

namespace QUAREVIA.Metadata.Service.Preferences
{
    internal static class PreferencesFactory
    {
        #region Public static methods

        /// <summary>
        /// Returns a fresh instance on every call; only the generated type is reused. The first
        /// call for an interface builds the type, so a property that does not match its descriptor
        /// surfaces here as InvalidOperationException.
        /// </summary>
        public static PreferencesBase CreatePreferences<T>() where T : class, IPreferencesBase
        {
            Type interfaceType = typeof(T);
            Type implementationType;
            // The cache is read and, on a miss, the type is generated and stored under one lock,
            // so each interface gets one type.
            lock (_implementationTypes)
            {
                if (!_implementationTypes.TryGetValue(interfaceType, out implementationType))
                {
                    implementationType = generateInterfaceImplementation(interfaceType);
                    _implementationTypes[interfaceType] = implementationType;
                }
            }

            // Activator can call the generated type because generateConstructor gives it a public
            // parameterless constructor.
            return (PreferencesBase)Activator.CreateInstance(implementationType);
        }

        #endregion

        #region Private static methods

        private static Type generateInterfaceImplementation(Type interfaceType)
        {
            // The counter only keeps assembly names distinct, and it is incremented before the
            // interface check.
            ++_generationIndex;
            if (!interfaceType.IsInterface)
            {
                throw new InvalidOperationException("Cannot create custom preferences for non-interface type");
            }

            AssemblyName assemblyName = new AssemblyName();
            assemblyName.Name = "Assembly_" + _generationIndex;
            // Each generated type lives in its own run-only dynamic assembly, which is why every
            // type can be named PreferencesImpl without clashing; e.g. the third generated type
            // goes into Assembly_3.
            AssemblyBuilder dynamicAssembly = AppDomain.CurrentDomain.DefineDynamicAssembly(assemblyName, AssemblyBuilderAccess.Run);

            ModuleBuilder mod = dynamicAssembly.DefineDynamicModule("EmittedModule");
            TypeBuilder implClass = mod.DefineType("PreferencesImpl", TypeAttributes.Public);
            // Deriving from PreferencesBase lets the emitted IL call its non-public GetValue,
            // SetValue, ResetValue, UpdateValue, IsDefault and Events members.
            implClass.SetParent(typeof(PreferencesBase));
            implClass.AddInterfaceImplementation(interfaceType);
            implClass.AddInterfaceImplementation(typeof(IPreferencesBase));

            // The static constructor's IL stays open while the loop runs: generateEvent appends
            // one field initializer per event, and the closing Ret is emitted only after the loop.
            ConstructorBuilder cctor = implClass.DefineConstructor(MethodAttributes.Private | MethodAttributes.Static | MethodAttributes.HideBySig, CallingConventions.Standard, Type.EmptyTypes);
            ILGenerator ilCCtor = cctor.GetILGenerator();
            PropertyInfo[] propInfos = getProperties(interfaceType);
            // Keyed by descriptor type so that one descriptor cannot back two properties; its
            // values later become the base constructor's array.
            var propertiesInfos = new Dictionary<Type, PreferencePropertyInfo>(propInfos.Length);
            bool hasGeneralContextOnlyProp = false;
            for (int i = 0; i < propInfos.Length; ++i)
            {
                PropertyInfo propInfo = propInfos[i];
                // Properties without PreferenceAttribute get no generated members here.
                PreferenceAttribute attr = (PreferenceAttribute)Attribute.GetCustomAttribute(propInfo, typeof(PreferenceAttribute));
                if (attr != null)
                {
                    FieldInfo fieldInfo = null;
                    Type descriptorType = attr.PreferenceDescriptorType;
                    // The descriptor instance is used only to read ValueType and
                    // IsForGeneralContextOnly; the emitted code refers to its type, not to this
                    // object.
                    PreferencesPropertyDescriptor descriptor = (PreferencesPropertyDescriptor)Activator.CreateInstance(descriptorType);
                    // The types must match exactly: a property of type object backed by a
                    // descriptor whose ValueType is int is rejected, since the getter converts
                    // straight to the property type.
                    if (!propInfo.PropertyType.Equals(descriptor.ValueType))
                    {
                        string message = string.Format("Type of property {0} in interface {1} differs from the descriptor's type. Cannot create custom preferences for this interface.",
                                                       propInfo.Name, interfaceType.FullName);
                        throw new InvalidOperationException(message);
                    }

                    if (propertiesInfos.ContainsKey(descriptorType))
                    {
                        string message = string.Format("Preference descriptor {0} in interface {1} is used more than one time",
                                                        descriptorType.Name, interfaceType.FullName);
                        throw new InvalidOperationException(message);
                    }

                    bool isForGeneralUsageOnly;
                    bool isReadonly;
                    // isForGeneralUsageOnly can come back true only for a property that has a
                    // setter.
                    generateProperty(propInfo, descriptor, implClass, out isForGeneralUsageOnly, out isReadonly);
                    if (isForGeneralUsageOnly)
                    {
                        hasGeneralContextOnlyProp = true;
                    }

                    // Add event
                    string eventName = propInfo.Name + "Changed";
                    // Looked up on the property's declaring interface, which for an inherited
                    // property is the parent interface; e.g. property Volume needs an event
                    // VolumeChanged declared beside it.
                    EventInfo eventInfo = propInfo.DeclaringType.GetEvent(eventName);
                    if (eventInfo != null)
                    {
                        // fieldInfo stays null when there is no event, and the constructor then
                        // passes null as the event key.
                        fieldInfo = generateEvent(eventName, typeof(EventHandler), implClass, ilCCtor);
                    }

                    // Add reset method
                    string resetMethodName = "Reset" + propInfo.Name;
                    // E.g. for Volume the optional members are ResetVolume, VolumeUpdate and the
                    // IsVolumeDefault property, each bound to this descriptor's type.
                    MethodInfo resetMethodInfo = propInfo.DeclaringType.GetMethod(resetMethodName);
                    if (resetMethodInfo != null)
                    {
                        generateCommandMethod(resetMethodInfo, descriptor, "ResetValue", implClass);
                    }

                    // Add update method
                    string updateMethodName = propInfo.Name + "Update";
                    MethodInfo updateMethodInfo = propInfo.DeclaringType.GetMethod(updateMethodName);
                    if (updateMethodInfo != null)
                    {
                        generateCommandMethod(updateMethodInfo, descriptor, "UpdateValue", implClass);
                    }

                    string defaultMethodName = "Is" + propInfo.Name + "Default";
                    PropertyInfo isDefaultPropertyInfo = propInfo.DeclaringType.GetProperty(defaultMethodName);
                    if (isDefaultPropertyInfo != null)
                    {
                        generateIsDefaultProperty(isDefaultPropertyInfo, descriptor, implClass);
                    }

                    // isReadonly records that the interface property has no setter.
                    propertiesInfos.Add(descriptorType, new PreferencePropertyInfo(descriptorType, fieldInfo, isReadonly));
                }
            }

            // The static constructor is closed only here, after every event initializer has been
            // appended.
            ilCCtor.Emit(OpCodes.Ret);
            generateConstructor(propertiesInfos.Values, implClass);
            // Marks the generated class when any settable property is restricted to the general
            // context, so the restriction can be read from the type at run time.
            if (hasGeneralContextOnlyProp)
            {
                var attributeConstructorInfo = typeof(GeneralContextUseOnlyAttribute).GetConstructor(Type.EmptyTypes);
                var attrBuilder = new CustomAttributeBuilder(attributeConstructorInfo, new object[] {});
                implClass.SetCustomAttribute(attrBuilder);
            }

            // CreateType finalizes the builder; after this no members can be added.
            return implClass.CreateType();
        }

        /// <summary>
        /// Type.GetProperties on an interface returns only the members it declares, so the
        /// inherited interfaces are added explicitly; GetInterfaces already includes every ancestor
        /// interface.
        /// </summary>
        private static PropertyInfo[] getProperties(Type interfaceType)
        {
            List<PropertyInfo> properties = new List<PropertyInfo>(interfaceType.GetProperties());
            foreach (Type parentInterfaceType in interfaceType.GetInterfaces())
            {
                properties.AddRange(parentInterfaceType.GetProperties());
            }

            return properties.ToArray();
        }

        /// <summary>
        /// Emits a getter that returns IsDefault for this descriptor's type; the property gets no
        /// setter.
        /// </summary>
        private static void generateIsDefaultProperty(PropertyInfo propInfo, PreferencesPropertyDescriptor descriptor, TypeBuilder implClass)
        {
            PropertyBuilder propBuilder = implClass.DefineProperty(propInfo.Name, propInfo.Attributes, propInfo.PropertyType, null);
            // The accessor is public, final, virtual and new-slot, which lets the runtime bind it
            // to the interface member with the same name and signature.
            MethodAttributes getSetAttr = MethodAttributes.Public | MethodAttributes.Final | MethodAttributes.Virtual |
                                           MethodAttributes.HideBySig | MethodAttributes.NewSlot | MethodAttributes.SpecialName;
            MethodBuilder getterBuilder = implClass.DefineMethod(propInfo.GetGetMethod().Name, getSetAttr, propInfo.PropertyType, Type.EmptyTypes);
            ILGenerator getIL = getterBuilder.GetILGenerator();
            MethodInfo getTypeMethod = typeof(Type).GetMethod("GetTypeFromHandle");
            MethodInfo isDefaultMethod = typeof(PreferencesBase).GetMethod("IsDefault", BindingFlags.Instance | BindingFlags.NonPublic);
            // return IsDefault(typeof(PreferencesPropertyDescriptor));
            getIL.Emit(OpCodes.Ldarg_0);
            // Ldtoken followed by Type.GetTypeFromHandle is the IL form of typeof(descriptor
            // type).
            getIL.Emit(OpCodes.Ldtoken, descriptor.GetType());
            getIL.Emit(OpCodes.Call, getTypeMethod);
            getIL.Emit(OpCodes.Call, isDefaultMethod);
            getIL.Emit(OpCodes.Ret);
            propBuilder.SetGetMethod(getterBuilder);
        }

        /// <summary>
        /// Emits a parameterless void method that calls the base member named by commandName
        /// (ResetValue or UpdateValue) with the descriptor's type, so the matching interface method
        /// must take no arguments and return void.
        /// </summary>
        private static void generateCommandMethod(MethodInfo method, PreferencesPropertyDescriptor descriptor, string commandName, TypeBuilder implClass)
        {
            MethodAttributes methodAttrSet = MethodAttributes.Public | MethodAttributes.Final | MethodAttributes.Virtual |
                                                MethodAttributes.HideBySig | MethodAttributes.NewSlot | MethodAttributes.SpecialName;
            MethodBuilder methodBuilder = implClass.DefineMethod(method.Name, methodAttrSet, typeof(void), Type.EmptyTypes);
             ILGenerator methodIL = methodBuilder.GetILGenerator();
            MethodInfo getTypeMethod = typeof(Type).GetMethod("GetTypeFromHandle");
            // Reset();
            methodIL.Emit(OpCodes.Ldarg_0);
            methodIL.Emit(OpCodes.Ldtoken, descriptor.GetType());
            methodIL.Emit(OpCodes.Call, getTypeMethod);
            methodIL.Emit(OpCodes.Call, typeof(PreferencesBase).GetMethod(commandName, BindingFlags.Instance | BindingFlags.NonPublic));
            methodIL.Emit(OpCodes.Ret);
        }

        private static void generateConstructor(ICollection<PreferencePropertyInfo> propertiesInfos, TypeBuilder implClass)
        {
            // The constructor is public so that Activator.CreateInstance can call it.
            ConstructorBuilder ctor = implClass.DefineConstructor(MethodAttributes.HideBySig | MethodAttributes.Public,
                                                                  CallingConventions.Standard, Type.EmptyTypes);
            ILGenerator ctorIL = ctor.GetILGenerator();
            MethodInfo getTypeMethod = typeof(Type).GetMethod("GetTypeFromHandle");
            ConstructorInfo baseCtor = typeof(PreferencesBase).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance,
                                                                              null, new[] { typeof(KeyValuePair<Type, PreferencesBase.PreferencePropertyInfo>[]) }, null);
            Type kvType = typeof(KeyValuePair<Type, PreferencesBase.PreferencePropertyInfo>);
            ConstructorInfo kvCtor = kvType.GetConstructor(new[] { typeof(Type), typeof(PreferencesBase.PreferencePropertyInfo) });
            ConstructorInfo propInfoCtor = typeof(PreferencesBase.PreferencePropertyInfo).GetConstructor(new[] { typeof(object), typeof(bool) });
            // Local 0 holds the array, which is filled element by element before it goes to the
            // base constructor.
            ctorIL.DeclareLocal(typeof(KeyValuePair<Type, PreferencesBase.PreferencePropertyInfo>[]));
            // this is pushed first and stays beneath the array-building code, so the base
            // constructor call at the end finds it as its first argument.
            ctorIL.Emit(OpCodes.Ldarg_0);
            ctorIL.Emit(OpCodes.Ldc_I4, propertiesInfos.Count);
            ctorIL.Emit(OpCodes.Newarr, kvType);
            ctorIL.Emit(OpCodes.Stloc_0);
            int i = 0;
            // Each entry takes the next slot in the order the dictionary values enumerate; e.g.
            // three properties fill slots 0, 1 and 2.
            foreach (PreferencePropertyInfo propertyInfo in propertiesInfos)
            {
                // base._descriptorValues[i] = new KeyValuePair<Type, PreferencesBase.PreferencePropertyInfo>(typeof(T),
                //                                              new PreferencesBase.PreferencePropertyInfo(eventname, isReadonly));
                ctorIL.Emit(OpCodes.Ldloc_0);
                ctorIL.Emit(OpCodes.Ldc_I4, i);
                // Ldelema yields the slot's address and Stobj below writes the new KeyValuePair
                // struct into it, since value-type array elements are stored in place.
                ctorIL.Emit(OpCodes.Ldelema, kvType);
                ctorIL.Emit(OpCodes.Ldtoken, propertyInfo.DescriptorType);
                ctorIL.Emit(OpCodes.Call, getTypeMethod);
                if (propertyInfo.EventKeyInfo != null)
                {
                    // Loads the static key object set in the static constructor, which runs before
                    // any instance constructor.
                    ctorIL.Emit(OpCodes.Ldsfld, propertyInfo.EventKeyInfo);
                }
                else
                {
                    ctorIL.Emit(OpCodes.Ldnull);
                }
                if (propertyInfo.IsReadonly)
                {
                    ctorIL.Emit(OpCodes.Ldc_I4_1);
                }
                else
                {
                    ctorIL.Emit(OpCodes.Ldc_I4_0);
                }
                // The base class's PreferencePropertyInfo takes the event key as an object plus
                // the read-only flag, and is then paired with the descriptor type as the key.
                ctorIL.Emit(OpCodes.Newobj, propInfoCtor);
                ctorIL.Emit(OpCodes.Newobj, kvCtor);
                ctorIL.Emit(OpCodes.Stobj, kvType);
                ++i;
            }

            ctorIL.Emit(OpCodes.Ldloc_0);
            // The base constructor runs only once the array is complete, and receives it as its
            // only argument.
            ctorIL.Emit(OpCodes.Call, baseCtor);
            ctorIL.Emit(OpCodes.Ret);
        }

        /// <summary>
        /// Emits the getter, and a setter only when the interface declares one; the out flags tell
        /// the caller whether the property is read-only and whether it is restricted to the general
        /// context.
        /// </summary>
        private static void generateProperty(PropertyInfo propInfo, PreferencesPropertyDescriptor descriptor, TypeBuilder implClass,
                                             out bool isForGeneralUsageOnly, out bool isReadonly)
        {
            PropertyBuilder propBuilder = implClass.DefineProperty(propInfo.Name, propInfo.Attributes, propInfo.PropertyType, null);
            MethodAttributes getSetAttr = MethodAttributes.Public | MethodAttributes.Final | MethodAttributes.Virtual |
                                               MethodAttributes.HideBySig | MethodAttributes.NewSlot | MethodAttributes.SpecialName;
            MethodBuilder getterBuilder = implClass.DefineMethod(propInfo.GetGetMethod().Name, getSetAttr, propInfo.PropertyType, Type.EmptyTypes);
            ILGenerator getIL = getterBuilder.GetILGenerator();
            MethodInfo getTypeMethod = typeof(Type).GetMethod("GetTypeFromHandle");
            MethodInfo getValueMethod = typeof(PreferencesBase).GetMethod("GetValue", BindingFlags.Instance | BindingFlags.NonPublic);
            // return (T)GetValue(typeof(PreferencesPropertyDescriptor));
            getIL.Emit(OpCodes.Ldarg_0);
            getIL.Emit(OpCodes.Ldtoken, descriptor.GetType());
            getIL.Emit(OpCodes.Call, getTypeMethod);
            getIL.Emit(OpCodes.Call, getValueMethod);
            // GetValue's result is unboxed for value-type properties; e.g. an int property gets
            // Unbox_Any to int.
            if (propInfo.PropertyType.IsValueType)
            {
                getIL.Emit(OpCodes.Unbox_Any, propInfo.PropertyType);
            }

            getIL.Emit(OpCodes.Ret);
            propBuilder.SetGetMethod(getterBuilder);
            if (propInfo.GetSetMethod() != null)
            {
                MethodBuilder setterBuilder = implClass.DefineMethod(propInfo.GetSetMethod().Name, getSetAttr, null, new[] { propInfo.PropertyType });
                ILGenerator setIL = setterBuilder.GetILGenerator();
                MethodInfo setValueMethod = typeof(PreferencesBase).GetMethod("SetValue", BindingFlags.Instance | BindingFlags.NonPublic);
                //SetValue(typeof(PreferencesPropertyDescriptor), value);
                setIL.Emit(OpCodes.Ldarg_0);
                setIL.Emit(OpCodes.Ldtoken, descriptor.GetType());
                setIL.Emit(OpCodes.Call, getTypeMethod);
                setIL.Emit(OpCodes.Ldarg_1);
                // Value types are boxed before SetValue, mirroring the unboxing in the getter.
                if (propInfo.PropertyType.IsValueType)
                {
                    setIL.Emit(OpCodes.Box, propInfo.PropertyType);
                }

                setIL.Emit(OpCodes.Call, setValueMethod);
                setIL.Emit(OpCodes.Ret);

                propBuilder.SetSetMethod(setterBuilder);
                
                isForGeneralUsageOnly = descriptor.IsForGeneralContextOnly;
                isReadonly = false;
            }
            else
            {
                // A read-only property is never treated as general-context-only, whatever its
                // descriptor says.
                isForGeneralUsageOnly = false;
                isReadonly = true;
            }
        }

        /// <summary>
        /// Emits a private static readonly key field, its initializer in the shared static
        /// constructor, and add/remove accessors that keep handlers in the base Events list under
        /// that key. Returns the field so the constructor can pass the key to the base.
        /// </summary>
        private static FieldInfo generateEvent(string eventName, Type eventType, TypeBuilder implClass, ILGenerator cctorILGenerator)
        {
            // E.g. VolumeChanged gets the key field eventVolumeChanged.
            string eventKey = "event" + eventName;
            // generate field for event key
            FieldBuilder evEventKeyBuilder = implClass.DefineField(eventKey, typeof(object),
                                                                   FieldAttributes.Private | FieldAttributes.Static | FieldAttributes.InitOnly);
            // generate cctor initialization for event key
            cctorILGenerator.Emit(OpCodes.Newobj, typeof(object).GetConstructor(Type.EmptyTypes));
            // A new object per generated type makes the key unique by reference, and
            // EventHandlerList compares keys by identity.
            cctorILGenerator.Emit(OpCodes.Stsfld, evEventKeyBuilder);
            // generate event add method
            EventBuilder eventBuilder = implClass.DefineEvent(eventName, EventAttributes.None, eventType);
            MethodAttributes getSetAttr = MethodAttributes.Public | MethodAttributes.Final | MethodAttributes.Virtual |
                                               MethodAttributes.HideBySig | MethodAttributes.NewSlot | MethodAttributes.SpecialName;
            // GetGetMethod(true) is needed because Events is non-public on PreferencesBase.
            MethodInfo eventsMethodInfo = typeof(PreferencesBase).GetProperty("Events", BindingFlags.Instance | BindingFlags.NonPublic).GetGetMethod(true);
            // ComponentModel.EventHandlerList events = this.Events;
            // events.AddHandler(&eventKey, value);
            MethodBuilder eventAddMethod = implClass.DefineMethod("add_" + eventName, getSetAttr, null, new[] { eventType });
            ILGenerator eventAddIL = eventAddMethod.GetILGenerator();
            eventAddIL.Emit(OpCodes.Ldarg_0);
            eventAddIL.Emit(OpCodes.Call, eventsMethodInfo);
            eventAddIL.Emit(OpCodes.Ldsfld, evEventKeyBuilder);
            eventAddIL.Emit(OpCodes.Ldarg_1);
            eventAddIL.Emit(OpCodes.Callvirt, typeof(System.ComponentModel.EventHandlerList).GetMethod("AddHandler", new[] { typeof(object), typeof(Delegate) }));
            eventAddIL.Emit(OpCodes.Ret);
            eventBuilder.SetAddOnMethod(eventAddMethod);
            // generate event remove method
            // ComponentModel.EventHandlerList events = this.Events;
            // events.RemoveHandler(&eventKey, value);
            MethodBuilder eventRemoveMethod = implClass.DefineMethod("remove_" + eventName, getSetAttr, null, new[] { eventType });
            ILGenerator eventRemoveIL = eventRemoveMethod.GetILGenerator();
            eventRemoveIL.Emit(OpCodes.Ldarg_0);
            eventRemoveIL.Emit(OpCodes.Call, eventsMethodInfo);
            eventRemoveIL.Emit(OpCodes.Ldsfld, evEventKeyBuilder);
            eventRemoveIL.Emit(OpCodes.Ldarg_1);
            eventRemoveIL.Emit(OpCodes.Callvirt, typeof(System.ComponentModel.EventHandlerList).GetMethod("RemoveHandler", new[] { typeof(object), typeof(Delegate) }));
            eventRemoveIL.Emit(OpCodes.Ret);
            eventBuilder.SetRemoveOnMethod(eventRemoveMethod);
            return evEventKeyBuilder;
        }

        #endregion

        #region Private types

        /// <summary>
        /// Holds per-property data gathered during generation: the descriptor type, the event key
        /// field (null without an event) and whether the property lacks a setter.
        /// </summary>
        private struct PreferencePropertyInfo
        {
            #region Constructor

            public PreferencePropertyInfo(Type descriptorType, FieldInfo eventKeyInfo, bool isReadonly)
            {
                DescriptorType = descriptorType;
                EventKeyInfo = eventKeyInfo;
                IsReadonly = isReadonly;
            }

            #endregion

            #region Public fields

            public readonly Type DescriptorType;
            public readonly FieldInfo EventKeyInfo;
            public readonly bool IsReadonly;

            #endregion
        }

        #endregion

        #region Private static fields

        /// <summary>
        /// Used only to number the dynamic assembly names.
        /// </summary>
        private static int _generationIndex = 0;
        /// <summary>
        /// Maps each interface to its generated type; CreatePreferences reads and writes it under
        /// the lock.
        /// </summary>
        private static readonly Dictionary<Type, Type> _implementationTypes = new Dictionary<Type, Type>();

        #endregion
    }
}
