using UnityEngine;

/// <summary>
/// Holds paired wall and player materials, ordered by ascending unlock level.
/// </summary>
public class MaterialPicker : MonoBehaviour {

	public int colorUnlockLevel;
	public MaterialType type;
	public Material[] wallMaterial;
	public Material[] playerMaterial;
	public int[] unlockLevel;
	// Use this for initialization
	void Start () {
	}
    /// <summary>
    /// Counts entries from the start until one is still locked, then picks one at random. With
    /// unlockLevel {0,5,10} and level 6, unlocked is 2 and the index is 0 or 1. If the first entry is
    /// locked, unlocked is 0 and index 0 is still returned.
    /// </summary>
    public Material[] GetMaterial(int level)
    {
        int unlocked = 0;
        for (int i = 0; i < wallMaterial.Length; i++)
        {
            if (unlockLevel[i] > level)
            {
                break;
            }
            else
            {
                unlocked++;
            }
        }
        int index = Random.Range(0, unlocked);

        return new Material[] { wallMaterial[index],playerMaterial[index] };
    }

}

public enum MaterialType { Default }
