/*
 * Plays clips through child objects that each carry their own AudioSource. One-shots get throwaway
 * children, loops with a postfix get persistent children keyed by that postfix, and the loop
 * without a postfix uses the shared loopSoundSource. Every clip must also exist under
 * Resources/Sounds, because playback checks the clip's name against the dictionary filled in
 * Awake. A delayed loop is counted down in Update and then started on the shared source.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent (typeof (AudioSource))]
public class SoundPlayer : MonoBehaviour {
	public static SoundPlayer Instance;
	public bool dntDestroyOnLoad;
	public AudioSource oneShotSoundsSource;
	public AudioSource loopSoundSource;
	public AudioSource[] sources;
	public bool manualOneShotsClear = true;

	private bool isSoundMuted;
	private float delayedLoopPlay;
	private float delayedPlay;
	private AudioClip delayedLoopClip;
	private AudioClip delayedClip;
	private bool canStop;

	private Dictionary<string, AudioClip> sounds = new Dictionary<string, AudioClip> ();
	private SortedList<string, GameObject> oneshotObjectsList = new SortedList<string, GameObject> ();
	private SortedList<string, GameObject> loopObjectsList = new SortedList<string, GameObject> ();

	void Awake () {
		if (!Application.isPlaying) {
			return;
		}

		// With persistence on, the first instance survives scene loads and any later copy destroys
		// its own object.
		if (dntDestroyOnLoad) {
			DontDestroyOnLoad (gameObject);
			if (Instance != null) {
				Destroy (gameObject);
			} else {
				Instance = this;
			}
		} else {
			Instance = this;
		}

		GetAllSounds ();
	}

	/// <summary>
	/// The delayed loop counts down in scaled time, so it stalls while timeScale is zero.
	/// </summary>
	void Update () {
		if (delayedLoopPlay > 0 && canStop) {
			delayedLoopPlay -= Time.deltaTime;
			if (delayedLoopPlay <= 0) {
				delayedLoopPlay = 0;
				PlayLoopSound (delayedLoopClip, 0, string.Empty);
			}
		}
	}

	/// <summary>
	/// Loads all clips from the Resources/Sounds folder.
	/// </summary>
	private void GetAllSounds () {
		// Every asset under Resources/Sounds is cast to AudioClip and keyed by its name. A
		// non-audio asset there makes the cast throw, and two clips with the same name make Add
		// throw.
		Object[] loaded = Resources.LoadAll ("Sounds");
		if (loaded.Length > 0) {
			foreach (Object obj in loaded) {
				AudioClip clip = (AudioClip)obj;
				sounds.Add (clip.name, clip);
			}
		} else {
			Debug.LogWarning ("Can't find sounds in dir _assets/Resources/Sounds_!");
		}
	}

	public void PlaySound (AudioClip clip, float volume = 1) {
		if (!clip) {
			Debug.LogWarning ("Audioclip not attached to script");
			return;
		}

		if (sounds.ContainsKey (clip.name)) {
			CreateOneShotObject (clip, clip.name, volume);
		} else {
			Debug.LogWarning ("Can't find audioclip with name : " + clip.name);
		}
	}

	private void CreateOneShotObject (AudioClip clip, string postfix, float volume = 1) {
		GameObject soundObject = new GameObject ();
		soundObject.transform.parent = transform;
		AudioSource source = soundObject.AddComponent<AudioSource> ();
		soundObject.name = "OneShotObject_" + postfix;
		// The key is the clip name plus the list size plus one. For example, the third one-shot in
		// the list, if it is win, gets the key win3. Only StopAllOneshots ever shrinks this list.
		oneshotObjectsList.Add (postfix + (oneshotObjectsList.Count + 1), soundObject);
		source.volume = volume;
		source.PlayOneShot (clip);

		// With manual clearing on, the object stays until one of the Stop methods destroys it.
		// Otherwise it is destroyed once the clip's length has passed.
		if (!manualOneShotsClear) {
			Destroy (soundObject, clip.length);
		}
	}

	/// <summary>
	/// Finds the object by name, so with several one-shots of the same clip only the one found is
	/// destroyed, and its entry stays in the list.
	/// </summary>
	public void StopOneShotSound (string postfix) {
		Destroy (GameObject.Find ("OneShotObject_" + postfix));
	}

	public void StopAllOneshots () {
		foreach (GameObject soundObject in oneshotObjectsList.Values) {
			Destroy (soundObject);
		}
		oneshotObjectsList.Clear ();
	}

	public void PlayLoopSound (AudioClip clip, float delay = 0, string postfix = "") {
		if (!clip) {
			Debug.LogWarning ("Audioclip not attached to script");
			return;
		}

		if (!sounds.ContainsKey (clip.name)) {
			Debug.LogWarning ("Can't find audioclip with name : " + clip.name);
			return;
		}

		// For immediate playback, an empty postfix uses the shared source and does nothing if that
		// source is already playing. Any other postfix gets its own looping child, and reusing a
		// postfix that is still registered makes SortedList.Add throw.
		if (delay == 0) {
			if (postfix == string.Empty) {
				if (!loopSoundSource.isPlaying) {
					loopSoundSource.clip = sounds [clip.name];
					loopSoundSource.loop = true;
					loopSoundSource.Play ();
				}
			} else {
				CreateLoopObject (clip, postfix);
			}
		} else {
			// A nonzero delay only records the clip, and Update later starts it on the shared
			// source. So a delayed loop ignores its postfix, and a newer delayed call replaces a
			// pending one.
			delayedLoopPlay = delay;
			delayedLoopClip = clip;
			canStop = true;
		}
	}

	private void CreateLoopObject (AudioClip clip, string postfix) {
		GameObject soundObject = new GameObject ();
		soundObject.transform.parent = transform;
		AudioSource source = soundObject.AddComponent<AudioSource> ();
		soundObject.name = "LoopSoundObject_" + postfix;
		source.clip = sounds [clip.name];
		source.loop = true;
		source.Play ();
		loopObjectsList.Add (postfix, soundObject);
	}

	/// <summary>
	/// An empty postfix stops and clears the shared loop and cancels any pending delayed loop. A
	/// named postfix destroys its child only if that postfix is registered.
	/// </summary>
	public void StopLoopSound (string postfix = "") {
		if (postfix == string.Empty) {
			if (loopSoundSource) {
				loopSoundSource.Stop ();
				loopSoundSource.loop = false;
				loopSoundSource.clip = null;
			}
			StopDelayedSound ();
		} else if (loopObjectsList.ContainsKey (postfix)) {
			Destroy (loopObjectsList [postfix].gameObject);
			loopObjectsList.Remove (postfix);
		}
	}

	private void StopDelayedSound () {
		if (canStop) {
			canStop = false;
			delayedLoopPlay = 0;
			delayedLoopClip = null;
		}
	}

	/// <summary>
	/// Mutes only the sources set in the array. Children created at runtime are never added to it.
	/// </summary>
	public void MuteSounds (bool flag) {
		foreach (AudioSource source in sources) {
			source.mute = flag;
		}
	}

	public void SetLoopPitch (float value) {
		loopSoundSource.pitch = value;
	}

	/// <summary>
	/// Applies to the shared loop and to every named loop child. One-shots keep the volume they
	/// were played with.
	/// </summary>
	public void SetLoopVolume (float value) {
		loopSoundSource.volume = value;

		if (loopObjectsList.Count > 0) {
			foreach (GameObject loopObject in loopObjectsList.Values) {
				loopObject.GetComponent<AudioSource> ().volume = value;
			}
		}
	}
}
