/*
 * Shows a timed subtitle for speech lines spoken by the character on this object's parent. Start
 * subscribes to Speech.startLine and hides the object. For each matching line, StartLine looks up
 * the localized text and picks a duration, and a coroutine shows, then hides, the GuiController.
 */
using UnityEngine;

using EvbeDex;

using TMPro;

using System;

using System.Collections;

using TetraUi;


[RequireComponent(typeof(GuiController))]
public class TetraSubtitlePlayback
    :
    MonoBehaviour
{
    public TextMeshProUGUI subtitle;

    public TetraSubtitlePlayback() { }

    void Start() {
        Speech.Instance.startLine += StartLine;
        gameObject.SetActive(false);
    }

    void OnDestroy() {
        var s = Speech.GetInstance();
        if (s != null) {
            s.startLine -= StartLine;
        }
    }

    void StartLine(LineDefinitions.Line line, Speech.Context context) {
        var speech = transform.parent.GetComponent<SpeechPlayback>();
        if (speech == null)
            return;

        if (line.character != speech.characterId)
            return;

        // Keeps the text after the last '/' as the locale key. An id with no '/' makes LastIndexOf
        // return -1, so the whole id is used.
        string lineId = line.id.Substring(line.id.LastIndexOf('/') + 1);
        string text;
        if (!Locale.Instance.TryGetString(lineId, out text))
            return;

        float duration;
        AudioClip clip;
        if (LineDefinitions.GetAudioClip(line, out clip)) {
            duration = clip.length;
        } else {
            // With no clip, the duration grows with text length: a 20-character line shows for 0.7
            // + 0.05 × 20 = 1.7 seconds.
            duration = 0.7f + 0.05f * text.Length;
        }

        gameObject.SetActive(true);
        StartCoroutine(ShowSubtitle(text, duration));
    }

    IEnumerator ShowSubtitle(string text, float duration) {
        GetComponent<GuiController>().Show();
        subtitle.text = text;
        yield return new WaitForSeconds(duration);
        GetComponent<GuiController>().Hide();
        gameObject.SetActive(false);
    }
}
