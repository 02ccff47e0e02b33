/*
 * Drops short-lived copies of trailObject behind trailPoint at a fixed interval while trainStatus
 * is true. Each tick spawns six copies spread along z and parents them to cylander, so they move
 * with it. Each copy is scheduled for destruction after 10 seconds.
 */
using UnityEngine;

public class Trail : MonoBehaviour
{
    public Transform cylander;
    public Transform trailPoint;
    public GameObject trailObject;
    private float nextClone;
    public float trilSpeed = 0.05f;
    public bool trainStatus = true;
    // Update is called once per frame
    void Update()
    {
        if (nextClone < Time.time && trainStatus)
        {
            // The timer advances before the trailPoint check, so a missing point skips ticks
            // without spawning anything.
            nextClone = Time.time + trilSpeed;
            if (trailPoint == null)
            {
                return;
            }
            // The six z offsets are 0, 0.05, 0.1, -0.05, -0.1 and -0.15. With trilSpeed 0.05 that
            // is 20 ticks and 120 objects a second, about 1200 alive at once.
            GameObject current = Instantiate(trailObject, trailPoint.position, trailObject.transform.rotation);

            current.transform.SetParent(cylander);
            Destroy(current, 10);

            GameObject current2 = Instantiate(trailObject, trailPoint.position + new Vector3(0, 0, 0.05f), trailObject.transform.rotation);

            current2.transform.SetParent(cylander);
            Destroy(current2, 10);


            GameObject current3 = Instantiate(trailObject, trailPoint.position + new Vector3(0, 0, 0.1f), trailObject.transform.rotation);

            current3.transform.SetParent(cylander);
            Destroy(current3, 10);

            GameObject current4 = Instantiate(trailObject, trailPoint.position + new Vector3(0, 0, -0.05f), trailObject.transform.rotation);

            current4.transform.SetParent(cylander);
            Destroy(current4, 10);


            GameObject current5 = Instantiate(trailObject, trailPoint.position + new Vector3(0, 0, -0.1f), trailObject.transform.rotation);

            current5.transform.SetParent(cylander);
            Destroy(current5, 10);

            GameObject current6 = Instantiate(trailObject, trailPoint.position + new Vector3(0, 0, -0.15f), trailObject.transform.rotation);

            current6.transform.SetParent(cylander);
            Destroy(current6, 10);
        }
    }
}
