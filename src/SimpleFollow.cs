/*
 * Keeps the starting offset from a target transform, following its moves but not its rotation.
 */
using UnityEngine;

public class SimpleFollow : MonoBehaviour
{
  [SerializeField]
  private Transform objectToFollow;
  private Vector3 offset;

  void Start()
  {
    offset = transform.position - objectToFollow.position;
  }

  void Update()
  {
    transform.position = objectToFollow.position + offset;
  }
}
