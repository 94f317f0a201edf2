/*
 * Each frame, turns this object toward the mouse cursor, level with itself, while the linked mech
 * is occupied and has health left.
 */
using UnityEngine;

public class FaceMouse : MonoBehaviour
{
  [SerializeField]
  private MechData mechData;

  private void Update()
  {
    if (mechData.isOccoupied && mechData.currentHealth > 0)
    {
      Vector3 mousePosition;
      mousePosition = Input.mousePosition;
      mousePosition.z = 10;
      mousePosition = Camera.main.ScreenToWorldPoint(mousePosition);
      mousePosition.y = transform.position.y;
      transform.LookAt(mousePosition);
    }
  }
}
