/*
 * When hitByPlayer runs, the middle piece disables its collider, sends hitConfirm(2) to the slice,
 * spawns the hit particle at its position and destroys itself.
 */
using UnityEngine;

public class WallMiddleHit : MonoBehaviour
{
    public GameObject midleHitParticle;
    public FragmentSlice slice;

    public Collider col;


    public void hitByPlayer()
    {
        col.enabled = false;
        if (slice != null)
        {
            slice.hitConfirm(2);
        }
        else
        {
            Debug.LogWarning(name + "SLICE IS NULL");
        }
        Instantiate(midleHitParticle, transform.position, midleHitParticle.transform.rotation);
        Destroy(gameObject);
    }

}
