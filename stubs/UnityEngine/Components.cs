// Stand-in for the engine's built-in components and assets (the game engine is the host and is not
// rebuilt). Rendering is not rebuilt: cameras draw nothing and the screen reads back blank.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageWriteSharp;

namespace UnityEngine
{
    /// <summary>
    /// Engine components and assets kept as plain data: fields hold what callers set, meshes copy
    /// their arrays on each read and write, a Texture2D keeps its pixels in memory and writes JPEG
    /// through StbImageWriteSharp, and a curve is read by walking its keys.
    /// </summary>
    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2 }

    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public int cullingMask = -1;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor;
        public RenderTexture targetTexture;
        [NonSerialized] float _aspect;

        /// <summary>The first enabled camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                    if (camera.enabled && camera.gameObject.CompareTag("MainCamera")) return camera;
                return null;
            }
        }

        /// <summary>Width over height: the screen's unless set.</summary>
        public float aspect
        {
            get { return _aspect > 0f ? _aspect : (float)Screen.width / Screen.height; }
            set { _aspect = value; }
        }

        /// <summary>The world point at a screen point, z world units in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfHeight = orthographic ? orthographicSize : position.z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float halfWidth = halfHeight * aspect;
            Vector3 local = new Vector3((position.x / Screen.width * 2f - 1f) * halfWidth, (position.y / Screen.height * 2f - 1f) * halfHeight, position.z);
            return transform.position + transform.rotation * local;
        }

        public void Render()
        {
        }
    }

    public class Collider2D : Behaviour
    {
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
    }

    /// <summary>A body that the host's plain physics moves by its velocity and angular velocity.</summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        [NonSerialized] float _rotation;
        [NonSerialized] bool rotationSet;

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public float rotation
        {
            get { return rotationSet ? _rotation : transform.eulerAngles.z; }
            set
            {
                _rotation = value;
                rotationSet = true;
                transform.rotation = Quaternion.Euler(0f, 0f, value);
            }
        }
    }

    /// <summary>What the host hands OnCollisionEnter2D and OnCollisionExit2D.</summary>
    public class Collision2D
    {
        public Collision2D(Collider2D collider) { this.collider = collider; }

        public Collider2D collider { get; private set; }
    }

    public class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        /// <summary>
        /// A trigger stays true until ResetTrigger, because nothing here consumes it; in Unity, a
        /// transition that uses the trigger clears it.
        /// </summary>
        public void SetTrigger(string name) { parameters[name] = true; }
        public void ResetTrigger(string name) { parameters[name] = false; }
        public void SetBool(string name, bool value) { parameters[name] = value; }

        public bool GetBool(string name)
        {
            bool value;
            return parameters.TryGetValue(name, out value) && value;
        }
    }

    public class AudioListener : Behaviour
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying turns true whenever a clip is set and then stays true, because no sound plays
        /// to its end; in Unity it turns false once the clip finishes or is stopped.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class Mesh : Object
    {
        Vector3[] _vertices = new Vector3[0];
        int[] _triangles = new int[0];
        Vector2[] _uv = new Vector2[0], _uv2 = new Vector2[0], _uv3 = new Vector2[0], _uv4 = new Vector2[0];
        Color32[] _colors32 = new Color32[0];
        Vector3[] _normals = new Vector3[0];
        Vector4[] _tangents = new Vector4[0];

        public Bounds bounds;

        static T[] Copy<T>(T[] values) { return values == null ? new T[0] : (T[])values.Clone(); }

        public Vector3[] vertices { get { return Copy(_vertices); } set { _vertices = Copy(value); } }
        public int[] triangles { get { return Copy(_triangles); } set { _triangles = Copy(value); } }
        public Vector2[] uv { get { return Copy(_uv); } set { _uv = Copy(value); } }
        public Vector2[] uv2 { get { return Copy(_uv2); } set { _uv2 = Copy(value); } }
        public Vector2[] uv3 { get { return Copy(_uv3); } set { _uv3 = Copy(value); } }
        public Vector2[] uv4 { get { return Copy(_uv4); } set { _uv4 = Copy(value); } }
        public Color32[] colors32 { get { return Copy(_colors32); } set { _colors32 = Copy(value); } }
        public Vector3[] normals { get { return Copy(_normals); } set { _normals = Copy(value); } }
        public Vector4[] tangents { get { return Copy(_tangents); } set { _tangents = Copy(value); } }
        public int vertexCount { get { return _vertices.Length; } }

        /// <summary>The box around the vertices.</summary>
        public void RecalculateBounds()
        {
            if (_vertices.Length == 0)
            {
                bounds = new Bounds();
                return;
            }
            Bounds box = new Bounds(_vertices[0], Vector3.zero);
            foreach (Vector3 vertex in _vertices) box.Encapsulate(vertex);
            bounds = box;
        }
    }

    public enum TextureFormat { RGB24 = 3 }

    public enum RenderTextureFormat { ARGB32 = 0 }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        readonly Color32[] pixels;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
        }

        /// <summary>Reads the screen, which nothing draws to: the region read turns opaque black.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            int columns = (int)Math.Min(source.width, Screen.width - source.x);
            int rows = (int)Math.Min(source.height, Screen.height - source.y);
            for (int y = 0; y < rows && destY + y < height; y++)
                for (int x = 0; x < columns && destX + x < width; x++)
                    pixels[(destY + y) * width + destX + x] = new Color32(0, 0, 0, 255);
        }

        public void Apply()
        {
        }

        /// <summary>A JPEG of the pixels, top row first.</summary>
        public byte[] EncodeToJPG(int quality)
        {
            byte[] rgb = new byte[width * height * 3];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color32 pixel = pixels[(height - 1 - y) * width + x];
                    int i = (y * width + x) * 3;
                    rgb[i] = pixel.r;
                    rgb[i + 1] = pixel.g;
                    rgb[i + 2] = pixel.b;
                }
            using (MemoryStream stream = new MemoryStream())
            {
                new ImageWriter().WriteJpg(rgb, width, height, ColorComponents.RedGreenBlue, stream, quality);
                return stream.ToArray();
            }
        }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// Depth and format are dropped and only the size is kept, unlike Unity, which keeps both
        /// on the texture.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
        }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
    }

    /// <summary>A curve through its keys, straight between them and flat past the ends.</summary>
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];

        /// <summary>
        /// Unity blends between keys along each key's tangents, but here the value between two keys
        /// lies on a straight line: keys (0, 0) and (2, 4) give 2 at time 1.
        /// </summary>
        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                if (time > keys[i].time) continue;
                float span = keys[i].time - keys[i - 1].time;
                float t = span <= 0f ? 1f : (time - keys[i - 1].time) / span;
                return keys[i - 1].value + (keys[i].value - keys[i - 1].value) * t;
            }
            return keys[keys.Length - 1].value;
        }
    }
}
