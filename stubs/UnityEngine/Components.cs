// Part of the plain stand-in for the Unity engine: cameras, renderers, colliders, lights, audio, animation, particles (plain components that keep what is set on them).
namespace UnityEngine
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class Camera : Behaviour
    {
        static readonly List<Camera> cameras = new List<Camera>();
        public Camera() { cameras.Add(this); }

        /// <summary>The first enabled camera tagged "MainCamera" on an active object.</summary>
        public static Camera main
        {
            get
            {
                cameras.RemoveAll(c => c.destroyed);
                return cameras.Find(c => c.go != null && !c.go.isAsset && c.enabled && c.go.activeInHierarchy && c.go.tag == "MainCamera");
            }
        }
        public static Camera mainCamera { get { return main; } }
        public static Camera[] allCameras
        {
            get { cameras.RemoveAll(c => c.destroyed); return cameras.FindAll(c => c.go != null && !c.go.isAsset && c.enabled && c.go.activeInHierarchy).ToArray(); }
        }

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        /// <summary>
        /// Unlike Unity, aspect here is always the whole screen's width over its height, ignores
        /// rect and cannot be set. Unity's aspect is the camera's own pixel rect width over height
        /// and can be overridden. A camera with rect width 0.5 on a 1920x1080 screen gets 1.78 here
        /// and 0.89 in Unity.
        /// </summary>
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public Rect pixelRect { get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); } }

        // Viewport space: (0,0) bottom left, (1,1) top right; z is the distance along the view.
        Vector3 ViewToCamera(Vector3 v)
        {
            if (orthographic)
            {
                float h = orthographicSize, w = h * aspect;
                return new Vector3((v.x * 2f - 1f) * w, (v.y * 2f - 1f) * h, v.z);
            }
            float th = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * v.z;
            return new Vector3((v.x * 2f - 1f) * th * aspect, (v.y * 2f - 1f) * th, v.z);
        }
        Vector3 CameraToView(Vector3 c)
        {
            if (orthographic)
            {
                float h = orthographicSize, w = h * aspect;
                return new Vector3((c.x / w + 1f) * 0.5f, (c.y / h + 1f) * 0.5f, c.z);
            }
            float th = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * c.z;
            if (Math.Abs(th) < 1e-6f) th = 1e-6f;
            return new Vector3((c.x / (th * aspect) + 1f) * 0.5f, (c.y / th + 1f) * 0.5f, c.z);
        }
        Vector3 ToCamera(Vector3 world) { return Quaternion.Inverse(transform.rotation) * (world - transform.position); }
        Vector3 FromCamera(Vector3 local) { return transform.position + transform.rotation * local; }

        public Vector3 WorldToViewportPoint(Vector3 p) { return CameraToView(ToCamera(p)); }
        public Vector3 ViewportToWorldPoint(Vector3 p) { return FromCamera(ViewToCamera(p)); }
        public Vector3 ScreenToViewportPoint(Vector3 p) { Rect r = pixelRect; return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z); }
        public Vector3 WorldToScreenPoint(Vector3 p) { Vector3 v = WorldToViewportPoint(p); Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
        public Ray ViewportPointToRay(Vector3 p)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
            Vector3 far = ViewportToWorldPoint(new Vector3(p.x, p.y, nearClipPlane + 1f));
            return new Ray(near, far - near);
        }
        public Ray ScreenPointToRay(Vector3 p) { return ViewportPointToRay(ScreenToViewportPoint(p)); }
    }

    public class Renderer : Component
    {
        Material[] mMaterials = { new Material((Shader)null) };
        public bool enabled { get; set; } = true;
        /// <summary>
        /// Unity's material getter gives a renderer its own copy of the material on first use. This
        /// one hands back the stored material itself, so changes to it reach everything else
        /// holding that material.
        /// </summary>
        public Material material { get { return mMaterials.Length > 0 ? mMaterials[0] : null; } set { mMaterials = new[] { value }; } }
        public Material[] materials { get { return mMaterials; } set { mMaterials = value ?? new Material[0]; } }
    }
    public class MeshRenderer : Renderer { }
    public class LineRenderer : Renderer
    {
        readonly List<Vector3> points = new List<Vector3>();
        public void SetPosition(int index, Vector3 position) { while (points.Count <= index) points.Add(Vector3.zero); points[index] = position; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        /// <summary>A trigger reports overlaps (OnTriggerEnter/OnTriggerExit, Physics.Triggers) instead of colliding.</summary>
        [field: SerializeField] public bool isTrigger { get; set; }
        /// <summary>
        /// This is always a zero-size box at the object's position, whatever the shape. Unity gives
        /// the world-space box around the collider's shape. SphereCollider inherits this, so it
        /// also reports zero size whatever its radius.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }
    public class BoxCollider : Collider
    {
        // Kept by Instantiate, as the inspector values of a collider are in Unity.
        [field: SerializeField] public Vector3 center { get; set; }
        [field: SerializeField] public Vector3 size { get; set; } = Vector3.one;
        /// <summary>
        /// The size is scaled but rotation is ignored. A unit box turned 45 degrees about y keeps x
        /// and z sizes of 1 here, where Unity's axis-aligned bounds span about 1.41.
        /// </summary>
        public new Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } }
    }
    /// <summary>Moves nothing itself; its colliders (on its object and below) are the moving ones whose overlaps with triggers are reported.</summary>
    public class Rigidbody : Component
    {
        internal static readonly List<Rigidbody> all = new List<Rigidbody>();
        public Rigidbody() { all.Add(this); }
    }
    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
    }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Always 0 in this stub, where Unity gives the clip's duration in seconds.
        /// </summary>
        public float length { get { return 0f; } }
    }

    /// <summary>Plays nothing; a clip that is "playing" stops at once, so isPlaying is true only between Play and the next frame.</summary>
    public class AudioSource : Behaviour
    {
        int playFrame = -1;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get; set; }
        public bool isPlaying { get { return clip != null && playFrame >= 0 && playFrame >= Time.frameCount; } }
        public void Play() { playFrame = Time.frameCount; time = 0f; }
        public void Stop() { playFrame = -1; }
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    public class AnimationState
    {
        internal AnimationState(string name, AnimationClip clip) { this.name = name; this.clip = clip; }
        public string name { get; set; }
        public AnimationClip clip { get; private set; }
        public bool enabled { get; set; }
        public WrapMode wrapMode { get; set; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public float length { get { return clip != null ? clip.length : 0f; } }
        public int layer { get; set; }
        public static implicit operator bool(AnimationState s) { return s != null; }
    }

    /// <summary>Keeps its clips and states; playing moves nothing, and a clip counts as playing until its length has passed (looping ones until stopped).</summary>
    public class Animation : Behaviour, IEnumerable
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        string playing;
        float playStart;

        public AnimationClip clip { get; set; }
        public WrapMode wrapMode { get; set; }

        /// <summary>The state of that clip. Views carry no clips, so a name not met before gets a blank clip (length 0) of that name.</summary>
        public AnimationState this[string name]
        {
            get
            {
                if (name == null) return null;
                if (!states.TryGetValue(name, out AnimationState s))
                    states[name] = s = new AnimationState(name, clip != null && clip.name == name ? clip : new AnimationClip { name = name });
                return s;
            }
        }

        public bool isPlaying { get { return playing != null && IsPlaying(playing); } }
        public bool IsPlaying(string name)
        {
            if (playing != name || name == null) return false;
            AnimationState s = this[name];
            if (s != null && s.wrapMode != WrapMode.Loop && wrapMode != WrapMode.Loop && Time.time - playStart >= s.length / Math.Max(1e-5f, Math.Abs(s.speed))) return false;
            return true;
        }
        public bool Play() { return clip != null && Play(clip.name); }
        public bool Play(string animation)
        {
            AnimationState s = this[animation];
            if (s == null) return false;
            playing = animation; playStart = Time.time; s.enabled = true; s.time = 0f;
            return true;
        }
        /// <summary>
        /// Both forms jump straight to the clip and ignore any fade length. Unity blends from the
        /// playing clip over the fade time.
        /// </summary>
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void Stop() { playing = null; foreach (AnimationState s in states.Values) s.enabled = false; }
        public void Stop(string name) { if (playing == name) playing = null; AnimationState s = this[name]; if (s != null) s.enabled = false; }
        public void Rewind() { foreach (AnimationState s in states.Values) s.time = 0f; playStart = Time.time; }
        public void Rewind(string name) { AnimationState s = this[name]; if (s != null) s.time = 0f; if (playing == name) playStart = Time.time; }
        public IEnumerator GetEnumerator() { return new List<AnimationState>(states.Values).GetEnumerator(); }
    }

    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0; outTangent = 0; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    /// <summary>A curve through its keys (Hermite between neighbouring keys, clamped at the ends); its keys come from the inspector values a host sets.</summary>
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
        public AnimationCurve() : this(new Keyframe[0]) { }
        public float Evaluate(float t)
        {
            if (keys.Length == 0) return 0f;
            if (t <= keys[0].time) return keys[0].value;
            Keyframe last = keys[keys.Length - 1];
            if (t >= last.time) return last.value;
            for (int i = 0; i < keys.Length - 1; i++)
            {
                Keyframe a = keys[i], b = keys[i + 1];
                if (t > b.time) continue;
                float dt = b.time - a.time;
                if (dt <= 0f) return b.value;
                float s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
                return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
            }
            return last.value;
        }
    }

    /// <summary>Emits nothing; keeps its settings and whether it plays.</summary>
    public class ParticleSystem : Component
    {
        bool mPlaying, mPaused;
        public bool isPlaying { get { return mPlaying && !mPaused; } }
        public bool playOnAwake { get; set; } = true;
        public bool loop { get; set; } = true;
        public float duration { get; set; } = 5f;
        public float time { get; set; }
        public float startSize { get; set; } = 1f;
        public void Play() { Play(true); }
        public void Play(bool withChildren) { mPlaying = true; mPaused = false; if (withChildren) foreach (ParticleSystem p in Children()) { p.mPlaying = true; p.mPaused = false; } }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { mPlaying = false; if (withChildren) foreach (ParticleSystem p in Children()) p.mPlaying = false; }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { mPaused = true; if (withChildren) foreach (ParticleSystem p in Children()) p.mPaused = true; }
        public void Clear() { Clear(true); }
        /// <summary>
        /// withChildren is ignored and only this system's time is reset. Unity's Clear(true) also
        /// acts on the child systems.
        /// </summary>
        public void Clear(bool withChildren) { time = 0f; }
        ParticleSystem[] Children() { return go == null ? new ParticleSystem[0] : go.GetComponentsInChildren<ParticleSystem>(true); }
    }

    public class ParticleEmitter : Component
    {
        public bool enabled { get; set; } = true;
    }
}
