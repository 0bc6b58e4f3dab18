/*
 * Gates knife throwing with a one-shot flag. ThrowKnife spawns a knife only while canThrow is set,
 * then clears it. The Update timer sets it again every throwDelay seconds while a round runs and
 * knives remain. GameController and Tower events start and stop rounds, pause throwing and resume
 * it after knives are added.
 */
using UnityEngine;

public class KnifeThrower : MonoBehaviour
{
    public static KnifeThrower Instance;
    public KnifeSettings knifeSettings;
    public GameObject knifePrefab;
    public bool canThrow;
    public float throwDelay = 0.25f;

    GameObject knifeObject;
    float delayTimer = 0;
    bool gameStarted;

    GameController gc;

    private void OnEnable()
    {
        // Each handler added here is removed in OnDisable, because the events are static and would
        // otherwise keep calling into this object after it is gone.
        Tower.OnTowerSpawned += StartGame;
        Tower.OnBossAppearEvent += StopThrow;
        GameController.OnGameEnd += StopGame;
        GameController.OnGamePause += StopThrow;
        GameController.OnGameUnPause += StartThrow;
        GameController.OnKnifesAdd += StartGame;
        GameController.OnKnifesRanOut += StopThrow;
    }

    private void OnDisable()
    {
        Tower.OnTowerSpawned -= StartGame;
        Tower.OnBossAppearEvent -= StopThrow;
        GameController.OnGameEnd -= StopGame;
        GameController.OnGamePause -= StopThrow;
        GameController.OnGameUnPause -= StartThrow;
        GameController.OnKnifesAdd -= StartGame;
        GameController.OnKnifesRanOut -= StopThrow;
    }

    private void Awake()
    {
        Instance = this;
        // Throwing stays shut until a tower spawns or knives are added.
        StopThrow();
    }

    private void Start()
    {
        gc = GameController.Instance;
    }

    void Update()
    {
        UpdateThrowDelayTimer();        
    }

    void UpdateThrowDelayTimer()
    {
        if(gameStarted)
        {
            delayTimer += Time.deltaTime;
            // Example: with throwDelay 0.25 at 60 frames per second, about 15 frames pass between
            // re-arms, and a throw attempted in between finds canThrow false.
            if (delayTimer >= throwDelay)
            {
                delayTimer = 0;
                // Re-arms throwing after each delay while knives are left; a pause stops the timer.
                if (gc == null || gc.knifeCount > 0)
                {
                    StartThrow();
                }
            }
        }
    }

    public void ThrowKnife()
    {
        if (canThrow)
        {                                      //value 'Quaternion.identity' prevent unity error about key frame align when spawn some knives.           
            knifeObject = Instantiate(knifePrefab, transform.position, Quaternion.identity);
            var knife = knifeObject.GetComponent<Knife>();
            knife.layerMask = knifeSettings.layerMask;
            knife.speed = knifeSettings.speed;
            knife.bounceSpeed = knifeSettings.bounceSpeed;
            if (gc != null)
            {
                // Spends one knife. If that empties the count, OnKnifesRanOut clears canThrow and
                // the count check in the timer keeps it cleared. Without a GameController, knives
                // are not counted.
                gc.UpdateKnifeCounter(-1);
            }

            StopThrow();
        }
    }

    /// <summary>
    /// Handles a tower spawn and a knife refill alike: the timer runs again and a throw is allowed
    /// at once.
    /// </summary>
    void StartGame()
    {
        gameStarted = true;
        StartThrow();
    }

    void StopGame()
    {
        gameStarted = false;
        StopThrow();
    }

    void StartThrow()
    {
        canThrow = true;
    }

    void StopThrow()
    {
        canThrow = false;
    }
}
