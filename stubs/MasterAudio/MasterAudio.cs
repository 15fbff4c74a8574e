// Stand-in for the audio plug-in: logs each sound, event and playlist asked for; there is no sound device.
using System.Globalization;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public static class MasterAudio
    {
        /// <summary>
        /// PlaySound returns nothing and only logs here, whereas the plug-in's PlaySound returns a
        /// result describing the sound it started.
        /// </summary>
        public static void PlaySound(string soundGroupName)
        {
            Log("PlaySound '" + soundGroupName + "'");
        }

        public static void PlaySound3DAtTransformAndForget(string soundGroupName, Transform sourceTrans)
        {
            Log("PlaySound3DAtTransformAndForget '" + soundGroupName + "' at " + NameOf(sourceTrans));
        }

        public static void PlaySound3DAtTransform(string soundGroupName, Transform sourceTrans)
        {
            Log("PlaySound3DAtTransform '" + soundGroupName + "' at " + NameOf(sourceTrans));
        }

        public static void PlaySound3DFollowTransform(string soundGroupName, Transform sourceTrans)
        {
            Log("PlaySound3DFollowTransform '" + soundGroupName + "' at " + NameOf(sourceTrans));
        }

        public static void FadeOutAllOfSound(string soundGroupName, float fadeTime)
        {
            Log("FadeOutAllOfSound '" + soundGroupName + "' over " + fadeTime.ToString(CultureInfo.InvariantCulture) + " s");
        }

        public static void FireCustomEvent(string customEventName, Transform eventOrigin)
        {
            Log("FireCustomEvent '" + customEventName + "' at " + NameOf(eventOrigin));
        }

        public static void StartPlaylist(string playlistName)
        {
            Log("StartPlaylist '" + playlistName + "'");
        }

        public static void StopAllPlaylists()
        {
            Log("StopAllPlaylists");
        }

        private static string NameOf(Transform transform)
        {
            return transform == null ? "nothing" : transform.name;
        }

        private static void Log(string what)
        {
            Debug.Log("MasterAudio: " + what);
        }
    }
}
