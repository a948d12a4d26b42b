// Stand-in for Unity's math types: Vector2, Vector3, Quaternion (rotation kept as Euler angles), Color, Rect, Mathf, Random.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0);
        }

        public override string ToString()
        {
            return string.Format("({0:F1}, {1:F1})", x, y);
        }
    }

    [Serializable]
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y)
        {
            this.x = x;
            this.y = y;
            z = 0;
        }

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero
        {
            get { return new Vector3(0, 0, 0); }
        }

        public static Vector3 one
        {
            get { return new Vector3(1, 1, 1); }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            // Unlike Unity's Vector3.Lerp, which clamps t to the range 0 to 1, this stub
            // extrapolates. For example, t = 2 from (0,0,0) to (1,0,0) gives (2,0,0) here, where
            // Unity gives (1,0,0).
            return a + (b - a) * t;
        }

        public override string ToString()
        {
            return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z);
        }
    }

    /// <summary>
    /// The game only turns objects about z, so a rotation is kept as its Euler angles.
    /// </summary>
    [Serializable]
    public struct Quaternion
    {
        [SerializeField]
        private Vector3 euler;

        public static Quaternion identity
        {
            get { return new Quaternion(); }
        }

        public Vector3 eulerAngles
        {
            // The angles come back exactly as they were passed in. Unity normalises them to 0 to
            // 360, so Euler(0, 0, -90).eulerAngles gives (0,0,-90) here but (0,0,270) in Unity.
            get { return euler; }
        }

        public static Quaternion Euler(Vector3 euler)
        {
            return new Quaternion { euler = euler };
        }

        public static Quaternion Euler(float x, float y, float z)
        {
            return Euler(new Vector3(x, y, z));
        }
    }

    [Serializable]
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

        public static Color white
        {
            get { return new Color(1, 1, 1, 1); }
        }
    }

    [Serializable]
    public struct Color32
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static implicit operator Color(Color32 c)
        {
            return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        }
    }

    public struct Rect
    {
        public float xMin;
        public float yMin;
        public float xMax;
        public float yMax;

        public Rect(float x, float y, float width, float height)
        {
            xMin = x;
            yMin = y;
            xMax = x + width;
            yMax = y + height;
        }

        public bool Contains(Vector2 p)
        {
            // Both edges are inclusive here. Unity's Rect.Contains excludes xMax and yMax, so a
            // point on the right or top edge counts as inside only in this stub.
            return p.x >= xMin && p.x <= xMax && p.y >= yMin && p.y <= yMax;
        }

        public bool Overlaps(Rect other)
        {
            return other.xMax > xMin && other.xMin < xMax && other.yMax > yMin && other.yMin < yMax;
        }
    }

    public struct Mathf
    {
        public const float Deg2Rad = (float)(Math.PI / 180);

        public static int Max(int a, int b)
        {
            return a > b ? a : b;
        }

        /// <summary>
        /// Rounds half to even, as Unity does.
        /// </summary>
        public static int RoundToInt(float f)
        {
            return (int)Math.Round(f, MidpointRounding.ToEven);
        }
    }

    /// <summary>
    /// Seeded by the player, so a run with the same seed deals the same pieces.
    /// </summary>
    public static class Random
    {
        /// <summary>
        /// The sequence starts from a fixed seed of 0. Unity instead seeds its generator with a
        /// varying value at startup.
        /// </summary>
        private static System.Random source = new System.Random(0);

        internal static void Seed(int seed)
        {
            source = new System.Random(seed);
        }

        /// <summary>
        /// The upper bound is excluded; an empty range gives the lower bound.
        /// </summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive <= minInclusive ? minInclusive : source.Next(minInclusive, maxExclusive);
        }
    }
}
