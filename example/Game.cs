// The console start: plays Unity's part. It registers the game's scenes, loads scene 0 and runs an
// input script, one command a line (README.md lists them), printing what `show` asks for as the
// Inspector shows it.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public static class Game
{
  public static void Main(string[] args) => Play(File.ReadAllLines(args[0]));

  public static void Play(params string[] lines)
  {
    Start();
    Run(lines);
  }

  /// <summary>A new run: the scenes registered, scene 0 loaded, the random numbers seeded so runs repeat.</summary>
  public static void Start()
  {
    Engine.Reset();
    Random.InitState(1);
    Scenes.Register();
    Engine.scenes[0]();
  }

  public static void Run(params string[] lines)
  {
    foreach (var line in lines)
    {
      var words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
      if (Engine.quit) return;
      if (words.Length == 0) continue;
      switch (words[0])
      {
        case "mouse": Engine.SetMouse(Number(words[1]), Number(words[2])); break;
        case "down": Engine.Press(words[1]); break;
        case "up": Engine.Release(words[1]); break;
        case "wait":
          for (int i = (int)Math.Round(Number(words[1]) / Time.deltaTime); i > 0 && !Engine.quit; i--) Engine.Frame();
          break;
        case "click": Click(words.Skip(1).ToArray()); break;
        case "spawn": Scenes.Spawn(words[1], new Vector3(Number(words[2]), Number(words[3]), Number(words[4]))); break;
        case "show": Show(string.Join(" ", words.Skip(1))); break;
        default: Console.WriteLine("Unknown command: " + line); break;
      }
    }
  }

  static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

  /// <summary>A UI button press: SendMessage of the method, with the number if given, to the active object of that name.</summary>
  static void Click(string[] words)
  {
    int n = words.Length;
    object value = null;
    if (n > 2 && int.TryParse(words[n - 1], out var number))
    {
      value = number;
      n--;
    }
    var target = GameObject.Find(string.Join(" ", words.Take(n - 1)));
    if (target == null) Console.WriteLine("No active object " + string.Join(" ", words.Take(n - 1)));
    else target.SendMessage(words[n - 1], value);
  }

  /// <summary>Every active object whose name starts with the text, with its components' fields.</summary>
  static void Show(string name)
  {
    foreach (var g in Engine.objects.Where(g => g.activeInHierarchy && g.name.StartsWith(name)))
    {
      var t = g.transform;
      Console.WriteLine($"{g.name} (tag {g.tag})");
      Console.WriteLine($"  position {t.position}, rotation {t.rotation.eulerAngles}, scale {t.localScale}");
      foreach (var c in g.GetComponents<Component>().Where(c => c is not Transform))
      {
        var disabled = c.GetType().GetField("enabled")?.GetValue(c) is false ? " (disabled)" : "";
        var fields = Engine.Fields(c.GetType(), true).Where(f => f.Name != "enabled")
          .Select(f => (f.Name.StartsWith("m_") ? f.Name.Substring(2) : f.Name) + " " + Format(f.GetValue(f.IsStatic ? null : c)));
        Console.WriteLine($"  {c.GetType().Name}{disabled}: {string.Join(", ", fields)}");
      }
    }
  }

  static string Format(object value) => value switch
  {
    null => "None",
    Object o when o == null => "Missing",
    GameObject g => g.name,
    Component c => $"{c.name} ({c.GetType().Name})",
    Object o => o.name,
    float f => f.ToString("0.##", CultureInfo.InvariantCulture),
    string s => s,
    IEnumerable e => "[" + string.Join(", ", e.Cast<object>().Select(Format)) + "]",
    _ => value.ToString()
  };
}
