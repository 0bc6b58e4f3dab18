/*
 * Rotation settings read through properties. Each GetRotationSpeed read rolls a new whole-number
 * speed, and each RotateDirection read settles a Random start direction by a fresh draw.
 */
using UnityEngine;

[System.Serializable]
public class RotationSettings
{
    [SerializeField] private RangeBetweenTwoValues rotationSpeedRange;

    [SerializeField] private TowerPartRotateDirection startRotateDirection = TowerPartRotateDirection.Left;

    public float directionChangeChance = 30;
    public float speedChangeChance = 30;

    public float changeTickSeconds = 15;

    public int GetRotationSpeed
    {
        get
        {
            // Always return random value between range
            return  (int) UnityEngine.Random.Range(rotationSpeedRange.min, rotationSpeedRange.max + 1);
        }
    }

    public int RotateDirection
    {
        get
        {
            if (startRotateDirection == TowerPartRotateDirection.Random)
            {
                // The integer draw gives 0 to 99 and only 51 to 99 pass, so Left comes up 49 times
                // in 100 and Right 51.
                if (UnityEngine.Random.Range(0, 100) > 50)
                {
                    return (int) TowerPartRotateDirection.Left;
                }

                return (int) TowerPartRotateDirection.Right;
            }

            return (int) startRotateDirection;
        }
    }
}
