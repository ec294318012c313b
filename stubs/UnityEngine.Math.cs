// Stand-in for UnityEngine's math types (Vector2, Vector3, Quaternion, Mathf, Color, Color32, Rect, Bounds, LayerMask), over System.Numerics.
using System;
using Numerics = System.Numerics;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new(0, 0);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
        public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        internal Vector3(Numerics.Vector3 v) : this(v.X, v.Y, v.Z) { }
        internal Numerics.Vector3 N => new(x, y, z);

        public static Vector3 zero => new(0, 0, 0);
        public static Vector3 up => new(0, 1, 0);
        public static Vector3 right => new(1, 0, 0);
        public static Vector3 forward => new(0, 0, 1);
        /// <summary>
        /// Any index other than 0 or 1 gives z here; Unity throws IndexOutOfRangeException for
        /// indexes outside 0 to 2.
        /// </summary>
        public float this[int index] => index == 0 ? x : index == 1 ? y : z;
        public float magnitude => N.Length();
        /// <summary>
        /// Only an exactly zero length gives zero here; Unity also gives zero for lengths at or
        /// below 1e-5.
        /// </summary>
        public Vector3 normalized => magnitude > 0 ? this / magnitude : zero;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.N + b.N);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.N - b.N);
        public static Vector3 operator -(Vector3 a) => new(-a.N);
        public static Vector3 operator *(Vector3 a, float d) => new(a.N * d);
        public static Vector3 operator /(Vector3 a, float d) => new(a.N / d);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 Cross(Vector3 a, Vector3 b) => new(Numerics.Vector3.Cross(a.N, b.N));

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 toTarget = target - current;
            return toTarget.magnitude <= maxDistanceDelta ? target : current + toTarget.normalized * maxDistanceDelta;
        }

        public static Vector3 RotateTowards(Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta)
        {
            float angle = MathF.Acos(Math.Clamp(Numerics.Vector3.Dot(current.normalized.N, target.normalized.N), -1f, 1f));
            Vector3 axis = Cross(current, target).normalized;
            Vector3 direction = angle <= maxRadiansDelta || axis.magnitude == 0 ? target.normalized : new(Numerics.Vector3.Transform(current.normalized.N, Numerics.Quaternion.CreateFromAxisAngle(axis.N, maxRadiansDelta)));
            float length = current.magnitude, targetLength = target.magnitude;
            return direction * (length + Math.Clamp(targetLength - length, -maxMagnitudeDelta, maxMagnitudeDelta));
        }

        /// <summary>
        /// Formats in the current culture, so a comma-decimal locale prints "(1,00, …)"; Unity
        /// formats in the invariant culture.
        /// </summary>
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        internal Quaternion(Numerics.Quaternion q) : this(q.X, q.Y, q.Z, q.W) { }
        internal Numerics.Quaternion N => new(x, y, z, w);

        public static Quaternion identity => new(0, 0, 0, 1);
        public static Quaternion Inverse(Quaternion q) => new(Numerics.Quaternion.Inverse(q.N));
        public static Quaternion operator *(Quaternion a, Quaternion b) => new(a.N * b.N);
        public static Vector3 operator *(Quaternion q, Vector3 v) => new(Numerics.Vector3.Transform(v.N, q.N));
        public static Quaternion Euler(float x, float y, float z) => new(Numerics.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad));

        public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
        {
            Vector3 axis = Vector3.Cross(fromDirection, toDirection);
            float angle = MathF.Acos(Math.Clamp(Numerics.Vector3.Dot(fromDirection.normalized.N, toDirection.normalized.N), -1f, 1f));
            // Opposite directions also give identity here, because their cross product is zero;
            // Unity returns a half turn for them.
            return axis.magnitude == 0 ? identity : new(Numerics.Quaternion.CreateFromAxisAngle(axis.normalized.N, angle));
        }

        public static Quaternion LookRotation(Vector3 forward)
        {
            if (forward.magnitude == 0)
            {
                return identity;
            }
            Vector3 z = forward.normalized, x = Vector3.Cross(Vector3.up, z).normalized, y = Vector3.Cross(z, x);
            return new(Numerics.Quaternion.CreateFromRotationMatrix(new Numerics.Matrix4x4(x.x, x.y, x.z, 0, y.x, y.y, y.z, 0, z.x, z.y, z.z, 0, 0, 0, 0, 1)));
        }

        public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
        {
            float angle = 2 * MathF.Acos(Math.Min(1f, Math.Abs(Numerics.Quaternion.Dot(from.N, to.N)))) * Mathf.Rad2Deg;
            return angle == 0 ? to : new(Numerics.Quaternion.Slerp(from.N, to.N, Math.Min(1f, maxDegreesDelta / angle)));
        }
    }

    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;
        public const float Deg2Rad = MathF.PI / 180f;
        public const float Rad2Deg = 180f / MathF.PI;
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
        public static float Round(float f) => MathF.Round(f);
        public static float Abs(float f) => Math.Abs(f);
        public static float Max(float a, float b) => Math.Max(a, b);
        public static float Sqrt(float f) => MathF.Sqrt(f);
        public static int CeilToInt(float f) => (int)MathF.Ceiling(f);
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color red => new(1, 0, 0, 1);
        public static Color yellow => new(1, 0.92f, 0.016f, 1);
        public static implicit operator Color(Color32 c) => new(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        /// <summary>
        /// Channels outside 0 to 1 are not clamped before the byte cast, and C# leaves the result
        /// of an out-of-range cast unspecified; Unity clamps each channel to 0 to 1 first, so 1.2
        /// gives 255.
        /// </summary>
        public static implicit operator Color32(Color c) => new((byte)MathF.Round(c.r * 255), (byte)MathF.Round(c.g * 255), (byte)MathF.Round(c.b * 255), (byte)MathF.Round(c.a * 255));
    }

    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public struct Bounds
    {
        public Vector3 min, max;

        public Bounds(Vector3 center, Vector3 size)
        {
            min = center - size / 2;
            max = center + size / 2;
        }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new() { value = value };
    }
}
