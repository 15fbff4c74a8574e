/*
 * Stores GDPR acceptance in PlayerPrefs; it counts as given whenever the key exists, whatever
 * value is stored.
 */
using UnityEngine;

public class GDPRDialogStatus {

    const string GDPR_PREFS_KEY = "GDPR_User_viewed";

    public static bool HasAccepted()
    {
        return PlayerPrefs.HasKey(GDPR_PREFS_KEY);
    }

    public static void OnPlayerAccepted()
    {
        PlayerPrefs.SetString(GDPR_PREFS_KEY, "accepted");
    }
}
