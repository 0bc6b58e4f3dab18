/*
 * Moves one thrown knife and resolves what it hits. A knife pushed forward on Start that strikes a
 * tower part sticks to it, costs the part a life, gives up its Rigidbody and script, and collects
 * a bonus within reach. Hitting anything else sends it flying off and reports a failed throw to
 * GameController. SetAsObstacle instead turns a knife into a still obstacle showing the player's
 * skin.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class Knife : MonoBehaviour
{
    [HideInInspector] public LayerMask layerMask;
    public LayerMask bonusLayerMask;
    [HideInInspector] public float speed;
    [HideInInspector] public float bounceSpeed;
    public float throwForce = 5000;
    public float raycastDistance = 1.2f;
    public bool canMove = true;
    /// <summary>
    /// Holds one skin object per knife index; SetKnife shows only the entry at the chosen index.
    /// </summary>
    public List<GameObject> knivesList = new List<GameObject>();
    Rigidbody rBody;
    RaycastHit hit;
    int currentSkinIndex;
    GameController gc;
    TowerPart towerScript;
    Vector3 moveVector = Vector3.forward;
    Collider[] hitColliders;

    private void Awake()
    {
        rBody = GetComponent<Rigidbody>();
    }

    private void Start()
    {
        gc = GameController.Instance;

        SetKnife(GameSettings.playerKnife);

        // With canMove off, the knife spawns without being thrown.
        if (canMove)
        {
            rBody.AddForce(Vector3.forward * throwForce);
        }

    }

    public void SetKnife(int index)
    {
        // Hides the previously shown skin first; currentSkinIndex starts at 0, so the first call
        // hides entry 0.
        knivesList[currentSkinIndex].SetActive(false);
        currentSkinIndex = index;
        knivesList[currentSkinIndex].SetActive(true);
    }

    void TowerHit(Transform hittedTarget)
    {
        SoundManager.Instance.PlayTowerHit();

        towerScript = hittedTarget.GetComponentInParent<TowerPart>();
        towerScript.UpdateNewObstaclePosition(transform);
        towerScript.AddObstacle(gameObject);
        // Decrementing before CheckAlive lets the part react once its lives run out.
        towerScript.lifeCount--;
        towerScript.CheckAlive();
        // Parenting makes the stuck knife turn with the tower part.
        transform.parent = towerScript.transform;

        // Destroy is deferred to the end of the frame, so the bonus check below still runs after
        // the component is queued for removal.
        DeactivateKnife();

        CheckBonusesInRange();
    }

    private void CheckBonusesInRange()
    {
        // Only the first collider found is used, so several bonuses in range still give one pickup
        // per hit.
        hitColliders = Physics.OverlapSphere(transform.position, raycastDistance, bonusLayerMask);
        if (hitColliders.Length > 0 && gc != null)
        {
            hitColliders[0].transform.GetComponent<TowerBonus>().DestroyBonus();
            gc.BonusHit(hitColliders[0].transform.GetComponent<TowerBonus>());
        }
    }

    public void OtherHit(string tag)
    {
        if (tag == "Knife")
        {
            SoundManager.Instance.PlayKnifeHit();
        }
        else if (tag == "Wall")
        {
            SoundManager.Instance.PlayWallHit();
        }


        DestroyKnife();
    }

    public void SetAsObstacle()
    {
        SetKnife(GameSettings.playerKnife);
        DeactivateKnife();
    }

    private void DeactivateKnife()
    {
        canMove = false;
        rBody.isKinematic = true;
        Destroy(rBody);
        Destroy(this);
    }

    public void DestroyKnife()
    {
        MyDebug.Log("DestroyKnife");
        canMove = false;
        transform.parent = null;

        // The velocity points back toward the thrower (z of -1), upward (y from 0.6 to 1) and
        // randomly sideways, all scaled by bounceSpeed. The object is removed 5 seconds later.
        gameObject.GetComponent<Rigidbody>().velocity = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(0.6f, 1f), -1f) * bounceSpeed;
        gameObject.GetComponent<Rigidbody>().AddTorque(new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)) * bounceSpeed);
        Destroy(gameObject, 5);
    }

    private void OnCollisionEnter(Collision col)
    {
        // A knife that has already stuck or bounced away has had its throw counted.
        if (!canMove)
        {
            return;
        }

        if (col.transform.CompareTag("Tower"))
        {
            towerScript = col.transform.GetComponentInParent<TowerPart>();
            TowerHit(col.transform);
        }
        else
        {
            // Any hit that is not on a tower plays its sound, bounces away and counts as a failed
            // throw.
            OtherHit(col.gameObject.tag);

            if (gc != null)
            {
                gc.KnifeFail();
            }
        }
    }
}
