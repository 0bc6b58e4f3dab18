// Plain stand-in for NGUI, written for this project from how the game calls it.
using UnityEngine;

public class UI2DSprite : MonoBehaviour
{
    public Sprite sprite2D;

    [SerializeField] float mFillAmount = 1f;

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }
}
