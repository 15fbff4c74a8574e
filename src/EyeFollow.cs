/*
 * Points both eyes at the camera rig's center after animation each frame, and returns them to rest
 * pose when the left eye turns more than 22 degrees away from the head.
 */
using EvbeDex;
using UnityEngine;

public class EyeFollow : MonoBehaviour
{
    public Transform eyeL;
    public Transform eyeR;
    public Transform head;
    Transform camera;

    Quaternion latestQuaternion;

    void Start()
    {
        camera = TButt.TBCameraRig.instance.GetTBCenter();
    }

    void LateUpdate()
    {
        eyeL.LookAt(camera);
        eyeR.LookAt(camera);
        var angle = Quaternion.Angle(eyeL.rotation, head.rotation);
        if(angle > 22f)
        {
            eyeL.localEulerAngles = Vector3.zero;
            eyeR.localEulerAngles = Vector3.zero;
        }
    }
}
