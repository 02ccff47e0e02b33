/*
 * Handles a pickup item. On any trigger contact it plays a sound, hides its holder, spawns a
 * particle burst and starts one of three timed effects, which Update then runs down and undoes.
 * No-collision makes the player unhittable for 5 seconds while blinking the player's renderer.
 * Slow motion halves Time.timeScale for 5 seconds. Shield goes straight to
 * PlayerHitController.SetShield.
 */
using UnityEngine;

public class Items : MonoBehaviour {

    public GameObject holder;

    public ItemType type;
    public GameObject hitParticle;

    //some items props
    bool noCollution;
    bool slowMotion;
    float noCollutionEndTime;
    float nextRenderTime;

    float slowMotionEndTime;

    MeshRenderer renderer;

    // Update is called once per frame
    void Update () {
        if (noCollution)
        {
            if (noCollutionEndTime<Time.time)
            {
                PlayerHitController.instance.SetPlayerUnHitable(false);
                renderer.enabled = true;
                noCollution = false;
            }
            else if(nextRenderTime<Time.time)
            {
                // Toggling every 0.2 seconds gives about 2.5 on-off cycles a second, until the end
                // time forces the renderer back on.
                nextRenderTime = Time.time + 0.2f;
                renderer.enabled = !renderer.enabled;
            }
        }
        if (slowMotion)
        {
            if (slowMotionEndTime < Time.time)
            {
                Time.timeScale = 1f;
                slowMotion = false;
            }
            else
            {
                // This is reapplied every frame while the effect is active. Because Time.time is
                // scaled, the 5 seconds pass in slowed game time.
                Time.timeScale = 0.5f;
            }
        }
    }
    public void OnTriggerEnter(Collider col)
    {
        //play sound
        SoundSFX.instance.BreakWallMidle();
        //Hide
        holder.SetActive(false);
        GameObject effect = Instantiate(hitParticle, transform.position,hitParticle.transform.rotation);
        Destroy(effect, 3);

        //checking items

        //noCollution items
        if (type==ItemType.noCollusion)
        {
            noCollutionEndTime = Time.time + 5f;
            noCollution = true;
            PlayerHitController.instance.SetPlayerUnHitable(true);
            // Borrows the chosen ball's renderer so the blinking acts on the player, not on this item.
            renderer = PlayerHitController.instance.renderer;
            return;
        }

        //shield items
        if (type == ItemType.shield)
        {
            PlayerHitController.instance.SetShield();
            return;
        }
        
        //slow motion
        if (type == ItemType.slowMotion)
        {
            slowMotion = true;           
            slowMotionEndTime = Time.time + 5f;
            return;
        }
    }

    
    /// <summary>
    /// item types
    /// </summary>
    public enum ItemType
    {
        /// <summary>
        /// An item of type none matches no branch in OnTriggerEnter, so it only plays the sound,
        /// hides itself and spawns the particle.
        /// </summary>
        shield,
        noCollusion,
        slowMotion,

        none,

    }
}
