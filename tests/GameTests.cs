// Drives the start's own scenes with input commands, as a user would. The engine's state is
// static, so the tests run one at a time.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static System.FormattableString;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
  /// <summary>
  /// The order matches the counters in Count and the colours in ColorOf, so an index here picks the
  /// same colour in both; "Yellow" is index 1, which selects yellowInsertCount.
  /// </summary>
  static readonly string[] ColorNames = { "Red", "Yellow", "Blue" };

  /// <summary>Runs the lines in the current run; returns what they printed.</summary>
  static string Run(params string[] lines)
  {
    // Console output is captured by swapping Console.Out for a StringWriter for the length of
    // Game.Run, then the previous writer is put back.
    var (output, console) = (new StringWriter(), Console.Out);
    Console.SetOut(output);
    Game.Run(lines);
    Console.SetOut(console);
    return output.ToString();
  }

  /// <summary>A new run into level 1, with the first wave spawned.</summary>
  static void StartLevel()
  {
    (Inventory.redInsertCount, Inventory.yellowInsertCount, Inventory.blueInsertCount, Inventory.enemyCount, Inventory.paused) = (0, 0, 0, 0, false);
    // Inventory's fields are static and keep their values from the previous test, so they are
    // zeroed above before Game.Start.
    Game.Start();
    // After StartGame and 0.06 seconds the level is loaded with its first wave, which later tests
    // count as three drones.
    Run("click GameController StartGame", "wait 0.06");
  }

  static void OpenRepair(int eachCount)
  {
    StartLevel();
    (Inventory.redInsertCount, Inventory.yellowInsertCount, Inventory.blueInsertCount) = (eachCount, eachCount, eachCount);
    // A press and release of Jump opens the repair menu and pauses the game, as
    // JumpOpensTheRepairMenuPausingAndAgainClosesIt checks.
    Run("down Jump", "wait 0.02", "up Jump", "wait 0.04");
  }

  static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
  /// <summary>
  /// Unlike GameObject.Find, this returns every active object whose name matches exactly, such as
  /// the spawned copies named with a "(Clone)" suffix.
  /// </summary>
  static GameObject[] All(string name) => Engine.objects.Where(g => g.activeInHierarchy && g.name == name).ToArray();
  /// <summary>
  /// Reads a private instance field by reflection, used here for bookkeeping such as m_Plays,
  /// m_Trigger and m_Positions.
  /// </summary>
  static object Field(object o, string name) => o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
  /// <summary>
  /// Invariant formatting keeps a dot as the decimal point, so the spawn commands parse the same in
  /// any culture.
  /// </summary>
  static string At(Vector3 p) => Invariant($"{p.x} {p.y} {p.z}");
  static MechData Mech => Find<MechData>("Mech");
  /// <summary>
  /// A name outside ColorNames gives index -1 and so an IndexOutOfRangeException.
  /// </summary>
  static int Count(string color) => new[] { Inventory.redInsertCount, Inventory.yellowInsertCount, Inventory.blueInsertCount }[Array.IndexOf(ColorNames, color)];
  static int Counts => Inventory.redInsertCount + Inventory.yellowInsertCount + Inventory.blueInsertCount;

  /// <summary>
  /// Ordering by socketNumber makes Sockets[0] the first socket of the puzzle's order.
  /// </summary>
  static Socket[] Sockets => All("Socket(Clone)").Select(g => g.GetComponent<Socket>()).OrderBy(s => s.socketNumber).ToArray();

  /// <summary>
  /// The material colour must equal red, yellow or blue exactly; any other colour gives index -1
  /// and an exception.
  /// </summary>
  static string ColorOf(Socket s) => ColorNames[Array.IndexOf(new[] { Color.red, Color.yellow, Color.blue }, s.GetComponent<MeshRenderer>().material.color)];

  /// <summary>Drags with Fire2 held until the socket sits at the cube's back, facing the repair camera.</summary>
  static void TurnToCamera(Socket socket)
  {
    var p = socket.transform.position;
    var behind = p.z > 0.5f;
    // The cursor is moved 4.5 pixels per unit of the socket's x and y. For a front socket at x 2,
    // y 1, it goes to (391, 295.5) and is held for 2 seconds. A socket with z above 0.5 instead
    // goes to y 304.5 and is held for 4 seconds.
    Run("mouse 400 300", "down Fire2", "wait 0.02", Invariant($"mouse {400 - 4.5f * p.x} {300 + (behind ? 4.5f : -4.5f * p.y)}"), behind ? "wait 4" : "wait 2", "up Fire2");
  }

  /// <summary>Grabs an insert of the colour and holds Fire1 with it at the screen's centre.</summary>
  static string Insert(string color) =>
    Run("mouse 400 300", $"click {color} Insert GrabInsert", "wait 0.06", "down Fire1", "wait 0.04", "up Fire1", "wait 0.02");

  [Fact]
  public void MainMenuStartsTheLevelAndQuitEndsTheRun()
  {
    Game.Play("click GameController StartGame", "wait 0.02");
    Assert.NotNull(GameObject.Find("Mech"));
    Assert.Null(GameObject.Find("GameController"));
    // Once QuitGame has run, the later click and wait must have no effect: Time.time stays 0 and
    // no Mech appears.
    Game.Play("click GameController QuitGame", "click GameController StartGame", "wait 1");
    Assert.Equal(0, Time.time);
    Assert.Null(GameObject.Find("Mech"));
  }

  [Fact]
  public void TheMechTurnsToTheCursorOnlyWhileAlive()
  {
    StartLevel();
    // A cursor right of the screen's centre should turn the mech to a yaw between 45 and 135
    // degrees, with no pitch or roll.
    Run("mouse 700 300", "wait 0.04");
    var facing = GameObject.Find("Mech").transform.rotation.eulerAngles;
    Assert.InRange(facing.y, 45, 135);
    Assert.Equal((0f, 0f), (facing.x, facing.z));
    // The 1000 damage is more than the mech's health, and the assertion shows that health stops at
    // 0 rather than going negative.
    Mech.TakeDamage(1000);
    Assert.Equal(0, Mech.currentHealth);
    Run("mouse 100 300", "wait 0.04");
    // An exact comparison works because eulerAngles rounds to two decimals.
    Assert.Equal(facing, GameObject.Find("Mech").transform.rotation.eulerAngles);
  }

  [Fact]
  public void HudBarsShowCurrentOverMax()
  {
    StartLevel();
    // The health bar reads 0.8 while the mech starts at 80 health, as the drone tests assert.
    Assert.Contains("Image: FillAmount 0.8", Run("show Health Bar"));
    Assert.Equal((0.4f, 0.75f), (Find<Image>("Weapons Bar").fillAmount, Find<Image>("Mobility Bar").fillAmount));
  }

  [Fact]
  public void TheCameraKeepsItsOffsetFromTheMech()
  {
    StartLevel();
    Transform camera = GameObject.Find("Main Camera").transform, mech = GameObject.Find("Mech").transform;
    // The offsets are compared as strings, which rounds them to two decimals, so float noise in
    // the follow step does not fail the test.
    var offset = (camera.position - mech.position).ToString();
    mech.position += new Vector3(5, 0, -3);
    Run("wait 0.04");
    Assert.Equal(offset, (camera.position - mech.position).ToString());
  }

  [Fact]
  public void WavesSpawnAroundTheSpawnerFacingTheMechUpToThirty()
  {
    StartLevel();
    Vector3 spawner = GameObject.Find("Spawner").transform.position, mech = GameObject.Find("Mech").transform.position;
    Assert.Equal(3, Inventory.enemyCount);
    foreach (var drone in All("Drone(Clone)"))
    {
      var p = drone.transform.position;
      Assert.InRange(Vector3.Distance(new Vector3(p.x, 0, p.z), spawner), 0, 5.1f);
      // The expected yaw uses Atan2(dx, dz), so 0 degrees faces +z. It is wrapped into 0 to 360
      // and compared at zero decimal places.
      Assert.Equal((MathF.Atan2(mech.x - p.x, mech.z - p.z) / Mathf.PI * 180 + 360) % 360, drone.transform.rotation.eulerAngles.y, 0);
    }
    // Ten seconds later a second wave of three has arrived.
    Run("wait 10");
    Assert.Equal(6, All("Drone(Clone)").Length);
    // After 21 seconds both the counter and the live drones have reached thirty and stay there.
    Run("wait 11");
    Assert.Equal(30, Inventory.enemyCount);
    Assert.Equal(30, All("Drone(Clone)").Length);
  }

  [Fact]
  public void ADroneHoldsAtFiringRangeAndFiresALaser()
  {
    StartLevel();
    // After 9 seconds the drones have closed to firing range, which is 9.5 to 10 units from the
    // mech.
    Run("wait 9");
    var drone = Find<NextGenMechData>("Drone(Clone)");
    var body = drone.transform.GetChild(0);
    Assert.InRange(Vector3.Distance(body.position, GameObject.Find("Mech").transform.position), 9.5f, 10);
    var (health, ammo) = (Mech.currentHealth, drone.ammo);
    while (drone.ammo == ammo && Time.time < 12) Run("wait 0.02");
    Assert.InRange(Mech.currentHealth, 0, health - drone.firingDamage);
    // Each shot plays the body's sound once, so the number of plays equals the ammo used from the
    // starting 3.
    Assert.Equal(3 - drone.ammo, Field(body.GetComponent<AudioSource>(), "m_Plays"));
    // The laser is shown on one of the body's two child line renderers and is off again 0.12
    // seconds later.
    Assert.Contains(Enumerable.Range(0, 2), i => body.GetChild(i).GetComponent<LineRenderer>().enabled);
    Run("wait 0.12");
    Assert.DoesNotContain(Enumerable.Range(0, 2), i => body.GetChild(i).GetComponent<LineRenderer>().enabled);
  }

  [Fact]
  public void DronesHoldFireOutOfRangeAndWhileTheRepairMenuIsOpen()
  {
    StartLevel();
    // After 5 seconds the drones are still out of range, so no ammo has been used.
    Run("wait 5");
    Assert.All(All("Drone(Clone)"), d => Assert.Equal(3, d.GetComponent<NextGenMechData>().ammo));
    // The seven more seconds go past the 9 seconds at which drones reach range, yet with the menu
    // open no shot is fired and health stays at 80.
    Run("down Jump", "wait 0.02", "up Jump", "wait 7");
    Assert.True(Inventory.paused);
    Assert.All(All("Drone(Clone)"), d => Assert.Equal(3, d.GetComponent<NextGenMechData>().ammo));
    Assert.Equal(80, Mech.currentHealth);
  }

  [Fact]
  public void ADroneOutOfAmmoTurnsRedAndRamsTheMech()
  {
    StartLevel();
    var drones = All("Drone(Clone)").Select(d => d.GetComponent<NextGenMechData>()).ToArray();
    // The other drones do no damage, so any change in health comes from the ram alone.
    drones.Skip(1).ToList().ForEach(d => d.firingDamage = 0);
    var rammer = drones[0];
    rammer.ammo = 0;
    Run("wait 0.04");
    Assert.Equal(Color.red, rammer.GetComponentInChildren<Renderer>().material.color);
    while (rammer != null && Time.time < 20) Run("wait 0.02");
    Assert.Equal(80 - rammer.suicideDamage, Mech.currentHealth);
    Assert.False(Assert.Single(All("Blast(Clone)")).GetComponent<SphereCollider>().enabled);
    // The dead rammer leaves two or three pickups, some of which the mech may already have
    // collected into the counts.
    Assert.InRange(All("Pickup(Clone)").Length + Counts, 2, 3);
  }

  [Fact]
  public void APlayerAttackKillsADroneWhichLeavesPickups()
  {
    StartLevel();
    // A Blast spawned on a drone's body counts as a player attack; it removes that drone and
    // lowers the enemy counter.
    Run($"spawn Blast {At(All("Drone(Clone)")[0].transform.GetChild(0).position)}", "wait 0.06");
    Assert.Equal(2, All("Drone(Clone)").Length);
    Assert.Equal(2, Inventory.enemyCount);
    Assert.InRange(All("Pickup(Clone)").Length, 2, 3);
  }

  [Fact]
  public void PickupsTakeAColourFaceTheCameraAndOnlyTheMechCollectsThem()
  {
    StartLevel();
    var tower = All("Tower(Clone)")[0].transform.position;
    // The pickup on the mech is collected and the one on a tower is not, which leaves Counts at 1
    // and one "Pickup" in the scene.
    Run($"spawn Pickup {At(GameObject.Find("Mech").transform.position)}", $"spawn Pickup {At(tower)}", "wait 0.06");
    Assert.Equal(1, Counts);
    var pickup = Find<Pickup>("Pickup");
    // resourceType indexes red, yellow and blue in that order.
    Assert.Equal(new[] { Color.red, Color.yellow, Color.blue }[pickup.resourceType], pickup.GetComponent<Renderer>().material.color);
    var away = (pickup.transform.position - GameObject.Find("Main Camera").transform.position).normalized;
    // The pickup's forward must point away from the camera to within 0.01.
    Assert.InRange(Vector3.Distance(pickup.transform.rotation * Vector3.forward, away), 0, 0.01f);
    // A pickup lasts about 30 seconds: it is still there at 29.9 and gone by 30.1.
    Run("wait 29.9");
    Assert.NotNull(GameObject.Find("Pickup"));
    Run("wait 0.2");
    Assert.Null(GameObject.Find("Pickup"));
  }

  [Fact]
  public void TowersStandInTheCircleAndFallToPlayerAttacks()
  {
    StartLevel();
    var towers = All("Tower(Clone)");
    Assert.Equal(3, towers.Length);
    Assert.All(towers, t => Assert.InRange(Vector3.Distance(t.transform.position, GameObject.Find("Towers").transform.position), 0, 8));
    var tower = towers[0].GetComponent<TowerHealth>();
    var position = tower.transform.position;
    // Each blast costs a tower one of its three lives, and its bar shows the share left, 2/3.
    Run($"spawn Blast {At(position)}", "wait 0.06");
    Assert.Equal(2, tower.currentLife);
    Assert.Equal(2 / 3f, tower.GetComponentInChildren<Image>().fillAmount, 3);
    Run($"spawn Blast {At(position)}", $"spawn Blast {At(position)}", "wait 0.06");
    Assert.True(tower == null);
    // The explosion appears two units above the destroyed tower.
    Assert.Equal(position + Vector3.up * 2, Assert.Single(All("Tower Explosion(Clone)")).transform.position);
  }

  [Fact]
  public void ABlastGrowsShrinksHidesAndGoesWhenItsSoundEnds()
  {
    StartLevel();
    // The blast is placed at x 150, away from the mech, drones and towers, so it hits nothing.
    Assert.Contains("ParticleSystem: IsPlaying True, Duration 1", Run("spawn Blast 150 0 0", "wait 0.02", "show Particles"));
    var blast = GameObject.Find("Blast").transform;
    Assert.Equal(1, blast.localScale.x, 2);
    // The scale grows from 1 to 4 by 0.5 seconds, falls to about 2 by 0.8, and reaches 0 by about
    // 1.02.
    Run("wait 0.5");
    Assert.Equal(4, blast.localScale.x, 2);
    Run("wait 0.3");
    Assert.InRange(blast.localScale.x, 1.5f, 2.5f);
    Run("wait 0.22");
    Assert.Equal(0, blast.localScale.x);
    // The object outlives its visible part and is removed between 2.9 and 3.1 seconds, which is
    // when its sound ends.
    Run("wait 1.9");
    Assert.NotNull(GameObject.Find("Blast"));
    Run("wait 0.2");
    Assert.True(blast == null);
  }

  [Fact]
  public void JumpOpensTheRepairMenuPausingAndAgainClosesIt()
  {
    OpenRepair(0);
    Assert.Equal((true, false, true), (GameObject.Find("Repair Menu") != null, GameObject.Find("HUD") != null, Inventory.paused));
    Run("down Jump", "wait 0.02", "up Jump");
    Assert.Equal((false, true, false), (GameObject.Find("Repair Menu") != null, GameObject.Find("HUD") != null, Inventory.paused));
  }

  [Fact]
  public void ModeButtonsShowOneCubeThatAFire2DragTurns()
  {
    OpenRepair(0);
    // Mode 1 shows only the Stamina Cube.
    Run("click Repair Menu SetRepairMode 1");
    Assert.Equal((null, null), (GameObject.Find("Health Cube"), GameObject.Find("Ammo Cube")));
    var cube = GameObject.Find("Stamina Cube").transform;
    cube.position = Vector3.forward;
    // Dragging 45 pixels down with Fire2 held for 0.2 seconds turns the cube to 90 degrees about
    // x.
    Run("mouse 400 300", "down Fire2", "wait 0.02", "mouse 400 345", "wait 0.2", "up Fire2");
    Assert.Equal(90, cube.rotation.eulerAngles.x, 0);
  }

  [Fact]
  public void AnInsertComesOnlyFromStockFollowsTheCursorAndGoesWhenClicked()
  {
    OpenRepair(0);
    Inventory.yellowInsertCount = 1;
    // Red stock is 0, so grabbing red gives nothing, while the one yellow insert can be grabbed.
    Run("mouse 100 500", "click Red Insert GrabInsert", "click Yellow Insert GrabInsert", "wait 0.06");
    Assert.Null(GameObject.Find("RedInsert(Clone)"));
    var insert = GameObject.Find("YellowInsert(Clone)").transform;
    // The held insert sits at the cursor's screen point at depth 4 from the RepairCamera, compared
    // to two decimals.
    Assert.Equal(Find<Camera>("RepairCamera").ScreenToWorldPoint(new Vector3(100, 500, 4)).ToString(), insert.position.ToString());
    Run("down Fire1", "wait 0.04", "up Fire1");
    Assert.True(insert == null);
  }

  [Fact]
  public void AHeldInsertGoesIntoASocketOfItsColourOnlyAndALeftClickTakesItOut()
  {
    OpenRepair(2);
    var socket = Sockets[0];
    TurnToCamera(socket);
    var (color, wrong) = (ColorOf(socket), ColorNames.First(c => c != ColorOf(socket)));
    // A wrong colour is refused and its count stays at 2.
    Insert(wrong);
    Assert.True(socket.insert == null);
    Assert.Equal(2, Count(wrong));
    Insert(color);
    var first = socket.insert;
    Assert.Equal((color + "Insert(Clone)", 1), (first.name, Count(color)));
    // A filled socket turns both of its children green.
    Assert.All(new[] { 0, 1 }, i => Assert.Equal(Color.green, socket.transform.GetChild(i).GetComponent<Renderer>().material.color));
    // A second insert into a filled socket is refused, and the count stays at 1.
    Insert(color);
    Assert.Equal((first, 1), (socket.insert, Count(color)));
    // A left click takes the insert out, returns it to stock, clears correctOrder[0] and turns the
    // first child red again.
    Run("down Fire1", "wait 0.02", "up Fire1", "wait 0.02");
    Assert.True(socket.insert == null);
    Assert.Equal((2, false), (Count(color), socket.spawnerObject.correctOrder[0]));
    Assert.Equal(Color.red, socket.transform.GetChild(0).GetComponent<Renderer>().material.color);
  }

  [Fact]
  public void SocketsFilledInOrderRepairTheStatAndOutOfOrderGiveTheInsertsBack()
  {
    OpenRepair(1);
    var last = Sockets[1];
    TurnToCamera(last);
    // Filling the second socket first prints "Wrong order." and gives the insert back.
    Assert.Contains("Wrong order.", Insert(ColorOf(last)));
    Assert.True(last.insert == null);
    Assert.Equal(1, Count(ColorOf(last)));

    // A second OpenRepair starts a fresh level with four inserts of each colour.
    OpenRepair(4);
    var output = "";
    foreach (var mode in new[] { 2, 0 })
    {
      Run("click Repair Menu SetRepairMode " + mode, "wait 0.02");
      foreach (var socket in Sockets)
      {
        TurnToCamera(socket);
        output += Insert(ColorOf(socket));
      }
    }
    Assert.DoesNotContain("Wrong order.", output);
    Assert.Contains("Victory!", output);
    Assert.Equal((100, 50, 30), (Mech.currentHealth, Mech.currentWeapons, Mech.currentMobility));
    // Completing every socket shows "Victory!", fills all three stats and sets the Repaired
    // trigger on the health model.
    Assert.Equal("Repaired", Field(Find<Animator>("Health Model"), "m_Trigger"));
  }

  [Fact]
  public void GenerateSocketsLaysANewPuzzleOnAStraightenedCube()
  {
    OpenRepair(0);
    var old = Sockets;
    // The cube is first turned away from straight, so the test can show that GenerateSockets
    // resets its rotation.
    Run("mouse 400 300", "down Fire2", "wait 0.02", "mouse 400 345", "wait 0.1", "up Fire2");
    var output = Run("click Health Cube GenerateSockets", "wait 0.04", "show Health Model");
    Assert.All(old, s => Assert.True(s == null));
    Assert.Equal(new[] { 0, 1 }, Sockets.Select(s => s.socketNumber));
    Assert.Equal(Vector3.zero, GameObject.Find("Health Cube").transform.rotation.eulerAngles);
    Assert.Contains("Animator: Trigger Broken", output);
    var socket = Sockets[0].transform;
    Transform connection = socket.GetChild(0), highlight = socket.GetChild(1);
    // Each new socket's connection line runs from the connection child to the socket itself.
    Assert.Equal(new[] { connection.position, socket.position }, (Vector3[])Field(connection.GetComponent<LineRenderer>(), "m_Positions"));
    Assert.Equal(Vector3.zero, highlight.localPosition);
  }
}
