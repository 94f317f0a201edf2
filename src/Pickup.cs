/*
 * A collectible that picks a random colour on Start and keeps facing the camera. A Player-tagged
 * collider that touches it adds one to that colour's insert count and destroys it; otherwise it is
 * destroyed after 30 seconds.
 */
using UnityEngine;

public class Pickup : MonoBehaviour
{
  // 0 = red, 1 = yellow, 2 = blue
  public int resourceType;

  // Start is called before the first frame update
  void Start()
  {
    // The upper bound is exclusive, so the type is 0, 1 or 2.
    resourceType = Random.Range(0, 3);

    switch(resourceType)
    {
      case 0:
        GetComponent<Renderer>().material.color = Color.red;
        break;
      case 1:
        GetComponent<Renderer>().material.color = Color.yellow;
        break;
      case 2:
        GetComponent<Renderer>().material.color = Color.blue;
        break;
    }

    Invoke("Cleanup", 30);
  }

  // Update is called once per frame
  void Update()
  {
    transform.LookAt(Camera.main.transform);
    // LookAt aims the forward axis at the camera, and the half turn shows the other face instead.
    transform.Rotate(Vector3.up * 180);
  }

  void OnTriggerEnter(Collider other)
  {
    if(other.tag == "Player")
    {
      switch(resourceType)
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
      Destroy(gameObject);
    }
  }

  private void Cleanup()
  {
    Destroy(gameObject);
  }
}
