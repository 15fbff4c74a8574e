/*
 * Lists room kinds with fixed serializable integer values; None is 0, the default.
 */
using System;

namespace shipview {
[Serializable] public enum RoomType {
    None = 0
  , Cannon = 1
  , Medbay = 2
  , CargoAmmo = 3
  , CargoFood = 4
  , CargoGold = 5
  , CaptainsCabin = 6
  , Empty = 7
  , Blocking = 8
  , Voodoo = 9
  , ShipsWheel = 10
}
}
