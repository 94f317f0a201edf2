/*
 * Per-enemy firing stats and target; the live-enemy count in Inventory rises on Start and falls
 * when the enemy is destroyed.
 */
using UnityEngine;

public class NextGenMechData : MonoBehaviour
{
  [SerializeField]
  public int ammo;

  [SerializeField]
  public float firingRate;

  [SerializeField]
  public float firingDamage;

  [SerializeField]
  public float suicideDamage;

  [SerializeField]
  public float firingRange;

  [SerializeField]
  public Transform target;

  public float lastFiredTime;

  /// <summary>
  /// Private, so it is reached through SendMessage("setTarget") from the spawner.
  /// </summary>
  private void setTarget(Transform target){
    this.target = target;
  }

  private void Start(){
    Inventory.enemyCount++;
  }

  private void OnDestroy(){
    Inventory.enemyCount--;
  }
}
