// Stand-in for the Unity engine: objects, components, scripts and their messages, and transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
  [AttributeUsage(AttributeTargets.Field)]
  public class SerializeField : Attribute { }

  public class Object
  {
    internal bool destroyed;

    public virtual string name { get; set; }

    /// <summary>A destroyed object equals null, as in Unity.</summary>
    public static bool operator ==(Object a, Object b) => Alive(a) ? ReferenceEquals(a, b) : !Alive(b);
    public static bool operator !=(Object a, Object b) => !(a == b);

    internal static bool Alive(Object o) => o is not null && !o.destroyed;

    /// <summary>Removes the object at the end of the frame, or once the seconds have passed.</summary>
    public static void Destroy(Object obj, float t = 0)
    {
      if (Alive(obj)) Engine.destroys.Add((obj, Time.time + t));
    }

    /// <summary>Copies the hierarchy and its fields; references inside it lead to the copies.</summary>
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
    {
      var map = new Dictionary<Object, Object>();
      var copy = Clone(original, map);
      foreach (var (from, to) in map)
      {
        if (to is not Component c || c is Transform) continue;
        foreach (var field in Engine.Fields(c.GetType(), false))
        {
          field.SetValue(to, Copy(field.GetValue(from), map));
        }
      }
      copy.name = original.name + "(Clone)";
      copy.transform.parent = parent;
      copy.transform.position = position;
      copy.transform.rotation = rotation;
      return copy;
    }

    static GameObject Clone(GameObject original, Dictionary<Object, Object> map)
    {
      var copy = new GameObject(original.name) { tag = original.tag, active = original.active };
      Transform from = original.transform, to = copy.transform;
      (to.localPosition, to.localRotation, to.localScale) = (from.localPosition, from.localRotation, from.localScale);
      map[original] = copy;
      map[from] = to;
      foreach (var c in original.components.Where(c => c is not Transform))
      {
        map[c] = copy.AddComponent(c.GetType());
      }
      foreach (var child in from.children)
      {
        Clone(child.gameObject, map).transform.SetParent(to);
      }
      return copy;
    }

    static object Copy(object value, Dictionary<Object, Object> map)
    {
      switch (value)
      {
        case Object o: return map.TryGetValue(o, out var copy) ? copy : o;
        case Material m: return new Material { color = m.color };
        case Array a:
          var array = (Array)a.Clone();
          for (int i = 0; i < a.Length; i++) array.SetValue(Copy(a.GetValue(i), map), i);
          return array;
        case IList l:
          var list = (IList)Activator.CreateInstance(l.GetType());
          foreach (var item in l) list.Add(Copy(item, map));
          return list;
        default: return value;
      }
    }
  }

  public class GameObject : Object
  {
    internal static readonly List<GameObject> all = new List<GameObject>();
    internal readonly List<Component> components = new List<Component>();
    internal bool active = true;

    public string tag = "Untagged";

    public Transform transform { get; }

    public GameObject(string name)
    {
      this.name = name;
      transform = AddComponent<Transform>();
      all.Add(this);
    }

    public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    /// <summary>
    /// Only the flag changes here. No OnEnable or OnDisable is sent, whereas Unity sends them when
    /// SetActive changes the state.
    /// </summary>
    public void SetActive(bool value) => active = value;
    public bool CompareTag(string tag) => this.tag == tag;

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    internal Component AddComponent(Type type)
    {
      // No Awake or OnEnable runs here, unlike Unity's AddComponent on an active object. In this
      // stub, scripts get only Start, on their first active frame.
      var c = (Component)Activator.CreateInstance(type);
      c.gameObject = this;
      components.Add(c);
      return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T[] GetComponents<T>() => components.OfType<T>().ToArray();

    /// <summary>Self first, then the children depth first, on active objects only.</summary>
    public T GetComponentInChildren<T>()
    {
      if (!activeInHierarchy) return default;
      var own = GetComponent<T>();
      return own != null ? own : transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
    }

    public T GetComponentInParent<T>()
    {
      var own = GetComponent<T>();
      return own != null || transform.parent == null ? own : transform.parent.gameObject.GetComponentInParent<T>();
    }

    /// <summary>
    /// The name is matched as plain text, so a slash is just a character. Unity's GameObject.Find
    /// reads slashes as a hierarchy path.
    /// </summary>
    public static GameObject Find(string name) => all.FirstOrDefault(g => g.activeInHierarchy && g.name == name);

    public static GameObject[] FindGameObjectsWithTag(string tag) => all.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();

    /// <summary>Calls the method of that name, private ones too, on every script of this object if active.</summary>
    public void SendMessage(string methodName, object value = null)
    {
      if (!activeInHierarchy) return;
      // A script without the method is skipped silently. Unity's SendMessage by default logs an
      // error when no component has a receiver.
      foreach (var script in components.OfType<MonoBehaviour>().ToList()) script.Call(methodName, value);
    }

    /// <summary>SendMessage to this object and every one below it.</summary>
    public void BroadcastMessage(string methodName, object value = null)
    {
      SendMessage(methodName, value);
      transform.children.ToList().ForEach(c => c.gameObject.BroadcastMessage(methodName, value));
    }
  }

  public class Component : Object
  {
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    public override string name { get => gameObject.name; set => gameObject.name = value; }
    public string tag { get => gameObject.tag; set => gameObject.tag = value; }

    public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
    public void BroadcastMessage(string methodName, object value = null) => gameObject.BroadcastMessage(methodName, value);
  }

  public class Behaviour : Component
  {
    public bool enabled = true;
  }

  public class MonoBehaviour : Behaviour
  {
    static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
    [NonSerialized] internal bool awoken, started;

    public static void print(object message) => Console.WriteLine(message);

    public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));

    /// <summary>Runs a message by name, as Unity does; what it throws is printed and play goes on.</summary>
    internal void Call(string methodName, object value = null)
    {
      var key = (GetType(), methodName);
      if (!methods.TryGetValue(key, out var method))
      {
        for (var t = GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
          method = t.GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
        }
        methods[key] = method;
      }
      if (method == null) return;
      try
      {
        method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
      }
      catch (TargetInvocationException e)
      {
        Console.WriteLine($"{e.InnerException.GetType().Name}: {e.InnerException.Message} ({GetType().Name}.{methodName} on {name})");
      }
    }
  }

  public class Transform : Component
  {
    Transform parentTransform;
    internal readonly List<Transform> children = new List<Transform>();

    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = Vector3.one;

    /// <summary>Setting it keeps the world position, rotation and scale.</summary>
    public Transform parent
    {
      get => parentTransform;
      set
      {
        var (p, r, s) = (position, rotation, lossyScale);
        SetParent(value);
        (position, rotation) = (p, r);
        var scale = value == null ? Vector3.one : value.lossyScale;
        localScale = new Vector3(s.x / scale.x, s.y / scale.y, s.z / scale.z);
      }
    }

    internal void SetParent(Transform value)
    {
      parentTransform?.children.Remove(this);
      parentTransform = value;
      value?.children.Add(this);
    }

    public Vector3 position
    {
      get => parent == null ? localPosition : parent.TransformPoint(localPosition);
      set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
    }

    public Quaternion rotation
    {
      get => parent == null ? localRotation : parent.rotation * localRotation;
      set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
    }

    internal Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

    public Vector3 up => rotation * Vector3.up;

    public Transform GetChild(int index) => children[index];

    internal Vector3 TransformPoint(Vector3 point)
    {
      var local = localPosition + localRotation * Vector3.Scale(localScale, point);
      return parent == null ? local : parent.TransformPoint(local);
    }

    internal Vector3 InverseTransformPoint(Vector3 point)
    {
      var p = (parent == null ? point : parent.InverseTransformPoint(point)) - localPosition;
      p = Quaternion.Inverse(localRotation) * p;
      return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
    }

    public Vector3 InverseTransformDirection(Vector3 direction) => Quaternion.Inverse(rotation) * direction;

    public void LookAt(Vector3 worldPosition)
    {
      var direction = worldPosition - position;
      if (direction.magnitude > 0) rotation = Quaternion.LookRotation(direction, Vector3.up);
    }

    public void LookAt(Transform target) => LookAt(target.position);

    /// <summary>Turns by Euler angles about the object's own axes.</summary>
    public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
  }
}
