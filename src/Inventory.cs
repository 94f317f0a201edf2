/*
 * Static counters of collected inserts and live enemies, plus a shared pause flag.
 */
using UnityEngine;

public class Inventory : MonoBehaviour
{
  public static int redInsertCount;
  public static int yellowInsertCount;
  public static int blueInsertCount;
  public static int enemyCount;
  public static bool paused;
}
