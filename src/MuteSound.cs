/*
 * Toggles sound on or off and keeps the choice in the MusicIsMuted preference (1 for muted, 0
 * otherwise), swapping the on and off icons to match. It mutes the assigned AudioSource, or sets
 * the global listener volume when none is assigned.
 */
using UnityEngine;

public class MuteSound : MonoBehaviour
{    
    public AudioSource aSource;
    public GameObject soundOn;
    public GameObject soundOff;

    bool isMuted;

    void OnEnable()
    {
        // On enable only a stored mute is applied; the unmuted case just shows the on icon.
        if (PlayerPrefs.GetInt("MusicIsMuted", 0) == 1)
        {
            isMuted = true;
            if (aSource)
            {
                aSource.mute = isMuted;
            }
            else //if source not set mute all audio listeners
            {
                AudioListener.volume = (isMuted ? 0 : 1);
            }

            UpdateUI(false);
        }
        else
        {
            UpdateUI(true);
        }
    }

    void OnClick()
    {
        ToggleMusic();
    }

    void ToggleMusic()
    {
        if (!isMuted)
        {
            isMuted = true;
            PlayerPrefs.SetInt("MusicIsMuted", 1);
            UpdateUI(false);
        }
        else
        {
            isMuted = false;
            PlayerPrefs.SetInt("MusicIsMuted", 0);
            UpdateUI(true);
        }

        if (aSource)
        {
            aSource.mute = isMuted;
        }
        else //if source not set mute all audio listeners
        {
            AudioListener.volume = (isMuted ? 0 : 1);
        }
    }

    /// <summary>
    /// Passing true shows the sound-on icon and hides the sound-off icon.
    /// </summary>
    void UpdateUI(bool flag)
    {
        soundOn.SetActive(flag);
        soundOff.SetActive(!flag);
    }

}
