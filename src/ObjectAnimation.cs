/*
 * Scales the object by an animation curve for one second after each enable, then invokes OnFinish.
 */
using UnityEngine;
using UnityEngine.Events;

public class ObjectAnimation : MonoBehaviour
{
    public AnimationCurve curve; 
    public bool startOnEnable;
    [Range(0,100)]
    public float speed;

    public UnityEvent OnFinish;

    float startTime;
    bool isPlaying;
    Vector3 startScale;
  
    void OnEnable()
    {
        isPlaying = true;
        startTime = Time.time;
        startScale = transform.localScale;
    }

    void Start()
    {

    }
    
    void Update()
    {
        if (isPlaying)
        {
            // speed sets how much of the curve one second covers; with speed 2 the curve is read
            // from 0 to 2. The result multiplies the scale saved on enable.
            transform.localScale = curve.Evaluate((Time.time - startTime) * speed) * startScale;
        }

        // The end comes after one second of game time, whatever the speed.
        if (isPlaying && Time.time-startTime>1)
        {
            isPlaying = false;

            if (OnFinish != null)
            {
                OnFinish.Invoke();
            }
        }
    }
}
