// Stand-in (plain) for Unity's engine, which can't run here: cameras, renderers, the animator,
// physics (nothing to hit: there are no colliders in a stand-in scene), audio and the web camera.
// No rendering happens; these hold their values, and the animator times its placeholder clip.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A camera; Render draws nothing. Its screen mapping is real (perspective or orthographic),
    /// looking along its forward axis.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5;
        public float fieldOfView = 60;
        public RenderTexture targetTexture;
        public Rect pixelRect = new Rect(0, 0, Screen.width, Screen.height);

        public int pixelWidth => (int)pixelRect.width;

        public int pixelHeight => (int)pixelRect.height;

        private float Aspect => pixelRect.width / pixelRect.height;

        /// <summary>
        /// The first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (var go in SceneRecord.AllLoadedObjects())
                {
                    var camera = go.GetComponent<Camera>();
                    if (camera != null && go.tag == "MainCamera" && camera.isActiveAndEnabled)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public void Render()
        {
        }

        private Vector2 HalfExtent(float depth)
        {
            var halfHeight = orthographic ? orthographicSize : depth * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            return new Vector2(halfHeight * Aspect, halfHeight);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            var half = HalfExtent(local.z);
            return new Vector3(pixelRect.x + (local.x / half.x + 1) / 2 * pixelRect.width, pixelRect.y + (local.y / half.y + 1) / 2 * pixelRect.height, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var half = HalfExtent(position.z);
            var local = new Vector3(((position.x - pixelRect.x) / pixelRect.width * 2 - 1) * half.x, ((position.y - pixelRect.y) / pixelRect.height * 2 - 1) * half.y, position.z);
            return transform.position + transform.rotation * local;
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            var near = ScreenToWorldPoint(new Vector3(position.x, position.y, 1));
            var origin = orthographic ? ScreenToWorldPoint(new Vector3(position.x, position.y, 0)) : transform.position;
            return new Ray(origin, near - origin);
        }
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; }

        public Vector3 direction { get; }
    }

    public class Collider : Component
    {
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }

        public Transform transform => collider?.transform;
    }

    /// <summary>
    /// No colliders are in a stand-in scene, so a ray hits nothing.
    /// </summary>
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            return false;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            return false;
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;

        public int sortingOrder { get; set; }
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    /// <summary>
    /// A placeholder animation clip: no curves, only its length and the method that its end event
    /// calls.
    /// </summary>
    public sealed class AnimationClip : Object
    {
        public float length;
        public string endEvent;
    }

    /// <summary>
    /// Plays its clip over and over while it is enabled. Each time the clip's length has passed, it
    /// sends the clip's end event to the scripts on its object, as Unity does for an animation
    /// event.
    /// </summary>
    public sealed class Animator : Behaviour
    {
        private float _clipTime;

        /// <summary>
        /// The stand-in's own: the clip that the animator's controller plays.
        /// </summary>
        public AnimationClip clip;

        public void CrossFade(string stateName, float normalizedTransitionDuration)
        {
        }

        private void OnEnable() => _clipTime = 0;

        private void Update()
        {
            if (clip == null || (_clipTime += Time.deltaTime) < clip.length)
            {
                return;
            }
            _clipTime = 0;
            foreach (var script in GetComponents<MonoBehaviour>())
            {
                Engine.Call(script, clip.endEvent);
            }
        }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>
        /// A clip of lengthSamples samples at that frequency (silent: no sound device here).
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>
    /// Plays a clip for its length on engine time (silently).
    /// </summary>
    public sealed class AudioSource : Behaviour
    {
        private float _startedAt;
        private float _pausedAt;
        private bool _playing;

        public AudioClip clip;

        public float volume = 1;

        public bool isPlaying => _playing && clip != null && Time.time - _startedAt < clip.length;

        public float time
        {
            // Back at 0 once the clip has played to its end, as in Unity.
            get => clip == null ? 0 : _playing ? (isPlaying ? Time.time - _startedAt : 0) : _pausedAt;
            set
            {
                _pausedAt = value;
                _startedAt = Time.time - value;
            }
        }

        public void Play()
        {
            if (clip == null)
            {
                return;
            }
            var from = _playing || _pausedAt >= clip.length ? 0 : _pausedAt;
            _startedAt = Time.time - from;
            _playing = true;
            Debug.Log($"[audio] play {clip.name} ({clip.length:0.#} s)");
        }

        public void Pause()
        {
            _pausedAt = time;
            _playing = false;
        }

        public void Stop()
        {
            _playing = false;
            _pausedAt = 0;
        }
    }

    public struct WebCamDevice
    {
        public string name { get; internal set; }

        public bool isFrontFacing { get; internal set; }
    }

    /// <summary>
    /// The phone's cameras; the stand-in phone has none, so devices is empty.
    /// </summary>
    public sealed class WebCamTexture : Texture
    {
        public static WebCamDevice[] devices => new WebCamDevice[0];

        public string deviceName { get; set; }

        public void Play()
        {
        }

        public void Pause()
        {
        }

        public void Stop()
        {
        }
    }
}
