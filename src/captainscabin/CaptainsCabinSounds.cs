/*
 * Singleton that turns captain's cabin and map events into MasterAudio playback. Map entries start
 * playlists, node hovers and clicks play 3D sounds at this component's transform, and starting or
 * stopping sailing layers, fades and swaps ship sounds.
 */
namespace captainscabin
{
    using EvbeDex;
    using UnityEngine;
    using DarkTonic.MasterAudio;

    public class CaptainsCabinSounds : SingleInstanceBehavior<CaptainsCabinSounds>
    {
        public void OnEnterFirstNormalMap()
        {
            // lastPlayedPlaylist is static, so the rotation continues across instances. The first
            // call runs Collections.Shuffle on the array and starts at 0; later calls step
            // cyclically, giving 0, 1, 0 with two playlists.
            if (lastPlayedPlaylist != null)
            {
                lastPlayedPlaylist = (lastPlayedPlaylist + 1) % musicPlaylists.Length;
            }
            else
            {
                lastPlayedPlaylist = 0;
                Collections.Shuffle(musicPlaylists);
            }
            MasterAudio.StartPlaylist(musicPlaylists[(int)lastPlayedPlaylist]);
        }

        public void OnMapTradersHaven()
        {
            MasterAudio.StartPlaylist("1700");
        }

        public void OnMapPiratesCove()
        {
            MasterAudio.StartPlaylist("Whimsical");
        }

        public void OnMapGhostShip()
        {
        }

        public void OnMapOrlogg()
        {
        }

        public void OnPlayerLost()
        {
            MasterAudio.FireCustomEvent("Lost", transform);
        }

        public void OnNodeHoverStart(Transform t)
        {
            MasterAudio.PlaySound3DAtTransformAndForget("UiSoundHoover", transform);
        }

        public void OnNodeHoverEnd(Transform t)
        {
        }

        public void OnNodeClick(Transform t)
        {
            MasterAudio.PlaySound3DAtTransformAndForget("click_button", transform);
        }

        public void OnStartSailing(Transform t)
        {
            MasterAudio.PlaySound("ShipSoundsailing");
            MasterAudio.PlaySound("ShipSailCatchWind");
        }

        public void OnStopSailing(Transform t)
        {
            // Fades the sailing loop over 0.7 s while the surf sound plays.
            MasterAudio.FadeOutAllOfSound("ShipSoundsailing", 0.7f);
            MasterAudio.PlaySound("ShipSurfBoat");
        }
        
        public void OnButtonClick()
        {
            MasterAudio.PlaySound3DAtTransformAndForget("click_button", transform);
        }

    
        /// <summary>
        /// Null until the first OnEnterFirstNormalMap call.
        /// </summary>
        static int? lastPlayedPlaylist = null;

        static string[] musicPlaylists = new string[]
        {
            "Folk3",
            "folktheme02"
        };
     

    }
}
