// Helpers shared by the render and physics stand-ins (the engine is not available here).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class RenderSupport
    {
        // Components of a type in active hierarchies of the loaded scenes.
        internal static List<T> Live<T>() where T : Component
        {
            List<T> live = new List<T>();
            foreach (T component in Object.FindObjectsOfType<T>())
            {
                if (component != null && component.gameObject.activeInHierarchy)
                {
                    live.Add(component);
                }
            }
            return live;
        }

        // A property bag's value, or the type's default when it was never set.
        internal static T Read<T>(Dictionary<string, T> values, string name)
        {
            T value;
            values.TryGetValue(name, out value);
            return value;
        }

        // Calls the named method, with or without the argument, on the object's scripts.
        internal static void Send(GameObject target, string name, object argument, bool enabledOnly)
        {
            if (target == null)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>())
            {
                if (behaviour != null && (!enabledOnly || behaviour.enabled))
                {
                    Messages.Call(behaviour, name, argument);
                }
            }
        }
    }
}
