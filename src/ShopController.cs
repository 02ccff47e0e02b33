/*
 * Keeps the first ShopController as the static instance and destroys later copies; ShowShop
 * activates the holder object.
 */
using UnityEngine;

public class ShopController : MonoBehaviour
{
    public static ShopController instance;
    public GameObject holder;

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


    public void ShowShop()
    {
        holder.SetActive(true);
    }
}
