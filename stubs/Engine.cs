// Stand-in for the Unity engine: the frame loop, physics queries, input, time, logging and attributes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // Runs the scene the way Unity's player loop does; the host calls Frame once a frame.
    public static class EngineLoop
    {
        internal static readonly List<GameObject> objects = new();
        internal static readonly List<Coroutine> coroutines = new();
        internal static readonly List<(GameObject obj, float at)> destroys = new();
        static HashSet<(Collider trigger, Collider other)> touching = new();

        internal static List<T> All<T>() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

        /// <summary>
        /// Only Start, Update, OnTriggerStay and OnTriggerExit are sent. Unlike Unity's loop, there
        /// is no Awake, OnEnable, FixedUpdate, LateUpdate or OnTriggerEnter.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            foreach (MonoBehaviour b in All<MonoBehaviour>().Where(b => b.enabled && !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            foreach (MonoBehaviour b in All<MonoBehaviour>())
                if (b.enabled && b.gameObject.activeInHierarchy) Send(b, "Update");
            // A coroutine started in this frame's Update that yields null is stepped again here in
            // the same frame, whereas Unity resumes it on the next frame.
            foreach (Coroutine c in coroutines.ToList())
                if (coroutines.Contains(c) && Time.time + 1e-4f >= c.resumeAt) c.Step();
            coroutines.RemoveAll(c => c.done);

            var now = new HashSet<(Collider, Collider)>();
            List<Collider> colliders = All<Collider>();
            foreach (Collider trigger in colliders.Where(c => c.isTrigger))
                foreach (Collider other in colliders.Where(c => !c.isTrigger && (c is CharacterController || c.GetComponent<Rigidbody>() != null)))
                    if (other.gameObject != trigger.gameObject && trigger.bounds.Overlaps(other.bounds))
                    {
                        now.Add((trigger, other));
                        SendAll(trigger, "OnTriggerStay", other);
                        SendAll(other, "OnTriggerStay", trigger);
                    }
            foreach ((Collider trigger, Collider other) in touching.Except(now))
            {
                SendAll(trigger, "OnTriggerExit", other);
                SendAll(other, "OnTriggerExit", trigger);
            }
            touching = now;

            foreach (Rigidbody body in All<Rigidbody>()) body.transform.position += body.velocity * deltaTime;
            foreach (var due in destroys.Where(d => d.at <= Time.time + 1e-4f).ToList())
            {
                destroys.Remove(due);
                objects.RemoveAll(o => IsUnder(o.transform, due.obj.transform));
            }
            Input.previous = new HashSet<string>(Input.held);
        }

        // Empties the scene, for a new level.
        public static void Clear()
        {
            objects.Clear();
            coroutines.Clear();
            destroys.Clear();
            touching.Clear();
            Time.time = 0;
            Input.Feed(new string[0], new Dictionary<string, float>());
            Input.previous.Clear();
        }

        // Takes an object out of the running scene, as a prefab asset is.
        public static void MakePrefab(GameObject obj) => objects.Remove(obj);

        static bool IsUnder(Transform t, Transform root) => t != null && (t == root || IsUnder(t.parent, root));

        static void SendAll(Component receiver, string message, Collider other)
        {
            foreach (MonoBehaviour b in receiver.gameObject.components.OfType<MonoBehaviour>().ToList()) Send(b, message, other);
        }

        static void Send(MonoBehaviour b, string message, params object[] args) =>
            b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = -1) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) =>
            Raycast(origin, direction, out _, maxDistance, layerMask);

        // The nearest solid collider on the mask along the ray; triggers are not hit.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = -1, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            // queryTriggerInteraction is ignored, whereas Unity's default setting lets rays hit
            // triggers.
            hitInfo = default;
            Vector3 d = direction.normalized;
            foreach (Collider c in EngineLoop.All<Collider>())
                if (!c.isTrigger && (layerMask & 1 << c.gameObject.layer) != 0 && c.bounds.IntersectRay(origin, d, out float distance)
                    && distance <= maxDistance && (hitInfo.collider == null || distance < hitInfo.distance))
                    hitInfo = new RaycastHit { collider = c, distance = distance, point = origin + d * distance };
            return hitInfo.collider != null;
        }
    }

    // Fed by the host each frame; an axis that is not fed reads 0.
    public static class Input
    {
        internal static HashSet<string> held = new(), previous = new();
        static Dictionary<string, float> axes = new();

        public static void Feed(IEnumerable<string> heldButtonsAndKeys, Dictionary<string, float> axisValues)
        {
            held = new HashSet<string>(heldButtonsAndKeys);
            axes = axisValues;
        }

        /// <summary>
        /// Returns the fed value with no smoothing, unlike Unity, where GetAxis eases keyboard
        /// input toward its target; here it equals GetAxisRaw.
        /// </summary>
        public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        public static bool GetButton(string buttonName) => held.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => held.Contains(buttonName) && !previous.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => !held.Contains(buttonName) && previous.Contains(buttonName);
        public static bool GetKeyDown(KeyCode key) => GetButtonDown(key.ToString());
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine(message);
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public enum CursorLockMode { None, Locked }
    public enum KeyCode { E }
    public enum ForceMode { Force, Impulse }
    public enum QueryTriggerInteraction { UseGlobal, Ignore }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public class HideInInspectorAttribute : Attribute { }
    public class SerializeFieldAttribute : Attribute { }
}
