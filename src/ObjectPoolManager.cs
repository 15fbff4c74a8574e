using System.Collections.Generic;
using EvbeDex;
using shipview;
using UnityEngine;

/// <summary>
/// Pools of scene objects keyed by prefab name; borrowed objects are matched back by their
/// GameObject name.
/// </summary>
public class ObjectPoolManager : SingletonBehavior<ObjectPoolManager>
{
	public static int defaultMaxAmount = 96;
	public static int defaultStartAmount = 2;
	public static int defaultTrackAmount = 10;

	//--------------------------------------------------------------------------
	// inner classes
	//--------------------------------------------------------------------------
	private class ObjectPool
	{
		public string name;

		public int startAmount;
		public int maxAmount;
		public int trackAmount;

		public int currentAmount;

		public Vector3 originalLocalScale;
		public Vector3 originalLocalPosition;
		public Quaternion originalLocalRotation;

		private Stack<GameObject> objects;

		public ObjectPool(GameObject thePrefab, int theStartAmount, int theMaxAmount, int theTrackAmount)
		{
			this.name = thePrefab.name;
			// The value -1 selects the class-wide default, so an explicit 0 gives an empty pool,
			// and a max of 0 turns pooling off for that prefab.
			this.startAmount = (theStartAmount == -1) ? ObjectPoolManager.defaultStartAmount : theStartAmount;
			this.maxAmount = (theMaxAmount == -1) ? ObjectPoolManager.defaultMaxAmount : theMaxAmount;
			this.trackAmount = (theTrackAmount == -1) ? ObjectPoolManager.defaultTrackAmount : theTrackAmount;

			this.currentAmount = 0;

			this.originalLocalScale = thePrefab.transform.localScale;
			this.originalLocalPosition = thePrefab.transform.localPosition;
			this.originalLocalRotation = thePrefab.transform.localRotation;

			this.objects = new Stack<GameObject>();
			for (int i = 0; i < startAmount; ++i)
				this.AddObject(thePrefab);
		}

		public override string ToString()
		{
			return name + " start = " + startAmount + " max = " + maxAmount + " current = " + currentAmount + " stack has " + objects.Count + " tracks at " + trackAmount;
		}


		public bool AreAllBorrowed()
		{
			return objects.Count == 0;
		}

		public bool IsAtMaxCapacity()
		{
			// Equality only: when currentAmount already exceeds maxAmount, for example after a
			// bigger start amount, the pool keeps growing.
			return (this.currentAmount == this.maxAmount);
		}

		public bool IsAtTrackAmount()
		{
			return (this.currentAmount >= this.trackAmount);
		}

		public GameObject BorrowObject(Transform parent, bool worldScale)
		{
			// Stack order means the object returned last is the next one handed out.
			var go = objects.Pop();
			go.transform.SetParent(parent, worldScale);
			go.SetActive(true);
			return go;
		}

		public void AddObject(GameObject prefab)
		{
			++currentAmount;
			GameObject go = GameObject.Instantiate(prefab, ObjectPoolManager.Instance.transform);
			// The name is reset to the pool key, because Instantiate adds a suffix and
			// ReturnObject looks the pool up by name.
			go.name = name;
			go.SetActive(false);
			objects.Push(go);
		}

		public void ReturnObject(GameObject go)
		{
			IObjectPoolResetableObject[] resetables = go.GetComponentsInChildren<IObjectPoolResetableObject>();

			for (int i = 0; i < resetables.Length; ++i)
			{
				resetables[i].Reset();
			}
		
			// Reset hooks run first, then the object is re-parented under the pool and its prefab
			// local transform restored, so a reused object starts like a new one.
			go.transform.SetParent(ObjectPoolManager.Instance.transform);
			go.transform.localScale = originalLocalScale;
			go.transform.localPosition = originalLocalPosition;
			go.transform.localRotation = originalLocalRotation;
			go.SetActive(false);
			objects.Push(go);
		}
	}

	private Dictionary<string, ObjectPool> thePool = new Dictionary<string, ObjectPool>();
	
	//--------------------------------------------------------------------------
	// logging
	//--------------------------------------------------------------------------
	public override string ToString()
	{
		string info = "Pool \n";
		foreach(KeyValuePair<string, ObjectPool> kvp in thePool)
		{
			ObjectPool pool = kvp.Value;
			info += pool.ToString() + "\n";
		}
		return info;
	}

	//--------------------------------------------------------------------------
	// main
	//--------------------------------------------------------------------------
	public bool CreatePoolForObject(GameObject prefab, int startAmount=-1, int maxAmount=-1, int trackAmount=-1)
	{
		// A second call with the same prefab name changes the existing pool and returns false.
		if (thePool.ContainsKey(prefab.name)==true)
		{
			// have already created a pool but can modify by overwriting start and max amounts only
			if (startAmount > 0 && maxAmount > 0)
			{
				ObjectPool pool = thePool[prefab.name];

				// The bound changes as objects are added, so only about half of the shortfall gets
				// created: from 2 to 10, the loop adds 4.
				for (int i = 0; i < startAmount - pool.currentAmount; ++i)
				{
					pool.AddObject(prefab);
				}

				// note these can only be increased
				pool.startAmount = Mathf.Max(startAmount, pool.startAmount);
				// The max grows by the given amount instead of being replaced, so repeated calls
				// keep raising the cap.
				pool.maxAmount += maxAmount;
				pool.trackAmount = trackAmount;
			}
			return false;
		}

		ObjectPool newPool = new ObjectPool(prefab, startAmount, maxAmount, trackAmount);
		thePool.Add(newPool.name, newPool);
		return true;
	}

	public GameObject BorrowObjectOfType(GameObject prefab, Transform parent=null, bool worldScale=false)
	{
		if (parent == null)
			parent = this.transform;

		// now see if we can still take a new block - is automatically increased to a max if no pool defined for the prefab
		ObjectPool pool = null;

		// An unknown prefab gets a default pool created first, and the object is then borrowed
		// from it.
		if(thePool.TryGetValue(prefab.name, out pool))
		{
			// only do something if we have a valid pool
			if (pool.maxAmount > 0)
			{
				if (pool.AreAllBorrowed())
				{
					if (pool.IsAtMaxCapacity())
					{
						// Null means the pool is at its cap with every object lent out; callers
						// must handle it.
						return null;
					}
					else
					{
						// none left in the pool so add a new one to the pool and then borrow that
						pool.AddObject(prefab);

					}
				}

				// take the next object from the pool
				return pool.BorrowObject(parent, worldScale);

			}
			else if (pool.AreAllBorrowed())
			{
				// pooling is off for this prefab, so hand out an unpooled object
				return Instantiate(prefab, parent, worldScale);
			}
		}
		else
		{
			CreatePoolForObject(prefab);
		}

		return thePool[prefab.name].BorrowObject(parent, worldScale);
	}

	public void ReturnObject(GameObject go)
	{
		ObjectPool pool = null;
		if (thePool.TryGetValue(go.name, out pool))
		{
			if (pool.maxAmount > 0)
			{
				pool.ReturnObject(go);
				return;
			}
		}
		// Objects with no pool, or whose pool has pooling off, are destroyed instead.
		Destroy(go);
	}

	//--------------------------------------------------------------------------
	// setup this
	//--------------------------------------------------------------------------
	
	void Start()
	{
		ShipViewPrefabs shipviewPrefabs = ShipViewPrefabs.Instance;
		// Pools are seeded at start so the first shots and explosions need no instantiation; -1
		// keeps the default max.
		CreatePoolForObject(shipviewPrefabs.enemyCannonball, 3, -1);
		CreatePoolForObject(shipviewPrefabs.enemyShipExplosion, 8);
		CreatePoolForObject(shipviewPrefabs.cannonballHitWaterSplash, 5);
		CreatePoolForObject(shipviewPrefabs.explosion, 3);
		CreatePoolForObject(shipviewPrefabs.cannonMuzzle, 3);
	}
	
	//--------------------------------------------------------------------------
	// on destroy
	//--------------------------------------------------------------------------
	public override void OnDestroy()
	{
		// at this point we have destroyed this and all children including the pool items
		// track how many objects we have to see if exceeding max or comparing with the places items will appear
		foreach(var kvp in thePool)
		{
			ObjectPool pool = kvp.Value;
			
			EvbeDex.Tracking.Track("rg_max_number_of_borrowed_objects_in_fight")
				.AddParameter("type", pool.name)
				.AddParameter("amount", pool.currentAmount)
				.Submit();
		}
	}
}
