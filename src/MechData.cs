/*
 * Holds a mech's health, weapon and mobility stats and whether it is occupied; TakeDamage lowers
 * health.
 */
using UnityEngine;

public class MechData : MonoBehaviour
{
  [SerializeField]
  public float maxHealth;

  public float currentHealth;

  [SerializeField]
  public float maxWeapons;

  public float currentWeapons;

  [SerializeField]
  public float maxMobility;

  public float currentMobility;

  public bool isOccoupied = true;

  public void TakeDamage(float damage){
    var newHealth = currentHealth - damage;
    // Clamped at zero, so damage beyond the remaining health leaves it at 0.
    currentHealth = Mathf.Max(0, newHealth);
  }
}
