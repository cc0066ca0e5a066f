// Stand-in for Unity's rendering-side components and assets: they keep their values, nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Rect rect = new Rect(0f, 0f, 100f, 100f);

        public float pixelsPerUnit
        {
            get { return 100f; }
        }

        public Bounds bounds
        {
            get { return new Bounds(Vector3.zero, rect.size / pixelsPerUnit); }
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> mFloats = new Dictionary<string, float>();

        internal Material()
        {
        }

        public void SetFloat(string propertyName, float value)
        {
            mFloats[propertyName] = value;
        }

        public float GetFloat(string propertyName)
        {
            return mFloats.TryGetValue(propertyName, out float v) ? v : 0f;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        [System.NonSerialized] private Material mMaterial;

        // As in Unity, reading .material gives this renderer its own material.
        public Material material
        {
            get
            {
                if (mMaterial == null)
                {
                    mMaterial = new Material();
                }
                return mMaterial;
            }
        }

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        // The sprite's size (1x1 without a sprite) times the lossy scale, at the position.
        public override Bounds bounds
        {
            get
            {
                Vector3 size = sprite != null ? sprite.bounds.size : Vector3.one;
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(size.x * Mathf.Abs(s.x), size.y * Mathf.Abs(s.y), 0f));
            }
        }
    }

    public class Canvas : Behaviour
    {
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        // The first enabled camera tagged MainCamera or named "Main Camera".
        public static Camera main
        {
            get
            {
                return EngineLoop.liveObjects.Where(go => go.activeInHierarchy && (go.CompareTag("MainCamera") || go.name == "Main Camera"))
                    .Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }

        // Plain orthographic mapping onto a Screen.width x Screen.height screen centred on the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float ppu = Screen.height / (2f * orthographicSize);
            Vector3 c = transform.position;
            return new Vector3(Screen.width / 2f + (position.x - c.x) * ppu, Screen.height / 2f + (position.y - c.y) * ppu, position.z - c.z);
        }
    }

    public class AnimationEvent
    {
        public float time;
    }

    public class AnimationClip : Object
    {
        public float length;
        public AnimationEvent[] events = new AnimationEvent[0];
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        public RuntimeAnimatorController runtimeAnimatorController;

        // Engine-only: the state last passed to Play.
        public string stateName { get; private set; }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            this.stateName = stateName;
        }
    }
}
