using UnityEngine;

/// <summary>
/// 
/// This script sets the target framerate of the app
/// 
/// </summary>
public class TargetFrameRate : MonoBehaviour
{
    public int fps = 60;

    void Awake()
    {
        // The target rate is applied once at startup, and changing fps afterwards has no effect.
        Application.targetFrameRate = fps;
    }
}
