/*
 * Handles every trigger the ball enters and picks the outcome by tag, checked in a fixed order. A
 * colour changer recolours the ball and sets its tag. A wall with the ball's tag breaks. Middle
 * hits, static obstacles and dynamic obstacles report to GameManager, and the end trigger finishes
 * the level. Any other tag is a crash, which is absorbed by the grace period from PlayerController
 * or by a one-time shield; otherwise the ball is hidden, break effects play and
 * PlayerController.playerHit is called. MainMenu swaps in the chosen ball's renderer through
 * SetDefaultRenderer.
 */
using UnityEngine;
using System.Collections;

public class PlayerHitController : MonoBehaviour
{
    public static PlayerHitController instance;
    public MeshRenderer renderer;
    public TrailRenderer trail;
    public Material[] playerMaterials;
    public GameObject winParticle;

    public Transform camHolder;
    public GameObject breakEffect;

    public GameObject playerHolder;
    public GameObject loseParticle;
    public GameObject midleHitParticle;
    private float nextHit;
    public GameObject shield;

    private string lastObjectName = "";
    private int comboBreak;
    public Transform rootHolder;
    private bool noHitStatus;
    private bool haveShield;
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

  
    void OnTriggerEnter(Collider col)
    {
        lastObjectName = col.name;
        nextHit = Time.time + 0.01f;
        // Checked first, so a changer is never treated as a wall. The ball's tag becomes the
        // material name, so later walls tagged with that name take the break branch.
        if (col.tag == "materialChanger" || col.name == "material changer(Clone)")
        {
            renderer.material = GameManager.instance.getPlayerColor(col.gameObject.GetComponent<MaterialChangePoint>().GetMaterialID());
            this.tag= col.gameObject.GetComponent<MaterialChangePoint>().targetTag;
            SoundSFX.instance.ColorChange();
        }
        else if (col.tag == this.gameObject.tag)
        {
            // A wall of the ball's own colour breaks and reports 2 to GameManager.
            GameManager.instance.ObsticalDestroy(2);
            Splash.instance.ShakeCamera(.2f);
            SoundSFX.instance.BreakWall();
        }
        else if (col.tag == "midleHit")
        {
            // The effect object is destroyed after 5 seconds.
            Destroy(Instantiate(midleHitParticle, transform.position + new Vector3(0, 2, 0), midleHitParticle.transform.rotation), 5);
            col.gameObject.GetComponent<WallMiddleHit>().hitByPlayer();
            
            GameManager.instance.ObsticalDestroy(5);

            Splash.instance.ShakeCamera(.2f);
            Splash.instance.ShowSplash(.1f);
            comboBreak++;
            // Every fifth middle hit over this object's life (the 5th, the 10th and so on) plays a
            // different sound.
            if (comboBreak % 5 == 0)
            {
                SoundSFX.instance.SweetBreak();
            }
            else
            {
                SoundSFX.instance.BreakWallMidle();
            }
        }
        else if (col.tag == "Gifts")
        {
        }
        else if (col.tag == "staticObstical")
        {
            GameManager.instance.ObsticalDestroy(1);
            SoundSFX.instance.CrossWall();
        }
        else if (col.tag == "dynamicObstical")
        {
            GameManager.instance.ObsticalDestroy(2);
            SoundSFX.instance.CrossWall();
        }
        else if (col.tag == "endGame")
        {
            SoundSFX.instance.FinishGame();
            // Detaches the camera holder and turns off its Splash component so the view stays put
            // while the win effect plays; the level completes after 2 seconds.
            camHolder.GetComponent<Splash>().enabled = false;
            camHolder.SetParent(null);
            winParticle.SetActive(true);
            winParticle.transform.SetParent(camHolder);
            StartCoroutine(gameFinishTrigger());
        }
        else if (col.tag != this.gameObject.tag)
        {
            // Every collider on the obstacle is turned off first, so it cannot trigger again
            // whichever branch follows.
            Collider[] colliders = col.GetComponents<Collider>();
            for (int i = 0; i < colliders.Length; i++)
            {
                colliders[i].enabled = false;
            }


            // The grace period comes first: the ball passes through and keeps any shield it holds.
            if (noHitStatus)
            {
                Destroy(Instantiate(midleHitParticle, transform.position + new Vector3(0, 2, 0), midleHitParticle.transform.rotation), 5);
                SoundSFX.instance.BreakWallMidle();
            }
            else if (haveShield)
            {
                shield.SetActive(false);
                Destroy(Instantiate(midleHitParticle, transform.position + new Vector3(0, 2, 0), midleHitParticle.transform.rotation), 5);
                SoundSFX.instance.BreakWallMidle();
                haveShield = false;
            }
            else
            {
 
                // Snaps the root to the nearest whole z minus 0.45, so z 12.7 becomes 13 - 0.45 =
                // 12.55.
                rootHolder.position = new Vector3(rootHolder.position.x, rootHolder.position.y, Mathf.RoundToInt(rootHolder.position.z)-0.45f);
                col.gameObject.GetComponent<Collider>().enabled = false;
                SoundSFX.instance.HitWall();

                Instantiate(breakEffect, new Vector3(0, 0.9f, this.playerHolder.transform.position.z), breakEffect.transform.rotation);
                GameObject loseEffect = Instantiate(loseParticle, new Vector3(0, 0.9f, playerHolder.transform.position.z), breakEffect.transform.rotation);
                // The lose burst takes the ball's current colour and is removed after 3 seconds.
                loseEffect.GetComponent<ParticleSystemRenderer>().material = renderer.material;
                Destroy(loseEffect, 3);
                // Touch is turned off before the ball is hidden and the controller reports game
                // over.
                GameManager.instance.touchState = false;
                playerHolder.SetActive(false);
                PlayerController.instance.playerHit();



                Splash.instance.ShakeCamera(.2f);
                Splash.instance.hideSplash();
                if(DataBase.LoadDataBase.Vibration)
                {
                    Handheld.Vibrate();
                }
            }
        }
    }
    public void SetDefaultRenderer(MeshRenderer ballRenderer)
    {
        // The chosen ball takes the colour that the level gave the ball.
        ballRenderer.material = renderer.material;
        // From here on, the blinking in PlayerController and later colour changes act on the
        // chosen ball.
        renderer = ballRenderer;
    }
    public void Continue()
    {
        playerHolder.SetActive(true);
        // Sets nextHit 21 seconds ahead and turns touch input back on for the continued run.
        nextHit =Time.time+21;
        GameManager.instance.touchState = true;
    }
    IEnumerator gameFinishTrigger()
    {
        GameManager.instance.touchState = false;
        // Touch stays off during the 2-second wait, after which the controller reports the level
        // as complete.
        yield return new WaitForSeconds(2);
        PlayerController.instance.levelIsCompleted();
    }
    public void SetPlayerUnHitable(bool status)
    {
        noHitStatus = status;
    }

    public void SetShield()
    {
        shield.SetActive(true);
        haveShield = true;
    }
}
