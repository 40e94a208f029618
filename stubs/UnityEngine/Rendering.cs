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
        public byte[] EncodeToJPG() { return m_bytes ?? new byte[0]; }
        public byte[] EncodeToJPG(int quality) { return EncodeToJPG(); }
    }

    public class Sprite : Object { }

    public class Mesh : Object { }

    public class Renderer : Component
    {
        Material m_material;

        public bool enabled { get; set; } = true;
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

    public class LineRenderer : Renderer
    {
        Vector3[] m_positions = new Vector3[0];

        public void SetVertexCount(int count) { Array.Resize(ref m_positions, Math.Max(0, count)); }
        public void SetPosition(int index, Vector3 position) { if (index >= 0 && index < m_positions.Length) m_positions[index] = position; }
        public void SetPositions(Vector3[] positions) { m_positions = (Vector3[])positions.Clone(); }
        public void SetWidth(float start, float end) { }
        public void SetColors(Color start, Color end) { }
    }

    // orthographic: the camera sees orthographicSize world units above and below its centre
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 1f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;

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
            float h = orthographicSize, w = h * Screen.width / Screen.height;
            return new Vector3((l.x / w + 1f) * 0.5f * Screen.width, (l.y / h + 1f) * 0.5f * Screen.height, l.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            float h = orthographicSize, w = h * Screen.width / Screen.height;
            return transform.TransformPoint(new Vector3((s.x / Screen.width * 2f - 1f) * w, (s.y / Screen.height * 2f - 1f) * h, s.z));
        }
        public Ray ScreenPointToRay(Vector3 s) { return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, 0f)), transform.rotation * Vector3.forward); }
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    // plays nothing: isPlaying holds from Play until the clip's length has passed (zero for blank clips)
    public class AudioSource : Behaviour
    {
        float m_stopAt = -1f;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool isPlaying { get { return m_stopAt >= 0f && (loop || Time.time < m_stopAt); } }

        public void Play() { m_stopAt = Time.time + (clip != null ? clip.length : 0f); }
        public void Stop() { m_stopAt = -1f; }
        public void Pause() { m_stopAt = -1f; }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }

        public int length { get { return keys.Length; } }

        // Hermite interpolation between neighbouring keys, as Unity does
        public float Evaluate(float t)
        {
            if (keys.Length == 0) return 0f;
            if (t <= keys[0].time) return keys[0].value;
            for (int i = 0; i < keys.Length - 1; i++)
            {
                Keyframe a = keys[i], b = keys[i + 1];
                if (t > b.time) continue;
                float dt = b.time - a.time;
                if (dt <= 0f) return b.value;
                float s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
                return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * a.outTangent * dt
                    + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * b.inTangent * dt;
            }
            return keys[keys.Length - 1].value;
        }
    }

    public struct AnimatorStateInfo
    {
        internal int m_hash;
        public bool IsName(string name) { return Animator.StringToHash(name) == m_hash; }
    }

    // keeps its parameters and the state last played; there are no clips to run
    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> m_params = new Dictionary<int, object>();
        int m_state;

        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }

        internal static int StringToHash(string name) { int h = 0; foreach (char c in name) h = h * 31 + c; return h; }

        public void SetBool(string name, bool v) { m_params[StringToHash(name)] = v; }
        public bool GetBool(string name) { object v; return m_params.TryGetValue(StringToHash(name), out v) && (bool)v; }
        public void SetFloat(string name, float v) { m_params[StringToHash(name)] = v; }
        public void SetTrigger(string name) { m_params[StringToHash(name)] = true; }
        public void Play(string stateName) { m_state = StringToHash(stateName); }
        public void Play(string stateName, int layer, float normalizedTime) { m_state = StringToHash(stateName); }
        public void Play(int stateNameHash) { m_state = stateNameHash; }
        public void Stop() { m_state = 0; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            AnimatorStateInfo s = new AnimatorStateInfo();
            s.m_hash = m_state;
            return s;
        }
    }

    // no particles are simulated: the play state and settings are kept
    public class ParticleSystem : Component
    {
        bool m_playing;
        float m_playedAt;

        public float duration { get; set; } = 5f;
        public bool loop { get; set; } = true;
        public float startDelay { get; set; }
        public int maxParticles { get; set; } = 1000;
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying { get { return m_playing && (loop || Time.time - m_playedAt < duration); } }

        public bool IsAlive() { return isPlaying; }
        public void Play() { m_playing = true; m_playedAt = Time.time; }
        public void Stop() { m_playing = false; }
        public void Pause() { m_playing = false; }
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

    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }

    public sealed class GUILayoutOption { }

    // immediate-mode GUI draws nothing here
    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
    }
}
