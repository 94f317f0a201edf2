/*
 * GrabInsert spawns a copy of the insert prefab at this object's position only if the inventory
 * holds at least one insert of the configured colour; stock is only spent when a socket accepts
 * the insert.
 */
using UnityEngine;

public class SelectInsert : MonoBehaviour
{
  [SerializeField]
  private GameObject insert;
  [SerializeField]
  private int insertType; //R = 0, Y = 1, B = 2

  public void GrabInsert()
  {
    switch (insertType)
    {
      case 0:
        if(Inventory.redInsertCount > 0)
        {
          Instantiate(insert, transform.position, Quaternion.identity);
        }
        break;
      case 1:
        if(Inventory.yellowInsertCount > 0)
        {
          Instantiate(insert, transform.position, Quaternion.identity);
        }
        break;
      case 2:
        if(Inventory.blueInsertCount > 0)
        {
          Instantiate(insert, transform.position, Quaternion.identity);
        }
        break;
    }
  }
}
