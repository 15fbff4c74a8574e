/*
 * Cycles the camera between the children of characterHolder with the A and D keys, easing it over
 * transitionDuration seconds to a pose in front of the chosen child.
 */
using UnityEngine;
using System.Collections;
using TButt;

public sealed class MoveToCharacter : MonoBehaviour 
{
	public Transform characterHolder;

	[Range(-2, 3)] 
	public float playerHeight = 1.8f;

	[Range(1, 20)] 
	public float playerDistance = 2.0f;

	[Range(0, 1)] 
	public float transitionDuration = 0.25f;

	private int characterIndex = 0;

	public AnimationCurve animationCurve;

	void Start () 
	{
	}
	
	void Update () 
	{
		// Modulo by zero throws, so characterHolder needs at least one child before A or D is
		// pressed.
		int numChild = characterHolder.childCount;

		// Example with 4 children at index 0: (-1 % 4 + 4) % 4 gives 3, because C# % keeps the
		// sign of its left operand.
		if(Input.GetKeyDown(KeyCode.A)) 
		{
			// Make sure the index is always positive
			characterIndex = ((characterIndex - 1) % numChild + numChild) % numChild;

			// Change position
			StartCoroutine(TransitionCameraTo(characterHolder.GetChild(characterIndex)));
		}


		if(Input.GetKeyDown(KeyCode.D)) 
		{
			// Example with 4 children: index 3 plus 1 wraps to 0.
			characterIndex = ((characterIndex + 1) % numChild + numChild) % numChild;
			StartCoroutine(TransitionCameraTo(characterHolder.GetChild(characterIndex)));
		}




	}


	IEnumerator TransitionCameraTo(Transform tfm)
	{
		GameObject cam = TBCameraRig.instance.GetActiveCameraObject();

		Vector3 srcPos = cam.transform.position;
		// Stands playerDistance in front of the child at the fixed world height playerHeight,
		// turned 180 degrees from the child's facing.
		Vector3 dstPos = tfm.position + playerDistance * tfm.forward;
		dstPos.y = playerHeight;

		Quaternion srcRot = cam.transform.rotation;
		Quaternion dstRot = characterHolder.GetChild(characterIndex).rotation * Quaternion.Euler(0, 180.0f, 0);

		float t = 0;

		while(t < transitionDuration)
		{
			// The curve maps the elapsed fraction to a blend amount; the loop stops once t reaches
			// the duration.
			float normalizeT = t / transitionDuration;
			float easeT = animationCurve.Evaluate(normalizeT);

			cam.transform.position = Vector3.Lerp(srcPos, dstPos, easeT);
			cam.transform.rotation = Quaternion.Lerp(srcRot, dstRot, easeT);

			yield return new WaitForEndOfFrame();

			t += Time.deltaTime;
		}
	}
}
