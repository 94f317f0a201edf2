using UnityEngine;

/// <summary>
/// Enemy drone behaviour: timed laser fire at its target and self-destruction on contact with the
/// player.
/// </summary>
public class NextGenMechControl : MonoBehaviour
{
  private float suicideDamage;
  private Animator goAnimator;
  private NextGenMechData mechData;

  [SerializeField]
  private GameObject pickupObjet;

  [SerializeField]
  private GameObject selfDetonationEffect;

  [SerializeField]
  private AudioSource shotSound;

  [SerializeField]
  private Layzor[] layzors;

  // Start is called before the first frame update
  void Start()
  {
    this.goAnimator = this.gameObject.GetComponent<Animator>();
    // Data lives on the parent, since destroying the drone destroys transform.parent.
    this.mechData = this.gameObject.GetComponentInParent<NextGenMechData>();
  }

  void Update()
  {
    if (canFire() && !Inventory.paused)
    {
      Fire();
    }
  }

  private bool canFire(){
    if (this.mechData.ammo <= 0)
    {
      // if there are no bullets left then this will kill itself eventually.
      return false;
    }
    // Fixed time is compared on both sides: lastFiredTime is stored from Time.fixedTime.
    if (this.mechData.lastFiredTime + this.mechData.firingRate > Time.fixedTime)
    {
      // if it can't fire yet, can't fire
      return false;
    }
    if (Mathf.Abs(Vector3.Distance(this.mechData.target.transform.position, this.transform.position)) > this.mechData.firingRange){
      // if out of range, can't fire
      return false;
    }
    return true;
  }

  private void Fire(){
    shotSound.Play();
    this.mechData.lastFiredTime = Time.fixedTime;
    this.mechData.ammo--;

    // damage it's target.
    this.mechData.target.gameObject.GetComponent<MechData>().TakeDamage(this.mechData.firingDamage);

    int randomLineIndex = Random.Range(0, layzors.Length);
    // The hit is instant; the laser picked at random is only the visible beam for 0.1 seconds.
    layzors[randomLineIndex].FireLaser(0.1f, this.mechData.target.position);
  }

  void OnTriggerEnter(Collider collision)
  {
    // check for self destruct
    if (collision.gameObject.CompareTag("Player") && collision.gameObject.name == "Mech" || collision.gameObject.CompareTag("PlayerAttack"))
    {
      // delete the enemy
      Destroy(this.gameObject.transform.parent.gameObject);

      if (collision.gameObject.CompareTag("Player")){
        // colliding with the player means self destruct.
        GameObject effect = Instantiate(selfDetonationEffect, this.gameObject.transform.position, Quaternion.identity);
        // The collider is disabled so the blast effect itself does not trigger further collisions.
        effect.GetComponent<SphereCollider>().enabled = false;
        collision.gameObject.GetComponent<MechData>().TakeDamage(this.mechData.suicideDamage);
      }
    }
  }

  private void OnDestroy(){
    // Random.Range(1, 3) yields 1 or 2, and the loop runs while i <= that, so 2 or 3 pickups drop.
    int pickupCount = Random.Range(1, 3);
    for (int i = 0; i <= pickupCount; i++){
      Instantiate(pickupObjet, this.transform.position + Vector3.up + Random.insideUnitSphere, Quaternion.identity);
    }
  }
}
