using UnityEngine;

/// <summary>
/// Pins this object to its parent's origin every frame.
/// </summary>
public class Highlight : MonoBehaviour
{
  // Update is called once per frame
  void Update()
  {
    transform.localPosition = Vector3.zero;
  }
}
