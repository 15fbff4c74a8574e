/// <summary>
/// Holds a single version string constant; being abstract, the class cannot be instantiated
/// directly.
/// </summary>
public abstract class RGVersion
{
    public const string VERSION = "0.6.4";
}
