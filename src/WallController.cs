/*
 * Colors a wall's fragments and slices from materials and tags them with the material names. When
 * something with a matching tag enters the wall's trigger, the wall breaks. initWall must run
 * before any hit, because the match compares the collider's tag with the tag that initWall
 * assigns.
 */
using UnityEngine;

public class WallController : MonoBehaviour
{
    public GameObject[] fragments;
    public GameObject[] slices;
    public GameObject mainHolder;
    public Collider[] otherColliders;

    public FragmentSlice fragment;


    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
     

    private void OnTriggerEnter(Collider col)
    {
        // A collider with a different tag does nothing. On a match, the listed colliders are
        // switched off before hitConfirm(0) runs, and mainHolder goes ten seconds later.
        if (col.tag == gameObject.tag)
        {
            for (int i = 0; i < otherColliders.Length; i++)
            {
                otherColliders[i].enabled = false;
            }
            if (fragment != null)
            {
                fragment.hitConfirm(0);
            }
            else
            {
                Debug.LogWarning(name + " *** fragment is null");
            }
            Destroy(mainHolder, 10 );
        }
    }

    void addForceFragments( Vector3 hitpos)
    {
        foreach (GameObject f in fragments)
        {
            float xPos;
            // The hit point is converted into each fragment's local space, so the side it falls on
            // sets the sign of x. Here the integer range gives 35 to 44.
            if (f.transform.InverseTransformPoint(hitpos).x >= 0)
            {
                xPos = UnityEngine.Random.Range(35, 45);
            }
            else
            {
                xPos = UnityEngine.Random.Range(-35, -45);
            }
            // The logged y is 10, 12 or 14 and z is 15 to 24, because integer ranges exclude the
            // maximum.
            Debug.Log(new Vector3(xPos, UnityEngine.Random.Range(5, 8) * 2, UnityEngine.Random.Range(15, 25)).ToString());
            Destroy(f, 3);
        }

    }

    public void initWall(Material material, Material[] otherMaterials)
    {
        
        // Unity accepts only tags defined in the project, so every material name used here must
        // exist as a tag.
        gameObject.tag = material.name;
        for (int i = 0; i < fragments.Length; i++)
        {
            if (fragments[i].GetComponent<Renderer>() != null)
            {
                fragments[i].GetComponent<Renderer>().material = material;
                fragments[i].tag = material.name;
                // mainHolder is tagged only if at least one fragment has a Renderer.
                mainHolder.tag = material.name;
            }
        }
        // The loop stops at the shorter of slices and otherMaterials, so extra slices keep their
        // material and tag.
        for (int i = 0; i < slices.Length && i < otherMaterials.Length; i++)
        {
            if (slices[i].GetComponent<Renderer>() != null)
            {
                slices[i].GetComponent<Renderer>().material = otherMaterials[i];
                slices[i].tag = otherMaterials[i].name;
            }
        }
    }
}
