// Stand-in for the Unity engine: renderers, materials, textures, camera, animator, particles, audio, GUI; they keep values and draw or play nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, object> m_props = new Dictionary<string, object>();

        public Texture mainTexture { get { return (Texture)Get("_MainTex", null); } set { m_props["_MainTex"] = value; } }
        public Vector2 mainTextureOffset { get { return (Vector2)Get("_MainTex_Offset", new Vector2()); } set { m_props["_MainTex_Offset"] = value; } }
        public int renderQueue { get; set; } = 3000;
        public Color color { get { return (Color)Get("_Color", Color.white); } set { m_props["_Color"] = value; } }

        object Get(string key, object fallback) { object v; return m_props.TryGetValue(key, out v) ? v : fallback; }

        public void SetColor(string name, Color c) { m_props[name] = c; }
        public void SetFloat(string name, float v) { m_props[name] = v; }
        public void SetTexture(string name, Texture t) { m_props[name] = t; }
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5, ETC_RGB4 = 34, ETC2_RGBA8 = 47 }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] m_pixels;
        byte[] m_bytes;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.format = format;
            Resize(width, height);
        }

        public TextureFormat format { get; private set; }

        void Resize(int w, int h) { width = w; height = h; m_pixels = new Color[Math.Max(0, w * h)]; }

        public Color GetPixelBilinear(float u, float v)
        {
            // One pixel is picked rather than four blended: u and v are clamped to the edges,
            // unlike Unity, which filters between texels and follows the wrap mode.
            int x = Mathf.Clamp((int)(u * width), 0, width - 1), y = Mathf.Clamp((int)(v * height), 0, height - 1);
            return m_pixels.Length > 0 ? m_pixels[y * width + x] : Color.clear;
        }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) m_pixels[y * width + x] = c; }
        public void Apply() { }
        // there is no screen to read: the pixels stay as they are
        public void ReadPixels(Rect source, int destX, int destY) { }

        // no image decoder here: the bytes are kept and the size is read from a PNG or JPEG header
        public bool LoadImage(byte[] d)
        {
            m_bytes = d;
            if (d != null && d.Length > 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                Resize(d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19], d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23]);
                return true;
            }
            for (int i = 2; d != null && d.Length > 4 && d[0] == 0xFF && d[1] == 0xD8 && i + 9 < d.Length && d[i] == 0xFF; i += 2 + (d[i + 2] << 8 | d[i + 3]))
                if (d[i + 1] >= 0xC0 && d[i + 1] <= 0xC3)
                {
                    Resize(d[i + 7] << 8 | d[i + 8], d[i + 5] << 8 | d[i + 6]);
                    return true;
                }
            return false;
        }
        /// <summary>
        /// Returns the bytes last given to LoadImage, or an empty array, whatever SetPixel changed,
        /// unlike Unity, which encodes the current pixels; the quality argument is ignored.
        /// </summary>
        public byte[] EncodeToJPG() { return m_bytes ?? new byte[0]; }
        public byte[] EncodeToJPG(int quality) { return EncodeToJPG(); }
    }

    public class Sprite : Object { }

    public class Renderer : Component
    {
        Material m_material;

        /// <summary>
        /// With none set, a new blank Material is made on first read and kept, while Unity gives a
        /// copy of the renderer's shared material.
        /// </summary>
        public Material material { get { return m_material ?? (m_material = new Material()); } set { m_material = value; } }
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    // draws nothing, and nothing reads its points back
    public class LineRenderer : Renderer
    {
        public void SetVertexCount(int count) { }
        public void SetPosition(int index, Vector3 position) { }
        public void SetPositions(Vector3[] positions) { }
        public void SetWidth(float start, float end) { }
        public void SetColors(Color start, Color end) { }
    }

    // orthographic: the camera sees one world unit above and below its centre
    public class Camera : Behaviour
    {
        public float depth { get; set; }

        public static Camera main
        {
            get
            {
                foreach (Component c in World.LiveComponents(typeof(Camera)))
                    if (((Camera)c).enabled && c.CompareTag("MainCamera")) return (Camera)c;
                return null;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 l = transform.InverseTransformPoint(p);
            float w = (float)Screen.width / Screen.height;
            return new Vector3((l.x / w + 1f) * 0.5f * Screen.width, (l.y + 1f) * 0.5f * Screen.height, l.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            float w = (float)Screen.width / Screen.height;
            return transform.TransformPoint(new Vector3((s.x / Screen.width * 2f - 1f) * w, s.y / Screen.height * 2f - 1f, s.z));
        }
        public Ray ScreenPointToRay(Vector3 s) { return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, 0f)), transform.rotation * Vector3.forward); }
    }

    public class AudioClip : Object { }

    // plays nothing: clips are blank (no length), so only a looping source is still playing after Play
    public class AudioSource : Behaviour
    {
        bool m_playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool isPlaying { get { return m_playing && loop; } }

        public void Play() { m_playing = true; }
        public void Stop() { m_playing = false; }
    }

    // a curve set in Unity's inspector; none is made here (no prefab carries one), so it has no keys
    [Serializable]
    public class AnimationCurve { }

    public struct AnimatorStateInfo
    {
        internal int m_hash;
        public bool IsName(string name) { return Animator.StringToHash(name) == m_hash; }
    }

    // keeps the state last played; there are no clips to run
    public class Animator : Behaviour
    {
        int m_state;

        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }

        internal static int StringToHash(string name) { int h = 0; foreach (char c in name) h = h * 31 + c; return h; }

        /// <summary>
        /// Ignored here, though in Unity the trigger would be set and could start a transition, so
        /// the reported state changes only through Play or Stop.
        /// </summary>
        public void SetTrigger(string name) { }
        public void Play(string stateName) { m_state = StringToHash(stateName); }
        public void Play(int stateNameHash) { m_state = stateNameHash; }
        public void Stop() { m_state = 0; }
        /// <summary>
        /// The layer index is ignored, so every layer reports the one state last played.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            AnimatorStateInfo s = new AnimatorStateInfo();
            s.m_hash = m_state;
            return s;
        }
    }

    // no particles are simulated: the settings are kept
    public class ParticleSystem : Component
    {
        public float startDelay { get; set; }
        public int maxParticles { get; set; } = 1000;
        public bool playOnAwake { get; set; } = true;

        public void Play() { }
        public void Stop() { }
        public void Clear() { }
        public void Emit(int count) { }
    }

    public class GUIStyle
    {
        public GUIStyleState normal { get; } = new GUIStyleState();
        public int fontSize { get; set; }
        public TextAnchor alignment { get; set; }
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
        public Texture2D background { get; set; }
    }

    public enum TextAnchor { LowerRight }

    public sealed class GUILayoutOption { }

    // immediate-mode GUI draws nothing here
    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
    }
}
