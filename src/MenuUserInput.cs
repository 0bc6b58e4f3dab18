/*
 * Rotates a menu object by horizontal mouse drag, and switches to a steady automatic spin after a
 * pause in input.
 */
using System.Collections;
using UnityEngine;

public class MenuUserInput : MonoBehaviour
{
    public Transform objectToRotate;
    public Vector3 rotateVector = new Vector3(0, 1, 0);
    public float userRotationSpeed = 100;
    public float delayBeforeAutorotate = 2;
    public float autoRotationSpeed = 100;

    public bool autorotate;
    bool delayStarted;
    float userInputX;
    float rotationValue;

    private void Start()
    {

    }

    private void Update()
    {
        userInputX = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxisRaw("Mouse X");

        // While the axis reads zero, a new delay coroutine starts each frame, and the first to
        // finish turns autorotate on. Input stops all of them by name and hands control back to
        // the user.
        if (userInputX != 0) //stop autorotate
        {
            if (delayStarted)
            {
                delayStarted = false;
                autorotate = false;
                StopCoroutine("StartAutorotateDelay");
            }
        }
        else // start autorotate
        {
            StartCoroutine("StartAutorotateDelay");
        }

        if (autorotate)
        {
            // Example: autoRotationSpeed 100 at 50 frames per second turns 2 degrees a frame, or
            // 100 degrees a second, about rotateVector.
            rotationValue = autoRotationSpeed * Time.deltaTime;
        }
        else
        {
            rotationValue = userInputX * userRotationSpeed * Time.deltaTime;
        }

        objectToRotate.Rotate(rotateVector, rotationValue);
    }
         
    IEnumerator StartAutorotateDelay()
    {
        delayStarted = true;
        yield return new WaitForSeconds(delayBeforeAutorotate);
        autorotate = true;
    }
}
