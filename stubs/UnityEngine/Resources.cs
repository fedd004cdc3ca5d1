// Stand-in for the engine's Resources folder. A prefab path is answered by the game's prefab
// builder for that path (a static method marked [ResourcePath]), built once as a template kept out
// of the scene; art, sounds, fonts and materials that are not there are blank placeholders.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Marks a static method that builds the prefab stored at this path.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ResourcePathAttribute : Attribute
    {
        public ResourcePathAttribute(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        private static Dictionary<string, MethodInfo> builders;

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        /// <summary>
        /// Unlike Unity, which gives null for a path with no asset, a missing sprite, sound, font
        /// or material path gives a blank placeholder; the cache is keyed by path alone, so a later
        /// load of that path for another type returns the first object.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (loaded.TryGetValue(path, out Object found))
            {
                return found;
            }
            Object result = null;
            if (Builders().TryGetValue(path, out MethodInfo builder))
            {
                result = Engine.BuildAsset(() => (Object)builder.Invoke(null, null));
            }
            else if (systemTypeInstance == typeof(AudioClip))
            {
                result = new AudioClip();
            }
            else if (systemTypeInstance == typeof(Sprite))
            {
                result = new Sprite();
            }
            else if (systemTypeInstance == typeof(Font))
            {
                result = new Font();
            }
            else if (systemTypeInstance == typeof(Material))
            {
                result = new Material(Shader.Find(path));
            }
            if (result != null)
            {
                result.name = path.Substring(path.LastIndexOf('/') + 1);
                loaded[path] = result;
            }
            return result;
        }

        private static Dictionary<string, MethodInfo> Builders()
        {
            if (builders == null)
            {
                builders = new Dictionary<string, MethodInfo>();
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (a.IsDynamic || a.GetName().Name.StartsWith("System") || a.GetName().Name.StartsWith("Microsoft"))
                    {
                        continue;
                    }
                    foreach (Type t in a.GetTypes())
                    {
                        foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                        {
                            foreach (ResourcePathAttribute attr in m.GetCustomAttributes<ResourcePathAttribute>())
                            {
                                builders[attr.Path] = m;
                            }
                        }
                    }
                }
            }
            return builders;
        }
    }
}
