/*
 * Drives a step-by-step tutorial in the ship view as a state machine. Update checks currentState
 * each frame and starts at most one coroutine per state, using startedPhase as the guard. Each
 * coroutine shows the shared tooltip and an arrow, then waits itself or leaves Update or a
 * selection callback to spot the player's action. The state then advances and startedPhase is
 * cleared so the next phase starts on the following frame. In battle the flow runs from clicking
 * the captain to defeat; outside battle it runs from opening customization to equipping a cannon
 * and pointing at the exit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using shipview;
using EvbeDex;

public class ShipViewTutorialInteraction : MonoBehaviour
{
	/// <summary>
	/// The first five states form the battle sequence and the last three the customization
	/// sequence; Start picks the entry point.
	/// </summary>
	public enum ShipViewTutorialState
	{
		ShouldClickCaptain,
		ShouldMoveCaptainToCannonRoom,
		ShouldAimAtGhostShip,
		GhostShipsTurn,
		Defeated,
		ShouldClickCog,
		ShouldEquipCannon,
		ShouldExitScene
	}

	public ShipViewTutorialState currentState;

	/// <summary>
	/// Polling interval in seconds for the coroutines that wait on a condition.
	/// </summary>
	float waitTime = 0.1f;
	public float delayBetweenTooltips = 0.3f;
	public float delayBeforeReappeatAfterSunk = 1f;
	public float delayBeforeFireAfterSunk = 7f;
	public float delayBeforeFadingAfterDefeat = 4f;
	public float delayBeforeRippingScriptAfterFadeOut = 3f;
	public float delayBeforeSwithcingSceneAfterActivatedLastSound = 1f;

	CrewMember captain;
	Tooltip tooltip;

	GameObject arrowDown;
	Animator arrowAnim;
	GameObject controller;

	/// <summary>
	/// The tab OnTabSwitch last pointed at; Update compares it with the live tab to notice a tab
	/// switch.
	/// </summary>
	bool pointingCannonTab;
	/// <summary>
	/// True once the current state's coroutine has started; every transition sets it back to false
	/// so Update launches the next one.
	/// </summary>
	bool startedPhase;
	Coroutine aimRoutine;
	int cannonRoomNumber;
	Transform roomTransform;
	bool screenFadedOut;

	Ship ship;
	TutorialSounds sounds;
	ShipViewGameLogic gameLogic;
	ShipViewPrefabs prefs;

	void Start()
	{
        ship = Ship.Instance;
		prefs = ShipViewPrefabs.Instance;
		sounds = TutorialSounds.Instance;
		gameLogic = ShipViewGameLogic.Instance; 

		// One tooltip is created, scaled down for the scene and reused by every phase.
		GameObject ttObj = Instantiate(prefs.tutorialTooltip);
		ttObj.transform.localScale = Vector3.one * 0.0003f;
		tooltip = ttObj.GetComponent<Tooltip>();
		tooltip.HideWithoutTransition();

		if(ShipViewMode.IsInBattle())
		{
			currentState = ShipViewTutorialState.ShouldClickCaptain;
		}
		else
		{
			currentState = ShipViewTutorialState.ShouldClickCog;
		}
	}
	
	void Update ()
	{
		switch (currentState) 
		{
			case ShipViewTutorialState.ShouldClickCaptain:
				if (!startedPhase) 
				{
					StartCoroutine(PointToCaptain());
					startedPhase = true;
				}
                break;
			case ShipViewTutorialState.ShouldMoveCaptainToCannonRoom:
				if (!startedPhase) 
				{
					StartCoroutine (PointToCannonRoom());
					startedPhase = true;
				}
                break;
			case ShipViewTutorialState.ShouldAimAtGhostShip:
				if (!startedPhase) 
				{
					aimRoutine = StartCoroutine (CallToRaiseArmToShoot());
					startedPhase = true;
				}

				// Checked every frame while aiming: if the captain walks out of the cannon room,
				// the aim prompt is cancelled and the room step starts again next frame.
				if(captain.currentRoom != cannonRoomNumber)
				{
					currentState = ShipViewTutorialState.ShouldMoveCaptainToCannonRoom;
					if(aimRoutine != null)
					{
						StopCoroutine(aimRoutine);
					}
					controller.SetActive(false);
					startedPhase = false;
				}
                break;
			case ShipViewTutorialState.GhostShipsTurn:
				// startedPhase keeps the reappear sequence from starting more than once after the
				// enemy sinks; game over moves on to the defeat step either way.
				if(gameLogic.enemyShipSunk && !startedPhase)
				{
					StartCoroutine(OnShipSunk());
					startedPhase = true;
				}
				if(ShipViewMode.IsInGameOver())
				{
					currentState = ShipViewTutorialState.Defeated;
					startedPhase = false;
				}
                break;
			case ShipViewTutorialState.Defeated:
				if(!startedPhase)
				{
					StartCoroutine(OnDefeated());
					startedPhase = true;
				}
                break;
			case ShipViewTutorialState.ShouldClickCog:
				if(!startedPhase)
				{
					StartCoroutine(PointToCog());
					startedPhase = true;
				}
				else 
				{
					if(ship.customizationGuiComponent.gameObject.activeSelf == true)
					{
						arrowAnim.SetBool("Hide", true);
						tooltip.Hide();
						currentState = ShipViewTutorialState.ShouldEquipCannon;
						startedPhase = false;
					}
				}
                break;
			case ShipViewTutorialState.ShouldEquipCannon:
				if(!startedPhase)
				{
					StartCoroutine(PointToCannonIcon());
					startedPhase = true;
				}
				else
				{
					if(GameData.session.PlayerShipLayoutCustomization.Count > 0)
					{
						arrowAnim.SetBool("Hide", true);
						tooltip.Hide();
						currentState = ShipViewTutorialState.ShouldExitScene;
						startedPhase = false;
					}
				}
				// This runs after the equip check, so closing the GUI in the same frame returns
				// the state to ShouldClickCog even when an item was just equipped.
				if(ship.customizationGuiComponent.gameObject.activeSelf == false)
				{
					arrowAnim.SetBool("Hide", true);
					tooltip.Hide();
					currentState = ShipViewTutorialState.ShouldClickCog;
					startedPhase = false;
				}
				else
				{
					// A tab change restarts the phase, so PointToCannonIcon runs again and
					// OnTabSwitch moves the arrow and text to match the new tab.
					if(ship.customizationGuiComponent.IsOnCannonTab() != pointingCannonTab && arrowDown != null)
					{
						arrowAnim.SetBool("Hide", true);
						tooltip.Hide();
						startedPhase = false;
					}
				}
                break;
			case ShipViewTutorialState.ShouldExitScene:
				if(!startedPhase)
				{
					gameLogic.OnTutorialManagementFinished();
					StartCoroutine(PointToExit());
					startedPhase = true;
				}
                break;
        }
    }

	/// <summary>
	/// After a delay, treats the first crew member as the captain, hangs an arrow over him that
	/// follows him as a child, and waits for a click through the selection callback.
	/// </summary>
	public IEnumerator PointToCaptain()
	{
		yield return new WaitForSeconds(delayBetweenTooltips);
        List<CrewMember> currentCrew = Ship.Instance.crew.GetMembers();
        captain = currentCrew[0];
		Transform captainTrans = captain.transform;

		arrowDown = Instantiate (prefs.tutorialArrowDown, captainTrans);
		Transform arrowTrans = arrowDown.transform;
		arrowTrans.localScale = Vector3.one * 12f;
		arrowTrans.localPosition = Vector3.up * 1.7f;
		arrowTrans.Rotate (Vector3.up * 180f);
		tooltip.SetLocalizedTextKey("Tutorial/ShipView/PointingAtCaptain");
		tooltip.SetPos(captainTrans.position + Vector3.up * 0.38f);
		tooltip.Show(0);
		startedPhase = true;

		InteractiveObject interactive = captain.gameObject.GetComponent<InteractiveObject>();
		// The handler stays subscribed after this step; the state check keeps later clicks on the
		// captain from changing the tutorial.
		interactive.onSelect += () => 
		{
			if(currentState == ShipViewTutorialState.ShouldClickCaptain)
			{
				arrowDown.GetComponent<Animator>().SetBool("Hide", true);
				tooltip.Hide ();
				currentState = ShipViewTutorialState.ShouldMoveCaptainToCannonRoom;
				startedPhase = false;
			}
		};
	}

	public IEnumerator PointToCannonRoom()
	{
		// Uses the first room with a cannon station; its number both locates the room's scene
		// object and is what the captain's currentRoom is compared with.
		List<int> currentCannonRooms = ship.GetRoomWithStationsTypes(RoomType.Cannon);
		Ship.Room room = ship.rooms[currentCannonRooms[0]];
		cannonRoomNumber = room.roomNumber;
		roomTransform = EvbeDex.Find.ChildByName(this, ship.gameObject, "Ship/Room" + cannonRoomNumber).transform;

		ShipViewPrefabs prefs = ShipViewPrefabs.Instance;
		GameObject arrow = Instantiate(prefs.tutorialArrowDown, roomTransform);
		Transform arrowTrans = arrow.transform;
		arrowTrans.localScale = Vector3.one * 12f;

		yield return new WaitForSeconds(delayBetweenTooltips);
		
		tooltip.SetLocalizedTextKey("Tutorial/ShipView/PointingAtRoom");
		tooltip.SetPos(roomTransform.position + Vector3.up * 0.3f);
		tooltip.Show(0);
		startedPhase = true;

		// Polls every waitTime seconds until the captain reaches the room, then advances to
		// aiming.
		while(captain.currentRoom != cannonRoomNumber)
		{
			yield return new WaitForSeconds(waitTime);
		}

		arrow.GetComponent<Animator>().SetBool("Hide", true);
		tooltip.Hide ();
		currentState = ShipViewTutorialState.ShouldAimAtGhostShip;
		startedPhase = false;
	}

	public IEnumerator CallToRaiseArmToShoot()
	{
		yield return new WaitForSeconds(delayBetweenTooltips);

		tooltip.SetLocalizedTextKey("Tutorial/ShipView/TimeToShoot");
		tooltip.SetPos(new Vector3(0.02f, 0.14f, 0.729f));
		tooltip.Show(0);

		// The raise-arm object is created once under the cannon room and only toggled afterwards,
		// so returning to this step reuses it.
		if(controller == null)
		{
			controller = Instantiate (prefs.tutorialRaiseArmObject, roomTransform, true);
			controller.transform.localPosition = new Vector3(-14.03f, 1.45f, -2.9f);
		}
		controller.SetActive(true);
		startedPhase = true;

		// Reaching the battle's clean-up phase is what counts as hitting the ghost ship here.
		while(!ShipViewMode.IsInBattleCleanUp())
		{
			yield return new WaitForSeconds(waitTime);
		}
		OnHitGhostShip();
	}

	public void OnHitGhostShip()
	{
        tooltip.Hide();
        controller.SetActive (false);
		currentState = ShipViewTutorialState.GhostShipsTurn;
		startedPhase = false;
		sounds.OnKillGhostShip();
	}

	/// <summary>
	/// Plays the reappear cue. After delayBeforeReappeatAfterSunk it spawns the reappear effect
	/// beside the old ship graphics, and delayBeforeFireAfterSunk seconds later the enemy fires its
	/// mortar; with defaults that is 1 s and then 7 s more.
	/// </summary>
	IEnumerator OnShipSunk()
	{
		TutorialSounds tutSounds = TutorialSounds.Instance;
		tutSounds.OnGhostShipReappear();
		tooltip.Hide();
		yield return new WaitForSeconds(delayBeforeReappeatAfterSunk);

		GameObject enemyShipHolder = ShipViewGameObjects.Instance.EnemyShip;
		GameObject oldGhostShipGraphics = EvbeDex.Find.ChildByName(
			this, enemyShipHolder, "LoadedShipBobAnimationHolder/LoadedShip/GraphicsHolder");
		Transform oldGhostShipTransform = oldGhostShipGraphics.transform;
		GameObject newGhostShipGraphics = Instantiate(prefs.ghostShipReappearWithEffect,
			oldGhostShipTransform.parent);
		
		yield return new WaitForSeconds(delayBeforeFireAfterSunk);
		EnemyShip enemyShip = EnemyShip.Instance;
		enemyShip.cannons.ShootMortarCannon();
	}

	/// <summary>
	/// Waits, fades the screen, polls until the fade callback sets screenFadedOut, then waits two
	/// more delays before ending the battle tutorial; with defaults that is 4 s before the fade and
	/// 3 + 1 = 4 s after it.
	/// </summary>
	public IEnumerator OnDefeated()
	{
		yield return new WaitForSeconds(delayBeforeFadingAfterDefeat);
		sounds.OnSceneFadeOut();
		GlobalFading.Instance.FadeOut(() =>
		{
			screenFadedOut = true;
		}, true);

		while(screenFadedOut == false)
		{
			yield return new WaitForSeconds(waitTime);
		}

		yield return new WaitForSeconds(delayBeforeRippingScriptAfterFadeOut);
		yield return new WaitForSeconds(delayBeforeSwithcingSceneAfterActivatedLastSound);
		gameLogic.OnTutorialBattleFinished();
	}

	public IEnumerator PointToCog()
	{
		yield return new WaitForSeconds(delayBetweenTooltips);
		
		GameObject cog = ship.GetCogButton(0);
		Transform cogTrans = cog.transform;
		
		// The arrow is created here on the customization path; later steps reuse it and reset its
		// animator flags instead.
		if(arrowDown == null)
		{
			arrowDown = Instantiate (prefs.tutorialArrowDown);
			arrowAnim = arrowDown.GetComponent<Animator>();
		}
		else
		{
			arrowAnim.SetBool("Reset", true);
			arrowAnim.SetBool("Hide", false);
		}
		Transform arrowTrans = arrowDown.transform;
		arrowTrans.localScale = Vector3.one;
		arrowTrans.position = cogTrans.position;
		
		tooltip.SetLocalizedTextKey("Tutorial/ShipView/PointingAtCog");
		tooltip.SetPos(cogTrans.position + Vector3.up * 0.5f);
		tooltip.Show(0);
		// Parenting with worldPositionStays keeps the tooltip where it was placed while letting it
		// follow the cog.
		tooltip.transform.SetParent(cogTrans, true);
		startedPhase = true;
	}

	public IEnumerator PointToCannonIcon()
	{
		yield return new WaitForSeconds(delayBetweenTooltips);

		// Only reuses the existing arrow, so PointToCog must have run first to create arrowDown
		// and arrowAnim.
		Transform guiTrans = ship.customizationGuiComponent.transform;
		arrowAnim.SetBool("Reset", true);
		arrowAnim.SetBool("Hide", false);
		Transform arrowTrans = arrowDown.transform;
		arrowTrans.localScale = Vector3.one;
		
		OnTabSwitch();
		tooltip.Show(0);
		tooltip.transform.SetParent(guiTrans, true);
		startedPhase = true;
	}

	public IEnumerator PointToExit()
	{
		yield return new WaitForSeconds(delayBetweenTooltips);

		arrowAnim.SetBool("Reset", true);
		arrowAnim.SetBool("Hide", false);
		Transform arrowTrans = arrowDown.transform;
		arrowTrans.localScale = Vector3.one;
		arrowTrans.position = gameLogic.exitButton.transform.position;

		tooltip.SetLocalizedTextKey("Tutorial/ShipView/PointingAtExit");
		tooltip.SetPos(arrowTrans.position + Vector3.up * 0.5f);
		tooltip.Show(0);
		tooltip.transform.SetParent(gameLogic.exitButton.transform, true);
		startedPhase = true;
	}
	
	/// <summary>
	/// Places the arrow and tooltip for whichever customization tab is open; it does nothing until
	/// an arrow exists.
	/// </summary>
	public void OnTabSwitch()
	{
		if(arrowDown == null)
		{
			return;
		}
		pointingCannonTab = ship.customizationGuiComponent.IsOnCannonTab();

		Vector3 pos;
		// On the cannon tab the arrow points at the cannon icon; otherwise it points at the tab
		// itself. Both positions are offsets from the GUI's position, and the tooltip sits 0.5
		// units above the arrow.
		if(pointingCannonTab)
		{
			pos = ship.customizationGuiComponent.transform.position + new Vector3(-0.13f, 0f, -0.03f);
			tooltip.SetLocalizedTextKey("Tutorial/ShipView/PointingAtCannonIcon");
		}
		else
		{
			pos = ship.customizationGuiComponent.transform.position + new Vector3(-0.02f, 0.1f, -0.03f);
			tooltip.SetLocalizedTextKey("Tutorial/ShipView/PointingAtCannonTab");
		}
		
		arrowDown.transform.position = pos;
		tooltip.SetPos(pos + Vector3.up * 0.5f);
	}
}
