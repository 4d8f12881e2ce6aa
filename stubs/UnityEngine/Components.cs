// Stand-in for the Unity engine's rendering, sound and animation components (Sprite, SpriteRenderer,
// TrailRenderer, ParticleSystem, Animator, Camera, AudioSource, AudioClip, AudioListener): nothing
// is drawn or heard; they hold the values the scripts set and read.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Blank placeholder art: a name and a size in world units around a pivot (0..1).</summary>
    public class Sprite : Object
    {
        public Vector2 size;
        public Vector2 pivot;

        public Sprite(string name) : this(name, new Vector2(1, 1), new Vector2(0.5f, 0.5f)) { }

        public Sprite(string name, Vector2 size, Vector2 pivot)
        {
            this.name = name;
            this.size = size;
            this.pivot = pivot;
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;

        /// <summary>The world box around the sprite's corners.</summary>
        public Bounds bounds
        {
            get
            {
                if (sprite == null) return new Bounds(transform.position, Vector3.zero);
                Vector2 lo = new Vector2(-sprite.pivot.x * sprite.size.x, -sprite.pivot.y * sprite.size.y);
                return transform.WorldBox(lo, lo + sprite.size);
            }
        }
    }

    public class TrailRenderer : Component
    {
        public float time = 5f;
        public float startWidth = 1f;
        public float endWidth = 1f;
    }

    /// <summary>Nothing is drawn: playing and stopping change nothing.</summary>
    public class ParticleSystem : Component
    {
        public void Play() { }
        public void Stop() { }
    }

    /// <summary>Holds its parameters; triggers stay set until the host reads them.</summary>
    public class Animator : Behaviour
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetTrigger(string name) { parameters[name] = "trigger"; }

        /// <summary>Host: the names of the bool parameters that are on.</summary>
        public IEnumerable<string> BoolsOn { get { return parameters.Where(p => p.Value is bool b && b).Select(p => p.Key); } }

        /// <summary>Host: whether a trigger was set, clearing it.</summary>
        public bool TakeTrigger(string name) { return parameters.Remove(name); }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>The first active camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get { return Engine.Live<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); }
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float halfH = orthographicSize, halfW = orthographicSize * Screen.width / Screen.height;
            return new Vector3((p.x - c.x) / halfW * Screen.width / 2f + Screen.width / 2f,
                (p.y - c.y) / halfH * Screen.height / 2f + Screen.height / 2f, p.z - c.z);
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float pitch = 1f;
        public float panStereo;

        public bool isPlaying { get; private set; }

        /// <summary>The clips played as one-shots, last one last.</summary>
        public List<AudioClip> oneShots = new List<AudioClip>();

        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip c) { oneShots.Add(c); }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }
}
