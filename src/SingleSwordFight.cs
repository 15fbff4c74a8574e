/*
 * Sets up a fight against one enemy in VR. Start attaches the player sword to the controller and
 * the block holder and debug object to the camera rig centre. It then subscribes to the player
 * sword's collision and trigger events, which OnDestroy unsubscribes. Holding the Daydream click
 * button hides the sword and shows the block holder, which FixedUpdate rolls to match the
 * controller.
 */
using UnityEngine;

public class SingleSwordFight : MonoBehaviour
{
	public Transform enemy;

	public Animator enemyAnim;


	public Transform enemySword;
	public ColliderCollisionEvent enemySwordCollider;
	public ColliderTriggerEvent enemySwordTrigger;


	public GameObject playerSword;
	public ColliderCollisionEvent playerSwordCollider;
	public ColliderTriggerEvent playerSwordTrigger;


	public GameObject blockingHolder;
	public Transform blockingRotationContainer;

	public Transform debugObject;

	private Transform debugPlayerAngle;
	private Transform degbugEnemyAngle;

	private bool isInBlockingMode;

	void Start()
	{
		// A zero local position puts the sword at the controller's origin.
		playerSword.transform.SetParent(ControllerTransform.Instance.transform);
		playerSword.transform.localPosition = Vector3.zero;

		blockingHolder.transform.SetParent(TButt.TBCameraRig.instance.GetTBCenter());
		blockingHolder.SetActive(false);

		debugObject.SetParent(TButt.TBCameraRig.instance.GetTBCenter());
		// The debug object sits half a unit in front of the camera centre.
		debugObject.localPosition = new Vector3(0, 0, 0.5f);

		AddListeners();
	}

	void OnDestroy()
	{
		RemoveListeners();
	}

	void Update()
	{
		if(TButt.TBDaydreamController.GetButtonDown(TButt.TBAVRInputType.ClickButton))
		{
			isInBlockingMode = true;

			// The sword and the block holder are always opposite: one is shown while the other is
			// hidden.
			playerSword.SetActive(!isInBlockingMode);
			blockingHolder.SetActive(isInBlockingMode);
		}
		else if(TButt.TBDaydreamController.GetButtonUp(TButt.TBAVRInputType.ClickButton))
		{
			isInBlockingMode = false;

			playerSword.SetActive(!isInBlockingMode);
			blockingHolder.SetActive(isInBlockingMode);
		}
	}

	void FixedUpdate()
	{
		if(isInBlockingMode)
		{
			// The controller's roll around world forward is applied as a Z rotation, so the block
			// tilts with the controller.
			float angleAroundAxis = RotationHell.GetAngleAroundAxis(ControllerTransform.Rotation, Vector3.forward);

			DebugText.Print(angleAroundAxis.ToString(), "controllerRot");

			blockingRotationContainer.rotation = Quaternion.Euler(0, 0, angleAroundAxis);
		}
	}

	void OnPlayerSwordCollisionEnter(Collision obj)
	{
		// The solid sword collider turns off on contact and stays off until
		// OnPlayerSwordTriggerExit turns it back on.
		playerSwordCollider.gameObject.SetActive(false);
	}

	void OnPlayerSwordCollisionExit(Collision obj)
	{

	}

	void OnPlayerSwordTriggerEnter(Collider obj)
	{

	}

	void OnPlayerSwordTriggerExit(Collider obj)
	{
		playerSwordCollider.gameObject.SetActive(true);
	}

	void AddListeners()
	{
		playerSwordCollider.onCollisionEnter += OnPlayerSwordCollisionEnter;
		playerSwordCollider.onCollisionExit += OnPlayerSwordCollisionExit;
		playerSwordTrigger.onTriggerEnter += OnPlayerSwordTriggerEnter;
		playerSwordTrigger.onTriggerExit += OnPlayerSwordTriggerExit;
	}

	/// <summary>
	/// Must remove the same handlers that AddListeners added, so the events keep no references to
	/// this destroyed object.
	/// </summary>
	void RemoveListeners()
	{
		playerSwordCollider.onCollisionEnter -= OnPlayerSwordCollisionEnter;
		playerSwordCollider.onCollisionExit -= OnPlayerSwordCollisionExit;
		playerSwordTrigger.onTriggerEnter -= OnPlayerSwordTriggerEnter;
		playerSwordTrigger.onTriggerExit -= OnPlayerSwordTriggerExit;
	}
}
