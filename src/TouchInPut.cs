/*
 * Turns a single-finger drag into a per-frame direction vector that other code reads through the
 * static instance. In each LateUpdate, direction is zeroed when GameManager reports the main menu
 * or disabled touch. Otherwise the first touch's movement since the previous frame is measured,
 * its horizontal part is clamped, and both parts are scaled by rotationSpeed.
 */
using UnityEngine;
using UnityEngine.UI;

public class TouchInPut : MonoBehaviour
{
    public static TouchInPut instance;
    public float rotationSpeed = 2;
    public Vector2 startPos;
    public Vector2 direction;
    public Text m_Text;
    string message;
    bool mouseDown;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
        // A saved rotationSpeed preference overrides the default of 2.
        if (PlayerPrefs.HasKey("rotationSpeed"))
        {
            rotationSpeed = PlayerPrefs.GetFloat("rotationSpeed");
        }


    }

    private void LateUpdate()
    {


        if (GameManager.instance.IsMainMenu)
        {
            direction = new Vector2(0, 0);
            return;
        }


        if (!GameManager.instance.touchState)
        {
            direction = new Vector2(0, 0);
            return;
        }

        // The text shows the message and direction from the previous frame, because it is set
        // before this frame's touch is read.
        m_Text.text = "Touch : " + message + "in direction" + direction;

        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);

            switch (touch.phase)
            {
                case TouchPhase.Began:
                    startPos = touch.position;
                    message = "Begun ";
                    break;

                case TouchPhase.Moved:
                    // With rotationSpeed 2, a move of (25, 4) pixels clamps to (10, 4) and becomes
                    // (20, 8). The y part is never clamped.
                    direction = touch.position - startPos;
                    if (direction.x > 10)
                    {
                        direction = new Vector2(10, direction.y);
                    }
                    else if (direction.x < -10)
                    {
                        direction = new Vector2(-10, direction.y);
                    }


                    direction = new Vector2(direction.x * rotationSpeed, direction.y * rotationSpeed);
                    // Resetting startPos makes each delta frame-to-frame rather than measured from
                    // where the touch began.
                    startPos = touch.position;
                    message = "Moving ";


                    break;

                case TouchPhase.Stationary:
                    direction = Vector3.zero;
                    startPos = touch.position;
                    message = "stop ";
                    break;

                case TouchPhase.Ended:
                    message = "Ending ";
                    direction = Vector3.zero;
                    break;

            }
        }

    }
}
