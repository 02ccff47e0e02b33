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
            // This eases the trail's rotation back toward zero, the short way, at rotationSpeed
            // degrees per second.
            trailRenderer.rotation = Quaternion.RotateTowards(trailRenderer.rotation, Quaternion.identity, Time.deltaTime * rotationSpeed);


            // The holder follows the player only along z, while x and y stay at the origin.
            trailHolder.position = new Vector3(0,0, Player.position.z);
        }
    }
}
