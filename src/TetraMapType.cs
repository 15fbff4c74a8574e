public enum TetraMapType
{
    // First, so a ship entry that sets no map type is Invalid ("any ordinary map").
    Invalid,
    Tutorial,
    PiratesCove,
    TradersHaven,
    MAX_MAP_TYPES
}
