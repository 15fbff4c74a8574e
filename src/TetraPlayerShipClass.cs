/// <summary>
/// Ship classes; Invalid is 0, so an unset class reads Invalid.
/// </summary>
public enum TetraPlayerShipClass
{
    Invalid,
    ClassA,
    ClassB,
    ClassC,
    ClassS
}
