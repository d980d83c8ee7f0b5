// Stand-in for the engine's (Unity 4) built-in components and assets that the game uses:
// renderers, colliders, the legacy Animation, audio, text assets and the camera. Nothing is drawn
// or heard: a renderer only says whether its object draws, and a clip only has a length.
using System.Collections.Generic;

namespace UnityEngine {
    public class Renderer : Component {
        [SerializeField] bool rendererEnabled = true;

        public bool enabled {
            get { return rendererEnabled; }
            set { rendererEnabled = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer { }

    public class Collider : Component {
        [SerializeField] bool colliderEnabled = true;

        public bool enabled {
            get { return colliderEnabled; }
            set { colliderEnabled = value; }
        }
    }

    public class BoxCollider : Collider {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
    }

    public class TextAsset : Object {
        readonly string content;

        public TextAsset(string text) { content = text; }

        public string text { get { return content; } }
    }

    /// <summary>A clip that is only a length: a blank placeholder lasts one second.</summary>
    public class AnimationClip : Object {
        public float length = 1f;
        public WrapMode wrapMode = WrapMode.Once;
    }

    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    /// <summary>The legacy Animation: it plays its clip for the clip's length (looping clips forever).</summary>
    public class Animation : Behaviour {
        public AnimationClip clip;
        public bool playAutomatically = true;
        readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        AnimationClip playing;
        float playStart;

        internal override void OnEngineAwake() {
            if (playAutomatically && clip != null) {
                Play();
            }
        }

        public bool isPlaying {
            get {
                if (playing == null) {
                    return false;
                }
                return playing.wrapMode == WrapMode.Loop || Time.time - playStart < playing.length;
            }
        }

        public void AddClip(AnimationClip newClip, string newName) {
            clips[newName] = newClip;
        }

        public AnimationClip GetClip(string clipName) {
            AnimationClip c;
            return clips.TryGetValue(clipName, out c) ? c : null;
        }

        public bool Play() {
            if (clip == null) {
                return false;
            }
            playing = clip;
            playStart = Time.time;
            return true;
        }

        public bool Play(string clipName) {
            AnimationClip c = GetClip(clipName);
            if (c == null) {
                return false;
            }
            playing = c;
            playStart = Time.time;
            return true;
        }

        public void Stop() {
            playing = null;
        }
    }

    /// <summary>A sound that is only a length: a blank placeholder lasts one second.</summary>
    public class AudioClip : Object {
        public float length = 1f;
    }

    /// <summary>A source that plays nothing audible: it keeps its clip, volume and mute, and is
    /// "playing" for the clip's length (or for ever when it loops).</summary>
    public class AudioSource : Behaviour {
        public AudioClip clip;
        public float volume = 1f;
        public bool mute;
        public bool loop;
        public bool playOnAwake = true;
        bool playing;
        float playStart;

        internal override void OnEngineAwake() {
            if (playOnAwake && clip != null) {
                Play();
            }
        }

        public bool isPlaying {
            get {
                if (!playing || clip == null) {
                    return false;
                }
                return loop || Time.unscaledTime - playStart < clip.length;
            }
        }

        public void Play() {
            playing = true;
            playStart = Time.unscaledTime;
        }

        public void Stop() {
            playing = false;
        }
    }

    /// <summary>An orthographic camera that shows the world one unit to a screen pixel, with the
    /// screen's origin at the world's origin.</summary>
    public class Camera : Behaviour {
        static Camera mainCamera;

        internal static void Reset() {
            mainCamera = null;
        }

        public static Camera main {
            get {
                if (mainCamera == null) {
                    GameObject go = new GameObject("Main Camera");
                    mainCamera = go.AddComponent<Camera>();
                }
                return mainCamera;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) {
            return position;
        }

        public Vector3 WorldToScreenPoint(Vector3 position) {
            return position;
        }
    }
}
