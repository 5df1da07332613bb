/*
 * Runs enemy waves as a two-state machine that starts when the game manager raises MatchStarted.
 * The wait state moves to the next wave and counts down its delay. It then hands over to the spawn
 * state, which creates units one at a time, working through the wave's spawn infos until each has
 * produced its base count, and then returns to waiting. When the index passes the last wave, or a
 * wave has no spawn infos, the spawner deactivates itself and asks the game manager for the next
 * level.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class UnitSpawner : FSM {

	[Serializable]
	public class Wave {

		public List<SpawnPoint> SpawnPoints;
		public List<SpawnInfo> SpawnInfos;
		public float Delay;
		public bool Randomize;	
		public float MinSpawnTime;
		public float MaxSpawnTime;

		public Wave() {

			SpawnPoints = new List<SpawnPoint>();
			SpawnInfos = new List<SpawnInfo>();
			Visible     = true;
			Delay		= 0;
			Randomize	= false;
			MinSpawnTime = 0;
			MaxSpawnTime = 0;

		}
		public bool Visible { get; set; }
		
	}


	[Serializable]
	public class SpawnInfo {
		[Tooltip("Unit to Spawn")]
		public GameObject Unit;
		[Tooltip("Determine the Minimum Count of Units to Spawn")]
		public int BaseCount;
	}

	public List<Wave> Waves;

	// States
	private StateWait   stateWait;
	private StateSpawn  stateSpawn;

	public static System.Action<GameObject> UnitSpawned;

	/// <summary>
	/// Starts at -1 so the first entry into the wait state raises it to 0, the first wave.
	/// </summary>
	private int currentWaveIndex = -1;

	public UnitSpawner() {

		Waves = new List<Wave>();

	}

	void Awake() {

		GameManager.Instance.MatchStarted += OnMatchStarted;

	}

	void OnDestroy() {

		GameManager.Instance.MatchStarted -= OnMatchStarted;

	}

	private void OnMatchStarted() {

		InitializeAndStartFSM();

	}

	private void InitializeAndStartFSM() {

			this.stateWait		= new StateWait( this );
			this.stateSpawn     = new StateSpawn( this );

			// Each state keeps a reference to the other so it can switch to it, so both must be
			// set before the first SwitchState.
			stateWait.Spawn    = stateSpawn;
			stateSpawn.Wait    = stateWait;

		SwitchState( stateWait );

	}

	/// <summary>
	/// Unsubscribes before deactivating so a later MatchStarted cannot restart this spawner, then
	/// hands control to the game manager's next level.
	/// </summary>
	void Disable() {
		
		Debug.LogError( "DISABLE" );

		GameManager.Instance.MatchStarted -= OnMatchStarted;
		
		gameObject.SetActive( false );

		GameManager.Instance.NextLevel();
		
	}

	/// <summary>
	/// Does the same cleanup as Disable but destroys the object instead of advancing the level.
	/// </summary>
	internal void Destroy() {

		gameObject.SetActive( false );
		GameManager.Instance.MatchStarted -= OnMatchStarted;
		Destroy( gameObject );

	}

	private class StateWait : FSMState<UnitSpawner> {

		private float delay;

		public StateSpawn Spawn { get; internal set; }

		public StateWait(UnitSpawner owner) : base(owner) {

		}

		public override void OnStateEnter() {

			Debug.LogError( "Wait :: Enter" );
			
			// The index is raised on every entry, so each pass through this state moves on one
			// wave; the spawn state only reads it.
			owner.currentWaveIndex++;
			
			bool noMoreWaves = owner.currentWaveIndex >= owner.Waves.Count;
			
			if(noMoreWaves) {

				Debug.LogError( "Wait :: NoMoreWaves => " + noMoreWaves + ", " +owner.currentWaveIndex + "/" + owner.Waves.Count );

				owner.Disable();
				return;

			}

			Wave wave = owner.Waves[ owner.currentWaveIndex ];
			bool noMoreUnits = wave.SpawnInfos.Count == 0;
			Debug.LogError("No More Waves: " + noMoreWaves + ", No Units In Waves: " + noMoreUnits );

			if(noMoreUnits) {
				
				owner.Disable();
				return;
				
			}

            delay = wave.Delay;
			Debug.LogError( "Wait :: Set Delay To => " + delay );

		}

		public override void OnStateUpdate() {

			// The current delay is the upper bound, so the value only falls and stops at zero; for
			// example, 2.0 with a deltaTime of 0.5 reaches zero after four updates.
			delay = Mathf.Clamp( delay - Time.deltaTime, 0, delay );

			if(delay <= 0) 
				owner.SwitchState( Spawn );

		}

	}

	private class StateSpawn : FSMState<UnitSpawner> {

		private Wave currentWave;
		private float timeToSpawn;
		private int	 currentSpawnInfoIndex;
		private int  currentUnitCount;

		public StateWait Wait { get; internal set; }

		public StateSpawn(UnitSpawner owner) : base(owner) { 
			
		}

		public override void OnStateEnter() {

            Debug.LogError("Spawn :: Enter");
            
            Debug.LogError("CurrentWaveIndex:" + owner.currentWaveIndex);

            bool noMoreWaves = owner.currentWaveIndex >= owner.Waves.Count;

            if (noMoreWaves) {

				owner.Disable();
				return;

			}

			currentWave = owner.Waves[ owner.currentWaveIndex ];

			if( currentWave.Randomize ) {
				
				// The interval is added rather than assigned, so the overshoot below zero from the
				// previous spawn shortens the next wait. Without Randomize the timer is zero, and
				// the next update spawns again.
				timeToSpawn += UnityEngine.Random.Range( currentWave.MinSpawnTime, currentWave.MaxSpawnTime );

			} else {

				timeToSpawn = 0;

			}
            
            Debug.LogError("TimeToSpawn:" + timeToSpawn);
            
		}

		public override void OnStateUpdate() {

			timeToSpawn -= Time.deltaTime;

			if( timeToSpawn <= 0f ) {
				Spawn();
				
				currentUnitCount++;
				// The check comes after the spawn, so each spawn info yields at least one unit.
				// With BaseCount 3, the third spawn resets the count and moves to the next info.
				bool noMoreUnitsToSpawn = currentUnitCount >= currentWave.SpawnInfos[ currentSpawnInfoIndex ].BaseCount;
				Debug.LogError( "No More Units: " + noMoreUnitsToSpawn );

				if( noMoreUnitsToSpawn ) {

					currentUnitCount = 0;

					currentSpawnInfoIndex++;
					bool noMoreUnitsToSpawnInWave = currentSpawnInfoIndex >= currentWave.SpawnInfos.Count;
					Debug.LogError( "No More Spawn Infos: " + noMoreUnitsToSpawnInWave );

					if(noMoreUnitsToSpawnInWave) {

						// Resetting the index here readies it for the next wave; the unit count
						// was already reset above.
						currentSpawnInfoIndex = 0;
						// End Wave
						owner.SwitchState( Wait );
						return;

					}

				} 
					
				// Reuses the enter logic only to pick a new interval for the next unit; the state
				// does not change.
				OnStateEnter();
				
			}

		}

		private void Spawn() {

			Debug.LogError( "SPAWN" );

			// The integer overload excludes the upper bound, so the result is a valid index.
			int spawnPointIndex = UnityEngine.Random.Range( 0, currentWave.SpawnPoints.Count );
			SpawnPoint spawnPoint = currentWave.SpawnPoints[ spawnPointIndex ];
			GameObject unit = currentWave.SpawnInfos[ currentSpawnInfoIndex ].Unit;

			// Each axis is offset by between zero and its RandomRadius component, so units land on
			// one side of the point only.
			float x = spawnPoint.RandomRadius.x * UnityEngine.Random.value;
			float y = spawnPoint.RandomRadius.y * UnityEngine.Random.value;
			float z = spawnPoint.RandomRadius.z * UnityEngine.Random.value;
			Vector3 randomPosition = new Vector3( x, y, z );

			GameObject createdUnit = Instantiate( unit, spawnPoint.transform.position + randomPosition, Quaternion.identity );

			if(UnitSpawner.UnitSpawned != null)
				UnitSpawner.UnitSpawned( createdUnit );

		}

    }

}
