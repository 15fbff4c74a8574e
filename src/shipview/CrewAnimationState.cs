/*
 * Numbers every crew animation state explicitly, 0 to 31 without gaps, so stored integers don't
 * shift on reorder.
 */
namespace shipview {
/// <summary>
/// Idle is 0, so an unset field defaults to Idle.
/// </summary>
public enum CrewAnimationState {
  Idle = 0, Walk = 1, Repair = 2, BreakStuff = 3, Fight1 = 4, Fight2 = 5, Die = 6
  , Steal = 7, SpawnCannonHole = 8, SpawnRail = 9, Win = 10, Lose = 11, EscapeRail = 12
  , Swashbuckling1 = 13, Swashbuckling2 = 14, SwashbucklingIdle = 15, WalkSteal = 16
  , WalkWoundedMedium = 17, WalkWoundedHeavy = 18, PutOutFire = 19, SteerIdle = 20
  , SteerLeft = 21, SteerRight = 22, PullRopeHorizontal = 23, PullRopeVertical = 24
  , Heal = 25, WaitingForAmmo = 26, Crank = 27, PassedOutFall = 28, PassedOutRevive = 29
  , PassedOutStandUp = 30, GetHit = 31
}
}
