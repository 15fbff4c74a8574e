/*
 * Keeps the ship view's current mode in one static field, starting as Battle, and answers mode
 * queries. ChangeMode records a tracking event, stores the new mode and then notifies every
 * subscriber with it.
 */
using EvbeDex;

public static class ShipViewMode
{
  public enum Mode
  {
    Start,
    Management,
    Battle,
    BattleCleanup,
    GameOver,
    EndGame
  }

  public delegate void ShipViewModeChanged(Mode mode);
  public static event ShipViewModeChanged OnShipViewModeChanged;

  private static Mode mode = Mode.Battle;
  public static bool IsInBattle()
  {
    return mode == Mode.Battle;
  }

  public static bool IsInBattleCleanUp()
  {
    return mode == Mode.BattleCleanup;
  }

  public static bool IsInManagement()
  {
    return mode == Mode.Management;
  }

  public static bool IsInGameOver()
  {
    return mode == Mode.GameOver;
  }

  public static void ChangeMode( Mode newMode )
  {
    // Setting the current mode again does nothing: there is no tracking call and no event.
    if ( newMode == mode ) return;

    Tracking.Track( "rg_shipview_mode_" + newMode ).Submit();

    mode = newMode;

    if ( OnShipViewModeChanged != null )
    {
      OnShipViewModeChanged( mode );
    }
  }
}
