/*
 * The process-wide registry of component instances by the contract type they serve. A later
 * registration for the same type replaces the earlier one.
 */
using System;
using System.Collections.Generic;

namespace QUAREVIA.Framework.Core.Components
{
    public static class DependencyInjector
    {
        private static readonly Dictionary<Type, object> _components = new Dictionary<Type, object>();

        public static void AddComponent(Type contractType, object component)
        {
            lock (_components)
            {
                _components[contractType] = component;
            }
        }

        /// <summary>
        /// Returns null when nothing is registered for the type.
        /// </summary>
        public static T GetComponent<T>() where T : class
        {
            lock (_components)
            {
                object component;
                _components.TryGetValue(typeof(T), out component);
                return component as T;
            }
        }
    }
}
