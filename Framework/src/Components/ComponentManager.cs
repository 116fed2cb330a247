/*
 * Builds the application's components from a configuration text such as
 *   <Components><Component Type="Namespace.Class, Assembly" /></Components>
 * Each listed type is created in order, handed to the callback and registered with the
 * DependencyInjector under its own type and its interfaces. Startup starts the runnable ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using QUAREVIA.Framework.Core.ComponentsContract;

namespace QUAREVIA.Framework.Core.Components
{
    public class ComponentManager
    {
        private readonly List<object> _components = new List<object>();

        public ComponentManager(string configText, Action<object> componentInitialized)
        {
            foreach (XElement element in XDocument.Parse(configText).Root.Elements("Component"))
            {
                string typeName = (string)element.Attribute("Type");
                Type type = Type.GetType(typeName, true);
                object component = Activator.CreateInstance(type);
                if (componentInitialized != null)
                {
                    componentInitialized(component);
                }
                DependencyInjector.AddComponent(type, component);
                foreach (Type contractType in type.GetInterfaces())
                {
                    DependencyInjector.AddComponent(contractType, component);
                }
                _components.Add(component);
            }
        }

        public void Startup()
        {
            foreach (IRunnableComponent component in _components.OfType<IRunnableComponent>())
            {
                component.Start();
            }
        }

        /// <summary>
        /// The first component that is a T; an InvalidOperationException when none is.
        /// </summary>
        public T GetInstance<T>()
        {
            foreach (object component in _components)
            {
                if (component is T)
                {
                    return (T)component;
                }
            }
            throw new InvalidOperationException("No component of type " + typeof(T).FullName + " is configured.");
        }
    }
}
