// A stand-in for the Unity engine: camera, sprites, sound, animation and 2D physics. Art and sound
// are named placeholders; AudioSource and Animator only record what they were asked.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float aspect;
        public float orthographicSize;

        public static Camera main
        {
            get { return FindObjectOfType<Camera>(); }
        }
    }

    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class SpriteRenderer : Component
    {
        public bool enabled = true;
        public Sprite sprite;
        public Color color = new Color(1f, 1f, 1f, 1f);
        public bool flipX;
    }

    public class Animator : Behaviour
    {
        /// <summary>The state played last.</summary>
        public string state;

        public void Play(string stateName)
        {
            state = stateName;
        }

        public void StopPlayback()
        {
        }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;

        /// <summary>The clips played since the last Stop.</summary>
        public List<AudioClip> clips = new List<AudioClip>();

        public void PlayOneShot(AudioClip clip)
        {
            clips.Add(clip);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            clips.Add(clip);
        }

        public void Stop()
        {
            clips.Clear();
        }
    }

    /// <summary>Mass 1, no gravity: each frame the velocity takes the force, loses a share to drag, and moves the transform.</summary>
    public class Rigidbody2D : Component
    {
        public float drag;
        Vector2 velocity;
        Vector2 force;

        public void AddForce(Vector2 added)
        {
            force = new Vector2(force.x + added.x, force.y + added.y);
        }

        internal void Simulate(float deltaTime)
        {
            velocity = new Vector2(velocity.x + force.x * deltaTime, velocity.y + force.y * deltaTime) * (1f / (1f + drag * deltaTime));
            force = Vector2.zero;
            Vector3 p = transform.position;
            transform.position = new Vector3(p.x + velocity.x * deltaTime, p.y + velocity.y * deltaTime, p.z);
        }
    }
}
