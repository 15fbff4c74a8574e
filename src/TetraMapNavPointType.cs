/// <summary>
/// Navigation point kinds; Empty is 0, so unset points read Empty.
/// </summary>
public enum TetraMapNavPointType
{
    Empty,
    Entry,
    Exit,
    Encounter
}
