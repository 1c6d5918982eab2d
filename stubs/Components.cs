// Stand-in for the Unity engine: the components the scripts use, UI and TextMesh Pro included.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool isTrigger;
        public abstract Bounds bounds { get; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = new(1, 1, 1);

        public override Bounds bounds
        {
            get
            {
                Quaternion r = transform.rotation;
                Vector3 half = size * 0.5f, x = r * Vector3.right, y = r * Vector3.up, z = r * Vector3.forward;
                Vector3 extents = new(Extent(0), Extent(1), Extent(2));
                return new Bounds(transform.position + r * center, extents * 2);
                float Extent(int i) => MathF.Abs(x[i]) * half.x + MathF.Abs(y[i]) * half.y + MathF.Abs(z[i]) * half.z;
            }
        }
    }

    // An upright capsule, seen by rays and triggers as its box.
    public class CharacterController : Collider
    {
        public float height = 2, radius = 0.5f;
        public Vector3 center;

        public override Bounds bounds =>
            new(transform.position + center, new Vector3(radius * 2, Math.Max(height, radius * 2), radius * 2));

        // Moves axis by axis; stops at the face of a solid collider, and goes no deeper into one it already touches.
        public void Move(Vector3 motion)
        {
            // No stepOffset or slopeLimit is applied, so unlike Unity's CharacterController, it
            // never climbs a ledge or slope while moving sideways.
            for (int axis = 0; axis < 3; axis++)
            {
                float step = motion[axis];
                if (step == 0) continue;
                Bounds from = bounds;
                foreach (Collider other in EngineLoop.All<Collider>().Where(c => c != this && !c.isTrigger))
                {
                    Bounds b = other.bounds;
                    if (!from.Overlaps(b, axis)) continue;
                    if (from.Overlaps(b) && (b.center[axis] - from.center[axis]) * step > 0) step = 0;
                    if (step > 0 && b.min[axis] >= from.max[axis] - 1e-4f) step = Math.Min(step, b.min[axis] - from.max[axis]);
                    if (step < 0 && b.max[axis] <= from.min[axis] + 1e-4f) step = Math.Max(step, b.max[axis] - from.min[axis]);
                }
                transform.position += Vector3.Axis(axis, step);
            }
        }
    }

    /// <summary>
    /// Nothing here applies gravity, drag or collisions, unlike Unity's Rigidbody, which falls
    /// under gravity by default. Force mode also scales by Time.deltaTime, not by the fixed
    /// timestep.
    /// </summary>
    public class Rigidbody : Component
    {
        internal Vector3 velocity;

        // A body of unit mass, moved by its velocity each frame.
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) =>
            velocity += force * (mode == ForceMode.Impulse ? 1 : Time.deltaTime);
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.GetValueOrDefault(name);
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
    }

    public class Renderer : Component
    {
        public Material material = new();
    }

    public class Material
    {
        readonly Dictionary<string, float> floats = new();
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.GetValueOrDefault(name);
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color = Color.white;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text = "";
        public void SetText(string sourceText) => text = sourceText;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}

namespace UnityEngine.Rendering
{
    public static class GraphicsSettings { }
}
