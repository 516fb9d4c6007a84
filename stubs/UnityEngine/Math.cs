// A stand-in for the Unity engine: vectors, colours, Mathf and Random, with the members that the
// game's scripts call.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero
        {
            get { return new Vector2(0f, 0f); }
        }

        public static Vector2 operator *(Vector2 v, float d)
        {
            return new Vector2(v.x * d, v.y * d);
        }

        /// <summary>True within a tiny distance, as in Unity.</summary>
        public static bool operator ==(Vector2 a, Vector2 b)
        {
            float dx = a.x - b.x;
            float dy = a.y - b.y;
            return dx * dx + dy * dy < 1e-5f * 1e-5f;
        }

        public static bool operator !=(Vector2 a, Vector2 b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Vector2 v && x == v.x && y == v.y;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(x, y);
        }

        /// <summary>t is clamped to 0..1.</summary>
        public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            t = Mathf.Clamp(t, 0f, 1f);
            return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0f);
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        internal static Vector3 Add(Vector3 a, Vector3 b, float scale)
        {
            return new Vector3(a.x + b.x * scale, a.y + b.y * scale, a.z + b.z * scale);
        }
    }

    public struct Quaternion
    {
        public static Quaternion identity
        {
            // Quaternion has no components in this stub, so identity carries no rotation values,
            // unlike Unity, where identity is (0, 0, 0, 1).
            get { return new Quaternion(); }
        }
    }

    public struct Rect
    {
        public Vector2 position { get; set; }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        /// <summary>t is clamped to 0..1.</summary>
        public static Color Lerp(Color from, Color to, float t)
        {
            t = Mathf.Clamp(t, 0f, 1f);
            return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
        }
    }

    public static class Mathf
    {
        public static int CeilToInt(float f)
        {
            return (int)Math.Ceiling(f);
        }

        public static int FloorToInt(float f)
        {
            return (int)Math.Floor(f);
        }

        public static float Pow(float f, float p)
        {
            return (float)Math.Pow(f, p);
        }

        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : value > max ? max : value;
        }

        /// <summary>t is clamped to 0..1.</summary>
        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp(t, 0f, 1f);
        }

        /// <summary>Eases from 'from' to 'to' as t goes from 0 to 1; t is clamped.</summary>
        public static float SmoothStep(float from, float to, float t)
        {
            t = Clamp(t, 0f, 1f);
            t = t * t * (3f - 2f * t);
            return from + (to - from) * t;
        }
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        /// <summary>Seeds the generator for a repeatable run.</summary>
        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        /// <summary>min &lt;= r &lt; max, and min when max &lt;= min.</summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : generator.Next(min, max);
        }

        /// <summary>Both ends included.</summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * (generator.Next(0x1000001) / (float)0x1000000);
        }
    }
}
