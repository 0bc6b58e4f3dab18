/*
 * Runs the scene "game" from the console: Main registers GameScene.Build, loads it and runs one
 * frame, prints the state, then reads commands until end of input or quit. tap finds an active
 * object by name or path and sends OnClick to a receiver in its subtree, wait runs Host for the
 * given seconds, drag sets Mouse X for one frame, and show prints open windows and each active
 * label, slider and sprite fill.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// The host's part: registers and loads the scene "game", runs frames, and takes typed commands.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Start();
        Show();
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            switch (words[0])
            {
                case "tap": Tap(words[1], words.Length > 2 ? int.Parse(words[2]) : 1); break;
                // Numbers are parsed with the invariant culture, so 0.5 is written with a dot on
                // any locale.
                case "wait": Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
                case "drag": Drag(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
                case "show": Show(); break;
                default: Console.WriteLine("commands: tap NAME [N], wait SECONDS, drag DX, show, quit"); break;
            }
        }
    }

    public static void Start()
    {
        SceneManager.Register("game", GameScene.Build);
        SceneManager.LoadScene("game");
        Host.Frame();
    }

    /// <summary>
    /// Pre-order walk that stops at any object whose activeSelf is false, dropping its whole
    /// subtree, so children of hidden windows and Prefabs never appear.
    /// </summary>
    static IEnumerable<GameObject> Active(GameObject go)
    {
        if (!go.activeSelf) yield break;
        yield return go;
        for (int i = 0; i < go.transform.childCount; i++)
            foreach (GameObject child in Active(go.transform.GetChild(i).gameObject)) yield return child;
    }

    public static IEnumerable<GameObject> ActiveObjects() { return Host.Roots.SelectMany(Active); }

    public static string PathOf(GameObject go)
    {
        // For example, UI/GameWindow/PauseButton for the pause button.
        return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
    }

    /// <summary>
    /// The N-th active object named NAME (with or without "(Clone)") or with the path NAME; the tap goes to its
    /// last active descendant with an enabled collider, as NGUI's topmost widget would take it.
    /// </summary>
    public static bool Tap(string name, int n = 1)
    {
        // The path test prefixes both sides with a slash so a match starts at a segment:
        // SettingsWindow/BackButton matches Menu/SettingsWindow/BackButton but not a parent named
        // XSettingsWindow. Skip(n - 1) counts matches in walk order; n of 0 or less skips nothing.
        GameObject target = ActiveObjects().Where(go => go.name == name || go.name == name + "(Clone)"
            || (name.Contains("/") && ("/" + PathOf(go)).EndsWith("/" + name))).Skip(n - 1).FirstOrDefault();
        // The receiver may be the target itself, when it holds the last enabled collider in its
        // subtree.
        GameObject receiver = target == null ? null : Active(target).LastOrDefault(go => go.GetComponents<Collider>().Any(c => c.enabled));
        if (receiver == null)
        {
            Console.WriteLine("nothing took the tap on " + name);
            return false;
        }
        receiver.SendMessage("OnClick");
        return true;
    }

    public static void Drag(float dx)
    {
        CrossPlatformInputManager.SetAxis("Mouse X", dx);
        Host.Frame();
        // Reset after the frame, so the axis reads 0 again on later frames.
        CrossPlatformInputManager.SetAxis("Mouse X", 0);
    }

    public static void Show()
    {
        List<GameObject> active = ActiveObjects().ToList();
        Console.WriteLine("windows: " + string.Join(", ", active.Where(go => go.name.EndsWith("Window")).Select(go => go.name)));
        foreach (GameObject go in active)
        {
            if (go.GetComponent<UILabel>() != null) Console.WriteLine("  " + PathOf(go) + ": " + go.GetComponent<UILabel>().text);
            if (go.GetComponent<UISlider>() != null) Console.WriteLine("  " + PathOf(go) + " = " + go.GetComponent<UISlider>().value.ToString("0.00"));
            if (go.GetComponent<UI2DSprite>() != null) Console.WriteLine("  " + PathOf(go) + " fill " + go.GetComponent<UI2DSprite>().fillAmount.ToString("0.00"));
        }
    }
}
