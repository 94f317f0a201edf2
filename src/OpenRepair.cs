/*
 * Jump or ToggleOpen flips the repair menu on or off, sets the listed objects to the opposite
 * state and copies the menu state into Inventory.paused.
 */
using UnityEngine;

public class OpenRepair : MonoBehaviour
{
  [SerializeField]
  private GameObject repairMenu;

  [SerializeField]
  private GameObject[] objectsToDisable;

  // Update is called once per frame
  void Update()
  {
    if (Input.GetButtonDown("Jump"))
    {
      ToggleOpen();
    }
  }

  public void ToggleOpen()
  {
    repairMenu.SetActive(!repairMenu.activeInHierarchy);
    for (int i = 0; i < objectsToDisable.Length; i++)
    {
      objectsToDisable[i].SetActive(!repairMenu.activeInHierarchy);
    }
    Inventory.paused = repairMenu.activeInHierarchy;
  }
}
