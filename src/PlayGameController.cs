/*
 * Keeps one shared instance with a holder object that other code can reach; a second copy destroys
 * its own game object on wake.
 */
using UnityEngine;

public class PlayGameController : MonoBehaviour {

    public static PlayGameController instance;
    public GameObject holder;
	void Awake () {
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
