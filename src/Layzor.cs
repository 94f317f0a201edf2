using UnityEngine;

public class Layzor : MonoBehaviour
{
  private bool showLine;
  public Vector3 targetPosition;
  private LineRenderer line;

  // Start is called before the first frame update
  void Start()
  {
    line = GetComponent<LineRenderer>();
    line.enabled = false;
  }

  /// <summary>
  /// Draws a line to the target for the given seconds; calling again before it ends queues another
  /// CeaseFire.
  /// </summary>
  public void FireLaser(float duration, Vector3 target)
  {
    targetPosition = target;
    showLine = true;
    Invoke("CeaseFire", duration);
  }

  // Update is called once per frame
  void Update()
  {
    if (showLine)
    {
      // Needs to be in here, because if it's not, it changes the line count.
      line.SetPosition(0, transform.position);
      line.SetPosition(1, targetPosition);
      line.enabled = true;
    }
  }

  private void CeaseFire()
  {
    showLine = false;
    line.enabled = false;
  }
}
