/*
 * Eases blend shape 0 of the skinned mesh toward weight, which starts at 100. Each frame closes a
 * Time.deltaTime share of the gap: at 60 fps, starting from 0, the first step is about 1.7.
 */
using UnityEngine;

public class RandomFace : MonoBehaviour 
{
	SkinnedMeshRenderer rend;

	float weight = 100;

	float previousWeight;

	float faceTime = 2;
	float blendWeight;
	float currentFaceTime;

	void Start () 
	{
		rend = GetComponent<SkinnedMeshRenderer>();
	}

	void GetRandomBlendShape()
	{
		previousWeight = weight;
		weight = Random.Range(0f, 100f);
		currentFaceTime = Time.timeSinceLevelLoad + faceTime;
	}

	void Update () 
	{
		if(currentFaceTime < Time.timeSinceLevelLoad)
		{
		}

		blendWeight = Mathf.Lerp(blendWeight, weight, Time.deltaTime);
        rend.SetBlendShapeWeight(0, blendWeight);
	}
}
