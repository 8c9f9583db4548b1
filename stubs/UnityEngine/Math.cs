// Stand-in for the Unity engine, which can't run here: its vectors, rotations, colours, Mathf,
// Rect, Ray and seeded Random.
namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

        /// <summary>
        /// Any index other than 0 or 1 reads z here, so index 5 gives z, while Unity throws
        /// IndexOutOfRangeException for an index outside 0 to 2.
        /// </summary>
        public float this[int index] { get { return index == 0 ? x : index == 1 ? y : z; } }

        public float magnitude { get { return (float)System.Math.Sqrt(x * x + y * y + z * z); } }

        // Like Unity's, a vector too short to have a direction normalizes to zero.
        public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }

        public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
        public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
        public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
        public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(float d, Vector3 a) { return a * d; }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
        /// <summary>
        /// Floats are compared exactly here, while Unity's operator treats two vectors as equal
        /// when they differ by a tiny amount; a result that is off only by rounding is unequal here
        /// but equal in Unity.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public override bool Equals(object other) { return other is Vector3 && this == (Vector3)other; }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2; }
        public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
    }

    /// <summary>
    /// A rotation. Euler angles are in degrees and applied as Unity applies them: z, then x, then y.
    /// </summary>
    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        static Quaternion Axis(float degrees, Vector3 axis)
        {
            double half = degrees * System.Math.PI / 360;
            axis = axis * (float)System.Math.Sin(half);
            return new Quaternion(axis.x, axis.y, axis.z, (float)System.Math.Cos(half));
        }

        public static Quaternion Euler(Vector3 angles)
        {
            return Axis(angles.y, Vector3.up) * Axis(angles.x, new Vector3(1, 0, 0)) * Axis(angles.z, Vector3.forward);
        }

        public Vector3 eulerAngles { get { return Angles(this * Vector3.forward, this * new Vector3(1, 0, 0), this * Vector3.up); } }

        // The angles of the rotation that turns the axes to forward f, right r and up u.
        static Vector3 Angles(Vector3 f, Vector3 r, Vector3 u)
        {
            double x = System.Math.Asin(System.Math.Max(-1, System.Math.Min(1, -f.y))), y, z = 0;
            if (System.Math.Abs(f.y) > 0.9999f)
            {
                // Looking straight up or down, yaw and roll turn about the same axis: all goes to yaw.
                y = System.Math.Atan2(-r.z, r.x);
            }
            else
            {
                y = System.Math.Atan2(f.x, f.z);
                z = System.Math.Atan2(r.y, u.y);
            }
            return new Vector3(Degrees(x), Degrees(y), Degrees(z));
        }

        static float Degrees(double radians)
        {
            return (float)((radians * 180 / System.Math.PI % 360 + 360) % 360);
        }

        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            Vector3 f = forward.normalized, r = Vector3.Cross(upwards, f).normalized;
            return Euler(Angles(f, r, Vector3.Cross(f, r)));
        }

        public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            t = System.Math.Max(0, System.Math.Min(1, t));
            double dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w, sign = dot < 0 ? -1 : 1;
            double angle = System.Math.Acos(System.Math.Min(1, dot * sign)), sin = System.Math.Sin(angle);
            // Nearly equal rotations blend linearly, where the sine would divide by almost zero.
            double wa = sin < 1e-4 ? 1 - t : System.Math.Sin((1 - t) * angle) / sin;
            double wb = (sin < 1e-4 ? t : System.Math.Sin(t * angle) / sin) * sign;
            Quaternion q = new Quaternion((float)(a.x * wa + b.x * wb), (float)(a.y * wa + b.y * wb), (float)(a.z * wa + b.z * wb), (float)(a.w * wa + b.w * wb));
            float length = (float)System.Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Vector3 axis = new Vector3(q.x, q.y, q.z);
            Vector3 t = Vector3.Cross(axis, v) * 2;
            return v + t * q.w + Vector3.Cross(axis, t);
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1) { }

        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color black { get { return new Color(0, 0, 0); } }
        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color green { get { return new Color(0, 1, 0); } }
        public static Color cyan { get { return new Color(0, 1, 1); } }
        public static Color yellow { get { return new Color(1, 0.92f, 0.016f); } }
        public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f); } }
        public static Color gray { get { return grey; } }

        public static Color operator +(Color x, Color y) { return new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a); }
        public static Color operator *(Color x, float d) { return new Color(x.r * d, x.g * d, x.b * d, x.a * d); }
        public static bool operator ==(Color x, Color y) { return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a; }
        public static bool operator !=(Color x, Color y) { return !(x == y); }
        public override bool Equals(object other) { return other is Color && this == (Color)other; }
        public override int GetHashCode() { return r.GetHashCode() ^ g.GetHashCode() << 2 ^ b.GetHashCode() >> 2 ^ a.GetHashCode() >> 1; }
        public override string ToString() { return string.Format("RGBA({0:F2}, {1:F2}, {2:F2}, {3:F2})", r, g, b, a); }
    }

    public static class Mathf
    {
        public static int Abs(int value) { return System.Math.Abs(value); }
        public static int FloorToInt(float f) { return (int)System.Math.Floor(f); }
        public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

        public bool Contains(Vector2 point) { return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height; }
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    /// <summary>
    /// Unity's static Random, seeded anew with each loaded scene so that the same input repeats a run.
    /// </summary>
    public static class Random
    {
        internal static System.Random generator = new System.Random(0);

        /// <summary>
        /// NextDouble never returns 1, so value lies in [0, 1), while Unity's Random.value can
        /// return both 0 and 1.
        /// </summary>
        public static float value { get { return (float)generator.NextDouble(); } }
        public static int Range(int min, int max) { return max > min ? generator.Next(min, max) : min; }
        /// <summary>
        /// Unity includes max in the float range, but built on value here, max itself is never
        /// returned except when min equals max.
        /// </summary>
        public static float Range(float min, float max) { return min + value * (max - min); }
    }
}
