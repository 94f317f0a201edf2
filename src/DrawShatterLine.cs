using UnityEngine;

/// <summary>
/// Keeps a line from this object to its parent; it needs a parent every frame.
/// </summary>
public class DrawShatterLine : MonoBehaviour
{
  private LineRenderer line;

  // Start is called before the first frame update
  void Start()
  {
    line = GetComponent<LineRenderer>();
  }

  // Update is called once per frame
  void Update()
  {
    line.SetPosition(0, transform.position);
    line.SetPosition(1, transform.parent.position);
  }
}
