// Stand-in for the Unity engine (not the engine): the built-in components and assets the game's
// scripts call. Renderers, particles, animators and sounds only keep their state; nothing is drawn or played.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetColor(string propertyName, Color color)
        {
            colors[propertyName] = color;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] materials = new Material[0];
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[0];

        public void SetVertexCount(int count)
        {
            System.Array.Resize(ref positions, count);
        }

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }
    }

    public class TrailRenderer : Renderer
    {
        public float startWidth;
        public float endWidth;
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public Color startColor = Color.white;

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void Clear()
        {
        }

        public void Clear(bool withChildren)
        {
        }
    }

    /// <summary>
    /// Keeps the parameters it is given; no state machine runs.
    /// </summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, int> integers = new Dictionary<string, int>();
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public int GetInteger(string name)
        {
            int value;
            return integers.TryGetValue(name, out value) ? value : 0;
        }

        public void SetInteger(string name, int value)
        {
            integers[name] = value;
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }
    }

    public class AudioSource : Behaviour
    {
        public float time;
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
        }
    }

    /// <summary>
    /// A box of the given size around the object's position: what a press or a ray at a point hits.
    /// </summary>
    public class Collider2D : Behaviour
    {
        public Vector2 size = Vector2.one;

        public bool OverlapPoint(Vector2 point)
        {
            Vector3 center = transform.position;
            Vector3 scale = transform.lossyScale;
            return Mathf.Abs(point.x - center.x) <= Mathf.Abs(size.x * scale.x) / 2f
                && Mathf.Abs(point.y - center.y) <= Mathf.Abs(size.y * scale.y) / 2f;
        }
    }

    /// <summary>
    /// The main camera; the screen and the world share one coordinate system.
    /// </summary>
    public class Camera : Behaviour
    {
        private static readonly Camera mainCamera = new Camera();

        public static Camera main
        {
            get { return mainCamera; }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int value)
        {
            LayerMask mask;
            mask.value = value;
            return mask;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        /// <summary>
        /// A ray along the view axis: the nearest collider on a layer of the mask that holds the origin.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D hit;
            hit.collider = Engine.ColliderAt(origin, layerMask);
            return hit;
        }
    }
}
