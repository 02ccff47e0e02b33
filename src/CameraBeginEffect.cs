/*
 * Plays an intro effect: the camera moves at constant speed toward target while the flash image
 * fades toward endColor. When the camera is within 0.2 units, it snaps into place and the Splash
 * component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraBeginEffect : MonoBehaviour
{
    public Vector3 target;
    public Transform cam;
    public float speed;
    public float speed2;
    public Image flash;
    public Color beginColor;
    public Color endColor;
    public Splash splash;
    private bool isActive;
    // Start is called before the first frame update
    void Start()
    {
        isActive = true;
        flash.color = beginColor;
    }

    // Update is called once per frame
    void Update()
    {
        if(isActive) {
            cam.localPosition = Vector3.MoveTowards(cam.localPosition, target, Time.deltaTime * speed);
            // Lerping by a per-frame fraction eases the colour in, so it slows as it nears
            // endColor and is left wherever it stands when the move ends.
            flash.color = Color.Lerp(flash.color, endColor, Time.deltaTime * speed2);
            if(Vector3.Distance(cam.localPosition, target) <= 0.2f) {
                isActive = false;
                cam.localPosition = target;
                splash.enabled = true;
            }
        }
    }
}
