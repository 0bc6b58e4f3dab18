/*
 * Spins a tower part around rotationVector and periodically reverses direction with an eased
 * slowdown and speed-up. StartChange reschedules itself with Invoke every changeTime seconds and
 * sets changeSide. Update turns that flag into a change phase, in which ChangeSide drives
 * currentRotateSpeed down along curveDown, flips rotateSide, then brings it back up along curveUp.
 * Rotation only happens while rotate is true, but the change timer keeps running.
 */
using UnityEngine;

public class TowerRotator : MonoBehaviour {

    public bool custom;
    public RotateSettings rotateSettings;
    public Bools bools;
    

    /// <summary>
    /// The default spins around the world-up y axis.
    /// </summary>
    public Vector3 rotationVector = new Vector3 (0f, 1f, 0f);
    float phaseStartTime;
    public bool rotate;
    float totalRotationSpeed;

    void Start()
    {
        StartChange ();
    }

    void Update()
    {
        if (rotate) {
            #region base rotation part
            // A pending change starts a phase: the clock restarts and curveDown is followed first.
            if (bools.changeSide) {
				phaseStartTime = Time.time;
				bools.changeSide = false;
				bools.smoothFlag = true;
				bools.isChanging = true;
			}
			if (bools.isChanging) {
				ChangeSide ();
			} 

		    // Example: side -1, current 1, speed 100, multiplier 1 and slowdown 0.5 give -50
		    // degrees per second.
		    totalRotationSpeed = rotateSettings.rotateSide * rotateSettings.currentRotateSpeed * rotateSettings.rotateSpeed * 
			    rotateSettings.speedMultiplier * (1 - rotateSettings.slowdownFactor);

		    transform.Rotate (rotationVector, totalRotationSpeed * Time.deltaTime);
            #endregion 
        }
    }

    /// <summary>
    /// changeTime is read on each call, so values from SetSettings apply at the next reschedule;
    /// custom mode replaces it with a random interval.
    /// </summary>
    public void StartChange()
    {
        bools.changeSide = true;

        if (custom)
        {
            rotateSettings.changeTime = UnityEngine.Random.Range(rotateSettings.ChangeTimeRange.min, rotateSettings.ChangeTimeRange.max); // время между сменой направлениями
        }

        Invoke("StartChange", rotateSettings.changeTime);
    }

    public void ChangeSide()
    {
        // Once the down curve falls to 0.01 or below, the side flips and the clock restarts for
        // the up curve, which ends the phase at 0.99 or above.
        if (bools.smoothFlag && rotateSettings.curveDown.Evaluate(Time.time - phaseStartTime) <= 0.01f)
        {
            bools.smoothFlag = false;
            phaseStartTime = Time.time;
            if (custom)
                rotateSettings.rotateSpeed = UnityEngine.Random.Range(rotateSettings.SpeedRange.min, rotateSettings.SpeedRange.max);

            // Only 1 and -1 swap; any other side value is left as it is.
            switch (rotateSettings.rotateSide)
            {
                case 1:
                    rotateSettings.rotateSide = -1;
                    break;
                case -1:
                    rotateSettings.rotateSide = 1;
                    break;
            }
        }
        if (!bools.smoothFlag && rotateSettings.curveUp.Evaluate(Time.time - phaseStartTime) >= 0.99f)
        {
            bools.isChanging = false;
        }
        if (bools.smoothFlag == true)
        {
            rotateSettings.currentRotateSpeed = rotateSettings.curveDown.Evaluate(Time.time - phaseStartTime);
        }
        else
        {
            rotateSettings.currentRotateSpeed = rotateSettings.curveUp.Evaluate(Time.time - phaseStartTime);
        }
    }


    // set new custom settings
    public void SetSettings(RotationSettings settings){
        rotateSettings.rotateSide = settings.RotateDirection;
        rotateSettings.rotateSpeed = settings.GetRotationSpeed;
        // The interval shrinks as speed rises, e.g. 10 tick seconds at speed 50 gives 0.2 seconds.
        rotateSettings.changeTime = settings.changeTickSeconds / rotateSettings.rotateSpeed;
        rotateSettings.changeSpeedChance = settings.speedChangeChance;
        rotateSettings.changeDirectionChance = settings.directionChangeChance;
    }

    // make True for manipulating rotation
    public void EnableRotate(){
        rotate = true;
    }

    public void DisableRotate(){
        rotate = false;
    }

    /// <summary>
    /// A factor of 0 keeps full speed and 0.5 halves it, through the (1 - slowdownFactor) term in
    /// Update.
    /// </summary>
    public void SetSlowdownFactor(float factorValue){
        rotateSettings.slowdownFactor = factorValue;
    }
    }

/// <summary>
/// Flags that carry a pending direction change from StartChange through Update into ChangeSide.
/// </summary>
[System.Serializable]
public class Bools{
    // флаг смены направления
    public bool changeSide;
    // флаг для плавного перехода (анимации)
    public bool smoothFlag;
    // флаг перехода
    public bool isChanging;
}

[System.Serializable]
	public class RotateSettings{
	// Анимация when towerpart start changing side
    public AnimationCurve curveUp;
    // Анимация when towerpart change side
    public AnimationCurve curveDown;

	public float speedMultiplier = 1; // use for slowdown
    // скорость вращения
    public float rotateSpeed;
    // направление вращения (левая или правая сторона)
    public int rotateSide = 1;
    // текущая скорость вращения
    public float currentRotateSpeed = 1f;
    // время между сменой направления
    public float changeTime;

	public RangeBetweenTwoValues ChangeTimeRange;
	public RangeBetweenTwoValues SpeedRange;

	// Вероятность смены скорости
	public float changeSpeedChance;
	// Вероятность смены направления
	public float changeDirectionChance;

	public float slowdownFactor;

}
