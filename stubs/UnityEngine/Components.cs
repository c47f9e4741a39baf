// Stand-ins for what draws, sounds or simulates in Unity: they only hold their values. Physics is not simulated:
// the host sends collisions and triggers with SendMessage.
namespace UnityEngine
{
    public class Sprite : Object { }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    // Play records the clip
    public class Animation : Behaviour
    {
        public string lastPlayed;

        public bool Play() { return Play("default"); }

        public bool Play(string animation)
        {
            lastPlayed = animation;
            return true;
        }
    }

    public class ParticleSystem : Component
    {
        float size = 1f;
        Color color = Color.white;

        public MainModule main { get { return new MainModule(this); } }

        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) { this.system = system; }

            public float startSize { get { return system.size; } set { system.size = value; } }
            public Color startColor { get { return system.color; } set { system.color = value; } }
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop, mute;

        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop in this stub, while in Unity it turns false by itself
        /// once a clip that does not loop reaches its end.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public class Collider2D : Behaviour { }

    public class CircleCollider2D : Collider2D { }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points;
    }

    public class Collision2D
    {
        // The other object of the collision
        public Collision2D(GameObject other) { gameObject = other; }

        public GameObject gameObject { get; private set; }
    }
}
