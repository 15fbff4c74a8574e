/*
 * Maps sandbank events to named MasterAudio sound groups. Most methods play a one-shot 3D sound at
 * this object's transform. OnChestStopShaking instead fades out every playing instance of the
 * chest rumble over 0.2 seconds.
 */
using UnityEngine;

public class SandbankSounds : EvbeDex.SingleInstanceBehavior<SandbankSounds>
{
    public void OnUnlockChest()
    {
        // Opening plays two groups at once.
        DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget("OpenChest", transform);
        DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget("Chimes_01", transform);
    }

    public void OnChestHover()
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget("UiSoundHoover", transform);
    }

    public void OnChestShaking()
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget("rumbleChest", transform);
    }

    public void OnChestStopShaking()
    {
        // Fading by group name stops the rumble started by OnChestShaking without keeping a handle
        // to it.
        DarkTonic.MasterAudio.MasterAudio.FadeOutAllOfSound("rumbleChest", 0.2f);
    }

    public void OnNodeHover()
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget("UiSoundHoover", transform);
    }


    public void OnCoconutHover()
    {
        // The chest, node and coconut hovers all play the same group.
        DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget("UiSoundHoover", transform);
    }

    public void OnCoconutPickUp()
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget("GrabSound", transform);
    }

    public void OnCoconutThrow()
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget("Throw", transform);
    }

    public void OnTeleport()
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget("Teleport", transform);        
    }
}
