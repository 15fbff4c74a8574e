using UnityEngine;
using TMPro;

// Easier than writing adapting custom animation for TextMeshPro
// Place this script on a Gameobject and a tween will be added for you to animate the whole object
[RequireComponent(typeof(TextMeshProUGUI))]
public class GuiChangeText : MonoBehaviour
{
    public TextMeshProUGUI text;

    [Range(0f,1f)]
    public float duration = 0.1f;
    public float expandDuration = 1f;

    /// <summary>
    /// Squashes the object's Y scale to zero, swaps the text while it is flat, then scales it back;
    /// each half takes duration / 2, e.g. 0.05 s each for 0.1.
    /// </summary>
    public void ChangeText(string newText) {
        if (text.text == newText)
            return; // Nothing to do

        float halfDuration = 0.5f * duration;

        // The starting scale is read from the Z axis, which assumes a uniform scale.
        float startScale = text.transform.localScale.z;
        LeanTween.scaleY(gameObject, 0f, halfDuration).setOnComplete(() => {
            text.text = newText;
        });
        LeanTween.scaleY(gameObject, startScale, halfDuration).setDelay(halfDuration);
    }

    /// <summary>
    /// Grows the object to 1.3 times its scale and back, e.g. 0.5 s up and 0.5 s down when
    /// expandDuration is 1.
    /// </summary>
    public void PulseExpandText() {
        float halfDuration = 0.5f * expandDuration;
        float startScale = text.transform.localScale.z;

        LeanTween.scale(gameObject, Vector3.one * startScale * 1.3f, halfDuration);

        LeanTween.scale(gameObject, Vector3.one * startScale, halfDuration).setDelay(halfDuration);
    }
}
