using UnityEngine;
using System.Collections;

/// <summary>
/// On the camera holder: shakes the camera while enabled, and flashes the splash image.
/// </summary>
public class Splash : MonoBehaviour
{
    public static Splash instance;
    public Transform cam;
    public GameObject splashImage;
    public float shakeAmount = 0.1f;

    private float shakeEnd;
    private bool isShaking;
    private Vector3 camPos;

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

    /// <summary>
    /// The camera's place is taken when a shake begins and given back when it ends or the component is disabled.
    /// </summary>
    void Update()
    {
        if (shakeEnd > Time.time)
        {
            if (!isShaking)
            {
                camPos = cam.localPosition;
                isShaking = true;
            }
            cam.localPosition = camPos + Random.insideUnitSphere * shakeAmount;
        }
        else
        {
            OnDisable();
        }
    }

    void OnDisable()
    {
        if (isShaking)
        {
            isShaking = false;
            cam.localPosition = camPos;
        }
    }

    public void ShakeCamera(float seconds)
    {
        shakeEnd = Time.time + seconds;
    }

    /// <summary>
    /// A later call replaces the pending hide of an earlier one.
    /// </summary>
    public void ShowSplash(float seconds)
    {
        StopAllCoroutines();
        StartCoroutine(SplashFor(seconds));
    }

    IEnumerator SplashFor(float seconds)
    {
        splashImage.SetActive(true);
        yield return new WaitForSeconds(seconds);
        splashImage.SetActive(false);
    }

    public void hideSplash()
    {
        splashImage.SetActive(false);
    }
}
