// Stand-in for the text-mesh plug-in's UI text component.
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
