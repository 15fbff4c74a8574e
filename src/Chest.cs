/*
 * Runs a hold-to-open treasure chest. While the chest is closed and the player is within
 * closeEnoughRadius, a Selected state sets openingChest. Update then fills a progress meter and
 * plays the opening animation and the rumble. When progress reaches 1 the chest opens: the lock
 * and shackle are unparented and flung by physics, the unlock sounds play, and GiveLoot adds
 * randomized gold loot to the session. An Idle state or moving out of range before then resets
 * progress to zero.
 */
using UnityEngine;

public class Chest : MonoBehaviour {

	public float closeEnoughRadius = 2f;

	Animator chestAnim;
	/// <summary>
	/// Set to false once in OpenChest and never set back, which stops both progress and any later
	/// resets.
	/// </summary>
	bool chestClosed = true;
	/// <summary>
	/// Progress per second: at 1 a full hold takes about one second, at 0.5 about two.
	/// </summary>
	float chestOpenRate = 1f;
	float currentChestProgress = 0f;
    GameObject meter;
    Renderer meterRend;
    bool openingChest = false;
    /// <summary>
    /// Tracks whether the rumble was started, so it starts once per hold and is faded out only
    /// while it is playing.
    /// </summary>
    bool chestShakingSoundActive = false;
    SandbankSounds sounds;

    void Start () {
        sounds = EvbeDex.SingleInstanceBehavior<SandbankSounds>.Instance;
        GameObject highlight = EvbeDex.Find.ChildByName(this, "Highlighted");

        InteractiveObject interactiveObject = this.gameObject.AddComponent<InteractiveObject>();
		interactiveObject.selectionMode = InteractiveObject.SelectionMode.SelectWhenButtonHeld;
		interactiveObject.setSelectionState = delegate (InteractiveObject.SelectionState state) {
			// The range check sits inside this delegate, so it is evaluated when a selection state
			// arrives, not every frame.
			if (chestClosed && IsPlayerCloseEnough()) {
                if (state == InteractiveObject.SelectionState.Idle) {
                    highlight.SetActive(false);
                    ResetChestProgress();
                }
				else if (state == InteractiveObject.SelectionState.Highlighted) {
                    highlight.SetActive(true);
                    sounds.OnChestHover();
                }                    
                else if (state == InteractiveObject.SelectionState.Selected) {                    
                    highlight.SetActive(false);
                    openingChest = true;
				}                    
			}
            else
            {                
                highlight.SetActive(false);
                // Once the chest is open, chestClosed is false, so nothing is reset and the
                // highlight just stays off.
                if (chestClosed)
                    ResetChestProgress();
            }
		};

        chestAnim = EvbeDex.Find.ComponentOnGameObject<Animator>(this);
        meter = EvbeDex.Find.ChildByName(this, "Meter");
        meterRend = EvbeDex.Find.ComponentOnGameObject<Renderer>(this, meter);
	}

	void Update () {
        if (openingChest)
            OpeningChest();
    }

    void OpeningChest()
    {
        if (chestClosed)
        {
            if(!chestShakingSoundActive)
            {
                sounds.OnChestShaking();
                chestShakingSoundActive = true;
            }

            // Set on every frame of the hold; ResetChestProgress clears it.
            chestAnim.SetBool("Opening", true);
            currentChestProgress += Time.deltaTime * chestOpenRate;

            meter.SetActive(true);
            // The raw progress value drives the meter material's _Progress property.
            meterRend.material.SetFloat("_Progress", currentChestProgress);
            // Example at 60 fps with rate 1: each frame adds about 0.0167, so the chest opens
            // after about 60 frames of holding.
            if (currentChestProgress >= 1f)
                OpenChest();                       
        }
    }

    void OpenChest()
    {
        sounds.OnChestStopShaking();
        sounds.OnUnlockChest();

        meter.SetActive(false);
        chestClosed = false;
		chestAnim.SetTrigger ("Open");

		// Detach lock and shackle
		GameObject lockGo = EvbeDex.Find.ChildByName (this, "Lid/Lock/LockGeo");
		GameObject shackleGo = EvbeDex.Find.ChildByName (this, "Lid/Lock/ShackleGeo");

		// Unparenting lets the pieces fall freely while the lid animates; both pieces need a
		// Rigidbody.
		lockGo.transform.parent = null;
		shackleGo.transform.parent = null;

		Rigidbody lockRb = lockGo.GetComponent<Rigidbody> ();
		Rigidbody shackleRb = shackleGo.GetComponent<Rigidbody> ();

		lockRb.isKinematic = false;
		shackleRb.isKinematic = false;

		// Each axis gets a random push of 100 to 300 in the piece's own space, plus a random spin,
		// so the pieces scatter differently each time.
		lockRb.AddRelativeForce (new Vector3 (Random.Range (100f, 300f), Random.Range (100f, 300f), Random.Range (100f, 300f)));
		shackleRb.AddRelativeForce (new Vector3 (Random.Range (100f, 300f), Random.Range (100f, 300f), Random.Range (100f, 300f)));

		lockRb.AddTorque (new Vector3 (Random.Range (200f, 300f), Random.Range (200f, 400f), Random.Range (200f, 300f)));
		shackleRb.AddTorque (new Vector3 (Random.Range (200f, 300f), Random.Range (200f, 400f), Random.Range (200f, 300f)));

        GiveLoot();
    }

    void ResetChestProgress()
    {
        if(chestShakingSoundActive)
        {
            sounds.OnChestStopShaking();
            chestShakingSoundActive = false;
        }
        openingChest = false;
        chestAnim.SetBool("Opening", false);
        currentChestProgress = 0f;
        meter.SetActive(false);
    }

    bool IsPlayerCloseEnough()
    {        
        // Compares squared lengths and skips the square root: radius 2 gives a limit of 4, so a
        // player 1.5 away (2.25) counts as close enough.
        return ((EvbeDex.SingletonBehavior<SandbankLogic>.Instance.player.transform.position - transform.position).sqrMagnitude <= (closeEnoughRadius * closeEnoughRadius));
    }

    void GiveLoot() {
        // A treasure chest is a point-of-interest gold find; it reaches the session as an
        // encounter's loot does.
        GameData.session.Add(EncounterUtils.RandomizeLoot(GameData.session, new TetraMath.Random(), GameParameters.LootTable.poiGoldLoot));
    }
}
