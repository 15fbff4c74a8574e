/*
 * Writes a fixed two-line build label into the Text component found on this object when it wakes.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrintVersionInfo : MonoBehaviour {

  // Use this for initialization
  void Awake () {

    Text ui = EvbeDex.Find.ComponentOnGameObject<Text>(this);
    string versionInfo = string.Empty;
    versionInfo += "DAYDREAM" + '\n';
	versionInfo += "RELEASE_BUILD" + '\n';
	
    ui.text = versionInfo;
  }
	
}
