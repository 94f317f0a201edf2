// Stand-in for the Unity engine: the frame loop, time, input, scene loading, physics and cameras.
// Engine is this stand-in's own driver for the start: it plays Unity's player loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
  public static class Engine
  {
    /// <summary>Scene builders by build index, as Unity's build settings list them.</summary>
    public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
    public static bool quit { get; internal set; }

    internal static readonly List<(Object target, float due)> destroys = new List<(Object, float)>();
    internal static readonly List<(MonoBehaviour script, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
    internal static int levelToLoad = -1;
    public static IEnumerable<GameObject> objects => GameObject.all.ToList();

    /// <summary>
    /// From the type up to Component, the fields Unity serializes (a script's public and
    /// [SerializeField] ones, all of an engine component's), or with statics the Inspector's.
    /// </summary>
    public static IEnumerable<FieldInfo> Fields(Type type, bool statics)
    {
      var flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly | (statics ? BindingFlags.Static : 0);
      for (var t = type; t != typeof(Component); t = t.BaseType)
      {
        var engine = t.Assembly == typeof(Object).Assembly;
        foreach (var f in t.GetFields(flags))
        {
          if (!f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)) || (engine && !statics))) yield return f;
        }
      }
    }

    /// <summary>Forgets all objects, time and input, as a new run does.</summary>
    public static void Reset()
    {
      GameObject.all.ToList().ForEach(Forget);
      destroys.Clear();
      invokes.Clear();
      Physics.Forget();
      Input.held.Clear();
      Input.pressed.Clear();
      Input.mousePosition = Vector3.zero;
      (Time.frameCount, Time.time, levelToLoad, quit) = (0, 0, -1, false);
    }

    public static void SetMouse(float x, float y) => Input.mousePosition = new Vector3(x, y, 0);

    public static void Press(string button)
    {
      Input.held.Add(button);
      Input.pressed.Add(button);
    }

    public static void Release(string button) => Input.held.Remove(button);

    /// <summary>The components of that type on active objects, as they are now.</summary>
    internal static List<T> Active<T>() => GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();

    /// <summary>One frame, in Unity's order, with one physics step.</summary>
    public static void Frame()
    {
      Input.down = new HashSet<string>(Input.pressed);
      Input.pressed.Clear();
      foreach (var s in Active<MonoBehaviour>().Where(s => !s.started))
      {
        if (!Object.Alive(s) || !s.gameObject.activeInHierarchy) continue;
        s.awoken = true;
        if (s.enabled)
        {
          s.started = true;
          s.Call("Start");
        }
      }
      Physics.Step();
      if (Input.GetButtonDown("Fire1")) MouseDown();
      foreach (var s in Active<MonoBehaviour>())
      {
        if (s.started && s.enabled && Object.Alive(s) && s.gameObject.activeInHierarchy) s.Call("Update");
      }
      Active<AI.NavMeshAgent>().Where(a => a.enabled).ToList().ForEach(a => a.Step());
      foreach (var invoke in invokes.Where(i => i.due <= Time.time).ToList())
      {
        invokes.Remove(invoke);
        if (Object.Alive(invoke.script)) invoke.script.Call(invoke.method);
      }
      foreach (var destroy in destroys.Where(d => d.due <= Time.time).ToList())
      {
        destroys.Remove(destroy);
        DestroyNow(destroy.target);
      }
      if (levelToLoad >= 0)
      {
        var level = levelToLoad;
        levelToLoad = -1;
        GameObject.all.Where(g => g.transform.parent == null).ToList().ForEach(DestroyNow);
        scenes[level]();
      }
      Time.frameCount++;
      Time.time = Time.frameCount * Time.deltaTime;
    }

    /// <summary>OnMouseDown to what the cursor's ray meets first, highest camera depth first.</summary>
    static void MouseDown()
    {
      foreach (var camera in Camera.all.OrderByDescending(c => c.depth))
      {
        if (Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out var hit, float.PositiveInfinity))
        {
          hit.transform.gameObject.SendMessage("OnMouseDown");
          return;
        }
      }
    }

    /// <summary>Takes the object and all below it out of play; scripts that woke get OnDestroy.</summary>
    static void DestroyNow(Object target)
    {
      if (!Object.Alive(target)) return;
      if (target is Component component)
      {
        if (component is MonoBehaviour s && s.awoken) s.Call("OnDestroy");
        component.destroyed = true;
        component.gameObject.components.Remove(component);
        return;
      }
      var root = (GameObject)target;
      var hierarchy = new List<GameObject>();
      void Collect(GameObject g) { hierarchy.Add(g); g.transform.children.ForEach(c => Collect(c.gameObject)); }
      Collect(root);
      foreach (var s in hierarchy.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
      {
        if (s.awoken) s.Call("OnDestroy");
      }
      hierarchy.ForEach(Forget);
      root.transform.SetParent(null);
    }

    /// <summary>The object and its components now equal null and are out of the scene.</summary>
    static void Forget(GameObject g)
    {
      g.destroyed = true;
      g.components.ForEach(c => c.destroyed = true);
      GameObject.all.Remove(g);
    }
  }

  public static class Time
  {
    public static float deltaTime => 0.02f;
    public static float time { get; internal set; }
    public static float fixedTime => time;
    internal static int frameCount;
  }

  public static class Input
  {
    internal static readonly HashSet<string> held = new HashSet<string>(), pressed = new HashSet<string>();
    internal static HashSet<string> down = new HashSet<string>();

    /// <summary>In pixels, origin bottom left.</summary>
    public static Vector3 mousePosition { get; internal set; }

    public static bool GetButton(string buttonName) => held.Contains(buttonName);

    /// <summary>True in the first frame after the press only.</summary>
    public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
  }

  public static class Application
  {
    public static void LoadLevel(int index) => Engine.levelToLoad = index;
    public static void Quit() => Engine.quit = true;
  }

  public class Collider : Component
  {
    public bool enabled = true;
    public bool isTrigger;
    internal Vector3 center;
    internal float worldRadius = -1;
  }

  /// <summary>The only collider shape of the stand-in.</summary>
  public class SphereCollider : Collider
  {
    public float radius = 0.5f;
  }

  public static class Physics
  {
    static List<SphereCollider> Colliders() => Engine.Active<SphereCollider>().Where(c => c.enabled).ToList();

    /// <summary>
    /// Places every collider, then sends OnTriggerEnter on the first step two overlap (one a
    /// trigger) and OnTriggerStay on the steps after, to every script of both objects.
    /// </summary>
    internal static void Step()
    {
      var colliders = Colliders();
      foreach (var c in colliders)
      {
        var s = c.transform.lossyScale;
        c.center = c.transform.position;
        c.worldRadius = c.radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
      }
      var now = new HashSet<(Collider, Collider)>();
      for (int i = 0; i < colliders.Count; i++)
      {
        for (int j = i + 1; j < colliders.Count; j++)
        {
          Collider a = colliders[i], b = colliders[j];
          if (!(a.isTrigger || b.isTrigger) || Vector3.Distance(a.center, b.center) > a.worldRadius + b.worldRadius) continue;
          now.Add((a, b));
          var message = touching.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter";
          a.gameObject.SendMessage(message, b);
          b.gameObject.SendMessage(message, a);
        }
      }
      touching = now;
    }

    static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

    internal static void Forget() => touching.Clear();

    /// <summary>The nearest enabled collider the ray meets, where the last physics step left it.</summary>
    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
    {
      hitInfo = default;
      foreach (var c in Colliders().Where(c => c.worldRadius >= 0))
      {
        var toCenter = c.center - ray.origin;
        var along = Vector3.Dot(toCenter, ray.direction);
        var square = c.worldRadius * c.worldRadius - (Vector3.Dot(toCenter, toCenter) - along * along);
        var distance = along - MathF.Sqrt(Math.Max(square, 0));
        if (square >= 0 && distance >= 0 && distance <= maxDistance && (hitInfo.collider == null || distance < hitInfo.distance))
        {
          hitInfo = new RaycastHit { collider = c, distance = distance };
        }
      }
      return hitInfo.collider != null;
    }
  }

  /// <summary>A perspective camera on an 800 x 600 screen.</summary>
  public class Camera : Behaviour
  {
    public float fieldOfView = 60;
    public float depth;

    internal static IEnumerable<Camera> all => Engine.Active<Camera>().Where(c => c.enabled);

    public static Camera main => all.FirstOrDefault(c => c.CompareTag("MainCamera"));

    /// <summary>The pixel's point at z world units in front of the camera.</summary>
    public Vector3 ScreenToWorldPoint(Vector3 position)
    {
      var half = MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2) * position.z;
      var local = new Vector3((position.x / 400 - 1) * half * 4 / 3, (position.y / 300 - 1) * half, position.z);
      return transform.position + transform.rotation * local;
    }

    public Ray ScreenPointToRay(Vector3 position)
    {
      position.z = 1;
      return new Ray(transform.position, ScreenToWorldPoint(position) - transform.position);
    }
  }
}
