/*
 * Turns a hit on any child collider into a rigidbody impulse and a timed despawn for pooled
 * sword-fight objects. Child colliders pass their collisions to the owner. The owner filters them
 * by hittability and by the other object's type, then records the hit. A caller later calls
 * ApplyForce, which turns the parts non-kinematic, caps the impulse, and starts a five-second
 * countdown. Update counts that down and calls UnSpawn. UnSpawn resets state and deactivates the
 * object so Spawn can reuse it.
 */
using UnityEngine;
using swordFight;

namespace swordFight
{
	public class HittableObject : MonoBehaviour
	{
		public const string labelRunner = "Runner";
		public const string labelThrower = "Thrower";
		public const string labelNone = "";

		/// <summary>
		/// Placed on each body part. It forwards that part's collisions to its owner so one object
		/// handles every part.
		/// </summary>
		[System.Serializable]
		public class HittableObjectCollider : MonoBehaviour
		{
			public HittableObject owner;
			public Rigidbody rb;
			public Collider coll;

			void OnCollisionEnter(Collision other)
			{
				owner.OnChildCollision(this, other);
			}
		}

		public enum HittableType
		{
			Sword,
			Body,
			Bottle,
			Barrel,
			Ragdoll,
			StackedBarrel
		}

		public HittableType type;
		public HittableObjectCollider[] childColliders;
		public bool hittableBySword = false;
		public bool hittableByBottle = false;
		public bool hittableByRagdoll = false;
		public bool hittableByExplosions = false;

		string label = string.Empty;

		bool isHittable = true;

		public string Label
		{
			// The setter ignores any value other than the runner or thrower label, so the label
			// can never be set back to empty.
			get => label; set
			{
				if (value == labelRunner || value == labelThrower)
				{
					label = value;
				}
			}
		}

		public bool IsHittable
		{
			// For one second after Spawn, hits are ignored. spawnedTime starts at zero, so an
			// object that was never spawned becomes hittable one second into play.
			get => isHittable && Time.time > spawnedTime + 1f; set => isHittable = value;
		}
		public bool isHit = false;
		public HittableObjectCollider hitByObject;
		public bool hitResolved = false;
		public Vector3 pointOfContact;
		public Rigidbody hitRB;
		public float maxAllowedForce = 999f;
		public bool isSpawned = false;
		public bool canSpawn = true;
		private float spawnedTime;
		public float SpawnedTime { get => spawnedTime; }

		public int track;

		public Animator anim;

		// Use this for initialization
		void Start()
		{

		}

		public delegate void HittableCallback(HittableObject sender);
		public event HittableCallback onSpawned;
		public event HittableCallback onDeSpawned;

		/// <summary>
		/// A flag object handed to every interceptor. Any handler can call Abort, and the caller
		/// reads the combined result afterwards.
		/// </summary>
		public class AbortSequence
        {
			bool shouldAbort = false;

			public void Abort()
            {
				shouldAbort = true;
            }
			public bool WantsToAbort()
            {
				return shouldAbort;
            }
        }

		public delegate void ShouldInterruptHit(HittableObject wasHit, HittableObjectCollider other, AbortSequence shouldAbort);

		/// <summary>
		/// Add an event to decide if colliding normally should be ignored
		/// </summary>
		public event ShouldInterruptHit onHitInterceptor;

		public void OnChildCollision(HittableObjectCollider child, Collision other)
		{
			// A hit counts only if both sides are hittable, the other collider belongs to a
			// different object, and this object accepts that object's type.
			if (!IsHittable)
				return;

			var col = other.gameObject.GetComponent<HittableObjectCollider>();

			if (col == null) return;

			if (col.owner == this)
				return;

			if (!col.owner.IsHittable)
				return;

			var otherType = col.owner.type;

			if ((otherType == HittableType.Bottle && hittableByBottle) ||
				(otherType == HittableType.Ragdoll && hittableByRagdoll) ||
				(otherType == HittableType.Sword && hittableBySword))
			{
				// Only the first contact point is used as the place to apply force.
				SetWasHit(child.rb, col, other.contacts[0].point);
			}
		}

		public void SetWasHit(Rigidbody partThatWasHit, HittableObjectCollider hitByObject, Vector3 pointOfContact)
		{
			this.isHit = true;
			this.hitResolved = false;
			this.hitRB = partThatWasHit;
			this.hitByObject = hitByObject;
			this.pointOfContact = pointOfContact;
		}

		public void ResetWasHit()
		{
			this.isHit = false;
			this.hitResolved = false;
			this.hitRB = null;
			this.hitByObject = null;
			this.pointOfContact = Vector3.zero;
		}

		/// <summary>
		/// Force/Velocity Method: How strong Added force is 
		/// </summary>
		/// <param name="force">Force to apply; the hitting object's velocity when not given</param>
		public void ApplyForce(Vector3? force = null)
		{
			if (hitRB == null)
			{
				throw new System.Exception("Cannot call HittableObject.OnHit without a hit has occured!");
			}

			if (force == null)
			{
				if (hitByObject == null)
				{
					throw new System.Exception("No hittable object set on collision!");
				}

				// With no explicit force, the hitting part's current velocity is used as the
				// impulse vector.
				force = hitByObject.rb.velocity;
			}

			ApplyForceOnHit(hitRB, pointOfContact, (Vector3)force);
		}

		/// <summary>
		/// Confirm that you still want to apply the force, if event is defined
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		public bool CheckShouldAbortHitSequence(HittableObjectCollider other)
        {
			var abort = new AbortSequence();

			// Every subscribed handler runs with the same AbortSequence, so any one of them can
			// ask to abort.
			if (onHitInterceptor != null)
            {
				onHitInterceptor(this, other, abort);
            }

			return abort.WantsToAbort();
        }

		public void ApplyForceOnHit(Rigidbody rigidBodyHit, Vector3 pointOfContact, Vector3 force)
		{
			//Remember to enable animator once you are done

			EnableAnimator(false);

			// Making every part non-kinematic lets the whole body react physically, not just the
			// part that was struck.
			foreach (var child in childColliders)
			{
				child.rb.isKinematic = false;
			}

			float forceMagnitude = force.magnitude;

			// Caps the impulse while keeping its direction. For example, (0, 3000, 4000) has
			// magnitude 5000 and becomes (0, 599.4, 799.2) when maxAllowedForce is 999.
			if (forceMagnitude > maxAllowedForce)
			{
				force = force / forceMagnitude;
				force *= maxAllowedForce;
			}

			// Cancels any running tweens on the struck part so they don't fight the physics
			// impulse.
			LeanTween.cancel(rigidBodyHit.gameObject);
			rigidBodyHit.AddForceAtPosition(force, pointOfContact, ForceMode.Impulse);
			DeactivateWithDelay(5f);
		}

		void EnableAnimator(bool flag)
		{
			if(anim != null)
			{
				anim.enabled = flag;
			}
		}

		public Vector3 GetBodyPartPosition()
		{
			// With no child colliders, the object's own position is used.
			if (childColliders.Length == 0)
				return this.transform.position;

			return childColliders[0].transform.position;
		}

		public void Spawn(Vector3 pos, Vector3 forward)
		{
			transform.position = pos;
			transform.rotation = Quaternion.identity;
			transform.forward = forward;
			isSpawned = true;
			canSpawn = false;
			gameObject.SetActive(true);
			isHit = false;
			hitResolved = false;

			spawnedTime = Time.time;

			if (this.onSpawned != null)
				this.onSpawned(this);
		}

		public void UnSpawn()
		{
			// Reset runs before deactivation so a pooled object comes back kinematic, animated and
			// unhit.
			Reset();
			gameObject.SetActive(false);

			if (this.onDeSpawned != null)
				this.onDeSpawned(this);
		}

		void Reset()
		{
			// Unity also calls Reset in the editor when a component is reset. This guard limits
			// the state changes to play mode.
			if (!Application.isPlaying)
				return;
			isSpawned = false;
			canSpawn = true;
			isHittable = true;
			isHit = false;
			track = 0;

			foreach (var child in childColliders)
			{
				child.rb.isKinematic = true;
			}
			ResetWasHit();
			EnableAnimator(true);
			ClearDelays();

			// An object that became a ragdoll returns to a body that ragdolls can hit.
			if (type == HittableType.Ragdoll)
			{
				type = HittableType.Body;
				hittableByRagdoll = true;
			}

			LeanTween.cancel(gameObject);
		}

		/// <summary>
		/// Countdown state read by Update. DeactivateWithDelay arms it, and ClearDelays or an
		/// expiry disarms it.
		/// </summary>
		bool delayedUnspawnRunning = false;
		float delayedUnspawnCounter = 0f;

		public void DeactivateWithDelay(float time)
		{
			delayedUnspawnRunning = true;
			delayedUnspawnCounter = time;
		}

		public void ClearDelays()
		{
			this.delayedUnspawnRunning = false;
		}

		// Update is called once per frame
		void Update()
		{
			if (delayedUnspawnRunning)
			{
				delayedUnspawnCounter -= Time.deltaTime;

				// The countdown ends once it drops below zero, so the object unspawns on the first
				// frame after the delay runs out.
				if (delayedUnspawnCounter < 0f)
				{
					UnSpawn();
					delayedUnspawnRunning = false;
				}
			}
		}
	}

}
