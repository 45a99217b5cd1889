// Stand-in for the rest of Unity the game names: Camera, Material, audio, effects, NavMeshAgent, attributes (no Unity here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// World units are screen pixels: the camera's position is the middle of the screen, so
    /// screen = world - camera + (Screen.width / 2, Screen.height / 2).
    /// </summary>
    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>The first active camera tagged "MainCamera", as in Unity.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject root in Engine.Roots())
                {
                    foreach (Camera c in root.GetComponentsInChildren<Camera>())
                    {
                        if (c.enabled && c.gameObject.tag == "MainCamera") return c;
                    }
                }
                return null;
            }
        }

        /// <summary>World to clip space: inside the screen means -w &lt; x, y &lt; w.</summary>
        public Matrix4x4 cullingMatrix
        {
            get
            {
                Vector3 p = transform.position;
                float hw = Screen.width / 2f;
                float hh = Screen.height / 2f;
                return new Matrix4x4 { m00 = 1f / hw, m03 = -p.x / hw, m11 = 1f / hh, m13 = -p.y / hh, m33 = 1f };
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position) { return WorldToScreen(this, position); }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ScreenToWorld(this, position); }

        internal static Vector3 WorldToScreen(Camera cam, Vector3 world)
        {
            Vector3 c = cam ? cam.transform.position : Vector3.zero;
            return new Vector3(world.x - c.x + Screen.width / 2f, world.y - c.y + Screen.height / 2f, world.z - c.z);
        }

        internal static Vector3 ScreenToWorld(Camera cam, Vector3 screen)
        {
            Vector3 c = cam ? cam.transform.position : Vector3.zero;
            return new Vector3(screen.x - Screen.width / 2f + c.x, screen.y - Screen.height / 2f + c.y, screen.z + c.z);
        }
    }

    public sealed class Shader : Object
    {
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material(Shader shader)
        {
            name = shader ? shader.name : "";
        }

        /// <summary>Kept per property name; nothing renders it here.</summary>
        public void SetFloat(string name, float value) { floats[name] = value; }
    }

    /// <summary>No sound comes out here; the source keeps its clip and play state and prints what would be heard.</summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip;
            if (isPlaying) Debug.Log("[Sound] play " + clip.name);
        }

        public void Pause()
        {
            if (isPlaying) Debug.Log("[Sound] pause " + clip.name);
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            Debug.Log("[Sound] " + clip.name);
        }
    }

    /// <summary>What a particle system does with its object when it stops (set on the prefab).</summary>
    public enum ParticleSystemStopAction
    {
        None,
        Disable,
    }

    /// <summary>
    /// No particles are simulated. It plays for duration seconds each time its object becomes
    /// active (play on awake), then carries out its stopAction, as in Unity.
    /// </summary>
    public sealed class ParticleSystem : Component
    {
        private static readonly List<ParticleSystem> playing = new List<ParticleSystem>();
        private bool emissionEnabled = true;
        private float duration = 5f;
        private ParticleSystemStopAction stopAction;
        [NonSerialized] private float remaining;

        internal void PlayOnActive()
        {
            remaining = duration;
            if (!playing.Contains(this)) playing.Add(this);
        }

        internal static void UpdateAll(float deltaTime)
        {
            foreach (ParticleSystem p in playing.ToArray())
            {
                if (!p || !p.gameObject.activeInHierarchy)
                {
                    playing.Remove(p);
                    continue;
                }
                p.remaining -= deltaTime;
                if (p.remaining > 0f) continue;
                playing.Remove(p);
                if (p.stopAction == ParticleSystemStopAction.Disable) p.gameObject.SetActive(false);
            }
        }

        internal static void Clear()
        {
            playing.Clear();
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled
            {
                get { return system.emissionEnabled; }
                set { system.emissionEnabled = value; }
            }
        }

        public EmissionModule emission { get { return new EmissionModule(this); } }

        public void Clear(bool withChildren = true)
        {
            // No particles exist to remove.
        }
    }

    /// <summary>Nothing is drawn, so the trail never has points to clear.</summary>
    public sealed class TrailRenderer : Component
    {
        public void Clear()
        {
            // No trail points exist to remove.
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    /// <summary>AddComponent adds the required components first when they are missing, as in Unity.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent)
        {
            Types = new[] { requiredComponent };
        }

        public RequireComponent(Type requiredComponent, Type requiredComponent2)
        {
            Types = new[] { requiredComponent, requiredComponent2 };
        }

        internal Type[] Types { get; }
    }
}

namespace UnityEngine.AI
{
    /// <summary>No navigation mesh here: the agent keeps the destination it is given.</summary>
    public sealed class NavMeshAgent : Behaviour
    {
        public Vector3 destination { get; set; }
    }
}
