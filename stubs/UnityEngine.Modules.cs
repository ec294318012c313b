// Stand-in for UnityEngine's physics (box colliders only), camera, textures, renderers, gizmos (they draw nothing) and sound (no device).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public Collider collider;
    }

    public static class Physics
    {
        /// <summary>
        /// With no mask given, this stub tests every layer, while Unity's default mask leaves out
        /// the Ignore Raycast layer.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray.origin, ray.direction, out hitInfo, Mathf.Infinity, ~0);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            direction = direction.normalized;
            // This stub tests only BoxColliders, while Unity hits every collider type.
            foreach (BoxCollider box in Host.objects.Where(o => o.activeInHierarchy && (layerMask & 1 << o.layer) != 0).SelectMany(o => o.GetComponents<BoxCollider>()))
            {
                if (box.enabled && box.Hit(origin, direction, out float distance, out Vector3 normal) && distance <= maxDistance)
                {
                    maxDistance = distance;
                    hitInfo = new RaycastHit { point = origin + direction * distance, normal = normal, collider = box };
                }
            }
            return hitInfo.collider;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = new(1, 1, 1);

        internal bool Hit(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
        {
            Quaternion inverse = Quaternion.Inverse(transform.rotation);
            Vector3 o = inverse * (origin - transform.position) - center, d = inverse * direction, axes = Vector3.zero;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float t1 = (-size[i] / 2 - o[i]) / d[i], t2 = (size[i] / 2 - o[i]) / d[i];
                if (Math.Min(t1, t2) > near)
                {
                    near = Math.Min(t1, t2);
                    axes = i == 0 ? Vector3.right : i == 1 ? Vector3.up : Vector3.forward;
                    axes = d[i] > 0 ? -axes : axes;
                }
                far = Math.Max(t1, t2) < far ? Math.Max(t1, t2) : far;
            }
            distance = near;
            normal = transform.rotation * axes;
            return near >= 0 && near <= far;
        }
    }

    public class Rigidbody : Component
    {
        /// <summary>
        /// This stub sets the rotation at once, while Unity applies MoveRotation at the next
        /// physics step.
        /// </summary>
        public void MoveRotation(Quaternion rot) => transform.rotation = rot;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public Color backgroundColor = new(0.19f, 0.3f, 0.47f, 1);
        public RenderTexture targetTexture;

        private float Focal => MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2);
        private float Aspect => (float)Screen.width / Screen.height;

        /// <summary>
        /// In this stub the ray starts at the camera's position, whereas Unity starts it on the
        /// near clip plane.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 pos) =>
            new(transform.position, transform.rotation * new Vector3((pos.x / Screen.width * 2 - 1) * Focal * Aspect, (pos.y / Screen.height * 2 - 1) * Focal, 1));

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new((local.x / local.z / Focal / Aspect + 1) / 2 * Screen.width, (local.y / local.z / Focal + 1) / 2 * Screen.height, local.z);
        }

        /// <summary>Draws into targetTexture: only the background colour, as no renderer is stood in for.</summary>
        public void Render() => Array.Fill(targetTexture.pixels, backgroundColor);
    }

    public class AudioListener : Behaviour { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// No time passes in this stub, so isPlaying stays true after the clip would have ended,
        /// while Unity sets it false when playback finishes.
        /// </summary>
        public void Play() => isPlaying = clip;
    }

    public class RenderTexture : Object
    {
        public static RenderTexture active;
        internal int width;
        internal Color32[] pixels;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            pixels = new Color32[width * height];
        }
    }

    public enum TextureFormat
    {
        RGB24
    }

    public class Texture2D : Object
    {
        private readonly int width, height;
        private readonly Color32[] pixels;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < source.height; y++)
            {
                Array.Copy(RenderTexture.active.pixels, ((int)source.y + y) * RenderTexture.active.width + (int)source.x, pixels, (destY + y) * width + destX, (int)source.width);
            }
        }

        public byte[] EncodeToPNG()
        {
            MemoryStream rows = new();
            for (int y = height - 1; y >= 0; y--)
            {
                rows.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[y * width + x];
                    rows.Write(new[] { c.r, c.g, c.b });
                }
            }
            MemoryStream data = new();
            using (ZLibStream zlib = new(data, CompressionLevel.Optimal, true))
            {
                rows.WriteTo(zlib);
            }
            MemoryStream png = new();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", BigEndian(width).Concat(BigEndian(height)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
            Chunk(png, "IDAT", data.ToArray());
            Chunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        private static byte[] BigEndian(int value) => BitConverter.GetBytes(value).Reverse().ToArray();

        private static void Chunk(Stream png, string type, byte[] body)
        {
            byte[] typed = Encoding.ASCII.GetBytes(type).Concat(body).ToArray();
            uint crc = 0xFFFFFFFF;
            foreach (byte b in typed)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
                }
            }
            png.Write(BigEndian(body.Length));
            png.Write(typed);
            png.Write(BigEndian((int)~crc));
        }
    }

    public class Material : Object
    {
        public Dictionary<string, Color> colors = new();
        public void SetColor(string name, Color value) => colors[name] = value;
    }

    public class SkinnedMeshRenderer : Component
    {
        public Material material = new();
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
    }
}
