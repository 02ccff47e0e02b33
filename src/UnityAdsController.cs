/*
 * Keeps the first UnityAdsController as the static instance and destroys the GameObject of any
 * later copy.
 */
using UnityEngine;
using UnityEngine.Events;

public class UnityAdsController : MonoBehaviour
{
    public static UnityAdsController instance;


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
    }
}
