// Stands in for Unity's math value types: Vector2, Vector3, Quaternion (no rotation kept), Matrix4x4 (translation and
// scale), Mathf, Color, Color32, Ray and RaycastHit.
using System;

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
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
    }

    public struct Quaternion
    {
        public static Quaternion Euler(Vector3 euler) { return new Quaternion(); }
    }

    public struct Matrix4x4
    {
        Vector3 scale;
        /// <summary>
        /// Keeps only the scale and drops the position and rotation, so MultiplyVector just scales;
        /// it matches Unity's only for an unrotated matrix.
        /// </summary>
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) { return new Matrix4x4 { scale = s }; }
        public Vector3 MultiplyVector(Vector3 vector) { return Vector3.Scale(scale, vector); }
    }

    public static class Mathf
    {
        public static int Abs(int value) { return Math.Abs(value); }
        public static float Max(float a, float b) { return Math.Max(a, b); }
        public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Math.Clamp(t, 0f, 1f); }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
    }

    public struct Ray
    {
        public Vector3 origin { get; set; }
        public Ray(Vector3 origin) { this.origin = origin; }
    }

    public struct RaycastHit
    {
        public BoxCollider collider { get; internal set; }
    }
}
