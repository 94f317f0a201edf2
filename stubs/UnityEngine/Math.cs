// Stand-in for the Unity engine: vectors, rotations, colours and random numbers, as Unity defines
// them (left-handed, y up, degrees). System.Numerics does the sums.
using System;
using System.Globalization;
using Num = System.Numerics;

namespace UnityEngine
{
  public struct Vector3
  {
    public float x, y, z;

    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

    internal Vector3(Num.Vector3 v) : this(v.X, v.Y, v.Z) { }
    internal Num.Vector3 N => new Num.Vector3(x, y, z);

    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 one => new Vector3(1, 1, 1);
    public static Vector3 up => new Vector3(0, 1, 0);
    public static Vector3 down => new Vector3(0, -1, 0);
    public static Vector3 right => new Vector3(1, 0, 0);
    public static Vector3 left => new Vector3(-1, 0, 0);
    public static Vector3 forward => new Vector3(0, 0, 1);
    public static Vector3 back => new Vector3(0, 0, -1);

    internal float magnitude => N.Length();
    public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.N + b.N);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.N - b.N);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.N * d);
    public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.N / d);

    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
    internal static float Dot(Vector3 a, Vector3 b) => Num.Vector3.Dot(a.N, b.N);
    internal static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(Num.Vector3.Cross(a.N, b.N));
    internal static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.N * b.N);
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
    /// <summary>
    /// A zero normal gives NaN components here, while Unity checks for it and returns v unchanged.
    /// </summary>
    public static Vector3 ProjectOnPlane(Vector3 v, Vector3 normal) => v - normal * (Dot(v, normal) / Dot(normal, normal));

    /// <summary>Two decimals, with no minus sign on a rounded zero.</summary>
    public override string ToString() =>
      string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2})", MathF.Round(x, 2) + 0f, MathF.Round(y, 2) + 0f, MathF.Round(z, 2) + 0f);
  }

  public struct Quaternion
  {
    public float x, y, z, w;

    internal Quaternion(Num.Quaternion q) { x = q.X; y = q.Y; z = q.Z; w = q.W; }
    internal Num.Quaternion N => new Num.Quaternion(x, y, z, w);

    public static Quaternion identity => new Quaternion(Num.Quaternion.Identity);

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.N * b.N);
    public static Vector3 operator *(Quaternion q, Vector3 v) => new Vector3(Num.Vector3.Transform(v.N, q.N));

    internal static Quaternion Inverse(Quaternion q) => new Quaternion(Num.Quaternion.Inverse(q.N));

    static Quaternion AngleAxis(float degrees, Vector3 axis) =>
      new Quaternion(Num.Quaternion.CreateFromAxisAngle(axis.N, degrees * Mathf.Deg2Rad));

    /// <summary>Turns z degrees about z, then x about x, then y about y, as Unity does.</summary>
    public static Quaternion Euler(float x, float y, float z) =>
      AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);

    internal static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
    {
      var f = forward.normalized;
      if (f.magnitude == 0) return identity;
      var r = Vector3.Cross(upwards, f).normalized;
      if (r.magnitude == 0) r = Vector3.Cross(Vector3.right, f).normalized;
      var u = Vector3.Cross(f, r);
      var m = new Num.Matrix4x4(r.x, r.y, r.z, 0, u.x, u.y, u.z, 0, f.x, f.y, f.z, 0, 0, 0, 0, 1);
      return new Quaternion(Num.Quaternion.Normalize(Num.Quaternion.CreateFromRotationMatrix(m)));
    }

    public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);

    /// <summary>Angles in degrees, 0 to 360, in Euler's order.</summary>
    public Vector3 eulerAngles
    {
      get
      {
        Vector3 f = this * Vector3.forward, u = this * Vector3.up, r = this * Vector3.right;
        return new Vector3(Degrees(MathF.Asin(Math.Clamp(-f.y, -1, 1))), Degrees(MathF.Atan2(f.x, f.z)), Degrees(MathF.Atan2(r.y, u.y)));
      }
    }

    static float Degrees(float radians)
    {
      // Rounds to two decimals, which Unity's eulerAngles does not do, so angles that differ by
      // float noise compare equal here.
      var d = MathF.Round(radians / Mathf.Deg2Rad, 2);
      return d < 0 ? d + 360 : d == 360 ? 0 : d;
    }
  }

  public static class Mathf
  {
    public const float PI = MathF.PI;
    internal const float Deg2Rad = PI / 180;
    public static float Abs(float f) => Math.Abs(f);
    public static float Max(float a, float b) => Math.Max(a, b);
    public static float Sin(float f) => MathF.Sin(f);
    public static float Cos(float f) => MathF.Cos(f);
    internal static float Clamp01(float f) => Math.Clamp(f, 0, 1);
  }

  public struct Color
  {
    public float r, g, b, a;

    public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

    public static Color red => new Color(1, 0, 0);
    public static Color yellow => new Color(1, 0.92f, 0.016f);
    public static Color blue => new Color(0, 0, 1);
    public static Color green => new Color(0, 1, 0);
    internal static Color white => new Color(1, 1, 1);

    /// <summary>
    /// Unity prints three fixed decimals, as RGBA(1.000, 0.000, 0.000, 1.000); this stub drops
    /// trailing zeros and gives RGBA(1, 0, 0, 1).
    /// </summary>
    public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:0.###}, {1:0.###}, {2:0.###}, {3:0.###})", r, g, b, a);
  }

  public static class Random
  {
    static System.Random random = new System.Random();

    public static void InitState(int seed) => random = new System.Random(seed);

    /// <summary>The maximum is excluded; an empty range gives min.</summary>
    public static int Range(int min, int max) => max > min ? random.Next(min, max) : min;

    /// <summary>Both ends are included.</summary>
    public static float Range(float min, float max) => min + (max - min) * (random.Next((1 << 24) + 1) / (float)(1 << 24));

    public static Vector3 insideUnitSphere
    {
      get
      {
        Vector3 v;
        do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.magnitude > 1);
        return v;
      }
    }
  }

  public struct Ray
  {
    public Vector3 origin, direction;

    public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
  }

  public struct RaycastHit
  {
    internal Collider collider;
    internal float distance;
    /// <summary>
    /// Only the collider's transform is used here; Unity gives the attached Rigidbody's transform
    /// when there is one.
    /// </summary>
    public Transform transform => collider?.transform;
  }
}
