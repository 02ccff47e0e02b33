using UnityEngine;

public class TrailController : MonoBehaviour
{
    public Transform Player;
    public Transform trailHolder;
    public Transform trailRenderer;
    public Transform cylanderHolder;

    public float rotationSpeed;
    public float positionSpeed;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if(trailRenderer != null)
        {
            Quaternion quat1 = trailRenderer.rotation;
            // This eases the trail's rotation back toward zero, the short way, at rotationSpeed
            // degrees per second.
            quat1 = Quaternion.RotateTowards(quat1, Quaternion.identity, Time.deltaTime * rotationSpeed);
            trailRenderer.rotation = quat1;


            // The holder follows the player only along z, while x and y stay at the origin.
            trailHolder.position = new Vector3(0,0, Player.position.z);
        }
    }
}
