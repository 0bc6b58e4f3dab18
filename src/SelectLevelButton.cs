using UnityEngine;

public class SelectLevelButton : MonoBehaviour {
	
	public int levelIndex;
	public LevelDifficulity difficulity;
	public bool disabled;

	public UILabel levelIndexLabel;
	public UIButton levelButton;

	public GameObject activeIcon;
	

	/// <summary>
	/// Initializes the button.
	/// </summary>
	/// <param name="index">Level index.</param>
	public void Init (int index, LevelDifficulity newDifficulity, bool disable = false ){
		levelIndex = index;
		difficulity = newDifficulity;
		disabled = disable;
		UpdateUI ();
	}

	/// <summary>
	/// Makes the active.
	/// </summary>
	public void MakeActive(){
		activeIcon.SetActive (true);
	}

	/// <summary>
	/// Disabled buttons are not clickable and hide their number instead of showing it.
	/// </summary>
	private void UpdateUI(){
		levelButton.isEnabled = !disabled;
		if (!disabled) {
			levelIndexLabel.text = levelIndex.ToString ();
		} else {
			levelIndexLabel.gameObject.SetActive(false);
		}
	}

	void OnClick(){
		// Buttons are numbered from 1, levels from 0.
		GameController.Instance.LoadLevelWithDifficulity (levelIndex - 1, difficulity);
	}


}
