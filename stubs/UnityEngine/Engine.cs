// Stand-in for the engine's player loop: the scene's objects, the lifecycle messages called by
// name (Awake, Start, FixedUpdate, Update, LateUpdate, OnDestroy ...), coroutines and the
// end-of-frame destroy. The host drives it with Engine.Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static int buildingAssets;
        private static readonly List<GameObject> scene = new List<GameObject>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        private static float fixedAccumulator;

        /// <summary>Unloads the scene (its scripts get OnDestroy), so a new one can be built (tests do this).</summary>
        public static void Reset()
        {
            foreach (GameObject go in scene.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null)
                {
                    DestroyTree(go);
                }
            }
            scene.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            fixedAccumulator = 0;
            Time.Reset();
            Input.Reset();
        }

        /// <summary>Runs one frame of dt seconds of real time.</summary>
        public static void Frame(float dt)
        {
            Time.BeginFrame(dt);
            RunStarts();
            fixedAccumulator += dt * Time.timeScale;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f && Time.fixedDeltaTime > 0)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                foreach (MonoBehaviour mb in LiveBehaviours())
                {
                    if (mb.started && mb.isActiveAndEnabled)
                    {
                        CallMagic(mb, "FixedUpdate");
                    }
                }
                Physics2D.Step(Time.fixedDeltaTime);
                Physics.Step(Time.fixedDeltaTime);
                Time.inFixedStep = false;
            }
            RunStarts();
            // Scripts made during Update have not started, so one list serves Update and LateUpdate.
            List<MonoBehaviour> live = LiveBehaviours();
            foreach (MonoBehaviour mb in live)
            {
                if (mb.started && mb.isActiveAndEnabled)
                {
                    CallMagic(mb, "Update");
                }
            }
            RunCoroutines();
            foreach (MonoBehaviour mb in live)
            {
                if (mb.started && mb.isActiveAndEnabled)
                {
                    CallMagic(mb, "LateUpdate");
                }
            }
            ProcessDestroyQueue();
            Input.EndFrame();
        }

        /// <summary>Sends OnApplicationFocus to every active script, as the engine does when the app regains or loses focus.</summary>
        public static void SetFocus(bool focused)
        {
            foreach (GameObject go in SceneObjects())
            {
                Send(go, "OnApplicationFocus", focused);
            }
        }

        internal static void Register(GameObject go)
        {
            if (!go.isAsset)
            {
                scene.Add(go);
            }
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject go in scene.ToArray())
            {
                if (!go.destroyed)
                {
                    yield return go;
                }
            }
        }

        /// <summary>Every component of a type on live scene objects, in creation order.</summary>
        public static List<T> FindAll<T>() where T : class
        {
            List<T> list = new List<T>();
            foreach (GameObject go in scene.ToArray())
            {
                if (go.destroyed)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.destroyed && c is T t)
                    {
                        list.Add(t);
                    }
                }
            }
            return list;
        }

        private static List<MonoBehaviour> LiveBehaviours()
        {
            return FindAll<MonoBehaviour>();
        }

        private static void RunStarts()
        {
            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                if (!mb.started && mb.awoken && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    MethodInfo m = FindMagic(mb.GetType(), "Start", null);
                    if (m != null)
                    {
                        object result = Invoke(mb, m, null);
                        if (result is IEnumerator routine)
                        {
                            mb.StartCoroutine(routine);
                        }
                    }
                }
            }
        }

        internal static void Awaken(Component c)
        {
            if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed)
            {
                mb.awoken = true;
                CallMagic(mb, "Awake");
                if (mb.enabled && !mb.destroyed)
                {
                    CallMagic(mb, "OnEnable");
                }
            }
        }

        internal static void AwakenTree(GameObject go)
        {
            if (!go.activeSelf || go.destroyed)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                Awaken(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                AwakenTree(child.gameObject);
            }
        }

        internal static void CallMagic(Component c, string name)
        {
            MethodInfo m = FindMagic(c.GetType(), name, null);
            if (m != null)
            {
                Invoke(c, m, null);
            }
        }

        /// <summary>Calls a message that takes one argument on the object's active scripts.</summary>
        internal static void Send(GameObject go, string name, object arg)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.isActiveAndEnabled)
                {
                    MethodInfo m = FindMagic(mb.GetType(), name, arg.GetType());
                    if (m != null)
                    {
                        Invoke(mb, m, new object[] { arg });
                    }
                }
            }
        }

        private static object Invoke(Component c, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                // The engine logs a script's exception and carries on with the next script.
                Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + "\n" + e.InnerException.StackTrace);
                if (Debug.throwOnException)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
                return null;
            }
        }

        /// <summary>A method the engine calls by name: any access, declared here or on a base script, with the given parameter.</summary>
        private static MethodInfo FindMagic(Type type, string name, Type param)
        {
            string key = type.FullName + ":" + name + ":" + (param == null ? "" : param.Name);
            if (methodCache.TryGetValue(key, out MethodInfo cached))
            {
                return cached;
            }
            MethodInfo found = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (m.Name == name && (param == null ? ps.Length == 0 : ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(param)))
                    {
                        found = m;
                        break;
                    }
                }
            }
            methodCache[key] = found;
            return found;
        }

        internal static MethodInfo FindMethod(Type type, string name, object value)
        {
            return FindMagic(type, name, value == null ? null : value.GetType());
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!destroyQueue.Contains(obj))
            {
                destroyQueue.Add(obj);
            }
        }

        private static void ProcessDestroyQueue()
        {
            while (destroyQueue.Count > 0)
            {
                Object obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (obj.destroyed)
                {
                    continue;
                }
                if (obj is GameObject go)
                {
                    go.transform.DetachFromParent();
                    DestroyTree(go);
                }
                else if (obj is Component c && !(c is Transform))
                {
                    DestroyComponent(c);
                    c.gameObject.components.Remove(c);
                }
                else
                {
                    // A Transform lands here and is only marked destroyed while staying on its
                    // object; Unity refuses to destroy a Transform component and logs an error
                    // instead.
                    obj.destroyed = true;
                }
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            foreach (Component c in go.components.ToArray())
            {
                DestroyComponent(c);
            }
            go.destroyed = true;
            scene.Remove(go);
        }

        private static void DestroyComponent(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            // Only OnDestroy is called here; Unity calls OnDisable before OnDestroy on a script
            // that is still active and enabled. So scripts torn down by this queue or by Reset get
            // no OnDisable.
            if (c is MonoBehaviour mb && mb.awoken)
            {
                CallMagic(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        internal static void AddCoroutine(Coroutine co)
        {
            coroutines.Add(co);
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    coroutines.Remove(co);
                    continue;
                }
                if (!co.routine.MoveNext())
                {
                    coroutines.Remove(co);
                }
            }
        }

        /// <summary>Builds a prefab template: objects made inside are assets, kept out of the scene.</summary>
        internal static T BuildAsset<T>(Func<T> build)
        {
            buildingAssets++;
            try
            {
                return build();
            }
            finally
            {
                buildingAssets--;
            }
        }
    }
}
