// Stand-in for Unity's object registry and Awake/OnEnable/OnDisable/OnDestroy calls (the engine is not available here).
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Component> pending = new List<Component>();
        private static int suspended;

        // While suspended (a scene build or a clone), Awake and OnEnable wait until Resume.
        internal static void Suspend()
        {
            suspended++;
        }

        internal static void Resume()
        {
            if (--suspended > 0)
            {
                return;
            }
            Component[] woken = pending.ToArray();
            pending.Clear();
            foreach (Component c in woken)
            {
                Wake(c);
            }
        }

        internal static void Wake(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null)
            {
                return;
            }
            if (suspended > 0)
            {
                pending.Add(c);
                return;
            }
            if (mb.destroyed || mb.gameObject.isAsset || !mb.gameObject.activeInHierarchy)
            {
                return;
            }
            if (!mb.awoken)
            {
                mb.awoken = true;
                Messages.Call(mb, "Awake", null);
            }
            if (mb.enabled && !mb.live && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.live = true;
                Messages.Call(mb, "OnEnable", null);
            }
        }

        private static void Disable(MonoBehaviour mb)
        {
            if (mb.live)
            {
                mb.live = false;
                Messages.Call(mb, "OnDisable", null);
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.enabled)
            {
                if (mb.awoken)
                {
                    Wake(mb);
                }
            }
            else
            {
                Disable(mb);
            }
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (go.activeInHierarchy == wasActive)
            {
                return;
            }
            foreach (Transform t in Subtree(go.transform))
            {
                foreach (Component c in t.gameObject.components.ToArray())
                {
                    if (wasActive && c is MonoBehaviour)
                    {
                        Disable((MonoBehaviour)c);
                        MonoBehaviour mb = (MonoBehaviour)c;
                        Coroutines.Stop(co => ReferenceEquals(co.owner, mb));
                    }
                    else if (!wasActive)
                    {
                        Wake(c);
                    }
                }
            }
        }

        internal static List<Transform> Subtree(Transform root)
        {
            List<Transform> list = new List<Transform> { root };
            for (int i = 0; i < list.Count; i++)
            {
                list.AddRange(list[i].children);
            }
            return list;
        }

        internal static void Destroy(Object obj)
        {
            if (!Object.Alive(obj))
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                List<Transform> subtree = Subtree(go.transform);
                foreach (Transform t in subtree)
                {
                    foreach (Component c in t.gameObject.components.ToArray())
                    {
                        if (c is MonoBehaviour)
                        {
                            Disable((MonoBehaviour)c);
                        }
                    }
                }
                foreach (Transform t in subtree)
                {
                    foreach (Component c in t.gameObject.components.ToArray())
                    {
                        DestroyComponent(c);
                    }
                    t.gameObject.destroyed = true;
                    objects.Remove(t.gameObject);
                }
                go.transform.Detach();
                return;
            }
            Component component = obj as Component;
            if (component != null)
            {
                if (component is MonoBehaviour)
                {
                    Disable((MonoBehaviour)component);
                }
                DestroyComponent(component);
                component.gameObject.components.Remove(component);
                return;
            }
            obj.destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                Coroutines.Stop(co => ReferenceEquals(co.owner, mb));
                behaviours.Remove(mb);
                if (mb.awoken)
                {
                    mb.awoken = false;
                    Messages.Call(mb, "OnDestroy", null);
                }
            }
            c.destroyed = true;
        }
    }
}
