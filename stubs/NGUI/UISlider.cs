// Plain stand-in for NGUI, written for this project from how the game calls it.
using UnityEngine;

public class UISlider : MonoBehaviour
{
    public int numberOfSteps;

    [SerializeField] float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set { mValue = Mathf.Clamp01(value); }
    }

    public void Set(float value, bool notify)
    {
        this.value = value;
    }
}
