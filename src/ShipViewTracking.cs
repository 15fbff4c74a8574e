/*
 * Collects analytics for one ship-view scene and sends them as tracking events. A static call
 * stores the session's starting values before the component runs. Start then sends an
 * 'rg_shipview_started' event, but only when the scene is in battle. During play, other code calls
 * the On... methods, which log and bump per-battle counters, while OnChangeRoom sends its own
 * event at once. OnBattleOver snapshots the result and arms a single 'rg_shipview_ended'
 * submission, which SubmitPostBattleStats sends when called directly or when the component is
 * disabled.
 */
using UnityEngine;

public class ShipViewTracking : EvbeDex.SingleInstanceBehavior<ShipViewTracking>
{
    /// <summary>
    /// Session start values are static so StartNewShipViewSession can fill them before any instance
    /// of this component exists; they stay until the next call overwrites them.
    /// </summary>
    static string playerShipId;
    static string enemyShipId;
    static bool startInBattle;
    static int startNumCrew;
    static float startShipHP;
    static float startEnemyHP;
    static float battleStartTime;
    static int startAmmo;
    static int startSpellCharges;

    /// <summary>
    /// Per-battle counters start at zero for each new component instance and are read only by
    /// SubmitPostBattleStats.
    /// </summary>
    int spellChargesUsed;
    int ammoUsed;
    int firesStarted;
    int firesSpread;
    int crewFainted;
    int numTimesPlayerFiredCannon;
    int scrapAmmoUsed;
    int intrusionCount;
    int intrudersCount;
    int intrudersKilled;
    int intrudersEscaped;
    int roomsBroken;
    int roomsRepaired;
    int numTimesUsedShipsWheel;
    int enemyCannonsFired;
    int crewMemebersDied;
    bool wasVictory;
    float playerHP;
    float enemyHP;
    float timeInCombat;
    /// <summary>
    /// Gate for the ended event: false until OnBattleOver runs, and true then only if the session
    /// began in battle.
    /// </summary>
    bool canSubmitPostBattleStats;

    public static void StartNewShipViewSession(
        string playerShipId,
        string enemyShipId,
        bool isInBattle,
        int numCrew,
        float shipHP,
        float enemyHP,
        int startAmmo,
        int startSpellCharges)
    {
        ShipViewTracking.playerShipId = playerShipId;
        ShipViewTracking.enemyShipId = enemyShipId;
        startInBattle = isInBattle;
        startNumCrew = numCrew;
        startShipHP = shipHP;
        startEnemyHP = enemyHP;
        battleStartTime = Time.realtimeSinceStartup;
        ShipViewTracking.startAmmo = startAmmo;
        ShipViewTracking.startSpellCharges = startSpellCharges;
    }

    public void OnSpellChargeUsed()
    {
        Log("OnSpellChargeUsed");
        spellChargesUsed++;
    }

    public void OnAmmoUsed()
    {
        Log("OnAmmoUsed");
        ammoUsed++;
    }

    public void OnFireStarted()
    {
        Log("OnFireStarted");
        firesStarted++;
    }

    public void OnFireSpread()
    {
        Log("OnFireSpread");
        firesSpread++;
    }

    public void OnCrewMemeberFainted()
    {
        Log("OnCrewMemberFainted");
        crewFainted++;
    }

    public void OnPlayerFiredCannon()
    {
        Log("OnPlayerFiredCannon");
        numTimesPlayerFiredCannon++;
    }

    public void OnScrapCannonballFired()
    {
        Log("OnScrapCannonballFired");
        scrapAmmoUsed++;
    }

    /// <summary>
    /// One call counts one boarding, while numIntruders adds to the headcount; calls with 3 and
    /// then 2 give intrusionCount 2 and intrudersCount 5.
    /// </summary>
    public void OnIntruders(int numIntruders)
    {
        Log("OnIntruders");
        intrusionCount++;
        intrudersCount += numIntruders;
    }

    public void OnIntruderKilled()
    {
        Log("OnIntruderKilled");
        intrudersKilled++;
    }
    public void OnIntruderEscaped()
    {
        Log("OnIntruderEscaped");
        intrudersEscaped++;
    }

    public void OnRoomBroken()
    {
        Log("OnRoomBroken");
        roomsBroken++;
    }

    public void OnRoomRepaired()
    {
        Log("OnRoomRepaired");
        roomsRepaired++;
    }

    public void OnStartUsingShipsWheel()
    {
        Log("OnStartUsingShipsWheel");
        numTimesUsedShipsWheel++;
    }

    public void OnEnemyFiredCannon()
    {
        Log("OnEnemyFiredCannon");
        enemyCannonsFired++;
    }

    public void OnCrewMemberDied()
    {
        Log("OnCreMemeberDied");
        crewMemebersDied++;
    }

    public void OnChangeRoom(
        int roomIndex,
        shipview.RoomType prevRoom,
        Inventory.CannonType prevCannon,
        Inventory.VoodooType prevVoodoo,
        shipview.ShipLayout.RoomDefinition newRoom)
    {
        // A previously empty room is reported as "Empty"; a cannon room reports its cannon type
        // name and any other room its voodoo type name.
        string fromRoom = "Empty";
        if(prevRoom != shipview.RoomType.Empty)
        {
            fromRoom = (prevRoom == shipview.RoomType.Cannon) ? prevCannon.ToString() : prevVoodoo.ToString();
        }

        // The destination uses the same cannon-or-voodoo choice on the new room definition, but
        // has no separate empty case.
        string toRoom = (newRoom.type == shipview.RoomType.Cannon) ? newRoom.cannonType.ToString() : newRoom.voodooType.ToString();

        EvbeDex.Tracking.Track("rg_shipview_change_room")
            .AddParameter("player_ship_id", playerShipId)
            .AddParameter("room_index", roomIndex)
            .AddParameter("from_room", fromRoom)
            .AddParameter("to_room", toRoom)
            .Submit();
        Log("OnChangeRoom from " + fromRoom + " to " + toRoom);
    }

    /// <summary>
    /// Unity calls this once before the first frame, so StartNewShipViewSession must already have
    /// run for the start values below to be current.
    /// </summary>
    public void Start()
    {
        if (!ShipViewMode.IsInBattle())
            return;

        // Player health is converted against the session's ship health capacity, while enemy
        // health is converted against its own starting value, which serves as the enemy's
        // capacity.
        int trackedStartShipHp = TetraHelpers.FormatHealthToVisual(startShipHP, GameData.session.ShipHealthCapacity);
        int trackedStartEnemyHp = TetraHelpers.FormatHealthToVisual(startEnemyHP, startEnemyHP);

        EvbeDex.Tracking.Track("rg_shipview_started")
            .AddParameter("player_ship_id", playerShipId)
            .AddParameter("enemy_ship_table_id", enemyShipId)
            .AddParameter("current_enemy_ship_start_hp", trackedStartEnemyHp)
            .AddParameter("current_player_ammo", startAmmo)
            .AddParameter("current_player_ship_hp", trackedStartShipHp)
            .AddParameter("currentPlayerSpellCharges", startSpellCharges)
            .AddParameter("current_player_spell_charges", startNumCrew)
            .Submit();
    }

    /// <summary>
    /// Only records the outcome; nothing is sent until SubmitPostBattleStats runs.
    /// </summary>
    public void OnBattleOver(bool wasVictory, float playerHP, float enemyHP)
    {
        // Seconds since the scene loaded, rounded to the nearest whole second, so 83.6 is stored
        // as 84.
        timeInCombat = Mathf.Round(Time.timeSinceLevelLoad);
        this.wasVictory = wasVictory;
        this.playerHP = playerHP;
        this.enemyHP = enemyHP;
        // A session that did not start in battle never arms the ended event.
        canSubmitPostBattleStats = startInBattle;
    }

    /// <summary>
    /// Disabling or destroying the component flushes the pending stats, so the ended event goes out
    /// even when nothing called SubmitPostBattleStats explicitly.
    /// </summary>
    void OnDisable()
    { 
        SubmitPostBattleStats(); 
    }

    public void SubmitPostBattleStats()
    {
        if (canSubmitPostBattleStats == false)
            return;

        // Cleared before the event is built, so a direct call followed by OnDisable submits only
        // once.
        canSubmitPostBattleStats = false;

        int spellChargeAmount = GameData.session.GetInventoryAmount(Inventory.CargoType.SpellCharge);
        int gunPowderAmount = GameData.session.GetInventoryAmount(Inventory.CargoType.Ammo);
        // Starting with 5 crew and losing 2 reports 3 current crew.
        int playerEndNumCrew = startNumCrew - crewMemebersDied;
        // Normal plus scrap shots: 4 ammo shots and 2 scrap shots give a total of 6.
        int playerAmmoUsed = ammoUsed + scrapAmmoUsed;
        int trackedStartShipHp = TetraHelpers.FormatHealthToVisual(startShipHP, GameData.session.ShipHealthCapacity);
        int trackedPlayerHpAtEnd = TetraHelpers.FormatHealthToVisual(playerHP, GameData.session.ShipHealthCapacity);
        int trackedStartEnemyHp = TetraHelpers.FormatHealthToVisual(startEnemyHP, startEnemyHP);
        // Enemy end health uses the same start-health capacity as the start value, so both numbers
        // share one scale.
        int trackedEnemyHpAtEnd = TetraHelpers.FormatHealthToVisual(enemyHP, startEnemyHP);

        EvbeDex.Tracking.Track("rg_shipview_ended")
            .AddParameter("player_ship_id", playerShipId)
            .AddParameter("enemy_ship_table_id", enemyShipId)
            .AddParameter("time_spent_in_combat", timeInCombat)
            .AddParameter("was_victory", wasVictory)

            .AddParameter("enemy_ship_start_hp", trackedStartEnemyHp)
            .AddParameter("enemy_ship_current_hp", trackedEnemyHpAtEnd)
            .AddParameter("player_ship_start_hp", trackedStartShipHp)
            .AddParameter("player_ship_current_hp", trackedPlayerHpAtEnd)

            .AddParameter("player_spell_charges_current", spellChargeAmount)
            .AddParameter("player_spell_charges_used", spellChargesUsed)
            .AddParameter("player_ammo_current", gunPowderAmount)
            .AddParameter("player_ammo_used", ammoUsed)

            .AddParameter("player_crew_current_count", playerEndNumCrew)
            .AddParameter("player_crew_lost", crewMemebersDied)

            .AddParameter("fires_occured_count", firesStarted)
            .AddParameter("fires_spread_count", firesSpread)
            .AddParameter("crew_faint_count", crewFainted)

            .AddParameter("player_shot_cannons_click_count", numTimesPlayerFiredCannon)
            .AddParameter("player_shot_cannons_total_count", playerAmmoUsed)
            .AddParameter("player_scrap_ammo_shot_count", scrapAmmoUsed)
            .AddParameter("enemy_cannons_shot_count", enemyCannonsFired)

            .AddParameter("enemy_intrusions_count", intrusionCount)
            .AddParameter("enemy_intruders_count", intrudersCount)
            .AddParameter("enemy_intruders_killed_count", intrudersKilled)
            .AddParameter("enemy_intruders_escaped_count", intrudersEscaped)

            .AddParameter("rooms_broken_count", roomsBroken)
            .AddParameter("rooms_repaired_count", roomsRepaired)
            .AddParameter("ships_wheel_manned_count", numTimesUsedShipsWheel)

            .Submit();
    }

    /// <summary>
    /// Unity rich-text tags make the console show a bold prefix and an orange message.
    /// </summary>
    void Log(string msg)
    {
        Debug.Log("<b>ShipViewTracking</b>: " + "<color=orange>" + msg + "</color>");
    }
}
