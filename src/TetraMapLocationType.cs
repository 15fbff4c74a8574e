/// <summary>
/// Map cell kinds; None is 0, the default of an unset value.
/// </summary>
public enum TetraMapLocationType
{
    None,
    Water,
    Island
}
