/*
 * Moves and steers the ball during a run. It waits for the first horizontal touch input, then
 * starts the effects, tells GameManager the game has begun and grants a two-second grace period
 * against hits. While the ball is alive, each frame pushes the ball holder forward, turns the
 * cylinder by the touch direction and bends the particle force. PlayerHitController ends the run
 * through playerHit or levelIsCompleted, and Continue, PusePlayer and ResumPlayer switch the alive
 * state from outside. The rotation speed grows with the saved level at start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Utility;
using System.Collections;

public class PlayerController : MonoBehaviour {

    public static PlayerController instance;
    [SerializeField]
    private AutoMoveAndRotate rotation;
    [SerializeField]
    private ParticleSystem trailEffect;
    [SerializeField]
    private ParticleSystem moveEffect;
    [SerializeField]
    private ParticleSystem speedEffect;
    [SerializeField]
    private Slider rotator; 
    [SerializeField]
    private Transform holderBall;
    [SerializeField]
    private GameObject holderCylander;

    [SerializeField]
    private float playerSpeed;
    [SerializeField]
    private float playerRotationSpeed;

    [SerializeField]
    private ParticleSystem moveParticle;
  
    private bool isAlive;
    /// <summary>
    /// Stops touch input from starting a new run after a hit or a pause; OnEnable and ResumPlayer
    /// clear it.
    /// </summary>
    private bool gameIsOver = false;
    private ParticleSystem.Particle[] particleArray;
    private Renderer renderer;
    private bool startNoHitTime;
    private float backToNormalTime;
    private float nextRenderTime;
    void Awake()
    {
         gameIsOver = false;
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
        // A buffer of 1000 slots, filled once from moveParticle on wake.
        particleArray = new ParticleSystem.Particle[1000];
        moveParticle.GetParticles(particleArray);
    }
    // Use this for initialization
    void Start () {
        rotation.enabled = false;
        moveEffect.Stop();
        trailEffect.Stop();
        ParticleSystem.MainModule speedMain = speedEffect.main;
        speedMain.simulationSpeed = 0.2f;
        float startSpeedIncrement = 0;
        // Adds 0.04 per level below level 50 and a flat 2 from then on: level 25 adds 1.0, and
        // level 50 would give 2 either way.
        if (DataBase.LoadDataBase.Level < 50)
        {
            startSpeedIncrement = DataBase.LoadDataBase.Level * 0.04f;
        }
        else
        {
            startSpeedIncrement = 2;
        }
       playerRotationSpeed+=startSpeedIncrement;
    }

    private void OnEnable()
    {
        gameIsOver = false;
    }

    // Update is called once per frame
    void Update () {
        if (isAlive)
        {
            Vector3 target = new Vector3(holderBall.position.x, holderBall.position.y, holderBall.position.z + playerSpeed);
            // Lerping toward a point playerSpeed ahead moves the holder by playerSpeed × deltaTime
            // × 3 each frame, so a speed of 10 at 60 fps gives 0.5 units per frame. Lerp clamps t
            // at 1, so one step never exceeds playerSpeed.
            holderBall.position = Vector3.Lerp(holderBall.position, target, Time.deltaTime*3);
            float rotValue = TouchInPut.instance.direction.x *playerRotationSpeed;
            // The turn is applied per frame and not scaled by deltaTime, so the spin rate follows
            // the frame rate.
            holderCylander.transform.eulerAngles = new Vector3(0,0, holderCylander.transform.eulerAngles.z - rotValue);
            ParticleSystem.ForceOverLifetimeModule moveForce = moveParticle.forceOverLifetime;
            // The particle force pushes against the horizontal input and pulls down by half the
            // input's size.
            moveForce.xMultiplier = TouchInPut.instance.direction.x *-1;
            moveForce.yMultiplier =Mathf.Abs( TouchInPut.instance.direction.x)*-0.5f;
            // Two-second grace period: the ball blinks every 0.2 seconds until backToNormalTime.
            if (startNoHitTime)
            {
                if (backToNormalTime < Time.time)
                {
                    PlayerHitController.instance.SetPlayerUnHitable(false);
                    renderer.enabled = true;
                    startNoHitTime = false;
                }
                else
                {
                    if (nextRenderTime < Time.time)
                    {
                        nextRenderTime = Time.time + 0.2f;
                        renderer.enabled = !renderer.enabled;
                    }
                }
            }
        }
        else
        {
            // Any non-zero horizontal input starts the run, unless a hit or a pause has set
            // gameIsOver.
            if (TouchInPut.instance.direction.x != 0 && !gameIsOver)
            {
                rotation.enabled = true;
                isAlive = true;
                moveEffect.Play();
                trailEffect.Play();
                ParticleSystem.MainModule speedMain = speedEffect.main;
                speedMain.simulationSpeed = 1;
                GameManager.instance.GameStart(transform.position);
                startNoHitTime = true;
                backToNormalTime = Time.time + 2f;
                PlayerHitController.instance.SetPlayerUnHitable(true);
                // The chosen ball's renderer, handed over by MainMenu.GameStarted, blinks.
                renderer = PlayerHitController.instance.renderer;
            }
        }
	}
    public void playerHit()
    {
        // Guarded by isAlive, so several hits in one run report game over to GameManager only
        // once.
        if (isAlive)
        {
            rotation.enabled = false;
            Debug.Log("Player hit on controller");
            isAlive = false;
            gameIsOver = true;
            moveEffect.Stop();
            trailEffect.Stop();
            ParticleSystem.MainModule speedMain = speedEffect.main;
            speedMain.simulationSpeed = 0.2f;
            GameManager.instance.GameOver(transform.position,false);
        }
    }
    public void levelIsCompleted()
    {
        // Only stops the auto-rotation; isAlive is left as it is here.
        rotation.enabled = false;
       

        GameManager.instance.GameEnd(transform.position);
    }

    public void setCylander(GameObject cylander)
    {
        holderCylander = cylander;
    }
    public void setSpeed(float speed)
    {
        playerSpeed = speed;
    }

    public void Continue()
    {
        // Sets isAlive without clearing gameIsOver, which only the start branch reads; the
        // particles restart half a second later.
        isAlive = true;
        if (rotation != null)
        {
            rotation.enabled = true;
        }
        StartCoroutine(EnableParticles());
    }

    public void PusePlayer()
    {
        isAlive = false;
        gameIsOver = true;
    }
    public void ResumPlayer()
    {
        isAlive = true;
        gameIsOver = false;
    }

    public IEnumerator EnableParticles()
    {
        yield return new WaitForSeconds(0.5f);
        // Stop and then Play restarts each effect from the beginning, and the speed effect goes
        // back to full simulation speed.
        if (moveEffect != null)
        {
            moveEffect.Stop();
            moveEffect.Play();
        }
        if (trailEffect != null)
        {
            trailEffect.Stop();
            trailEffect.Play();
        }
        ParticleSystem.MainModule speedMain = speedEffect.main;
        speedMain.simulationSpeed = 1;
    }

    /// <summary>
    /// Restarts the grace period; the blinking uses the renderer captured when the run first
    /// started.
    /// </summary>
    public void SetPlayerUnhitForBegin()
    {
        startNoHitTime = true;
        backToNormalTime = Time.time + 2f;
        PlayerHitController.instance.SetPlayerUnHitable(true);
    }
}
