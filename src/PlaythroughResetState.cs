/// <summary>
/// Three states; Reset is 0, so a default value means Reset.
/// </summary>
public enum PlaythroughResetState
{
    Reset,
    PlayerWon,
    PlayerLost
}
