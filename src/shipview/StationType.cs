/*
 * Lists station kinds with fixed integer values; NOT_SET is 0, the default unassigned value.
 */
using System;

namespace shipview {
[Serializable] public enum StationType {
    NOT_SET = 0
  , Idle = 1
  , ShipsWheel = 2
  , Fire = 3
  , Repair = 4
  , Fight = 5
  , VoodooStation = 6
  , Cannon = 7
  , Medbay = 8
  , CaptainsCabin = 9
  , CargoHold = 10
  , IntruderExit = 11
  , IntruderEnter = 12
  , WakeUpStunnedMember = 13
}
}
