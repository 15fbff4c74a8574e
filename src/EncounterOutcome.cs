/// <summary>
/// Encounter results, numbered from Attack as 0 to DeclineTradeOffer as 10.
/// </summary>
public enum EncounterOutcome
{
    Attack,
    Avoid,
    Ignore,
    Loot,
    Repair,
    Trade,
    WhiteFlag,
    Decline,
    AcceptTradeOffer,
    RefuseTradeOffer,
    DeclineTradeOffer
}
