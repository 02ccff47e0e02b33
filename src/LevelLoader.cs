/*
 * Builds a level at scene start. It loads the prefab for the stored level, reads its
 * levelPropertiesData and lays out a list of room slots, then instantiates the content along the z
 * axis under parent. GetLevel decides what each room holds: color changers and obstacles go to
 * random slots, then walls take the first free slots. asignLevel turns that list into objects,
 * tracking the current main material so walls match the last color changer, and places gifts, the
 * end prefab and the level meter. A failure in either step stores the level under testLevel and
 * reloads scene 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelLoader : MonoBehaviour
{
    [Header("Initilize Prefabs")]
    [SerializeField]
    private GameObject parent;
    [SerializeField]
    private GameObject mainPlayer;
    [SerializeField]
    private GameObject levelCylander;
    [SerializeField]
    private GameObject[] walls;
    [SerializeField]
    private GameObject[] sequenceWalls;
    [SerializeField]
    private GameObject[] obstecalsStatic;
    [SerializeField]
    private GameObject[] obstecalsDynamic;
    [SerializeField]
    private GameObject[] colorChangers;
    [SerializeField]
    private GameObject[] giftItems;
    [SerializeField]
    private GameObject beginPrefab;
    [SerializeField]
    private GameObject endPrefab;
    [SerializeField]
    private GameObject levelMeter;
    [SerializeField]
    private Color[] backGroundColors;
    [SerializeField]
    private Material backGroundMaterial;

    private int currentLevel;
    private levelPropertiesData levelData;
    /// <summary>
    /// The main material set by the most recent color change; walls built after it are initialized
    /// with it.
    /// </summary>
    private Material currentMaterial;
    private Material[] otherMaterials;
    private bool lastWallIsSequenc;

    void Start()
    {
        // The testLevel key is created if it is missing, but currentLevel is then overwritten by
        // the database level, so this method always builds LoadDataBase.Level.
        if (PlayerPrefs.HasKey("testLevel"))
        {
            currentLevel = PlayerPrefs.GetInt("testLevel");
        }
        else
        {
            PlayerPrefs.SetInt("testLevel", 0);
            currentLevel = 0;
        }
        DataBase.LoadDataBase.initilize();
        currentLevel = DataBase.LoadDataBase.Level;
        GetLevel();
    }

    /// <summary>
    /// loads the level data and fills the rooms of the level with color changers, obstacles and walls
    /// </summary>
    private void GetLevel()
    {
        try
        {
            GameObject levelPrefab;
            // Every level from 100 up reuses the Level_100 prefab.
            if (currentLevel >= 100)
            {
                levelPrefab = Resources.Load("LevelsPrefab/Level_100") as GameObject;
            }
            else
            {
                levelPrefab = Resources.Load("LevelsPrefab/Level_" + currentLevel.ToString()) as GameObject;
            }
            // A missing prefab leaves levelPrefab null, and the exception this raises is caught
            // below.
            levelData = levelPrefab.GetComponent<LevelProperties>().getLevelInfo();

            GameObject cylander = Instantiate(levelCylander, Vector3.zero, levelCylander.transform.rotation);
            cylander.transform.SetParent(parent.transform);
            PlayerController.instance.setCylander(parent);

            // There is one slot per room. For example, 7 color changers, 5 obstacles and 20 and 10
            // walls give 42 rooms.
            int roomCount = levelData.colorChangeNum + levelData.ObstacleNum + levelData.WallNum1 + levelData.WallNum2;
            string[] rooms = new string[roomCount];

            bool hasWall1 = false;
            bool hasWall2 = false;
            bool hasObstacle = false;
            bool hasColorChange = false;

            if (levelData.colorChangeNum > 0)
            {
                hasColorChange = true;
            }
            if (levelData.ObstacleNum > 0)
            {
                hasObstacle = true;
            }
            if (levelData.WallNum1 > 0)
            {
                hasWall1 = true;
            }
            if (levelData.WallNum2 > 0)
            {
                hasWall2 = true;
            }

            //color changers are placed randomly, never in the first rooms
            if (hasColorChange)
            {
                int room = 0;
                for (int i = 0; i < levelData.colorChangeNum; i++)
                {
                    // Random.Range excludes its upper bound here, so the start slot is between 2
                    // and roomCount - 2.
                    room = Random.Range(2, roomCount - 1);
                    room = safeRoom(room, rooms);
                    // A result of -1 (no free room) or 0 is skipped, so room 0 never takes a
                    // changer or an obstacle, and that item is dropped, leaving fewer than the
                    // configured count.
                    if (room > 0)
                    {
                        rooms[room] = "colorchange";
                    }
                }
            }

            //obstacles are placed randomly
            if (hasObstacle)
            {
                int room = 0;
                for (int i = 0; i < levelData.ObstacleNum; i++)
                {
                    // Unlike changers, obstacles may start at room 0 or 1. A start at 0 that finds
                    // room 0 free is dropped by the check below.
                    room = Random.Range(0, roomCount - 1);
                    room = safeRoom(room, rooms);
                    if (room > 0)
                    {
                        rooms[room] = "obstical";
                    }
                }
            }

            //walls fill the remaining rooms in order
            if (hasWall1)
            {
                int remaining = levelData.WallNum1;
                // Walls take the lowest free indices, so type-1 walls come before type-2 walls.
                // Any slots left over after the wall counts stay empty and produce nothing in
                // asignLevel.
                for (int i = 0; i < roomCount && remaining > 0; i++)
                {
                    if (string.IsNullOrEmpty(rooms[i]))
                    {
                        rooms[i] = "wall_1";
                        remaining--;
                    }
                }
            }

            if (hasWall2)
            {
                int remaining = levelData.WallNum2;
                for (int i = 0; i < roomCount && remaining > 0; i++)
                {
                    if (string.IsNullOrEmpty(rooms[i]))
                    {
                        rooms[i] = "wall_2";
                        remaining--;
                    }
                }
            }

            asignLevel(rooms, levelData);
        }
        catch (System.Exception)
        {
            // Any failure, including a missing prefab, stores the database level under testLevel
            // and reloads scene 1.
            PlayerPrefs.SetInt("testLevel", DataBase.LoadDataBase.Level);
            SceneManager.LoadScene(1);
        }
    }

    /// <summary>
    /// finds the nearest empty room, first forward then backward. returns -1 if there is none
    /// </summary>
    private int safeRoom(int index, string[] array)
    {
        // Scans forward from index for an empty slot, then backward down to index 1, so slot 0 is
        // returned only when index is 0. For example, with slots 2 to 4 taken and index 3, it
        // returns 1.
        for (int i = index; i < array.Length; i++)
        {
            if (string.IsNullOrEmpty(array[i]))
            {
                return i;
            }
        }
        for (int i = index; i > 0; i--)
        {
            if (string.IsNullOrEmpty(array[i]))
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// builds the level objects from the room list
    /// </summary>
    private void asignLevel(string[] list, levelPropertiesData data)
    {
        try
        {
            // Wall_N_Side maps to index N - 2 in both walls and sequenceWalls.
            int wallIndex1 = convertWallTypeToInt(data.walltype1);
            int wallIndex2 = convertWallTypeToInt(data.walltype2);
            // Each room sits at room * Gap + Gap, so Gap 7 puts room 3 at z 28 before any sequence
            // offset.
            int startOffset = data.Gap;
            int sequenceOffset = 0;
            // One gift per ten levels plus one, e.g. level 35 gives 4, spread evenly over the rooms.
            int giftCount = currentLevel / 10 + 1;
            int giftStep = list.Length / giftCount;

            //no gift items on the first levels
            if (currentLevel < 27)
            {
                // Below level 27 the count is zeroed and the step set to 999. The level > 27 check
                // in the loop blocks gifts there anyway, including at level 27 itself.
                giftCount = 0;
                giftStep = 999;
            }
            if (currentLevel > 80)
            {
                // Above level 80 the count is fixed at 8, so 40 rooms give a gift every 5 rooms.
                giftCount = 8;
                giftStep = list.Length / giftCount;
            }

            // Picks the starting main color before anything is built, then paints the player with
            // it and tags the player with the material's name.
            GameManager.instance.newMainColor();
            mainPlayer.GetComponent<PlayerHitController>().renderer.material = GameManager.instance.getPlayerColor();
            mainPlayer.tag = GameManager.instance.getCurrentMaterial().name;
            PlayerController.instance.setSpeed(data.Speed / 10f);

            Quaternion rotation;
            int room = 0;
            int maxSequenceWalls = data.sequenceWallNum;
            int sequenceWallCount = 0;

            currentMaterial = GameManager.instance.getCurrentMaterial();
            // For a Wall_N_Side walltype2, wallIndex2 + 1 is N - 1, and that is the count passed
            // to otherColor.
            otherMaterials = GameManager.instance.otherColor(wallIndex2 + 1, currentMaterial);

            for (room = 0; room < list.Length; room++)
            {
                if (list[room] == "colorchange")
                {
                    GameObject changer = Instantiate(colorChangers[0], Vector3.zero, colorChangers[0].transform.rotation);
                    changer.transform.SetParent(parent.transform);
                    changer.transform.position += new Vector3(0f, 0f, room * data.Gap + startOffset + sequenceOffset);
                    // A color changer switches the main color and refreshes both materials, so
                    // every wall after it is colored to match.
                    GameManager.instance.newMainColor();
                    changer.GetComponent<MaterialChangePoint>().setColor();
                    currentMaterial = GameManager.instance.getCurrentMaterial();
                    otherMaterials = GameManager.instance.otherColor(wallIndex2 + 1, currentMaterial);
                }
                else if (list[room] == "obstical")
                {
                    GameObject obstaclePrefab = obstecalTypeToPrefab(data.obstcletype, data.obstcletype2);
                    GameObject obstacle = Instantiate(obstaclePrefab, Vector3.zero, obstaclePrefab.transform.rotation);
                    rotation = obstacle.transform.rotation;
                    // Adds a random roll between -180 and 179 degrees about the x axis.
                    rotation.eulerAngles += new Vector3(Random.Range(-180, 180), 0f, 0f);
                    obstacle.transform.rotation = rotation;
                    obstacle.transform.SetParent(parent.transform);
                    obstacle.transform.position += new Vector3(0f, 0f, room * data.Gap + startOffset + sequenceOffset);
                }
                else if (list[room] == "wall_1")
                {
                    GameObject wallPrefab = walls[wallIndex1];
                    bool isSequence = false;
                    // Random.Range(0, 100) gives 0 to 99, and 17 of those are multiples of 6. So
                    // each wall has a 17% chance to become a sequence wall until sequenceWallNum
                    // is reached.
                    if (maxSequenceWalls > 0 && sequenceWallCount < maxSequenceWalls && Random.Range(0, 100) % 6 == 0)
                    {
                        wallPrefab = sequenceWalls[wallIndex1];
                        sequenceWallCount++;
                        isSequence = true;
                    }
                    // The rotation comes from the plain wall prefab even when the sequence prefab
                    // is spawned.
                    GameObject wall = Instantiate(wallPrefab, Vector3.zero, walls[wallIndex1].transform.rotation);
                    rotation = wall.transform.rotation;
                    rotation.eulerAngles += new Vector3(Random.Range(-180, 180), 90f, 90f);
                    wall.transform.rotation = rotation;
                    wall.transform.SetParent(parent.transform);
                    wall.transform.position += new Vector3(0f, 0f, room * data.Gap + startOffset + sequenceOffset);
                    foreach (WallController wallController in wall.GetComponentsInChildren<WallController>())
                    {
                        wallController.initWall(currentMaterial, otherMaterials);
                    }
                    //sequence walls need one more gap
                    if (isSequence)
                    {
                        // Adds one Gap to every object placed after this one. For example, two
                        // sequence walls push later rooms 14 further along with Gap 7.
                        sequenceOffset += data.Gap;
                        isSequence = false;
                    }
                }
                else if (list[room] == "wall_2")
                {
                    GameObject wallPrefab = walls[wallIndex2];
                    bool isSequence = false;
                    if (maxSequenceWalls > 0 && sequenceWallCount < maxSequenceWalls && Random.Range(0, 100) % 6 == 0)
                    {
                        wallPrefab = sequenceWalls[wallIndex2];
                        sequenceWallCount++;
                        isSequence = true;
                    }
                    GameObject wall = Instantiate(wallPrefab, Vector3.zero, walls[wallIndex2].transform.rotation);
                    rotation = wall.transform.rotation;
                    rotation.eulerAngles += new Vector3(Random.Range(-180, 180), 90f, 90f);
                    wall.transform.rotation = rotation;
                    wall.transform.SetParent(parent.transform);
                    wall.transform.position += new Vector3(0f, 0f, room * data.Gap + startOffset + sequenceOffset);
                    foreach (WallController wallController in wall.GetComponentsInChildren<WallController>())
                    {
                        wallController.initWall(currentMaterial, otherMaterials);
                    }
                    //sequence walls need one more gap
                    if (isSequence)
                    {
                        sequenceOffset += data.Gap;
                        isSequence = false;
                    }
                }

                //gift items
                if ((room - 5) % giftStep == 0 && currentLevel > 27)
                {
                    // Gifts go where (room - 5) is a multiple of giftStep. Level 50 with 42 rooms
                    // gives count 6 and step 7, so gifts appear at rooms 5, 12, 19, 26, 33 and 40.
                    // Each sits Gap / 2 (3 for Gap 7) ahead of its room and 1.3 up, and gifts are
                    // not parented.
                    GameObject gift = Instantiate(giftItems[Random.Range(0, giftItems.Length)], Vector3.zero, Quaternion.identity);
                    gift.transform.position += new Vector3(0f, 1.3f, room * data.Gap + startOffset + sequenceOffset + data.Gap / 2);
                }
            }

            // After the loop, room equals the room count. The end sits two rooms beyond it and
            // leaves out startOffset. For example, 30 rooms, Gap 7 and offset 14 put it at z 238,
            // which is 14 past the last room at 224.
            room += 2;
            GameObject end = Instantiate(endPrefab, Vector3.zero, endPrefab.transform.rotation);
            end.transform.SetParent(parent.transform);
            end.transform.position += new Vector3(0f, 0f, room * data.Gap + sequenceOffset);

            LevelMeter meter = levelMeter.GetComponent<LevelMeter>();
            // endPoint must be set before init, because init reads it to size the meter.
            meter.endPoint = end.transform;
            meter.init();

            backGroundMaterial.color = backGroundColors[Random.Range(0, backGroundColors.Length)];
            SoundManager.instance.UpdateMusic();
        }
        catch (System.Exception)
        {
            PlayerPrefs.SetInt("testLevel", DataBase.LoadDataBase.Level);
            SceneManager.LoadScene(1);
        }
        // This runs even when building failed and a reload was requested.
        RewardMeter.instance.RefreshRewardMeter();
    }

    private int convertWallTypeToInt(wallTypes type)
    {
        // The enum order gives the index, and unknown values fall back to 0.
        switch (type)
        {
            case wallTypes.Wall_2_Side:
                return 0;
            case wallTypes.Wall_3_Side:
                return 1;
            case wallTypes.Wall_4_Side:
                return 2;
            case wallTypes.Wall_5_Side:
                return 3;
            case wallTypes.Wall_6_Side:
                return 4;
            case wallTypes.Wall_7_Side:
                return 5;
            case wallTypes.Wall_8_Side:
                return 6;
            case wallTypes.Wall_9_Side:
                return 7;
            case wallTypes.Wall_10_Side:
                return 8;
            default:
                return 0;
        }
    }

    private GameObject obstecalTypeToPrefab(ObstacleTypes type, ObstacleTypes2 type2)
    {
        int index = 0;
        // Obstacle_N_Side maps to index N - 2, and that same index is used in both the static and
        // the dynamic arrays.
        switch (type2)
        {
            case ObstacleTypes2.Obstacle_2_Side:
                index = 0;
                break;
            case ObstacleTypes2.Obstacle_3_Side:
                index = 1;
                break;
            case ObstacleTypes2.Obstacle_4_Side:
                index = 2;
                break;
            case ObstacleTypes2.Obstacle_5_Side:
                index = 3;
                break;
            case ObstacleTypes2.Obstacle_6_Side:
                index = 4;
                break;
            case ObstacleTypes2.Obstacle_7_Side:
                index = 5;
                break;
            case ObstacleTypes2.Obstacle_8_Side:
                index = 6;
                break;
        }

        if (type == ObstacleTypes.dynamic_wall)
        {
            return obstecalsDynamic[index];
        }
        if (type == ObstacleTypes.static_wall)
        {
            return obstecalsStatic[index];
        }
        // The mixed type flips a coin for each obstacle, using the parity of a random integer.
        if (type == ObstacleTypes.static_and_Dynamic_wall)
        {
            //random choice between dynamic and static
            if (Random.Range(2938, 910293) % 2 == 0)
            {
                return obstecalsDynamic[index];
            }
            return obstecalsStatic[index];
        }
        // Reached only when type matches none of the three kinds.
        return null;
    }
}
