/*
 * Represents one ring of the tower. InitPart stores its index, boss flag, speed and target
 * position. SetSettings then takes hit count, obstacle count and size from a TowerPartSettings,
 * widens the ring, spawns knife obstacles around it and picks a random skin. Knives and bonuses
 * sit on a circle around the centre whose radius grows with the ring's x scale, while Update
 * slides the ring toward bufVector. Once lifeCount is zero or below, CheckAlive raises CrashPart,
 * and Crash removes the ring from Tower.Instance's part list, flings its pieces apart and destroys
 * it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TowerPart : MonoBehaviour {

	[HeaderAttribute("Tower Part Settings")]
	public bool isBoss;
	public int bossType;
	/// <summary>
	/// The inspector range only limits editing; SetSettings overwrites lifeCount with the hit count
	/// from the settings.
	/// </summary>
	[Range(3,8)]
	public int lifeCount;
	[Range(0,10)]
	public int spawnedKnifesCount;
	public Material[] towerNormalSkins;
	public Material[] towerBossSkins;

	[HeaderAttribute("Workflow Settings")]
	public int index;
	/// <summary>
	/// Target position that Update moves the ring toward; UpdateProperties recomputes only its y.
	/// </summary>
	public Vector3 bufVector;
	public bool isMoving;
	public float speed;
	/// <summary>
	/// Each piece takes the chosen skin and is thrown apart by Blow, so each needs a Renderer and a
	/// MeshCollider, and each of its children needs a BoxCollider.
	/// </summary>
	public GameObject[] parts;
	public BlowSettings blowSettings;

	public delegate void CrashEvent();
	public event CrashEvent CrashPart;

    public TowerRotator towerRotator;
	GameObject knifePrefab;
	TowerPartSettings currentSettings;
	Material currentMaterial;
	Vector3 tmpScale;
	GameObject tmpObstacle;
	/// <summary>
	/// Holds the knives spawned by UpdateObstacles or passed to AddObstacle; bonuses from
	/// SpawnBonus are not added.
	/// </summary>
	List<GameObject> obstacles = new List<GameObject>();

	public LayerMask layerMask;
	Collider[] hitColliders;
	public float bonusChancePercent = 10f;


	/// <summary>
	/// Crash is subscribed here, so it is what CheckAlive ends up running.
	/// </summary>
	void OnEnable(){
		CrashPart += Crash;
	}

	void Start ()
	{
		towerRotator = GetComponent<TowerRotator> ();
	}

	public void InitPart(int newIndex, bool isBoss, int bossType, float _speed, Vector3 position = default(Vector3), bool _isMoving = false){
		this.isBoss = isBoss;
		this.bossType = bossType;
		index = newIndex;
		bufVector = position;
		isMoving = _isMoving;
		speed = _speed;
	}

	#region scale and skin part
	/// <summary>
	/// Scaling happens before obstacles are spawned, so the spawn radius uses the widened scale.
	/// </summary>
	public void SetSettings(TowerPartSettings settings){
		currentSettings = settings;
		// set lifeCount
		lifeCount = currentSettings.GetHitsCount;
		// set random obstacles 
		spawnedKnifesCount = currentSettings.GetObstaclesCount;
		// scale part
		ScalePart (currentSettings.GetSizeOffset);
		// update obstacles
		UpdateObstacles(spawnedKnifesCount);

		ApplySkin ();
	}

	/// <summary>
	/// Both skin arrays need at least one material, because an index is drawn from the chosen
	/// array.
	/// </summary>
	void ApplySkin(){
		if (isBoss) {
			// set boss skin
			currentMaterial = towerBossSkins [UnityEngine.Random.Range(0,towerBossSkins.Length)];
		} else {
			// set default skin
			currentMaterial = towerNormalSkins [UnityEngine.Random.Range(0,towerNormalSkins.Length)];
		}

		foreach (GameObject curPart in parts) {
			curPart.GetComponent<Renderer> ().material = currentMaterial;
		}
	}

	/// <summary>
	/// Only width and depth grow, e.g. scale (1, 1, 1) with size 0.2 becomes (1.2, 1, 1.2).
	/// </summary>
	void ScalePart(float size){
		tmpScale = transform.localScale;
		tmpScale.x += size;
		tmpScale.z += size;
		transform.localScale = tmpScale;
	}

	/// <summary>
	/// With x scale 1 the knives sit at radius 2.5. Each knife is turned so its forward axis points
	/// at the ring centre, then parented so it moves with the ring.
	/// </summary>
	void UpdateObstacles(int itemsCount)
	{
		Vector3 currentPos = transform.position;
		knifePrefab = KnifeThrower.Instance.knifePrefab;
		for (int i = 0; i < itemsCount; i++) {
			Vector3 randomPosition = RandomCircle(currentPos, transform.localScale.x * 2 + 0.5f);
			Quaternion rotation = Quaternion.FromToRotation(Vector3.forward, currentPos - randomPosition);
			tmpObstacle = Instantiate (knifePrefab, randomPosition, rotation);
			tmpObstacle.transform.parent = transform;
			AddObstacle (tmpObstacle);
			tmpObstacle.GetComponent<Knife> ().SetAsObstacle ();
		}
	}

	public  void AddObstacle(GameObject newObstacle){
		obstacles.Add (newObstacle);
	}

	/// <summary>
	/// Half the count, rounded down, is removed at random; e.g. 5 knives lose 2 and keep 3, while
	/// one knife or none is left untouched.
	/// </summary>
	public  void ReduceObstaclesByHalf(){
		if (obstacles.Count > 1) {
			int tmpIndex;
			int removeCount = obstacles.Count / 2;
			for (int i = 0; i < removeCount; i++) {
				tmpIndex = UnityEngine.Random.Range (0, obstacles.Count);
				// A stuck knife has lost its Knife script and Rigidbody (Knife.DeactivateKnife), so it is
				// given a body to fall by and is removed after 5 seconds.
				obstacles [tmpIndex].transform.parent = null;
				obstacles [tmpIndex].AddComponent<Rigidbody> ();
				Destroy (obstacles [tmpIndex], 5);
				obstacles.RemoveAt (tmpIndex);
			}
		}
	}

    /// <summary>
    /// Bonuses use a tighter radius than knives (2.1 at x scale 1), are moved away from nearby
    /// colliders, and are not tracked in obstacles.
    /// </summary>
    public void SpawnBonus(GameObject bonusPrefab)
    {
        Vector3 currentPos = transform.position;

        Vector3 randomPosition = RandomCircle(currentPos, transform.localScale.x * 2 + 0.1f);

        randomPosition = CheckNearObjects (randomPosition);

        Quaternion rotation = Quaternion.FromToRotation(Vector3.forward, currentPos - randomPosition);
        tmpObstacle = Instantiate(bonusPrefab, randomPosition, rotation);
        tmpObstacle.transform.parent = transform;
    }

	/// <summary>
	/// If the first point overlaps something within 0.15, up to 10 new points are tried against a
	/// 0.25 radius. When every retry is blocked, the last point is returned anyway.
	/// </summary>
	Vector3 CheckNearObjects(Vector3 pos){
		int attempt = 10;
		hitColliders = Physics.OverlapSphere( pos, 0.15f, layerMask) ;
		if (hitColliders.Length > 0) {
			for(int i = 0; i < attempt; i++){
				pos = RandomCircle (transform.position, transform.localScale.x * 2 + 0.1f);
				hitColliders = Physics.OverlapSphere( pos, 0.25f, layerMask) ;
				if (hitColliders.Length == 0) {
					return pos;
				}
			}
		} 
		return pos;
	}

	/// <summary>
	/// The angle is picked uniformly in degrees; e.g. 90 gives x = centre.x + radius and z =
	/// centre.z, at the centre's height.
	/// </summary>
	Vector3 RandomCircle(Vector3 center, float radius){
		float ang = UnityEngine.Random.value * 360;
        Vector3 pos;
        pos.x = center.x + radius * Mathf.Sin(ang * Mathf.Deg2Rad);
        pos.y = center.y;
        pos.z = center.z + radius * Mathf.Cos(ang * Mathf.Deg2Rad);
        return pos;
	}

	/// <summary>
	/// The minus signs place angle 0 at centre.z - radius, straight along the negative z side.
	/// </summary>
	Vector3 Circle(Vector3 center, float angle, float radius){
		Vector3 pos;
		pos.x = center.x - radius * Mathf.Sin(angle * Mathf.Deg2Rad);
		pos.y = center.y;
		pos.z = center.z - radius * Mathf.Cos(angle * Mathf.Deg2Rad);
		return pos;
	}

	/// <summary>
	/// Moves the given transform to the fixed angle-0 point at the knife radius, facing the ring
	/// centre.
	/// </summary>
	public void UpdateNewObstaclePosition(Transform newObstacle)
	{
		Vector3 currentPos = transform.position;
		Vector3 position = Circle(currentPos, 0, transform.localScale.x * 2 + 0.5f);
		Quaternion rotation = Quaternion.FromToRotation(Vector3.forward, currentPos - position);
        newObstacle.position = position;
        newObstacle.rotation = rotation;

	}

	/// <summary>
	/// Returns the z Euler angle of the rotation that turns the up axis toward the from-to
	/// direction.
	/// </summary>
	public static float CalculateAngle(Vector3 from, Vector3 to)
    {
		return Quaternion.FromToRotation(Vector3.up, to - from).eulerAngles.z;
    }
	#endregion 

	#region destruction part

	/// <summary>
	/// Nothing happens if no handler is subscribed.
	/// </summary>
	public void CheckAlive(){
		if (lifeCount <= 0) {
			if(CrashPart != null)
			CrashPart ();
		}
	}

	/// <summary>
	/// The ring is detached and removed from the tower's list before Blow, so Blow pushes the
	/// pieces away from the ring's own position.
	/// </summary>
	void Crash(){
		SoundManager.Instance.PlayRingBrake ();
		transform.parent = null;
		Tower.Instance.towerProperties.towerParts.Remove(this); // remove part from the tower.
		Blow();
		Destroy (this.gameObject);
	}
	#endregion 

	#region workflow mechanic
	/// <summary>
	/// The equality check uses Unity's approximate Vector3 comparison. MoveTowards advances speed
	/// units per frame, not scaled by deltaTime.
	/// </summary>
	public void Update(){
		// stop the mobemnt when the tower changing the size.
		if(transform.position == bufVector)
			isMoving = false;
		 
		if (isMoving) {
			transform.position = Vector3.MoveTowards (transform.position, bufVector, speed);
		}
	}
	#endregion 

	#region effect mechanic
	//Explode layers after blowing
	void Blow(){
		// Each piece gets a rigidbody and is detached with its colliders off, then destroyed after
		// 5 seconds. It is pushed by its offset from the ring centre times throwSpeed and spun by
		// a random torque.
		for (int i = 0; i < parts.Length; i++) {
			Rigidbody rig = parts [i].AddComponent<Rigidbody> ();
			parts[i].transform.parent = null;
			parts [i].GetComponent<MeshCollider> ().enabled = false;
			for (int j = 0; j < parts [i].transform.childCount; j++) {
				parts [i].transform.GetChild (j).GetComponent<BoxCollider> ().enabled = false;
			}
			Destroy (parts [i], 5);

			rig.AddForce ((parts[i].transform.position - transform.position) * blowSettings.throwSpeed);
			rig.AddTorque (new Vector3(UnityEngine.Random.Range(-1f,1f), UnityEngine.Random.Range(-1f,1f), UnityEngine.Random.Range(-1f,1f)) * blowSettings.rotationSpeed);
		}
	}
		
	/// <summary>
	/// The index is counted from the top; e.g. with 4 children and a match at list slot 1 it
	/// returns 2, and -1 means no match.
	/// </summary>
	int FindIndex(GameObject child, GameObject parent){

		for (int i = 0; i < parent.transform.childCount; i++) {
			if (Tower.Instance.towerProperties.towerParts [i].gameObject == child) {
				return parent.transform.childCount - 1 - i;
			}
		}
		return -1;
	}

	public void UpdateProperties(){

		// The target height is the tower's y plus the part's index times spawnHeightInterval, e.g.
		// 10 + 2 × 0.5 = 11.
		bufVector.y = Tower.Instance.gameObject.transform.position.y + FindIndex (gameObject, transform.parent.gameObject) * Tower.Instance.towerProperties.spawnHeightInterval;

	}
	#endregion 
}


[System.Serializable]
public class BlowSettings{
	public float throwSpeed;
	public float rotationSpeed;
}

public enum TowerPartRotateDirection{Left = - 1, Right = 1, Random = 0}
