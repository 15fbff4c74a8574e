// Stand-in for the engine's Resources, TextAsset and ScriptableObject: data assets read from the Resources folder beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] data;

        internal TextAsset(string name, byte[] data)
        {
            this.name = name;
            this.data = data;
        }

        public TextAsset(string text) : this("", Encoding.UTF8.GetBytes(text))
        {
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(data); }
        }

        public byte[] bytes
        {
            get { return data; }
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            // Unity also calls Awake and OnEnable on the new instance; this stub only runs the
            // constructor.
            return (T)Activator.CreateInstance(typeof(T), true);
        }
    }

    // Only data ships: text files and ScriptableObjects as JSON; a prefab or art asset is missing, so null.
    public static class Resources
    {
        /// <summary>
        /// Unity also imports extensions such as .xml, .csv and .html as TextAsset, but only these
        /// three are read here.
        /// </summary>
        private static readonly string[] textExtensions = { ".txt", ".json", ".bytes" };
        private static readonly JsonSerializerOptions json = new JsonSerializerOptions
        {
            IncludeFields = true,
            Converters = { new JsonStringEnumConverter() }
        };

        private static string Root
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static Object Load(string path)
        {
            return Load<Object>(path);
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)LoadAsset(typeof(T), path);
        }

        // Caller API: a prefab is not shipped, so a caller may stand a placeholder in at its path.
        private static readonly Dictionary<string, Object> provided = new Dictionary<string, Object>();

        public static void Provide(string path, Object asset)
        {
            provided[path] = asset;
        }

        internal static void Reset()
        {
            provided.Clear();
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> found = new List<T>();
            string folder = Path.Combine(Root, path);
            if (Directory.Exists(folder))
            {
                List<string> files = new List<string>(Directory.GetFiles(folder, "*", SearchOption.AllDirectories));
                files.Sort(StringComparer.Ordinal);
                foreach (string file in files)
                {
                    string relative = Path.GetRelativePath(Root, file);
                    relative = relative.Substring(0, relative.Length - Path.GetExtension(relative).Length).Replace('\\', '/');
                    T asset = Load<T>(relative);
                    if (asset != null)
                    {
                        found.Add(asset);
                    }
                }
            }
            return found.ToArray();
        }

        private static Object LoadAsset(Type type, string path)
        {
            Object placeholder;
            if (provided.TryGetValue(path, out placeholder) && type.IsInstanceOfType(placeholder))
            {
                return placeholder;
            }
            string name = path.Substring(path.LastIndexOf('/') + 1);
            // Load(path) asks for Object, which also takes this branch, so an untyped load finds
            // only text files, while Unity returns any asset at the path.
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                foreach (string extension in textExtensions)
                {
                    string file = Path.Combine(Root, path + extension);
                    if (File.Exists(file))
                    {
                        return new TextAsset(name, File.ReadAllBytes(file));
                    }
                }
                return null;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
            {
                string file = Path.Combine(Root, path + ".json");
                if (File.Exists(file))
                {
                    Object asset = (Object)JsonSerializer.Deserialize(File.ReadAllText(file), type, json);
                    asset.name = name;
                    return asset;
                }
            }
            return null;
        }
    }
}
