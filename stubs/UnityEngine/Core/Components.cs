// Stand-in for Unity's engine (not Unity): audio, rendering, camera, navigation and other plain components.
using System;
using System.Collections.Generic;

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

        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        // Pixels from the bottom left; z is the depth in front of the camera
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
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
    // Gives the straight way to the destination on the ground plane; moves nothing itself
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public bool updatePosition = true;
        public bool updateRotation = true;
        public bool isStopped;
        [SerializeField] Vector3 target;
        [SerializeField] bool hasTarget;

        public Vector3 destination
        {
            get { return hasTarget ? target : transform.position; }
            set { SetDestination(value); }
        }

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled)
                return false;
            this.target = target;
            hasTarget = true;
            return true;
        }

        public Vector3 desiredVelocity
        {
            get
            {
                if (!hasTarget || isStopped || !isActiveAndEnabled)
                    return Vector3.zero;
                Vector3 d = target - transform.position;
                d.y = 0;
                return d.magnitude <= Mathf.Max(stoppingDistance, 0.05f) ? Vector3.zero : d.normalized * speed;
            }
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
