/*
 * Builds the level-select grid from GameController's difficulty list, enables buttons up to the
 * saved progress and places an indicator on the current level. Progress is a 1-based int in
 * PlayerPrefs that moves forward only when the level just won equals currentLevel.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectLevelGenerator : MonoBehaviour {
	public static SelectLevelGenerator Instance;
	public GameObject selectContainer;
	public GameObject levelPrefab;
	public Transform activeLevelIndicator;

	private GameObject lvlObject;
	private SelectLevelButton slbScript;
	private GameController gc;
	public int currentLevel = 1;

	private string currentLevelPrefName = "CurrentLevelPrefName";
	private Transform currentLevelTransform;
	private List<LevelDifficulity> levelDifficulties = new List<LevelDifficulity>();

	void OnEnable(){
		GameController.OnWin += LevelComplete;
	}

	void OnDisable(){
		GameController.OnWin -= LevelComplete;
	}

	void Awake(){
		Instance = this;
	}

	// Use this for initialization
	void Start () {
		gc = GameController.Instance;

		currentLevel = PlayerPrefs.GetInt (currentLevelPrefName, 1);

		GenerateLevelSelect ();

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	private void GenerateLevelSelect(){
		levelDifficulties = gc.levelDifficulties;
		for (int i = 0; i < levelDifficulties.Count; i++) {
			lvlObject = NGUITools.AddChild (selectContainer, levelPrefab);
			slbScript = lvlObject.GetComponent<SelectLevelButton> ();
			// Level numbers start at 1. With currentLevel 3, buttons 1 to 3 are enabled and the
			// later ones are disabled.
			if ((i + 1) <= currentLevel) {
				slbScript.Init (i + 1, levelDifficulties [i], false);
			} else {
				slbScript.Init (i + 1, levelDifficulties [i], true);
			}
			// Past the last level the indicator stays on the last button.
			if ((i + 1) == Mathf.Min (currentLevel, levelDifficulties.Count)) {
				currentLevelTransform = lvlObject.transform;
			}
		}
		// Runs after a 0.01 s delay instead of inside the spawn loop.
		Invoke ("UpdateCurrentLevelIndicator", 0.01f);
	}

	private void UpdateCurrentLevelIndicator(){
		activeLevelIndicator.position = currentLevelTransform.position;
		activeLevelIndicator.SetParent (currentLevelTransform);
		activeLevelIndicator.gameObject.SetActive (false);
		// Turning the indicator off and on again runs its disable and enable callbacks after it
		// has been reparented.
		activeLevelIndicator.gameObject.SetActive (true);
	}

	/// <summary>
	/// Winning an earlier, already cleared level changes nothing. For example, completing 2 while
	/// currentLevel is 5 saves nothing.
	/// </summary>
	public void LevelComplete (int completedLvlIndex){
		if (completedLvlIndex == currentLevel) {
			currentLevel ++;
			PlayerPrefs.SetInt (currentLevelPrefName, currentLevel);
		}
	}
}
