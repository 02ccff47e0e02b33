using UnityEngine;

/// <summary>
/// The breakable piece of a wall: on a hit its fragments are thrown off the tube.
/// </summary>
public class FragmentSlice : MonoBehaviour
{
    public GameObject[] fragments;
    public float force = 10;
    public float lifeTime = 3;

    private bool isBroken;

    /// <summary>
    /// power 0 for a colour match, 2 for a middle hit; a harder hit throws the fragments further.
    /// </summary>
    public void hitConfirm(int power)
    {
        if (isBroken)
        {
            return;
        }
        isBroken = true;
        for (int i = 0; i < fragments.Length; i++)
        {
            fragments[i].transform.SetParent(null);
            Rigidbody body = fragments[i].GetComponent<Rigidbody>();
            body.isKinematic = false;
            // Away from the tube's axis (the z axis) and forward.
            Vector3 pos = fragments[i].transform.position;
            body.AddForce((new Vector3(pos.x, pos.y, 0).normalized + Vector3.forward) * force * (1 + power));
            Destroy(fragments[i], lifeTime);
        }
    }
}
