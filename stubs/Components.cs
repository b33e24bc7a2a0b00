// A stand-in for the game engine (not the engine itself): the built-in components that src/ uses.
// Renderers, sound and particles only hold their values; nothing is drawn or played.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public float mass = 1;
        public float drag;
        public Vector2 velocity;
        /// <summary>Degrees a second.</summary>
        public float angularVelocity;
        internal float torque;

        public void AddTorque(float amount) => torque += amount;
    }

    /// <summary>Joins a wheel body (connectedBody) to the body it sits on.</summary>
    public class WheelJoint2D : Component
    {
        public Vector2 anchor;
        public Rigidbody2D connectedBody;
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class AudioSource : Behaviour
    {
        float level = 1;
        public float pitch = 1;
        public float minDistance = 1;
        public bool isPlaying;

        /// <summary>Held within 0..1.</summary>
        public float volume { get => level; set => level = Mathf.Clamp(value, 0, 1); }

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public int particleCount;

        public void Emit(int count) => particleCount += count;
    }

    public class GUITexture : Behaviour
    {
        public Rect pixelInset;
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);

        /// <summary>The point lies in pixelInset moved by the position times the screen size.</summary>
        public bool HitTest(Vector3 point)
        {
            float x = pixelInset.x + transform.position.x * Screen.width, y = pixelInset.y + transform.position.y * Screen.height;
            return point.x >= x && point.x <= x + pixelInset.width && point.y >= y && point.y <= y + pixelInset.height;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
                Host.Call(call.Target as MonoBehaviour, call.Method, null);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Image : Behaviour
    {
        public Color color = Color.white;
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }
}

/// <summary>The camera's blur image effect, a renderer part: it holds enabled and nothing else.</summary>
public class Blur : UnityEngine.Behaviour
{
}
