/*
 * Removes a tower bonus pickup when it is taken. DestroyBonus strips its collider and rigidbody
 * and hides its mesh so it can no longer be hit. It then destroys the object at once or, with
 * useEffect, plays the hit effect and then the destroy effect before removing both.
 */
using UnityEngine;
using System.Collections; 

public enum TowerBonusType {Gold,Explosion ,SlowTower, Shield, ObstacleReduce,Lightning}

public class TowerBonus : MonoBehaviour {

    public TowerBonusType type;
	public ParticleSystem hitEffect;
	public ParticleSystem destroyEffect;
	public bool useEffect = true;
	Collider collider;Rigidbody rBody; MeshRenderer mRenderer; 

	void Awake(){
		mRenderer = GetComponent<MeshRenderer> ();
		collider = GetComponent<Collider>();
		rBody = GetComponent<Rigidbody> ();
	}

	public void DestroyBonus(){

		Destroy (collider);
		Destroy (rBody);
		mRenderer.enabled = false;
		if(useEffect)
		    StartCoroutine (PlayEffect ());
		else
			Destroy (gameObject);
	}

	IEnumerator PlayEffect(){
		hitEffect.gameObject.SetActive (true);
		yield return new WaitForSeconds (hitEffect.duration);
		// The destroy effect is unparented here, so its own object is destroyed separately below.
		destroyEffect.transform.parent = null;
		destroyEffect.gameObject.SetActive(true);
		yield return new WaitForSeconds (destroyEffect.duration);

		hitEffect.gameObject.SetActive (false);
		destroyEffect.gameObject.SetActive(false);

		Destroy (destroyEffect.gameObject);
		Destroy (this.gameObject);
	}

}
