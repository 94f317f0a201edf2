/*
 * A repair socket picks one of its shape variants at random on Start, and that same index sets its
 * mesh, its colour and the insert it accepts. When the primary button is held while a draggable
 * insert with a matching name stays in its trigger, the socket snaps the insert in, marks its slot
 * in the spawner's order list, spends one insert of that colour and asks the spawner to check the
 * order. Disconnect reverses this and refunds the insert; the first two children show green when
 * filled and red when empty.
 */
using UnityEngine;

public class Socket : MonoBehaviour
{
  [SerializeField]
  private Mesh[] socketMeshes;

  [SerializeField]
  private GameObject[] insertArray;

  [SerializeField]
  private Color[] colors;

  public int socketNumber;
  public SpawnSockets spawnerObject;
  public Transform insert;
  private int selection;
  private GameObject acceptableInsert;
  private LineRenderer line;

  void Start()
  {
    line = GetComponent<LineRenderer>();
    // socketMeshes, colors and insertArray are read at the same index, so they must be parallel
    // and at least as long as socketMeshes; indexes 0, 1 and 2 also select the red, yellow and
    // blue counts below.
    selection = Random.Range(0, socketMeshes.Length);
    GetComponent<MeshFilter>().mesh = socketMeshes[selection];
    GetComponent<MeshRenderer>().material.color = colors[selection];
    acceptableInsert = insertArray[selection];
  }

  void OnTriggerStay(Collider other)
  {
    if(other.tag == "Insert")
    {
      var insertSelection = other.GetComponent<FollowMouse>();
      if (Input.GetButton("Fire1") && insertSelection.enabled && insert == null && other.gameObject.name.Contains(acceptableInsert.name))
      {
        spawnerObject.correctOrder[socketNumber] = true;
        insertSelection.enabled = false;
        other.transform.parent = this.transform;
        other.transform.localPosition = Vector3.zero;
        other.transform.localRotation = Quaternion.identity;
        insert = other.transform;
        switch(selection)
        {
          case 0:
            Inventory.redInsertCount -= 1;
            break;
          case 1:
            Inventory.yellowInsertCount -= 1;
            break;
          case 2:
            Inventory.blueInsertCount -= 1;
            break;
        }
        spawnerObject.CheckSockets();
        RecolorConnections();
      }
    }
  }

  public void RecolorConnections()
  {
    if (insert != null)
    {
      for (int i = 0; i < 2; i++)
      {
        this.transform.GetChild(i).GetComponent<Renderer>().material.color = Color.green;
      }
    }
    else
    {
      for (int i = 0; i < 2; i++)
      {
        this.transform.GetChild(i).GetComponent<Renderer>().material.color = Color.red;
      }
    }
  }

  public void Disconnect()
  {
    if(insert != null)
    {
      insert.GetComponent<FollowMouse>().enabled = true;
      insert.GetComponent<FollowMouse>().selected = false;
      insert.parent = null;
      insert = null;
      spawnerObject.correctOrder[socketNumber] = false;
      switch(selection)
      {
        case 0:
          Inventory.redInsertCount += 1;
          break;
        case 1:
          Inventory.yellowInsertCount += 1;
          break;
        case 2:
          Inventory.blueInsertCount += 1;
          break;
      }
    }
    RecolorConnections();
  }

  public void SelfDestruct()
  {
    Destroy(gameObject);
  }
}
