// A plain stand-in for Unity's maths types (UnityEngine): vectors, rotations, Mathf, Random, Ray and
// Bounds, backed by System.Numerics. It leaves out every member that src/, host/ and tests/ do not call.
using System;
using SN = System.Numerics;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public float magnitude => MathF.Sqrt(x * x + y * y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => $"({x:F2}, {y:F2})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 down => new Vector3(0, -1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 right => new Vector3(1, 0, 0);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 Normalize(Vector3 v) { float m = v.magnitude; return m > 1e-5f ? v / m : zero; }
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
        public static float Angle(Vector3 from, Vector3 to)
        {
            float d = from.magnitude * to.magnitude;
            if (d < 1e-10f) { return 0; }
            float cos = (from.x * to.x + from.y * to.y + from.z * to.z) / d;
            return MathF.Acos(Math.Clamp(cos, -1f, 1f)) * Mathf.Rad2Deg;
        }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        internal SN.Vector3 N => new SN.Vector3(x, y, z);
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        static Quaternion From(SN.Quaternion q) => new Quaternion(q.X, q.Y, q.Z, q.W);
        SN.Quaternion N => new SN.Quaternion(x, y, z, w);
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        /// <summary>Rotates about Z, then X, then Y, as Unity does.</summary>
        public static Quaternion Euler(float x, float y, float z) =>
            From(SN.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad));
        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

        /// <summary>Each angle in 0..360; z is 0 where x is ±90.</summary>
        public Vector3 eulerAngles
        {
            get
            {
                var m = SN.Matrix4x4.CreateFromQuaternion(N);
                // System.Numerics stores the rows of the transpose: M32 is Unity's m12, and so on.
                float cx = MathF.Sqrt(m.M12 * m.M12 + m.M22 * m.M22);
                float ex = MathF.Atan2(-m.M32, cx), ey, ez;
                if (cx > 1e-4f) { ey = MathF.Atan2(m.M31, m.M33); ez = MathF.Atan2(m.M12, m.M22); }
                else { ey = MathF.Atan2(-m.M13, m.M11); ez = 0; }
                return new Vector3(Wrap(ex), Wrap(ey), Wrap(ez));
            }
        }
        // Within 0.0001 of a whole turn an angle is left as it is, so a rotation that eases back to
        // zero reads near 0, not near 360.
        static float Wrap(float radians)
        {
            float d = radians * Mathf.Rad2Deg % 360;
            return d < -1e-4f ? d + 360 : d > 360 - 1e-4f ? d - 360 : d;
        }

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => From(SN.Quaternion.Lerp(a.N, b.N, Mathf.Clamp01(t)));
        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => From(SN.Quaternion.Slerp(a.N, b.N, Mathf.Clamp01(t)));
        public static Quaternion Inverse(Quaternion q) => From(SN.Quaternion.Inverse(q.N));

        /// <summary>Points forward along the direction with the world up kept up.</summary>
        public static Quaternion LookRotation(Vector3 forward)
        {
            if (forward.magnitude < 1e-5f) { return identity; }
            var f = Vector3.Normalize(forward);
            return Euler(MathF.Asin(-f.y) * Mathf.Rad2Deg, MathF.Atan2(f.x, f.z) * Mathf.Rad2Deg, 0);
        }
        public static Vector3 operator *(Quaternion q, Vector3 v) { var r = SN.Vector3.Transform(v.N, q.N); return new Vector3(r.X, r.Y, r.Z); }
        public static Quaternion operator *(Quaternion a, Quaternion b) => From(a.N * b.N);
    }

    public static class Mathf
    {
        public const float PI = MathF.PI;
        public const float Deg2Rad = PI / 180, Rad2Deg = 180 / PI;
        public static float Sin(float f) => MathF.Sin(f);
        public static float Abs(float f) => MathF.Abs(f);
        public static float Clamp01(float t) => Math.Clamp(t, 0f, 1f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float LerpAngle(float a, float b, float t)
        {
            float delta = ((b - a) % 360 + 360) % 360;
            if (delta > 180) { delta -= 360; }
            return a + delta * Clamp01(t);
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        /// <summary>
        /// NextDouble stays below 1, so maxInclusive itself is never returned here, unlike Unity,
        /// where the float Range can return it.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive > minInclusive ? random.Next(minInclusive, maxExclusive) : minInclusive;
        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = Range(0, 2 * Mathf.PI), r = MathF.Sqrt((float)random.NextDouble());
                return new Vector2(r * MathF.Cos(angle), r * MathF.Sin(angle));
            }
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color red => new Color(1, 0, 0);
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = Vector3.Normalize(direction); }
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents => size * 0.5f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
        public bool Intersects(Bounds o) =>
            min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z;
        public override string ToString() => $"center {center} size {size}";
    }
}
