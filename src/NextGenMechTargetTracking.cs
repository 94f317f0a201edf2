/*
 * Steers the enemy's NavMeshAgent toward its target each frame, halting at firing range while it
 * still has ammo.
 */
using UnityEngine;
using UnityEngine.AI;

public class NextGenMechTargetTracking : MonoBehaviour
{

  private NavMeshAgent navAgent;
  private NextGenMechData mechData;
  // Start is called before the first frame update
  void Start()
  {
    this.mechData = this.gameObject.GetComponent<NextGenMechData>();
    this.navAgent = this.gameObject.GetComponent<NavMeshAgent>();
    this.navAgent.stoppingDistance = this.mechData.firingRange;
  }

  // Update is called once per frame
  void Update()
  {
    // Out of ammo, the stopping distance drops to zero so the agent keeps moving until it reaches
    // the target's position, and the first child renderer turns red.
    if (mechData.ammo <= 0)
    {
      this.navAgent.stoppingDistance = 0;
      this.gameObject.GetComponentInChildren<Renderer>().material.color = Color.red;
    }
    else {
      this.navAgent.stoppingDistance = this.mechData.firingRange;
    }
    navAgent.destination = mechData.target.transform.position;
  }
}
