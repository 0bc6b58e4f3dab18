// Plain stand-in for NGUI, written for this project from how the game calls it.
using UnityEngine;

public class TweenFill : UITweener
{
    public float from = 1f;
    public float to = 0f;

    protected override void OnUpdate(float factor)
    {
        UI2DSprite sprite = GetComponent<UI2DSprite>();
        if (sprite != null)
            sprite.fillAmount = Mathf.Lerp(from, to, factor);
    }
}
