using System.Collections;
using UnityEngine;

/// <summary>
/// Window shown while the next scene loads; it disappears with the scene it belongs to.
/// </summary>
public class LoadingScreen : MonoBehaviour
{
    public static LoadingScreen Instance;
    public GameObject loadingWindow;
    public UILabel loadingLabel;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Never finishes on its own: it cycles "Loading" to "Loading..." until the scene is replaced.
    /// Waits in real time, since timeScale may be 0 at this point.
    /// </summary>
    public IEnumerator LabelUpdate()
    {
        loadingWindow.SetActive(true);
        int dots = 0;

        while (true)
        {
            loadingLabel.text = "Loading" + new string('.', dots);
            dots = (dots + 1) % 4;
            yield return new WaitForSecondsRealtime(0.3f);
        }
    }
}
