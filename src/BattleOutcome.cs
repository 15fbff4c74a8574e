/// <summary>
/// Single-bit battle flags; the combined values OR PlayerVictory with one opponent bit.
/// </summary>
[System.Flags]
public enum BattleOutcome
{
    PlayerVictory = 1 << 0,
    AiVictory = 1 << 1,
    Orlogg = 1 << 2,
    GhostShip = 1 << 3,
    WithKraken = 1 << 4,
    PlayerVictoryOrlogg = PlayerVictory | Orlogg,
    PlayerVictoryGhostShip = PlayerVictory | GhostShip
}
