/*
 * Pulls the animated right hand toward rightHandObj during the animator's IK pass, blended by
 * rightHandWeight from 0 (animation only) to 1 (fully on target). When ikActive is false, both
 * weights are set to 0 to release the hand; when it is on but there is no target, nothing is set.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Animator))]
public class IK : MonoBehaviour {
	
	protected Animator animator;

	public bool ikActive = false;
	public Transform rightHandObj = null;

	[Range(0, 1)]   
	public float rightHandWeight;

	void Start () 
	{
		animator = GetComponent<Animator>();
	}

	void OnAnimatorIK() 
	{
	    if(animator) 
		{
	        if(ikActive) 
			{
	            if(rightHandObj != null) 
				{
	                animator.SetIKPositionWeight(AvatarIKGoal.RightHand, rightHandWeight);
	                animator.SetIKRotationWeight(AvatarIKGoal.RightHand, rightHandWeight);
	                animator.SetIKPosition(AvatarIKGoal.RightHand, rightHandObj.position);
	                animator.SetIKRotation(AvatarIKGoal.RightHand, rightHandObj.rotation);
	            }
	        } 
			else
			{          
	            animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 0);
	            animator.SetIKRotationWeight(AvatarIKGoal.RightHand, 0);
	        }
	    }
	}
}
