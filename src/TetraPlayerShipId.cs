/// <summary>
/// The player's ships. The names are used as they are: parsed from text and used as resource
/// names.
/// </summary>
public enum TetraPlayerShipId
{
    Invalid,
    // The unlock goals write "any ship" as Invalid and test it as None.
    None = Invalid,
    Wreck,
    LittleHauler,
    BlackNelly,
    Dragon,
    LoneWolf,
    DreadKnot,
    BigBertha,
    SeaLion,
    GhostShip,
    SeaLionTutorial
}
