using UnityEngine;

/// <summary>
/// Grows from startScale to maxScale and back over duration, then hides and waits for its sound
/// before removal.
/// </summary>
public class AttackAnimation : MonoBehaviour
{
  [SerializeField]
  private float duration;

  [SerializeField]
  private float maxScale;

  private Vector3 maxScaleVector;

  [SerializeField]
  private float startScale;

  private Vector3 startScaleVector;

  private float createdTime;

  // Start is called before the first frame update
  void Start()
  {
    createdTime = Time.time;
    startScaleVector = new Vector3(startScale, startScale, startScale);
    maxScaleVector = new Vector3(maxScale, maxScale, maxScale);

    transform.localScale = startScaleVector;

    ParticleSystem animation = gameObject.GetComponentInChildren<ParticleSystem>();
    // The particle duration can only be changed while the system is stopped, hence Stop, set,
    // Play.
    animation.Stop();
    var main = animation.main;
    main.duration = duration;
    animation.Play();
  }

  // Update is called once per frame
  void Update()
  {
    var secondsSinceCreation = Time.time - createdTime;

    // handle deletion
    if (secondsSinceCreation >= duration)
    {
      // Hidden straight away, but destruction waits for the clip length so the sound is not cut
      // off.
      transform.localScale = Vector3.zero;

      AudioSource sound = gameObject.GetComponentInChildren<AudioSource>();
      var soundLength = sound != null ? sound.clip.length : 0f;
      Destroy(gameObject, soundLength);
      return;
    }

    // The equation implemented below is as follows
    // y(t) = 1 - abs((2t / duration) - 1), when t is between 0 and duration
    //
    // y increases from 0 to 1 when time is between 0 and duration/2
    // then it decreases from 1 to 0 when time is between duration/2 and duration

    var midTime = duration / 2;
    // Example: duration 2, t 0.5 gives (0.5 - 1) / 1 = -0.5, so the lerp value is 0.5; at t 1 it
    // is 1, full size.
    var linearTime = (secondsSinceCreation - midTime) / midTime;
    var normalizedLerpValue = 1f - Mathf.Abs(linearTime);

    transform.localScale = Vector3.Lerp(startScaleVector, maxScaleVector, normalizedLerpValue);
  }
}
