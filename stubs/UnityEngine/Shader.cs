// Stand-in for the engine's Shader: every shader name is found; property names map to stable ids.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, int> PropertyIds = new Dictionary<string, int>();
        private static readonly Dictionary<string, Shader> Shaders = new Dictionary<string, Shader>();

        public static Shader Find(string name)
        {
            lock (Shaders)
            {
                Shader shader;
                // Unity returns null for a shader name it cannot find, but here any name gets a
                // new shader on its first request.
                if (!Shaders.TryGetValue(name, out shader))
                {
                    shader = new Shader();
                    shader.name = name;
                    Shaders[name] = shader;
                }
                return shader;
            }
        }

        public static int PropertyToID(string name)
        {
            lock (PropertyIds)
            {
                int id;
                if (!PropertyIds.TryGetValue(name, out id))
                {
                    id = PropertyIds.Count + 1;
                    PropertyIds[name] = id;
                }
                return id;
            }
        }
    }
}
