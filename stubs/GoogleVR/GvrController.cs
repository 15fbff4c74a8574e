// Stand-in for the older VR SDK controller API: the same controller as TButt's.
using TButt;

public static class GvrController
{
    public static bool AppButtonDown
    {
        get { return TBDaydreamController.GetButtonDown(TBAVRInputType.AppButton); }
    }
}
