/// <summary>
/// Bits 0-1 hold the result and bits 2-5 the level reached (level 0 is bit 2); the fight ORs
/// the level bit onto the result.
/// </summary>
[System.Flags]
public enum SwordFightOutcome
{
    PlayerVictory = 1 << 0,
    PlayerDefeat = 1 << 1,
    PlayerVictoryLevel0 = PlayerVictory | 1 << 2,
    PlayerVictoryLevel1 = PlayerVictory | 1 << 3,
    PlayerVictoryLevel2 = PlayerVictory | 1 << 4,
    PlayerVictoryLevel3 = PlayerVictory | 1 << 5,
    PlayerDefeatLevel0 = PlayerDefeat | 1 << 2,
    PlayerDefeatLevel1 = PlayerDefeat | 1 << 3,
    PlayerDefeatLevel2 = PlayerDefeat | 1 << 4,
    PlayerDefeatLevel3 = PlayerDefeat | 1 << 5
}
