// Stands in for Unity's built-in components and the Android bridge: Camera (screen x,y = world x,y), Physics.RaycastAll
// over BoxColliders, a plain recorder for AudioSource; AudioListener, Animator, Animation, ParticleSystem animate nothing;
// AndroidJavaObject dispatches CallStatic to the stand-in registered for its Java class.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // The enabled camera on an active object tagged MainCamera, else the first enabled camera.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (GameObject go in EngineHost.AllObjects)
                {
                    var c = go.activeInHierarchy ? go.GetComponent<Camera>() : null;
                    if (c == null || !c.enabled) continue;
                    if (go.tag == "MainCamera") return c;
                    if (first == null) first = c;
                }
                // Falls back to the first enabled camera of any tag; Unity's Camera.main gives
                // null when no enabled camera is tagged MainCamera.
                return first;
            }
        }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
        public Ray ScreenPointToRay(Vector3 position) { return new Ray(position); }
    }

    public class BoxCollider : Component
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public static class Physics
    {
        // BoxColliders on active objects whose world rectangle (center and size scaled by the lossy scale) holds the ray's x,y.
        public static RaycastHit[] RaycastAll(Ray ray)
        {
            var hits = new List<RaycastHit>();
            foreach (GameObject go in EngineHost.AllObjects.Where(g => g.activeInHierarchy))
                foreach (BoxCollider box in go.GetComponents<BoxCollider>())
                {
                    Vector3 scale = box.transform.lossyScale;
                    Vector3 c = box.transform.TransformPoint(box.center);
                    float hx = Math.Abs(box.size.x * scale.x) / 2, hy = Math.Abs(box.size.y * scale.y) / 2;
                    // The ray's z and direction play no part, so a box is hit whatever its depth,
                    // unlike Unity's 3D cast along the ray.
                    if (Math.Abs(ray.origin.x - c.x) <= hx && Math.Abs(ray.origin.y - c.y) <= hy)
                        hits.Add(new RaycastHit { collider = box });
                }
            return hits.ToArray();
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop; in Unity it turns false when a non-looping clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public class AudioListener : Behaviour { }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public void SetTrigger(string name) { }
    }

    public enum WrapMode { Loop = 2 }

    public struct Keyframe
    {
        public Keyframe(float time, float value) { }
    }

    public class AnimationCurve
    {
        public AnimationCurve(params Keyframe[] keys) { }
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }
    }

    public class AnimationClip : Object
    {
        public bool legacy { get; set; }
        public WrapMode wrapMode { get; set; }
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) { }
    }

    // Keeps its clips by name; nothing is animated.
    public class Animation : Behaviour
    {
        public readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        public void AddClip(AnimationClip clip, string newName) { clips[newName] = clip; }
        public bool Play(string animation) { return clips.ContainsKey(animation); }
    }

    public class ParticleSystem : Component
    {
        public void Play() { }
    }

    public class AndroidJavaObject
    {
        static readonly Dictionary<string, Func<string, object[], object>> standIns = new Dictionary<string, Func<string, object[], object>>
        {
            ["com.ELVELIA.mobileplatform.sidekick.plugins.UnityPlugin"] = AndroidPluginStandIn.CallStatic,
        };
        readonly string className;

        public AndroidJavaObject(string className) { this.className = className; }

        public void CallStatic(string methodName, params object[] args) { Dispatch(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args)
        {
            object result = Dispatch(methodName, args);
            return result == null ? default(T) : result is T t ? t : (T)Convert.ChangeType(result, typeof(T), CultureInfo.InvariantCulture);
        }

        object Dispatch(string methodName, object[] args)
        {
            if (!standIns.TryGetValue(className, out var standIn)) throw new Exception("java.lang.ClassNotFoundException: " + className);
            return standIn(methodName, args);
        }
    }
}
