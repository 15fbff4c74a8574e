/*
 * Plays the given animator state on layer 0 from a random normalized start time.
 */
using UnityEngine;


public class AnimRandomStartFrame : MonoBehaviour {
	public int animState;
	public Animator anim;

	// Use this for initialization
	void Start () {
		anim.Play(animState, 0, Random.Range(0.0f, 1.0f));
	}
}
