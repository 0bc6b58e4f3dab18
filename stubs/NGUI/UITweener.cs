// Plain stand-in for NGUI, written for this project from how the game calls it.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public bool ignoreTimeScale = true;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private float factor;

    void Update()
    {
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        // Unlike NGUI's tweener, the factor moves linearly here, with no animation curve, delay or
        // loop style.
        factor = duration > 0f ? Mathf.Clamp01(factor + delta / duration) : 1f;
        OnUpdate(factor);

        if (factor >= 1f)
        {
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
    }

    protected abstract void OnUpdate(float factor);

    public void ResetToBeginning()
    {
        factor = 0f;
        OnUpdate(0f);
    }

    public void PlayForward()
    {
        enabled = true;
    }
}
