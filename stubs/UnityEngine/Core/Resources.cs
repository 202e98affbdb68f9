// Stand-in for Unity's Resources: assets the host registered, else a blank placeholder (the engine is not available here).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Serves registered assets by path, or a registered prefab's component when a Component type
    /// is asked for.
    /// </summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type type)
        {
            Object asset;
            if (assets.TryGetValue(path, out asset) && asset)
            {
                if (type.IsInstanceOfType(asset))
                {
                    return asset;
                }
                GameObject prefab = asset as GameObject;
                if (prefab != null && typeof(Component).IsAssignableFrom(type) && prefab.GetComponent(type) != null)
                {
                    return prefab.GetComponent(type);
                }
            }
            // Where Unity returns null, a path with no usable asset gets a placeholder stored over
            // the path's entry.
            asset = Placeholder(path.Substring(path.LastIndexOf('/') + 1), type);
            assets[path] = asset;
            return asset;
        }

        private static Object Placeholder(string name, Type type)
        {
            if (type == typeof(GameObject))
            {
                return Host.CreatePrefab(name);
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                return Host.CreatePrefab(name).AddComponent(type);
            }
            // Missing art: the constructor with the fewest parameters, sizes of 1, other values blank.
            ConstructorInfo ctor = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).OrderBy(c => c.GetParameters().Length).First();
            object[] args = ctor.GetParameters().Select(p => p.ParameterType == typeof(int) ? 1 : p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray();
            Object placeholder = (Object)ctor.Invoke(args);
            placeholder.name = name;
            return placeholder;
        }

        /// <summary>
        /// Unlike Unity, unloads nothing.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation { isDone = true };
        }
    }
}
