/*
 * Declares the enums that level data uses to choose the wall kind, the obstacle behavior and the
 * obstacle side count; the class itself is empty.
 */
using UnityEngine;

public class LevelEditorEnums : MonoBehaviour
{
}

public enum wallTypes { Wall_2_Side, Wall_3_Side, Wall_4_Side, Wall_5_Side, Wall_6_Side, Wall_7_Side, Wall_8_Side, Wall_9_Side, Wall_10_Side }
public enum ObstacleTypes { dynamic_wall, static_wall, static_and_Dynamic_wall }
public enum ObstacleTypes2 { Obstacle_2_Side, Obstacle_3_Side, Obstacle_4_Side, Obstacle_5_Side, Obstacle_6_Side, Obstacle_7_Side, Obstacle_8_Side }
