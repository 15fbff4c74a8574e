/*
 * Turns its GameObject on or off from the current ship view mode. It checks once in Awake and,
 * unless onlyCheckAtStartup is set, again on every mode change until it is destroyed.
 */
using UnityEngine;

/// <summary>
/// Simple convenience class for hiding components depending on ship view mode.
/// </summary>
public class ShipViewModeVisibility : MonoBehaviour {
  public bool onlyCheckAtStartup;
  public bool forceShowInBattle;
  public bool forceHideInBattle;
  public bool forceShowInManagement;
  public bool forceHideInManagement;
  public bool onlyVisibleDuringBattle;
  public bool onlyVisibleDuringManagement;

  void Awake() {
    UpdateVisibility();

    if ( !onlyCheckAtStartup )
    {
      ShipViewMode.OnShipViewModeChanged += OnShipViewModeChanged;
    }
  }

  private void OnShipViewModeChanged( ShipViewMode.Mode mode )
  {
    UpdateVisibility();
  }

  /// <summary>
  /// In modes other than Battle and Management the force flags do nothing, and the object keeps
  /// whatever state it had.
  /// </summary>
  private void UpdateVisibility()
  {
    if ( ShipViewMode.IsInBattle() )
    {
      if ( forceShowInBattle )
      {
        gameObject.SetActive( true );
      }
      else if ( forceHideInBattle )
      {
        gameObject.SetActive( false );
      }
    }
    else if ( ShipViewMode.IsInManagement() )
    {
      if ( forceShowInManagement )
      {
        gameObject.SetActive( true );
      }
      else if ( forceHideInManagement )
      {
        gameObject.SetActive( false );
      }
    }

    // These checks run after the force flags and override them. If both only-visible flags are
    // set, the management one wins, so the object ends up inactive in battle and active in
    // management.
    if ( onlyVisibleDuringBattle )
    {
      gameObject.SetActive( ShipViewMode.IsInBattle() );
    }

    if (onlyVisibleDuringManagement)
    {
      gameObject.SetActive(ShipViewMode.IsInManagement());
    }
  }

  private void OnDestroy() {
    ShipViewMode.OnShipViewModeChanged -= OnShipViewModeChanged;
  }
}
