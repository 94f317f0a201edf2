// The game's scenes, built in code as the Unity editor would lay them out. Prefabs hang under the
// inactive "Prefabs" holder, so they never run themselves.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// Builders for Engine.scenes. Each one creates its scene's objects directly, and Engine.Frame runs
/// one after destroying every root object when a level load is pending.
/// </summary>
public static class Scenes
{
  public static void Register()
  {
    // Game.Start builds index 0 right after Register. Index 1 runs only after
    // Application.LoadLevel(1), at the end of that frame.
    Engine.scenes[0] = MainMenu;
    Engine.scenes[1] = Level1;
  }

  static void MainMenu()
  {
    Add<GameController>(Make("GameController"));
  }

  /// <summary>The level stands well away from the repair cubes, which sit at the world origin.</summary>
  static void Level1()
  {
    // Everything under this holder is inactive in hierarchy, so Frame never starts or updates it,
    // physics skips its colliders and GameObject.Find misses it. Spawn still reaches it through
    // Engine.objects.
    var prefabs = Make("Prefabs").transform;
    prefabs.gameObject.SetActive(false);

    var mech = Make("Mech", tag: "Player", at: new Vector3(200, 0, 0));
    var mechData = Add<MechData>(mech, "maxHealth", 100f, "currentHealth", 80f, "maxWeapons", 50f, "currentWeapons", 20f,
      "maxMobility", 40f, "currentMobility", 30f);
    Add<FaceMouse>(mech, "mechData", mechData);
    Add<SphereCollider>(mech, "radius", 1f);

    var camera = Make("Main Camera", tag: "MainCamera", at: new Vector3(200, 10, -10));
    camera.transform.LookAt(mech.transform);
    Add<Camera>(camera);
    Add<SimpleFollow>(camera, "objectToFollow", mech.transform);

    var hud = Make("HUD");
    var bars = new[] { "Health Bar", "Weapons Bar", "Mobility Bar" }.Select(n => Make(n, hud.transform)).ToArray();
    bars.ToList().ForEach(b => Add<Image>(b));
    // bars[0] to bars[2] follow the order of the names above, so health, weapons and mobility each
    // get the matching bar.
    Add<UIDisplay>(hud, "playerObject", mech, "healthBar", bars[0], "weaponsBar", bars[1], "mobilityBar", bars[2]);
    Add<Inventory>(Make("Inventory"));

    string[] colorNames = { "Red", "Yellow", "Blue" };
    Color[] colors = { Color.red, Color.yellow, Color.blue };
    var inserts = new GameObject[3];
    for (int i = 0; i < 3; i++)
    {
      var count = Make(colorNames[i] + " Count");
      Add<Text>(count);
      Add<UpdateText>(count, "inventoryNumber", i);
      // The prefab name has no space (RedInsert), unlike the menu's selector objects made below
      // (Red Insert), so Find and Show tell them apart.
      inserts[i] = Make(colorNames[i] + "Insert", prefabs, "Insert");
      Add<FollowMouse>(inserts[i], "selected", true);
      Add<SphereCollider>(inserts[i], "radius", 0.1f);
      // Each renderer owns its Material, so this color tints only this insert.
      Add<MeshRenderer>(inserts[i]).material.color = colors[i];
    }

    var pickup = Make("Pickup", prefabs);
    Add<Pickup>(pickup);
    Add<MeshRenderer>(pickup);
    Add<SphereCollider>(pickup, "isTrigger", true);

    var blast = Make("Blast", prefabs, "PlayerAttack");
    Add<AttackAnimation>(blast, "duration", 1f, "startScale", 1f, "maxScale", 4f);
    Add<SphereCollider>(blast, "isTrigger", true);
    Add<ParticleSystem>(Make("Particles", blast.transform));
    // 88200 samples at 44100 Hz give a clip of length 2 seconds.
    Add<AudioSource>(Make("Sound", blast.transform), "clip", AudioClip.Create("Explosion", 88200, 1, 44100, false));

    // The body sits 1.25 above the root, which the spawner puts at -1.25: level with the mech.
    var drone = Make("Drone", prefabs);
    Add<NextGenMechData>(drone, "ammo", 3, "firingRate", 1f, "firingDamage", 1f, "suicideDamage", 5f, "firingRange", 10f);
    Add<NavMeshAgent>(drone);
    Add<NextGenMechTargetTracking>(drone);
    var body = Make("Body", drone.transform, at: new Vector3(0, 1.25f, 0));
    // The lasers sit at x -0.3 and 0.3 under the body, and the layzors array keeps that order.
    var lasers = new[] { -0.3f, 0.3f }.Select(x => Make("Laser", body.transform, at: new Vector3(x, 0, 0))).ToArray();
    Add<Animator>(body);
    Add<SphereCollider>(body, "isTrigger", true);
    Add<MeshRenderer>(body);
    Add<NextGenMechControl>(body, "pickupObjet", pickup, "selfDetonationEffect", blast, "shotSound", Add<AudioSource>(body),
      "layzors", lasers.Select(l => { Add<LineRenderer>(l); return Add<Layzor>(l); }).ToArray());
    Add<SpheroidSpawner>(Make("Spawner", at: new Vector3(200, 0, 40)), "enemiesPerSpawn", 3, "spawnInterval", 10f, "numberOfWaves", 3f,
      "spawnImmediately", true, "spawnRadius", 5f, "enemy", drone);

    var effect = Make("Tower Explosion", prefabs);
    Add<ParticleSystem>(effect);
    var tower = Make("Tower", prefabs);
    Add<TowerHealth>(tower, "lifeMaximum", 3f, "currentLife", 3f, "lifebar", Add<Image>(Make("Lifebar", tower.transform, at: new Vector3(0, 3, 0))),
      "deathEffect", effect);
    Add<SphereCollider>(tower, "radius", 1f);
    Add<TowerSpawner>(Make("Towers", at: new Vector3(200, 0, 40)), "spawnRate", 3, "spawnRadius", 8f, "tower", tower);

    // Scaled to 0.25 on its cube, the socket's collider is larger than an insert's.
    var socket = Make("Socket", prefabs, "Socket");
    // Index i means the same color in socketMeshes, insertArray and colors, following colorNames.
    Add<Socket>(socket, "socketMeshes", colorNames.Select(c => new Mesh { name = c + " Socket" }).ToArray(), "insertArray", inserts,
      "colors", colors);
    Add<MeshFilter>(socket);
    Add<MeshRenderer>(socket);
    Add<LineRenderer>(socket);
    Add<SphereCollider>(socket, "isTrigger", true, "radius", 0.6f);
    foreach (var name in new[] { "Connection", "Highlight" })
    {
      var connection = Make(name, socket.transform, at: new Vector3(0, 1, 0));
      Add<MeshRenderer>(connection);
      Add<LineRenderer>(connection);
      Add<DrawShatterLine>(connection);
      if (name == "Highlight") Add<Highlight>(connection);
    }

    // The camera 5.1 from the cube's centre puts the socket facing it just behind the plane 4 in
    // front of it, where a held insert moves.
    var menu = Make("Repair Menu");
    // Depth 1 beats the main camera's 0, so the click ray is tried from this camera first. The
    // menu sits at the origin, so this camera is at world (0, 0, -5.1).
    var repairCamera = Add<Camera>(Make("RepairCamera", menu.transform, at: new Vector3(0, 0, -5.1f)), "depth", 1f);
    var cubes = new[] { "Health", "Stamina", "Ammo" }.Select(mode => Make(mode + " Cube", menu.transform)).ToArray();
    foreach (var cube in cubes)
    {
      Add<SpawnSockets>(cube, "socket", socket, "socketCount", 2, "mechData", mechData);
      Add<Animator>(Make(cube.name.Replace("Cube", "Model"), cube.transform));
    }
    Add<RepairControl>(menu, "repairCamera", repairCamera, "damper", 0.2f, "repairCubes", cubes);
    for (int i = 0; i < 3; i++)
    {
      Add<SelectInsert>(Make(colorNames[i] + " Insert", menu.transform, at: new Vector3(2 * i - 2, -3, 0)), "insert", inserts[i], "insertType", i);
    }
    // The menu is switched off only once it is fully built. Until it is active, Frame neither
    // starts nor updates its scripts, and Camera.all leaves out its camera.
    menu.SetActive(false);
    Add<OpenRepair>(Make("Repair Toggle"), "repairMenu", menu, "objectsToDisable", new[] { hud });
  }

  /// <summary>Places an instance of the level's prefab, named as the prefab, as the editor places one.</summary>
  public static void Spawn(string prefab, Vector3 position)
  {
    // Unlike GameObject.Find, this search includes inactive objects. Before Level1 is built it
    // finds nothing and prints No prefab.
    var original = Engine.objects.FirstOrDefault(g => g.transform.parent != null && g.transform.parent.name == "Prefabs" && g.name == prefab);
    // Only the holder is inactive, not the prefab, so the copy, placed at the root, is active. Its
    // (Clone) suffix is replaced by the prefab name.
    if (original == null) System.Console.WriteLine("No prefab " + prefab);
    else Object.Instantiate(original, position, original.transform.rotation).name = prefab;
  }

  static GameObject Make(string name, Transform parent = null, string tag = "Untagged", Vector3 at = default)
  {
    var g = new GameObject(name) { tag = tag };
    // The parent is set before localPosition, so at is measured from the parent. The new object is
    // still at the origin when reparented.
    g.transform.parent = parent;
    g.transform.localPosition = at;
    return g;
  }

  /// <summary>Adds the component and sets its fields, private [SerializeField] ones too, by name.</summary>
  static T Add<T>(GameObject g, params object[] fields) where T : Component
  {
    var component = g.AddComponent<T>();
    var flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
    // Entries alternate: a field name, then the value for it.
    for (int i = 0; i < fields.Length; i += 2)
    {
      // GetField does not return private fields declared on a base class, so the loop climbs
      // BaseType to the type that declares the name.
      var t = typeof(T);
      while (t.GetField((string)fields[i], flags) == null) t = t.BaseType;
      t.GetField((string)fields[i], flags).SetValue(component, fields[i + 1]);
    }
    return component;
  }
}
