using UnityEngine;
/// <summary>
/// Spawns groups of drones around itself aimed at the player while fewer than 30 enemies live.
/// </summary>
public class SpheroidSpawner : MonoBehaviour
{
  //spawner variables
  [SerializeField]
  private int enemiesPerSpawn;
  
  [SerializeField]
  private float spawnInterval;

  [SerializeField]
  private float numberOfWaves;

  [SerializeField]
  private bool spawnImmediately;

  [SerializeField]
  private float spawnRadius;

  private float lastSpawnTime;

  private const float spawnY = -1.25f;

  [SerializeField]
  private GameObject enemy;
  void Start()
  {
    this.lastSpawnTime = 0;
    if (spawnImmediately)
    {
      // if we want to spawn immediately, subtract the maximum interval post start
      this.lastSpawnTime = -this.spawnInterval;
    }
  }

  void Update()
  {
    if(Inventory.enemyCount < 30)
    {
      this.spawn();
    }
  }

  private static bool isMech(GameObject candidate){
    return candidate.name == "Mech";
  }

  private void spawn(){
    // Once numberOfWaves reaches zero or less, the interval is ignored, so spawning runs each
    // frame up to the cap.
    if (this.numberOfWaves <= 0 || this.lastSpawnTime + this.spawnInterval <= Time.fixedTime)
    {
      // NOTE: MUST BE TAGGED AS PLAYER TO WORK
      GameObject mech = System.Array.Find<GameObject>(GameObject.FindGameObjectsWithTag("Player"), isMech);

      // The position of the mech is to be used to determine the enemy heading
      Vector3 mechPositionOnPlane = Vector3.ProjectOnPlane(mech.transform.position, Vector3.up);
      // Target point at spawn height so drones face it level.
      mechPositionOnPlane.y = spawnY;

      // global variable
      Vector3 spawnerGlobalPosition = this.gameObject.transform.position;

      // spawn the spheroids within the sphere
      for(int i = 0; i < this.enemiesPerSpawn; i ++){
        Vector3 randomPosition = MechUtils.randomPointInCircle(spawnerGlobalPosition, this.spawnRadius, spawnY);
        Vector3 direction = (mechPositionOnPlane - randomPosition);
        Quaternion rotation = Quaternion.LookRotation(direction.normalized);
        var instantiatedEnemy = Instantiate(this.enemy, randomPosition, rotation, this.transform);
        // Reaches NextGenMechData.setTarget by name, though it is private.
        instantiatedEnemy.SendMessage("setTarget", mech.transform);
      }

      // update spawner status to reflect knowledge that a wave has been spawned.
      this.lastSpawnTime = Time.fixedTime;
      // Keeps going negative after zero.
      this.numberOfWaves --;
    }
  }
}
