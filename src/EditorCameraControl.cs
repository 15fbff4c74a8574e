using UnityEngine;

/// <summary>
/// CommonSceneSetup holds a field of this type but never sets or reads it, so nothing is needed
/// here.
/// </summary>
public class EditorCameraControl : MonoBehaviour
{
}
