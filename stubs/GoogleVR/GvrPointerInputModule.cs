// Stand-in for the VR SDK's pointer input module: one pointer, always there.
public static class GvrPointerInputModule
{
    public static GvrBasePointer Pointer { get; } = new GvrBasePointer();
}
