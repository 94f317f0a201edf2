/*
 * On Start, places spawnRate copies of the tower prefab at random points within spawnRadius of
 * this object, at height 0 and with no rotation; it spawns only once.
 */
using UnityEngine;
public class TowerSpawner : MonoBehaviour
{
  //spawner variables
  [SerializeField]
  private int spawnRate;

  [SerializeField]
  private float spawnRadius;

  private const float spawnY = 0.0f;

  [SerializeField]
  private GameObject tower;
  void Start()
  {
    this.spawn();
  }

  private void spawn(){
    Vector3 spawnerGlobalPosition = this.gameObject.transform.position;

    // spawn the towers within the circle
    for(int i = 0; i < this.spawnRate; i ++){
      Vector3 randomPosition = MechUtils.randomPointInCircle(spawnerGlobalPosition, this.spawnRadius, spawnY);
      Instantiate(this.tower, randomPosition, Quaternion.identity);
    }
  }
}
