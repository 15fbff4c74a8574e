using UnityEngine;


/// <summary>
/// Shows or hides the FXWater object; FXWater must be assigned before either call.
/// </summary>
public class FXBucketWater : MonoBehaviour
{
	
	public GameObject FXWater;
	
	public FXBucketWater ()
	{
		
	}
	public void FXBucketWaterOn()
	{
		FXWater.SetActive(true);
	}

	public void FXBucketWaterOff()
	{
		FXWater.SetActive(false);
	}


}
