// Stand-in for the Unity engine (not the real engine): physics bodies, colliders and joints that keep their
// values (no simulation), sound that records what it plays, animators, renderers and assets.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public enum ForceMode2D { Impulse }

    public class Rigidbody2D : Component {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float mass { get; set; } = 1;
        public bool simulated { get; set; } = true;
        public Vector2 position => transform.position;

        /// <summary>An impulse: adds force / mass to the velocity.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode) { velocity += force / mass; }

        /// <summary>Nothing sleeps in the stand-in.</summary>
        public void WakeUp() { }
    }

    public class Collider2D : Behaviour {
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
    }

    public class EdgeCollider2D : Collider2D {
        public Vector2[] points { get; set; } = new Vector2[0];
    }

    public class CircleCollider2D : Collider2D {
        public float radius { get; set; } = 0.5f;
    }

    public struct ContactPoint2D {
        public Vector2 point { get; set; }
    }

    /// <summary>A collision, filled by the host that delivers it.</summary>
    public class Collision2D {
        public GameObject gameObject { get; set; }
        public Transform transform => gameObject.transform;
        public Rigidbody2D rigidbody => gameObject.GetComponent<Rigidbody2D>();
        public Vector2 relativeVelocity { get; set; }
        public ContactPoint2D[] contacts { get; set; } = new ContactPoint2D[0];
    }

    public struct JointMotor2D {
        public float motorSpeed { get; set; }
        public float maxMotorTorque { get; set; }
    }

    public struct JointAngleLimits2D {
        public float min { get; set; }
        public float max { get; set; }
    }

    public class SliderJoint2D : Behaviour {
        public JointMotor2D motor { get; set; }
    }

    public class HingeJoint2D : Behaviour {
        public JointMotor2D motor { get; set; }
        public JointAngleLimits2D limits { get; set; }
    }

    public class AudioClip : Object { }

    /// <summary>Records what it plays.</summary>
    public class AudioSource : Behaviour {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool isPlaying { get; private set; }
        public List<AudioClip> PlayedOneShots { get; } = new List<AudioClip>();

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip oneShot) { PlayedOneShots.Add(oneShot); }
    }

    public struct AnimatorStateInfo {
        internal string state;
        public bool IsName(string name) => state == name;
    }

    /// <summary>Keeps its parameters and the state last played.</summary>
    public class Animator : Behaviour {
        private readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();
        private string state;

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) => parameters.TryGetValue(name, out var value) && value;
        public void SetTrigger(string name) { parameters[name] = true; }
        public void Play(string stateName) { state = stateName; }
        public void Play(string stateName, int layer, float normalizedTime) { state = stateName; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { state = state };
    }

    public class Renderer : Component {
        public bool enabled { get; set; } = true;
    }

    public class LineRenderer : Renderer {
        private Vector3[] positions = new Vector3[0];

        public int positionCount { get { return positions.Length; } set { System.Array.Resize(ref positions, value); } }
        public void SetPositions(Vector3[] newPositions) { positions = newPositions.Take(positions.Length).ToArray(); }
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class ParticleSystem : Component {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
    }

    public class Camera : Behaviour {
        public static Camera main => Object.FindObjectOfType<Camera>();
    }

    public class Sprite : Object { }

    public class TextAsset : Object {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }
}
