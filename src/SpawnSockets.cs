/*
 * Builds a puzzle of sockets around this object and judges the order in which they are filled.
 * GenerateSockets removes old sockets, plays the Broken trigger and places socketCount sockets on
 * distinct faces of a unit cube, each knowing its index and this spawner. CheckSockets, called by
 * a socket after it is filled, scans correctOrder; on full success it plays Repaired and refills
 * the mech stat chosen by the repair mode.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnSockets : MonoBehaviour
{
  [SerializeField]
  private GameObject socket;
  [SerializeField]
  private int socketCount;
  [SerializeField]
  public List<bool> correctOrder;
  private int socketsCreated;
  [SerializeField]
  private MechData mechData;

  void Start()
  {
    GenerateSockets();
  }

  public void GenerateSockets()
  {
    BroadcastMessage("SelfDestruct");
    socketsCreated = 0;
    transform.rotation = Quaternion.identity;
    GetComponentInChildren<Animator>().SetTrigger("Broken");
    correctOrder = new List<bool>();
    List<Vector3> possibleSockets = new List<Vector3>();
    possibleSockets.Add(Vector3.up);
    possibleSockets.Add(Vector3.down);
    possibleSockets.Add(Vector3.right);
    possibleSockets.Add(Vector3.left);
    possibleSockets.Add(Vector3.forward);
    possibleSockets.Add(Vector3.back);
    #region
    while (socketsCreated < socketCount)
    {
      correctOrder.Add(false);
      // Each used direction is removed, so faces stay unique; only six directions exist, so
      // socketCount must be at most 6.
      Vector3 randomPosition = possibleSockets[Random.Range(0, possibleSockets.Count)];
      possibleSockets.Remove(randomPosition);
      Socket newSocket = Instantiate(socket, this.transform.position + randomPosition, Quaternion.identity).GetComponent<Socket>();
      newSocket.socketNumber = socketsCreated;
      newSocket.spawnerObject = this;
      newSocket.transform.LookAt(this.transform);
      newSocket.transform.localScale = Vector3.one * 0.25f;
      newSocket.transform.parent = this.transform;
      socketsCreated++;
    }
    #endregion
  }

  private void ResetSockets()
  {
    correctOrder.Clear();
    for (int i = 0; i < socketCount; i++)
    {
      correctOrder.Add(false);
    }
  }

  public void CheckSockets()
  {
    var thatsWrong = false;
    var thatsRight = true;
    // Scanning from the last index, a filled slot followed later in the scan by an empty lower
    // slot means a socket was filled before an earlier one, as in [false, true]; then every socket
    // is disconnected and the list is reset, so sockets must be filled from index 0 upward.
    for (int i = correctOrder.Count - 1; i >= 0; i--)
    {
      if (correctOrder[i] == false)
      {
        thatsRight = false;
      }
      if (thatsWrong == true && correctOrder[i] == false)
      {
          BroadcastMessage("Disconnect");
          ResetSockets();
          print("Wrong order.");
      }
      if(correctOrder[i] == true)
      {
        thatsWrong = true;
      }
    }

    if(thatsRight)
    {
      GetComponentInChildren<Animator>().SetTrigger("Repaired");

      // Stamina refills mobility and ammo refills weapons.
      switch(GetComponentInParent<RepairControl>().repairMode)
      {
        case RepairControl.RepairModes.health:
          mechData.currentHealth = mechData.maxHealth;
          break;
        case RepairControl.RepairModes.stamina:
          mechData.currentMobility = mechData.maxMobility;
          break;
        case RepairControl.RepairModes.ammo:
          mechData.currentWeapons = mechData.maxWeapons;
          break;
      }
      print("Victory!");
    }
  }
}
