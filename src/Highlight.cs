using UnityEngine;

/// <summary>
/// Pins this object to its parent's origin every frame.
/// </summary>
public class Highlight : MonoBehaviour
{
  // Update is called once per frame
  void Update()
  {
    transform.localPosition = new Vector3(0, 0, 0);
  }
}
