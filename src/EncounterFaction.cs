public enum EncounterFaction
{
    Invalid,
    // The unlock goals write "any faction" as Invalid and test it as None.
    None = Invalid,
    Civilian,
    Navy,
    Pirate,
    MAX_ENCOUNTER_FACTIONS
}
