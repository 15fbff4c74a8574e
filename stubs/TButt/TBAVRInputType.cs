// Stand-in for the VR input plug-in's controller buttons.
namespace TButt
{
    public enum TBAVRInputType
    {
        ClickButton,
        AppButton
    }
}
