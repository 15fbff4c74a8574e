// Stand-in for the VR SDK's controller input: the same controller as TButt's, so up unless pressed.
using TButt;

public static class GvrControllerInput
{
    public static bool ClickButtonDown
    {
        get { return TBDaydreamController.GetButtonDown(TBAVRInputType.ClickButton); }
    }

    public static bool ClickButtonUp
    {
        get { return TBDaydreamController.GetButtonUp(TBAVRInputType.ClickButton); }
    }
}
