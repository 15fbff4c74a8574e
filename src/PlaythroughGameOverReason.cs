public enum PlaythroughGameOverReason
{
    None,
    // A playthrough is reset to None and tested as NotFinished.
    NotFinished = None,
    WinReachedEndOfTheWorld,
    WinOrloggDefeated,
    WinOrloggDefeatedWithKraken,
    WinGhostShipDefeated,
    WinGhostShipDefeatedWithKraken,
    LoseFoodDrained,
    LoseCaptainDied,
    LoseNoCrewLeft,
    LoseShipDestroyed
}
