// Stand-in for the text-mesh plug-in's TMP_Text: keeps its text, colour and colour gradient.
namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text;
        public TMP_ColorGradient colorGradientPreset;
    }
}
