// Stand-in for the engine's Material: keeps the colours, floats and texture set on it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private static readonly int ColorId = Shader.PropertyToID("_Color");
        private readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        private readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            mainTexture = source.mainTexture;
            floats = new Dictionary<int, float>(source.floats);
            colors = new Dictionary<int, Color>(source.colors);
        }

        private Shader shader;

        public Texture mainTexture { get; set; }

        public Color color
        {
            get { return GetColor(ColorId); }
            set { colors[ColorId] = value; }
        }

        public Color GetColor(int nameID)
        {
            Color value;
            return colors.TryGetValue(nameID, out value) ? value : new Color(0f, 0f, 0f, 0f);
        }

        public void SetFloat(string name, float value)
        {
            floats[Shader.PropertyToID(name)] = value;
        }

        public bool SetPass(int pass)
        {
            // This always returns true and binds nothing in this stub, whereas Unity activates the
            // pass for immediate-mode drawing.
            return true;
        }
    }
}
