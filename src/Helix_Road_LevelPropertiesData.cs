/*
 * Holds the per-level settings that LevelLoader reads from each level prefab: room counts for
 * walls, obstacles and color changers, the wall and obstacle kinds, the speed and the room
 * spacing.
 */
using UnityEngine;

[System.Serializable]
public class levelPropertiesData
{
    public int Level;
    public int WallNum1;
    public int WallNum2;
    public int ObstacleNum;
    public int sequenceWallNum;
    public wallTypes walltype1;
    public wallTypes walltype2;
    public ObstacleTypes obstcletype;
    public ObstacleTypes2 obstcletype2;

    /// <summary>
    /// Divided by ten when applied, so the default 50 gives a player speed of 5.
    /// </summary>
    public int Speed = 50;
    public int Gap = 7;

    public int colorChangeNum = 7;

}
public class LevelProperties : MonoBehaviour {

    [SerializeField]
    private levelPropertiesData data;
    public void initilize(levelPropertiesData data)
    {
        this.data = data;
    }
    public levelPropertiesData getLevelInfo()
    {
        return data;
    }
}
