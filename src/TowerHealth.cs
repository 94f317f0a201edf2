/*
 * Each trigger contact from a collider tagged PlayerAttack removes one life, and every frame the
 * bar shows the remaining fraction.
 */
using UnityEngine;
using UnityEngine.UI;

public class TowerHealth : MonoBehaviour
{
    public float lifeMaximum = 10;
    public float currentLife = 10;
    [SerializeField] private Image lifebar;
    [SerializeField] private GameObject deathEffect;

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "PlayerAttack")
        {
            currentLife--;
        }
    }

    private void Update()
    {
        lifebar.fillAmount = currentLife / lifeMaximum;
        if(currentLife <= 0)
        {
            // At zero or below, the effect spawns two units along the tower's up axis, then the
            // tower is removed.
            Instantiate(deathEffect, transform.position + transform.up * 2, Quaternion.identity);
            Destroy(gameObject);
        }
    }
}
