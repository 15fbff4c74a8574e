// Stand-in for the engine's UI Text: keeps the text it shows.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        public string text;
    }
}
