/*
 * Builds the VR rig for a scene in Awake and handles the fades into and out of the scene. It reads
 * the main camera's pose, spawns the controller pointer there and sets its laser range. It then
 * wraps the existing camera in a TBCameraRig on a new holder and adds a FakeArmModel that follows
 * the rig's center eye. Start fades the scene in and re-enables controller interactions.
 * FadeToLoadingScreen fades out, shows the loading screen with an optional random tip, waits one
 * frame and then runs the caller's callback, which TetraScenes uses to load the next scene.
 */
using System;
using System.Collections;
using EvbeDex;
using TButt;
using UnityEngine;

public class CommonSceneSetup : SingleInstanceBehavior<CommonSceneSetup>
{
	[Tooltip("Point to Assets/OVR/Prefabs/OVRCameraRig.prefab")]
	public GameObject oculusCameraPrefab;

	[Tooltip("Point to Assets/GoogleVR/Prefabs/UI/GvrControllerPointer.prefab")]
	public GameObject controllerPointerPrefab;

	/// <summary>
	/// Copied onto the TBCameraRig in SetUpCamera.
	/// </summary>
	public bool isStandingExperience;
	/// <summary>
	/// Awake copies this into both the laser's maximum distance and its default reticle distance.
	/// </summary>
	public float pointerMaxDistance = 2f;

	private EditorCameraControl editorCameraControl;
	private Transform cameraHolder;
	private GameObject loadingScreen;
	private LocalizedText loadingText;
	private Locale locale;

	private GvrTrackedController gvrTrackedController;
	private GvrBaseArmModel defaultArmModel;
	private FakeArmModel desktopArmModel;

	/// <summary>
	/// Arm model with a fixed pose tied to the rig's center eye. SetTrackObject must run before any
	/// position or rotation property is read, because those read centerEye directly.
	/// </summary>
	public class FakeArmModel : GvrBaseArmModel
	{
		static readonly Vector3 POINTER_OFFSET = new Vector3(0, -0.009f, 0.099f);
		
		private Transform centerEye;

		internal void SetTrackObject(Transform centerEye)
		{
			this.centerEye = centerEye;
		}

		public override Vector3 ControllerPositionFromHead {
			get {
				// Example: a center eye at (0, 1.6, 0) gives a controller position of (0, 1.4, 0),
				// and the controller takes the eye's rotation unchanged.
				return centerEye.position + new Vector3(0, -0.2f, 0);
			}
		}

		public override Quaternion ControllerRotationFromHead {
			get {
				return centerEye.rotation;
			}
		}

		public override Vector3 PointerPositionFromController {
			get {
				return POINTER_OFFSET;
			}
		}

		public override Quaternion PointerRotationFromController {
			get {
				return Quaternion.identity;
			}
		}

		/// <summary>
		/// Both alphas are fixed at 1, so ControllerTooltipHolder.TooltipAlpha reads 1 whenever
		/// this is the tracked controller's arm model.
		/// </summary>
		public override float PreferredAlpha {
			get {
				return 1f;
			}
		}

		public override float TooltipAlphaValue {
			get {
				return 1f;
			}
		}
	}

	public override void Awake()
	{
		base.Awake();

		this.locale = Singleton<Locale>.Instance;

		// Stays as found until FadeToLoadingScreenCoroutine activates it and sets its text.
		this.loadingScreen = Find.ChildByName(this, "VRSetup/LoadingScreen");
		this.loadingText = Find.ComponentOnChild<LocalizedText>(this, loadingScreen, "Canvas/Text");

		var originalCamera = Camera.main;
		// An early return here leaves no pointer, no camera rig and null arm-model fields.
		if (originalCamera == null)
		{
			Debug.LogError("The scene has no main camera");
			return;
		}

		var position = originalCamera.transform.position;
		var rotation = originalCamera.transform.rotation;

		var controllerPointer = Instantiate(controllerPointerPrefab, position, rotation);
		// Lets ControllerTransform's static accessors report this spawned pointer's transform.
		controllerPointer.AddComponent<ControllerTransform>();
		var laserPointer = Find.ComponentOnChild<GvrLaserPointer>(this, controllerPointer, "Laser");
		laserPointer.maxPointerDistance = this.pointerMaxDistance;
		laserPointer.defaultReticleDistance = this.pointerMaxDistance;

		// This must run before GetCenterEye on the desktop arm model line, because GetCenterEye
		// throws while TBCameraRig.instance is null.
		SetUpCamera(originalCamera);

		gvrTrackedController = Find.ComponentOnGameObject<GvrTrackedController>(this, controllerPointer);
		defaultArmModel = Find.ComponentOnGameObject<GvrBaseArmModel>(this, controllerPointer);
		// Added next to the prefab's own arm model, which is kept in defaultArmModel.
		desktopArmModel = controllerPointer.AddComponent<FakeArmModel>();
		desktopArmModel.SetTrackObject(GetCenterEye());

		var controllerTooltipHolder = Find.ComponentOrCreate<ControllerTooltipHolder>(controllerPointer);
	}

	private void SetUpCamera(Camera originalCamera)
	{
		var originalCameraTransform = originalCamera.transform;

		// The holder starts inactive so the TBCameraRig's fields can be filled in before Unity
		// runs the component's Awake and OnEnable, which happens on reactivation.
		var holder = new GameObject("CameraHolder");
		holder.SetActive(false);
		
		cameraHolder = holder.transform;		
		cameraHolder.position = originalCameraTransform.position;
		cameraHolder.rotation = originalCameraTransform.rotation;
		cameraHolder.localScale = originalCameraTransform.localScale;
		
		var cameraRig = holder.AddComponent<TBCameraRig>();
		cameraRig.StandardCamera = originalCamera.gameObject;
		
		// Copies the original camera's settings so the rig renders the way the scene's camera did.
		cameraRig.clearFlags = originalCamera.clearFlags;
		cameraRig.cullingMask = originalCamera.cullingMask;
		cameraRig.nearClipPlane = originalCamera.nearClipPlane;
		cameraRig.farClipPlane = originalCamera.farClipPlane;
		cameraRig.backgroundColor = originalCamera.backgroundColor;
		cameraRig.useOcclusionCulling = originalCamera.useOcclusionCulling;
		cameraRig.sortMode = originalCamera.opaqueSortMode;
		cameraRig.isStandingExperience = this.isStandingExperience;

		holder.SetActive(true);
		
		// Camera.main is queried again after the rig activates, so CameraFade goes on whichever
		// camera is tagged main at that point.
		Camera.main.gameObject.AddComponent<CameraFade>();
	}

	private Transform GetCenterEye()
	{
		if (TBCameraRig.instance == null)
			throw new System.Exception("TBCameraRig not yet initialized");
		return TBCameraRig.instance.GetTBCenter();
	}

	private void Start()
    {
        GlobalFading.Instance.FadeIn(() =>
		{
			// Inputting is disabled when doing scene transitions. Ensure it's enabled again after fade in
			TBDaydreamController.disableInteractions = false;
		}, true);
    }	

	public void FadeToLoadingScreen(Action onFaded)
	{
        GlobalFading.Instance.FadeOut(() =>
        {
            StartCoroutine(FadeToLoadingScreenCoroutine(onFaded));
        }, true);
	}
    
    private IEnumerator FadeToLoadingScreenCoroutine(Action onFaded)
    {
        // Before the tutorial has been played, the loading text is left as it was.
        if (GameData.session.HasPlayedTutorial())
        {
            loadingText.ShowString(ChooseRandomTip());
        }
		
        loadingScreen.SetActive(true);
        // Gives the activated loading screen a frame before onFaded runs; TetraScenes passes a
        // synchronous SceneManager.LoadScene.
        yield return null; // Wait one frame, then invoke event.

        onFaded();
    }

    private string ChooseRandomTip()
    {
        // The integer Range excludes its upper bound, so the key runs from "App/Loading1" to
        // "App/Loading20". For example, 7 gives "App/Loading7".
        int tipIndex = UnityEngine.Random.Range(1, 21);
        return locale.GetString("App/Loading" + tipIndex);
    }
}
