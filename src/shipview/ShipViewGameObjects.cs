/*
 * Holds the scene's scale holder, player ship and enemy ship objects behind a static instance,
 * which is set by MakeSingleton and cleared by DestroySingleton. Reading Instance before
 * registration throws, and so does registering a second object before the first is cleared. Each
 * object can be set only once per registration. The enemy ship is the only one that can be
 * destroyed and cleared, and clearing it allows a new one to be set.
 */
using System;
using EvbeDex;
using UnityEngine;

namespace shipview
{
	/// <summary>
	/// Abstraction layer to get references to the ship and enemyship game objects.
	/// Throws when it is initialized twice without being reset.
	/// </summary>
	public class ShipViewGameObjects : CreateSingleton
	{
		private static ShipViewGameObjects instance;
		
		public static ShipViewGameObjects Instance
		{
			get
			{
				if (instance == null)
				{
					throw new Exception("ShipViewGameObjects singleton has not been initialized!");
				}
				return instance;
			}
		}
		
		public override void MakeSingleton()
		{
			if (instance != null)
			{
				throw new Exception("Cannot initialize twice!");				
			}
			instance = this;
		}

		public override void DestroySingleton()
		{
			instance = null;
		}
		
		#region Game Objects
		
		[SerializeField] private GameObject scaleHolder;
		[SerializeField] private GameObject playerShip;
		[SerializeField] private GameObject enemyShip;
        
		public GameObject ScaleHolder
		{
			get
			{
				return scaleHolder;
			}
		}
		
		public GameObject PlayerShip
		{
			get
			{
				return playerShip;
			}
		}
		
		public GameObject EnemyShip
		{
			get
			{
				if (enemyShip == null)
				{
					// Reading the enemy ship before it is set, or after it is destroyed, throws
					// instead of returning null.
					throw new Exception("EnemyShip does not exist! Management mode = " + ShipViewMode.IsInManagement() + " (we don't have a enemyShip in management mode)!");
				}
				return enemyShip;
			}
		}
		
		public void SetScaleHolder(GameObject go)
		{
			// Throws if this is not the registered instance, or if the slot is already filled,
			// including by a value serialized in the inspector.
			if (instance == null || instance != this || scaleHolder != null)
			{
				throw new Exception("Error set scaleHolder");
			}
			scaleHolder = go;
		}
		
		public void SetPlayerShip(GameObject go)
		{
			if (instance == null || instance != this || playerShip != null)
			{
				throw new Exception("Error set playerShip");
			}
			playerShip = go;
		}
		
		public void SetEnemyShip(GameObject go)
		{
			if (instance == null || instance != this || enemyShip != null)
			{
				throw new Exception("Error set enemyShip");
			}
			enemyShip = go;
		}
		
		/// <summary>
		/// Destroys the enemy ship instance.
		/// </summary>
		public void DestroyEnemyShipInstance()
		{
			if ( enemyShip != null )
			{
				Destroy(enemyShip);
				enemyShip = null;
			}
		}
		#endregion
	}
}
