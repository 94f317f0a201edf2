// Stand-in for the Unity engine: the engine components the scripts use. Nothing is drawn or heard;
// each keeps the state that Unity's Inspector shows.
using System;

namespace UnityEngine
{
  public class Material
  {
    public Color color = Color.white;

    public override string ToString() => color.ToString();
  }

  public class Mesh : Object { }

  public class MeshFilter : Component
  {
    public Mesh mesh;
  }

  /// <summary>Each renderer has its own material, as Renderer.material gives in Unity.</summary>
  public class Renderer : Component
  {
    public bool enabled = true;
    public Material material = new Material();
  }

  public class MeshRenderer : Renderer { }

  public class LineRenderer : Renderer
  {
    [SerializeField] private Vector3[] m_Positions = new Vector3[2];

    public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
  }

  public class ParticleSystem : Component
  {
    [SerializeField] private bool m_IsPlaying = true;
    [SerializeField] private float m_Duration = 5;

    public MainModule main => new MainModule(this);

    public void Play() => m_IsPlaying = true;
    public void Stop() => m_IsPlaying = false;

    public struct MainModule
    {
      readonly ParticleSystem system;

      internal MainModule(ParticleSystem system) => this.system = system;

      /// <summary>Changes only while the system is stopped, as in Unity.</summary>
      public float duration
      {
        get => system.m_Duration;
        set
        {
          if (system.m_IsPlaying) Console.WriteLine("Setting the duration while system is still playing is not supported.");
          else system.m_Duration = value;
        }
      }
    }
  }

  public class AudioClip : Object
  {
    int samples, frequency;

    public float length => samples / (float)frequency;

    public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
      new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
  }

  /// <summary>No sound is made; the Inspector counts the plays.</summary>
  public class AudioSource : Behaviour
  {
    public AudioClip clip;
    [SerializeField] private int m_Plays;

    public void Play() => m_Plays++;
  }

  /// <summary>No animation runs; the Inspector shows the trigger set last.</summary>
  public class Animator : Behaviour
  {
    [SerializeField] private string m_Trigger;

    public void SetTrigger(string name) => m_Trigger = name;
  }
}

namespace UnityEngine.UI
{
  public class Image : Behaviour
  {
    [SerializeField] private float m_FillAmount = 1;

    public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
  }

  public class Text : Behaviour
  {
    public string text = "";
  }
}

namespace UnityEngine.AI
{
  /// <summary>A flat agent: it walks straight over the ground plane, keeping its height.</summary>
  public class NavMeshAgent : Behaviour
  {
    public float speed = 3.5f;
    public float stoppingDistance;
    [SerializeField] private Vector3 m_Destination;
    bool hasDestination;

    public Vector3 destination { get => m_Destination; set { m_Destination = value; hasDestination = true; } }

    /// <summary>Moves toward the destination until within stoppingDistance of it.</summary>
    internal void Step()
    {
      var way = m_Destination - transform.position;
      way.y = 0;
      var distance = way.magnitude;
      if (hasDestination && distance > stoppingDistance && distance > 0)
      {
        transform.position += way * (Math.Min(speed * Time.deltaTime, distance) / distance);
      }
    }
  }
}
