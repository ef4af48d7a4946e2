// Stand-in for Unity's engine (not Unity): audio, rendering, camera, navigation and other plain components.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AudioType { UNKNOWN, ACC, AIFF, MOD, MPEG, OGGVORBIS, S3M, WAV, XM, XMA, VAG, AUDIOQUEUE }

    public class AudioClip : Object
    {
        float[] data = new float[0];

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip
            {
                name = name,
                samples = lengthSamples,
                channels = channels,
                frequency = frequency,
                data = new float[Math.Max(0, lengthSamples * channels)]
            };
        }

        // Interleaved samples; the offset counts samples per channel
        public bool SetData(float[] source, int offsetSamples)
        {
            int start = offsetSamples * channels;
            Array.Copy(source, 0, data, start, Math.Max(0, Math.Min(source.Length, data.Length - start)));
            return true;
        }
    }

    // Plays for the clip's length (plus any delay) of unscaled time
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        float endTime = -1;

        public bool isPlaying => clip != null && Time.unscaledTime < endTime;

        public void Play()
        {
            PlayDelayed(0);
        }

        public void PlayDelayed(float delay)
        {
            endTime = clip == null ? -1 : Time.unscaledTime + delay + clip.length;
        }

        public void Stop()
        {
            endTime = -1;
        }
    }

    // Plays for `duration` seconds of scaled time
    public class ParticleSystem : Component
    {
        public float duration = 1;
        float endTime = -1;

        /// <summary>
        /// isPlaying turns false here once duration has passed. In Unity, a looping particle system
        /// keeps playing until Stop is called.
        /// </summary>
        public bool isPlaying => Time.time < endTime;

        public void Play()
        {
            endTime = Time.time + duration;
        }

        public void Stop()
        {
            endTime = -1;
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        /// <summary>
        /// Any name is stored and read back here. Unity's Animator keeps only the parameters its
        /// controller defines, and it warns about any other name.
        /// </summary>
        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return bools.TryGetValue(name, out bool v) && v;
        }
    }

    public class Shader : Object
    {
        internal readonly HashSet<string> properties;

        // The stand-in's own: a shader named with the properties it has
        public Shader(string name, params string[] properties)
        {
            this.name = name;
            this.properties = new HashSet<string>(properties);
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Shader shader;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader == null ? "" : shader.name;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public bool HasProperty(string property)
        {
            return shader != null && shader.properties.Contains(property);
        }

        // Kept only where the shader has the property
        public void SetColor(string property, Color value)
        {
            if (HasProperty(property))
                colors[property] = value;
        }

        public Color GetColor(string property)
        {
            return colors.TryGetValue(property, out Color c) ? c : default;
        }
    }

    // material and sharedMaterial are one reference here (no per-renderer copy)
    public class Renderer : Component
    {
        [SerializeField] Material assigned;

        public Material material
        {
            get { return assigned; }
            set { assigned = value; }
        }

        public Material sharedMaterial
        {
            get { return assigned; }
            set { assigned = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed, writable fields here. Unity's Screen.width and Screen.height are
        /// read-only and report the real window size.
        /// </summary>
        public static int width = 1920;
        public static int height = 1080;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        // Looked up on each call: the oldest live camera tagged MainCamera
        public static Camera main
        {
            get
            {
                foreach (Component c in Host.components)
                    if (c is Camera cam && cam.isActiveAndEnabled && cam.CompareTag("MainCamera"))
                        return cam;
                return null;
            }
        }

        /// <summary>
        /// This is the whole screen size here. Unity's pixelWidth and pixelHeight follow the
        /// camera's viewport rect and target.
        /// </summary>
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        // Pixels from the bottom left; z is the depth in front of the camera
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            // Only perspective projection is done here, with fieldOfView as the vertical angle.
            // Unity's camera also handles orthographic projection.
            Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float f = pixelHeight * 0.5f / (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3(pixelWidth * 0.5f + v.x / v.z * f, pixelHeight * 0.5f + v.y / v.z * f, v.z);
        }
    }

    public class Canvas : Behaviour
    {
    }

    public class ScriptableObject : Object
    {
    }
}

namespace UnityEngine.AI
{
    // Walks its object at `speed` along a path to the destination on the ground plane. The path goes
    // around the static colliders (not triggers, no Rigidbody), each widened by the agent's own half
    // size: straight when nothing is in the way, else a search over cells of half a unit
    public class NavMeshAgent : Behaviour
    {
        const float cell = 0.5f;
        const int reach = 16;   // cells searched beyond the start and the destination

        public float speed = 3.5f;
        public float stoppingDistance;
        public bool updatePosition = true;
        public bool updateRotation = true;
        public bool isStopped;
        [SerializeField] Vector3 target;
        [SerializeField] bool hasTarget;
        List<Vector3> path;
        List<Bounds> boxes;
        float planned;
        int steppedFrame;

        public Vector3 destination
        {
            get { return hasTarget ? target : transform.position; }
            set { SetDestination(value); }
        }

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled)
                return false;
            if (!hasTarget || target != this.target)
                path = null;
            this.target = target;
            hasTarget = true;
            return true;
        }

        // Toward the next point of the path
        public Vector3 desiredVelocity
        {
            get
            {
                if (!hasTarget || isStopped || !isActiveAndEnabled)
                    return Vector3.zero;
                Vector3 d = Next() - transform.position;
                d.y = 0;
                return path.Count == 1 && d.magnitude <= Mathf.Max(stoppingDistance, 0.05f) ? Vector3.zero : d.normalized * speed;
            }
        }

        // One frame's walk; a path from before the agent was put away is worked out again
        internal void Step(float dt)
        {
            if (steppedFrame != Time.frameCount - 1)
                path = null;
            steppedFrame = Time.frameCount;
            Vector3 v = desiredVelocity;
            if (!updatePosition || v == Vector3.zero)
                return;
            Vector3 d = Next() - transform.position;
            d.y = 0;
            // The agent moves at full speed from the first frame and its facing snaps to the walk
            // direction. Unity's agent speeds up by acceleration and turns by angularSpeed.
            transform.position += v.normalized * Mathf.Min(speed * dt, d.magnitude);
            if (updateRotation)
                transform.rotation = Quaternion.LookRotation(v);
        }

        // Worked out again, at most twice a second, when the object was pushed off its way
        Vector3 Next()
        {
            if (path == null || (Time.time > planned + 0.5f && !Clear(transform.position, path[0], boxes)))
            {
                path = FindPath(transform.position, target);
                planned = Time.time;
            }
            while (path.Count > 1 && Flat(path[0] - transform.position).magnitude < 0.05f)
                path.RemoveAt(0);
            return path[0];
        }

        static Vector3 Flat(Vector3 v)
        {
            return new Vector3(v.x, 0, v.z);
        }

        List<Vector3> FindPath(Vector3 from, Vector3 to)
        {
            // The boxes in the way at the agent's height, widened by its half size
            Collider own = GetComponent<Collider>();
            Bounds self = own != null ? own.bounds : new Bounds(from, Vector3.zero);
            boxes = new List<Bounds>();
            foreach (Component c in Host.components)
            {
                if (!(c is Collider col) || !col.live || col.isTrigger || col.attachedRigidbody != null)
                    continue;
                Bounds b = col.bounds;
                if (Mathf.Abs(b.center.y - self.center.y) < b.extents.y + self.extents.y)
                    boxes.Add(new Bounds(b.center, b.size + new Vector3(self.size.x, 0, self.size.z)));
            }
            List<Vector3> path = new List<Vector3> { to };
            if (Clear(from, to, boxes))
                return path;

            // Breadth-first over the cells around both ends; a blocked cell is left, never entered
            int x0 = Mathf.RoundToInt(Mathf.Min(from.x, to.x) / cell) - reach, z0 = Mathf.RoundToInt(Mathf.Min(from.z, to.z) / cell) - reach;
            int w = Mathf.RoundToInt(Mathf.Max(from.x, to.x) / cell) + reach - x0 + 1, h = Mathf.RoundToInt(Mathf.Max(from.z, to.z) / cell) + reach - z0 + 1;
            bool[,] blocked = new bool[w, h];
            foreach (Bounds b in boxes)
                for (int i = Math.Max(0, Mathf.CeilToInt(b.min.x / cell) - x0); i < w && (i + x0) * cell <= b.max.x; i++)
                    for (int j = Math.Max(0, Mathf.CeilToInt(b.min.z / cell) - z0); j < h && (j + z0) * cell <= b.max.z; j++)
                        blocked[i, j] = true;
            int start = (Mathf.RoundToInt(from.x / cell) - x0) * h + Mathf.RoundToInt(from.z / cell) - z0;
            int goal = (Mathf.RoundToInt(to.x / cell) - x0) * h + Mathf.RoundToInt(to.z / cell) - z0;
            int[] previous = Enumerable.Repeat(-1, w * h).ToArray();
            Queue<int> open = new Queue<int>();
            previous[start] = start;
            open.Enqueue(start);
            while (open.Count > 0 && previous[goal] < 0)
            {
                int n = open.Dequeue();
                foreach (int m in new[] { n - h, n + h, n - 1, n + 1 })
                {
                    if (m < 0 || m >= w * h || (m % h != n % h && m / h != n / h) || previous[m] >= 0)
                        continue;
                    if (m != goal && blocked[m / h, m % h] && !blocked[n / h, n % h])
                        continue;
                    previous[m] = n;
                    open.Enqueue(m);
                }
            }
            // When no route is found, the path holds only the destination, so the agent heads
            // straight at it. Unity's agent follows a partial path toward the nearest reachable
            // point instead.
            if (previous[goal] < 0)
                return path;
            for (int n = previous[goal]; n != start; n = previous[n])
                path.Insert(0, new Vector3((n / h + x0) * cell, from.y, (n % h + z0) * cell));

            // Points seen from the one before are dropped
            for (int i = 0; i < path.Count - 1; i++)
                while (i + 1 < path.Count && Clear(i == 0 ? from : path[i - 1], path[i + 1], boxes))
                    path.RemoveAt(i);
            return path;
        }

        // No widened box crosses the segment on the ground plane; those holding its start are passed through
        static bool Clear(Vector3 a, Vector3 b, List<Bounds> boxes)
        {
            foreach (Bounds box in boxes)
            {
                if (Mathf.Abs(a.x - box.center.x) < box.extents.x - 0.01f && Mathf.Abs(a.z - box.center.z) < box.extents.z - 0.01f)
                    continue;
                float near = 0, far = 1;
                foreach (int k in new[] { 0, 2 })
                {
                    float d = b[k] - a[k], lo = box.min[k] + 0.01f, hi = box.max[k] - 0.01f;
                    if (Mathf.Abs(d) < 1e-6f)
                    {
                        if (a[k] <= lo || a[k] >= hi)
                            far = -1;
                        continue;
                    }
                    float t1 = (lo - a[k]) / d, t2 = (hi - a[k]) / d;
                    near = Mathf.Max(near, Mathf.Min(t1, t2));
                    far = Mathf.Min(far, Mathf.Max(t1, t2));
                }
                if (near < far)
                    return false;
            }
            return true;
        }
    }
}

namespace UnityEngine
{
    public static partial class Host
    {
        static partial void StepAgents(float dt)
        {
            foreach (Component c in components.ToArray())
                if (c is AI.NavMeshAgent agent && agent.isActiveAndEnabled)
                    agent.Step(dt);
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        // The stand-in's own: Unity makes mixers as assets
        public AudioMixer()
        {
        }

        /// <summary>
        /// Any name is accepted, stored and answered with true here, and GetFloat knows only values
        /// set this way. Unity's mixer returns false for names that are not exposed parameters, and
        /// it reports an exposed parameter's current value even if it was never set.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return values.TryGetValue(name, out value);
        }
    }
}

namespace UnityEngine.Animations
{
    public class RotationConstraint : Behaviour
    {
    }
}
