/*
 * Singleton that holds the game's clips. Each Play method forwards its clip to SoundPlayer at full
 * volume, except the loss sound, which plays at half volume.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
	public static SoundManager Instance;
	public AudioClip towerRingHit;
	public AudioClip wallHit;
	public AudioClip knifeHit;
	public AudioClip ringBrake;
	public AudioClip bossStart;
	public AudioClip win;
	public AudioClip loose;
	public AudioClip getMoney;
	public AudioClip getCrystals;
	
	// Use this for initialization
	void Awake () {
		Instance = this;
	}

	public void PlayGetMoney(){
		PlaySound (getMoney);
	}

	public void PlayGetCrystals(){
		PlaySound (getCrystals);
	}

	public void PlayTowerHit () {
		PlaySound (towerRingHit);
	}

	public void PlayWallHit () {
		PlaySound (wallHit);
	}

	public void PlayKnifeHit () {
		PlaySound (knifeHit);
	}

	public void PlayRingBrake () {
		PlaySound (ringBrake);
	}

	public void PlayBossStart () {
		PlaySound (bossStart);
	}

	public void PlayWin () {
		PlaySound (win);
	}

	public void PlayLoose () {
		PlaySound (loose, 0.5f);
	}

	/// <summary>
	/// When no SoundPlayer instance exists, the call plays nothing and gives no warning.
	/// </summary>
	public void PlaySound (AudioClip sound, float volume = 1) {
		if (SoundPlayer.Instance) {
			SoundPlayer.Instance.PlaySound (sound, volume);
		}
	}
}
