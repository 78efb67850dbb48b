// A plain stand-in for Unity's API (not a rebuild of Unity): physics, rendering, particles and
// sound are not simulated; these components keep what is set on them.
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public Vector2 centerOfMass { get; set; }
        public bool isKinematic { get; set; }
        /// <summary>
        /// AddForce does nothing in this stub and velocity keeps what was set, unlike Unity, where
        /// the force moves the body.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) { }
    }

    public class Collider2D : Behaviour { }
    public class BoxCollider2D : Collider2D { }

    public class Renderer : Component
    {
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
        public Material[] materials { get { return new[] { new Material { name = "Default (Instance)" } }; } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }
}
