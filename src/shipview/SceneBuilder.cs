/*
 * Sets up the ship view scene in Awake. It creates the settings singletons, adds tutorial helpers
 * when the tutorial has not been played, resolves the player ship definition and queues its scene,
 * builds the enemy ship in battle, and reports the session for analytics. Queued scenes load
 * additively one at a time: LoadNext starts the head of the queue, OnSceneLoaded runs its
 * callback, removes it and loads the next, and an empty queue ends in OnAllScenesLoaded. That
 * method sets the static sceneIsReady flag and runs the callbacks gathered by
 * AddCallbackOnSceneReady. OnDestroy resets this static state and tears down the singletons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvbeDex;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace shipview
{
	public class SceneBuilder : MonoBehaviour
	{
        /// <summary>
        /// Static, so callers can register before this component exists. The list is emptied after
        /// the callbacks run and on destroy.
        /// </summary>
        private static List<Action> sceneReadyCallbacks;
        private static bool sceneIsReady = false;

        /// <summary>
        /// Callbacks registered before readiness run once, in registration order. Registering after
        /// readiness runs the callback at once.
        /// </summary>
        public static void AddCallbackOnSceneReady(Action callback)
        {
            if (sceneIsReady)
            {
                // It's already ready! Just invoke the callback and return...
                callback();
                return;
            }

            if (sceneReadyCallbacks == null)
            {
                sceneReadyCallbacks = new List<Action>();
            }

            sceneReadyCallbacks.Add(callback);
        }

        public static bool SceneIsReady { get { return sceneIsReady; } }

		/// <summary>
		/// Each entry must carry a CreateSingleton component. Awake makes each singleton and
		/// OnDestroy destroys it.
		/// </summary>
		public GameObject[] settingsToInstantiate;
        public GameObject fallbackShipDefinition;

        // Use this to figure out which ship is loaded in game instead of looking at the WreckReports manually
        public string debugUseShipTableName;

        public bool debugForceRandomEnemyShipTable = true;

        public GameObject debugForceEnemyShipModel;
        /// <summary>
        /// Filled by CreateEnemyShip from the AI's max health. It stays 0 when reported outside
        /// battle.
        /// </summary>
        private float enemyHP;

		private void Awake()
		{
			// The settings singletons are created first, before anything else in Awake.
			for (int i = 0; i < settingsToInstantiate.Length; ++i)
			{
				var singleton = settingsToInstantiate[ i ].GetComponent< CreateSingleton >();
				singleton.MakeSingleton();
			}

			// All instances of the ShipViewGameObjects must be on the scene's root gameObject. No exceptions.
			Find.ComponentOnGameObject< ShipViewGameObjects >( this ).MakeSingleton();
			ShipViewGameObjects.Instance.SetScaleHolder( gameObject );
            ShipViewGameObjects.Instance.SetPlayerShip(Find.ChildByName(this, "Ship"));


            // Tutorial interaction and sounds are added whenever the tutorial is unplayed. The
            // narrator objects are added only in battle.
            if (!GameData.session.HasPlayedTutorial())
            {
                gameObject.AddComponent<ShipViewTutorialInteraction>();
                gameObject.AddComponent<TutorialSounds>();
                if (ShipViewMode.IsInBattle())
                {
                    GameObject tutorialNarrator = GameObject.Instantiate(ShipViewPrefabs.Instance.tutorialNarrator);
                    tutorialNarrator.transform.localPosition = new Vector3(0.0f, 0.195f, 0.848f);
                    tutorialNarrator.transform.localScale = Vector3.one * 0.8f;

                    GameObject.Instantiate(ShipViewPrefabs.Instance.tutorialNarrativeEngineObject);
                    GameObject.Instantiate(ShipViewPrefabs.Instance.tutorialSpeechObject);
                }
            }

            // Tutorial battles replace the session's ship with the tutorial ship. A null load
            // falls back to instantiating fallbackShipDefinition.
            var playerShipObject = ShipViewResourceManager.LoadPlayerShipInside(GameData.session.PlayerShipId.ToString());

            // Player hasn't played yet, we should use Sea Lion ship ID
            if (!GameData.session.HasPlayedTutorial () && ShipViewMode.IsInBattle ())
            {
                playerShipObject = ShipViewResourceManager.LoadPlayerShipInside( TetraPlayerShipId.SeaLionTutorial.ToString() );
            }

            /* This object is in charge of parsing the ship and figuring out the ship file's containing directory.
             */
            if (playerShipObject == null)
            {
                playerShipObject = Instantiate(fallbackShipDefinition);
            }
            // Both components come from the loaded ship object. The layout is handed to
            // OnPlayerShipLoaded once the ship's scene arrives.
            var shipDefinition = Find.ComponentOnGameObject< ShipDefinition >( this, playerShipObject );
			ShipLayout layout = Find.ComponentOnGameObject< ShipLayout >( this, playerShipObject );

            if (GameData.session.PlayerShipId == 0)
			{
				// Error case for playing in editor (or in game when we don't have access to a ship)
				GameData.session.PlayerShipId = shipDefinition.shipId;
			}

			// Queued before LoadAllScenes, because AddSceneToLoad throws once loading has started.
			AddSceneToLoad( shipDefinition.GetSceneName(), ( scene ) => OnPlayerShipLoaded( scene, layout ) );

			// The enemy ship is built synchronously here, so enemyHP is set before the analytics
			// call below.
			if( ShipViewMode.IsInBattle() )
			{
				ShipViewGameObjects.Instance.SetEnemyShip(Find.ChildByName(this, "EnemyShip"));
                CreateEnemyShip();
            }

			LoadAllScenes();

			float healthAmount = GameData.session.ShipHealthAmount;
			// 'healthAmount' may be set to 0 because of no save sync
			if( healthAmount == 0.0f )
			{
				healthAmount = 1.0f;
			}

			// For analytics
			int ammo = GameData.session.GetInventoryAmount( Inventory.CargoType.Ammo );
			int charges = GameData.session.GetInventoryAmount( Inventory.CargoType.SpellCharge );
			// During a battle with the tutorial unplayed, crew is reported as 1; otherwise the
			// real crew count is used.
			int crew = GameData.session.HasPlayedTutorial() || ( ShipViewMode.IsInBattle() == false ) ? GameData.session.CrewMemberData.Count : 1;
			bool isBattle = ShipViewMode.IsInBattle();
			string shipId = GameData.session.PlayerShipId.ToString();
			// Strips the "[gameData] " prefix that CreateEnemyShip adds, leaving the ship type
			// name. Outside battle the value is "-".
			string enemyShip = isBattle ? debugUseShipTableName.Replace( "[gameData] ", string.Empty ) : "-";

			ShipViewTracking.StartNewShipViewSession( shipId, enemyShip, isBattle, crew, healthAmount, enemyHP, ammo, charges );
		}

        /// <summary>
        /// Chooses the enemy's ship table entry: the ghost ship during the tutorial, otherwise the
        /// type at the head of the encounter queue (Peek leaves it queued). With neither, it
        /// throws. It then swaps the placeholder for the loaded model and attaches the enemy logic
        /// components to this scene root.
        /// </summary>
        public void CreateEnemyShip()
        {
            GameParameters.ShipTable.ShipTableEntry shipTableEntry = null;
            GameObject enemyShipObject = null;

            if (!GameData.session.HasPlayedTutorial())
            {
                shipTableEntry = EncounterUtils.CalcShipTableEntryFromType(TetraAiShipType.GhostShip);
                enemyShipObject = Instantiate(ShipViewResourceManager.LoadEnemyShip(shipTableEntry.displayModelShipView));
                debugUseShipTableName = "[gameData] " + TetraAiShipType.GhostShip.ToString();
                debugForceRandomEnemyShipTable = false;
            }
            else if (GameData.session.EncounterQueue.Any() && GameData.session.EncounterQueue.Peek().shipType != TetraAiShipType.None)
            {
                // We've been told to force an enemy ship by GameData
                TetraAiShipType type = GameData.session.EncounterQueue.Peek().shipType;
                shipTableEntry = EncounterUtils.CalcShipTableEntryFromType(type);
                enemyShipObject = Instantiate(ShipViewResourceManager.LoadEnemyShip(shipTableEntry.displayModelShipView));
                debugUseShipTableName = "[gameData] " + type.ToString();
                debugForceRandomEnemyShipTable = false;
            }

            if (shipTableEntry == null)
            {
                throw new System.Exception("FATAL ERROR! We have no ShipTable.ShipTableEntry to configure enemy ship with!!!");
            }

            // Remove placeholder gameobject and attach logic NOTE: Doing some very sketchy stuff with the model here
            Transform loadedShipPlaceholder = Find.ChildByName(this, ShipViewGameObjects.Instance.EnemyShip, "LoadedShipPlaceholder").transform;
            Transform loadedShipPlaceholderParent = loadedShipPlaceholder.parent;
            Destroy(loadedShipPlaceholder.gameObject);
            GameObject bobAnimationGameObject = new GameObject("LoadedShipBobAnimationHolder");
            bobAnimationGameObject.transform.SetParent(loadedShipPlaceholderParent, false);
            bobAnimationGameObject.transform.Rotate(Vector3.up * 90.0f);
            enemyShipObject.transform.SetParent(bobAnimationGameObject.transform, false);
            enemyShipObject.name = "LoadedShip";
            Animator animator = enemyShipObject.AddComponent<Animator>();
            animator.runtimeAnimatorController = ShipViewPrefabs.Instance.enemyshipAnimationController;
            Vector3 rot = enemyShipObject.transform.rotation.eulerAngles;
            rot.y = 90.0f;
            enemyShipObject.transform.rotation = Quaternion.Euler(rot);
            gameObject.AddComponent<EnemyShip>();
            gameObject.AddComponent<EnemyShipManeuverability>();
            // SetupShip receives the chosen entry before max health is read from the AI.
            var simulationAI = gameObject.AddComponent<EnemyShipSimulationAI>();
            simulationAI.SetupShip(shipTableEntry);
            enemyHP = simulationAI.maxHealth;
        }

        /// <summary>
        /// Callback for the player ship's scene. It finds the root object named ShipGroup (the last
        /// one if there are several) and throws if none exists. It then builds the ship at the
        /// "Ship/RoomAnchor" child from the layout before spawning crew.
        /// </summary>
        private void OnPlayerShipLoaded( Scene scene, ShipLayout layout )
		{
			var gos = scene.GetRootGameObjects();

			GameObject roomObject = null;
			for( int i = 0; i < gos.Length; ++i )
			{
				if( gos[ i ].name == "ShipGroup" )
				{
					roomObject = gos[ i ];
				}
			}

			if( roomObject == null )
			{
				throw new Exception("Failed to find root object with name 'ShipGroup' from loaded scene: " + scene.name);
			}
			var roomAnchor = Find.ChildTransformByName( this, roomObject.transform, "Ship/RoomAnchor" );

			var ship = Find.ComponentOnGameObject< Ship >( this );
			var crew = Find.ComponentOnGameObject< Crew >( this );
			ship.Create( layout, roomAnchor );
			crew.SpawnCrew();
		}

        // Allows us to load scene(s) async, one at a time
        private struct LoadSceneData
        {
            public string sceneName;
            public Action< Scene > callback;
        }
        /// <summary>
        /// First-in, first-out list of pending loads. Index 0 is the scene currently loading.
        /// </summary>
        private List< LoadSceneData > scenesToLoad;

        /// <summary>
        /// True between LoadAllScenes and OnAllScenesLoaded. AddSceneToLoad refuses while it is
        /// set.
        /// </summary>
        private bool isLoading;

        private void AddSceneToLoad( string sceneName, Action< Scene > callback = null )
        {
            if( isLoading || sceneIsReady )
            {
                throw new Exception("Cannot add new scenes to load after called LoadAllScenes()");
            }

            if( scenesToLoad == null )
            {
                scenesToLoad = new List< LoadSceneData >();
            }

            scenesToLoad.Add( new LoadSceneData { sceneName = sceneName, callback = callback } );
        }

        private void LoadAllScenes()
        {
            isLoading = true;

            // Subscribed before the first load so its sceneLoaded event is not missed.
            SceneManager.sceneLoaded += OnSceneLoaded;

            LoadNext();
        }

        /// <summary>
        /// With an empty or null queue it finishes immediately, so readiness is still signalled
        /// when nothing was queued.
        /// </summary>
        private void LoadNext()
        {
            if( isLoading == false)
            {
                throw new Exception("Call LoadAllScenes to start loading");
            }

            bool moreToLoad = scenesToLoad != null && scenesToLoad.Count > 0;

            if( moreToLoad )
            {
                // Additive, so the loaded scene joins this one. Its sceneLoaded event arrives
                // later and advances the queue.
                SceneManager.LoadScene( scenesToLoad[ 0 ].sceneName, LoadSceneMode.Additive );
            }
            else
            {
                OnAllScenesLoaded();
            }
        }

        void OnSceneLoaded( Scene scene, LoadSceneMode loadSceneMode )
        {
            string sceneName = scene.name;

            // Loads of other scenes are ignored. Only a scene matching the queue head's name
            // advances the queue.
            if( scenesToLoad[ 0 ].sceneName == sceneName )
            {
                // This is for us! Boom!
                var handler = scenesToLoad[ 0 ].callback;
                if( handler != null )
                {
                    handler( scene );
                }
                // The entry is removed after the callback, so the callback runs while it is still
                // at the head.
                scenesToLoad.RemoveAt( 0 );

                LoadNext();
            }
        }

        private void OnAllScenesLoaded()
        {
            Debug.Log("All scenes loaded, setup completed");

            SceneManager.sceneLoaded -= OnSceneLoaded;
            isLoading = false;
            // Set before the callbacks run, so a callback that registers another one has it
            // invoked at once rather than added to the list being iterated.
            sceneIsReady = true;

            if( sceneReadyCallbacks != null )
            {
                for( int i = 0; i < sceneReadyCallbacks.Count; ++i )
                {
                    sceneReadyCallbacks[ i ]();
                }
            }
            sceneReadyCallbacks = null;
        }

		/// <summary>
		/// Unsubscribes and resets the static readiness so a later instance of this scene starts
		/// unready, then destroys the singletons Awake created.
		/// </summary>
		private void OnDestroy()
		{
            SceneManager.sceneLoaded -= OnSceneLoaded;

            sceneIsReady = false;
            sceneReadyCallbacks = null;

            for ( int i = 0; i < settingsToInstantiate.Length; ++i )
            {
                var singleton = settingsToInstantiate[ i ].GetComponent< CreateSingleton >();
                singleton.DestroySingleton();
            }

            Find.ComponentOnGameObject<ShipViewGameObjects>( this ).DestroySingleton();
		}
	}
}
