using UnityEngine;


/// <summary>
/// Builds a point on a flat disc around a centre.
/// </summary>
public class MechUtils
{
  //creates a random position in a circle, given the center, radius, and height
  public static Vector3 randomPointInCircle(Vector3 center, float circleRadius, float yOffset)
  {
    // The radius is drawn uniformly, so points land more often near the centre than by area.
    float radius = Random.Range(0f, circleRadius);
        
    // longitude is random
    float longitude = Random.Range(0f, 2 * Mathf.PI);

    // latitude is all 0.
    float latitude = 0.0f;
    
    
    float longitudinalPositionAtLatitude = (radius * Mathf.Cos(latitude));
    float x = longitudinalPositionAtLatitude * Mathf.Cos(longitude) + center.x;
    float z = longitudinalPositionAtLatitude * Mathf.Sin(longitude) + center.z;
    
    return new Vector3(x, yOffset, z);
  }
}
