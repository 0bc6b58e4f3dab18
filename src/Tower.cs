/*
 * Builds the ring tower for a level and reacts as its rings are destroyed. StartGame loads the
 * per-level settings from a binary file, or generates new ones and saves them later. It then
 * spawns the first ring and sets isSpawning. After that, Update spawns another ring whenever the
 * last one sits spawnHeightInterval above the spawn point, counting currentRingsSpawned down to
 * zero. Each ring's CrashPart event calls UpdateTower, UpdateProgress and UpdateKnifeCount, which
 * pick the next current ring, may raise a boss wall and call Win when no child rings remain.
 * GameController booster events act on the current ring or on the rotators of all non-boss rings.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Tower data set in the inspector. towerParts collects every ring spawned, and currentPart is the
/// ring whose lifeCount feeds the knife counter and the boosters.
/// </summary>
[System.Serializable]
public class TowerProperties
{
	public GameObject partPrefab;
	public float spawnHeightInterval;
	public float fallSpeed;
	public int height;
	public TowerPart currentPart;
	public List<TowerPart> towerParts;
	
	
}

public class Tower : MonoBehaviour {
	public static Tower Instance;

	public delegate void WallUpEvent();
	public static event WallUpEvent OnWallUp;
	public bool spawnBoosters;
	public TowerRotator globalRotator;
	[Header ("Main Settings")]
	public bool useGlobalMove = true;
	public bool spawnGoldBoosters = true;
	public TowerProperties towerProperties;
	public GameObject towerShadow;
	public List<GameObject> walls = new List<GameObject> ();

	[Header ("Level Settings")]
	public int commonRings = 1;
	public int bossRings = 1;
	public int boostersCount = 1;
	public int goldBoostersCount = 1;
	/// <summary>
	/// Overwritten in UpdateLevelSettings with commonRings plus bossRings.
	/// </summary>
	private int totalRings = 20;
	public int bossType = 0;
	/// <summary>
	/// Rings still to spawn. It counts down from totalRings, and while it is above commonRings the
	/// ring being spawned is a boss ring.
	/// </summary>
	private int currentRingsSpawned;
	/// <summary>
	/// The current settings. Must be public
	/// </summary>
	public LevelSettings currentSettings;
	private bool needSaveSettings = true;
	private string savedLevelSettingsPref = "SavedLevelSettingsPref";
	
	[Header ("Test")]
	public LevelDifficulity testDifficulity;
	
	
	public Transform spawnPoint;
	
	public delegate void BossAppearEvent ();
	public static event BossAppearEvent OnBossAppearEvent;
	
	public delegate void TowerSpawnedEvent ();
	public static event TowerSpawnedEvent OnTowerSpawned;
	
	public bool wallActivated;
	public bool isSpawning;
	public bool isAlive;
	private float bufTime = 0;
	
	private GameObject lastSpawnedPart;
	
	private string saveFilePath;
	private int loadedLevelIndex;
	private GameController gc;

	void OnEnable () {
		GameController.OnGameStart += StartGame;
		GameController.OnExplosionInit += OnExplosionInit;
		GameController.OnLightningInit += OnLightningInit;
		GameController.OnReduceObstacles += OnReduceObstacles;
		GameController.OnSlowDownSpeed += OnSlowDownSpeed;
		GameController.OnSpeedNormalize += OnSpeedNormalize;
	}

	void OnDisable () {
		GameController.OnGameStart -= StartGame;
		GameController.OnExplosionInit -= OnExplosionInit;
		GameController.OnLightningInit -= OnLightningInit;
		GameController.OnReduceObstacles -= OnReduceObstacles;
		GameController.OnSlowDownSpeed -= OnSlowDownSpeed;
		GameController.OnSpeedNormalize -= OnSpeedNormalize;
	}

	// Use this for initialization
	void Awake () {
		Instance = this;
		saveFilePath = Application.persistentDataPath + "/LevelSettings";
	}
	
	void Start () {
		gc = GameController.Instance;
	}
	
	// Update is called once per frame
	void Update () {
	
		// Spawning ends once every ring of the level has been created.
		if(currentRingsSpawned <= 0){
			isSpawning = false;
		}
		
		if (isSpawning) {
			// CreateTower reaches its decrement without waiting, so this adds at most one ring per
			// frame.
			if (lastSpawnedPart.transform.position.y - spawnPoint.position.y >= towerProperties.spawnHeightInterval) {
				StartCoroutine (CreateTower(100));
			}
		}

	}

	/// <summary>
	/// Starts the game.
	/// </summary>
	void StartGame(int loadedLevelIndex){
		// Settings must be loaded or generated before the ring counts are read from them and
		// before any ring spawns.
		this.loadedLevelIndex = loadedLevelIndex;
		LoadLevelSettings();
		UpdateLevelSettings();

		globalRotator.SetSettings (currentSettings.rotationSettings);

		if (!useGlobalMove) {
			globalRotator.rotate = false;
		}
		
		StartCoroutine (CreateTower (100));

		isSpawning = true;
	}

	/// <summary>
	/// Loads the level settings.
	/// </summary>
	void LoadLevelSettings(){
		// The file name is the level index padded to six digits, so level 7 reads
		// LevelSettings/000007. If loading fails, new settings come from GameController and are
		// saved when the last ring spawns.
		if(Serialization.LoadFromBinnary<LevelSettings>(saveFilePath + "/" + loadedLevelIndex.ToString("000000"), out currentSettings)){
			MyDebug.Log("Level Settings Loaded For Level: " + loadedLevelIndex);
			currentSettings.SetLoaded();
		}else{
			Directory.CreateDirectory(saveFilePath);
			currentSettings = gc.GetLevelSettings();
			currentSettings.InitLevel();
		}
	}

	/// <summary>
	/// Saves the level settings.
	/// </summary>
	void SaveLevelSettings(){
		Serialization.SaveToBinnary<LevelSettings>(saveFilePath + "/" + loadedLevelIndex.ToString("000000"), currentSettings);
	}

	/// <summary>
	/// Updates the level settings.
	/// </summary>
	void UpdateLevelSettings(){
		commonRings = currentSettings.towerSettings.CommonRingsCount;
		bossRings = currentSettings.towerSettings.BossRingsCount;
		bossType = currentSettings.bossType;
		
		// For example, 8 common and 2 boss rings give 10 progress steps, and the first two rings
		// spawned are the boss rings.
		currentRingsSpawned = totalRings = commonRings + bossRings; 
		gc.SetProgressSteps (totalRings);
		MyDebug.Log ("UpdateLevelSettings");
		MyDebug.Log ("goldBoostersCount: " + goldBoostersCount);
	}
	
	public IEnumerator CreateTower(int height){

		Vector3 vec = spawnPoint.position;
		lastSpawnedPart = Instantiate (towerProperties.partPrefab, 
		                      vec, 
		                      new Quaternion(towerProperties.partPrefab.transform.rotation.x, towerProperties.partPrefab.transform.rotation.y, towerProperties.partPrefab.transform.rotation.z, towerProperties.partPrefab.transform.rotation.w), 
		                      transform);
		vec = lastSpawnedPart.transform.position;
		// Rings spawned earlier get higher targets. With an interval of 0.5 and 10 rings, the
		// first targets 5 units above the spawn point and the last 0.5.
		vec.y = spawnPoint.position.y + (currentRingsSpawned * towerProperties.spawnHeightInterval);
		TowerPart towerScript = lastSpawnedPart.GetComponent<TowerPart>();
		bool isBoss = false;
		if (currentRingsSpawned > commonRings) {
			isBoss = true; 
		}

		// In spawn order, ring indexes run from totalRings - 1 down to 0.
		towerScript.InitPart (currentRingsSpawned - 1, isBoss, bossType, towerProperties.fallSpeed, vec, true);
		TowerPartSettings tps;
		
		// Loaded settings are read back in spawn order, so the first ring reads entry 0 and the
		// second reads entry 1. New settings are appended in that same order, so a saved file
		// lines up on the next load.
		if(currentSettings.IsSettingsLoaded()){
			
			tps = currentSettings.GetTPSByIndex(totalRings - currentRingsSpawned);
			
		}else{
			tps = new TowerPartSettings (currentSettings.towerPartsSettings);
			currentSettings.AddTPS (tps);
		}
		
		towerScript.SetSettings (tps);
		
		// Every ring reports its crash to all three handlers.
		towerScript.CrashPart += UpdateTower;
		towerScript.CrashPart += UpdateProgress;
		towerScript.CrashPart += UpdateKnifeCount;
		towerProperties.towerParts.Add (towerScript);
		
		TowerRotator rotationScript = lastSpawnedPart.GetComponent<TowerRotator>();
		rotationScript.SetSettings (currentSettings.rotationSettings);

		if (!useGlobalMove) {
			rotationScript.rotate = true;	
		}

		// This is the last ring of the level. It becomes current, the settings are saved, bonuses
		// are placed and OnTowerSpawned fires, so bonuses go on only after all rings exist.
		if (currentRingsSpawned == 1) {
			towerProperties.currentPart = towerScript;
			UpdateKnifeCount();
			SaveLevelSettings();
			SpawnBonuses ();
			if(OnTowerSpawned != null){
				OnTowerSpawned();
			}
		}
		// The settings lookup above needs the count as it was before this ring, so the decrement
		// comes after it.
		currentRingsSpawned--;
		yield return new WaitForSecondsRealtime(0);
	}

	public void UpdateTower () {
		// While child rings remain, each crash gives 2 currency and makes the last child in the
		// hierarchy current. When none remain, the shadow is hidden and GameController.Win is
		// called.
		if (transform.childCount > 0) {
			if (RewardedVideoController.Instance) {
				RewardedVideoController.Instance.AddCurrency (2, true);
			}

			isAlive = false;
			towerProperties.currentPart = transform.GetChild (transform.childCount - 1).GetComponent<TowerPart> ();
			CheckIfBoss ();
			StartCoroutine (MoveDown ());
		} else {
			towerShadow.SetActive (false);
			if (gc != null) {
				gc.Win();
			}
		}
	}
	
	void CheckIfBoss () {
		// The wall goes up at most once per tower, when the first boss ring becomes current. One
		// wall is picked at random, and any slowdown on non-boss rings is reset.
		if (towerProperties.currentPart.isBoss && !wallActivated) {
			SoundManager.Instance.PlayBossStart ();
			ActivateWallByIndex (Random.Range (0, walls.Count));
			SetTowerPartsSlowdownFactor (0);
		}
	}
	
	void ActivateWallByIndex (int index) {
		wallActivated = true;
		walls [index].SetActive (true);
		// When the wall's position tween finishes, WallUp raises OnWallUp and refreshes the knife
		// counter.
		EventDelegate.Add (walls [index].GetComponent<TweenPosition> ().onFinished, WallUp);
	}
	
	void WallUp () {
		if (OnWallUp != null) {
			OnWallUp();
		}
		UpdateKnifeCount ();
	}
	
	void SpawnBonuses () {
		boostersCount = currentSettings.towerSettings.BoostersCount;
		goldBoostersCount = currentSettings.GetGoldBonusesCount ();

		if (spawnBoosters) {
			for( int i = 0; i < boostersCount; i++){
				// Random.Range with ints leaves out the upper bound, so bonuses go on child
				// indexes from bossRings to totalRings - 1. The same index can be picked more than
				// once.
				int spawnBonusOnIndex =  Random.Range(bossRings, totalRings);
				transform.GetChild(spawnBonusOnIndex).GetComponent<TowerPart>().SpawnBonus(gc.GetRandomBonusPrefab());
			}
		}
		
		if (spawnGoldBoosters) {
			for( int i = 0; i < goldBoostersCount; i++){
				int spawnBonusOnIndex =  Random.Range(bossRings, totalRings);
				transform.GetChild(spawnBonusOnIndex).GetComponent<TowerPart>().SpawnBonus(gc.goldBonusPrefab);
			}
		}
	}
	
	/// <summary>
	/// Sets the rings moving one after another with a 0.01 s realtime gap between them, so the gaps
	/// do not depend on timeScale.
	/// </summary>
	public IEnumerator MoveDown () {
		for (int i = 0; i < towerProperties.towerParts.Count; i++) {
			towerProperties.towerParts [i].isMoving = true;
			towerProperties.towerParts [i].UpdateProperties ();
			yield return new WaitForSecondsRealtime (0.01f);
		}
	}
	
	void UpdateProgress () {
		if(gc != null)
			gc.UpdateProgress (towerProperties.towerParts.Count);
	}
	
	void UpdateKnifeCount () {
		if(gc != null)
			gc.UpdateKnifeCounter (towerProperties.currentPart.lifeCount);
	}

	void OnExplosionInit () {
		MyDebug.Log ("OnExplosionInit!");

		// Zeroing lifeCount and calling CheckAlive ends the current ring's remaining hit count at
		// once.
		towerProperties.currentPart.lifeCount = 0;
		towerProperties.currentPart.CheckAlive ();
	}

	void OnLightningInit () {
		MyDebug.Log ("OnLightningInit!");

		towerProperties.currentPart.lifeCount = 0;
		towerProperties.currentPart.CheckAlive ();

		if (!towerProperties.currentPart.isBoss) {
			towerProperties.currentPart.lifeCount = 0;
			towerProperties.currentPart.CheckAlive ();
		}
	}
	
	void OnReduceObstacles () {
		MyDebug.Log ("OnObstaclesReduce!");
		towerProperties.currentPart.ReduceObstaclesByHalf ();
	}

	void OnSlowDownSpeed (float slowdownFactor) {
		MyDebug.Log ("OnSlowdown!");

		SetTowerPartsSlowdownFactor (slowdownFactor);
	}

	void OnSpeedNormalize () {
		MyDebug.Log ("OnNormalizeTowerSpeed!");

		SetTowerPartsSlowdownFactor (0);
	}

	/// <summary>
	/// Boss rings keep their speed because only the rotators of non-boss rings get the factor. A
	/// factor of 0 is what OnSpeedNormalize and CheckIfBoss pass.
	/// </summary>
	private void SetTowerPartsSlowdownFactor (float slowdownFactor) {
		for (int i = 0; i < transform.childCount; i++) {
			TowerPart currentTowerPart = transform.GetChild (i).GetComponent<TowerPart> ();
			
			if (!currentTowerPart.isBoss) {
				currentTowerPart.towerRotator.SetSlowdownFactor (slowdownFactor);
			}
			
		}
	}
}
