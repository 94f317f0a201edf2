/*
 * While selected, follows the cursor in the RepairCamera view; a click toggles selection, and
 * whenever it is unselected during Update the object destroys itself.
 */
using UnityEngine;

public class FollowMouse : MonoBehaviour
{
  Camera cam;
  Vector3 startPos;
  public bool selected;
  private void Start()
  {
    cam = GameObject.Find("RepairCamera").GetComponent<Camera>();
    startPos = transform.position;
  }

  void Update()
  {
      if (selected)
      {
          Vector3 mousePosition = Input.mousePosition;
          // Places the point 4 units in front of the camera.
          mousePosition.z = 4f;
          mousePosition = cam.ScreenToWorldPoint(mousePosition);
          transform.position = mousePosition;
      }
      else
      {
          Destroy(gameObject);
      }
  }

  void OnMouseDown()
  {
      selected = !selected;
  }
}
