// Plain stand-in for NGUI, written for this project from how the game calls it.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public bool repositionNow;
}
