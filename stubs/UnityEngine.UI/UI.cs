// Stand-in for UnityEngine.UI: Graphic, Image, Text and ScrollRect hold their values; nothing is drawn.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        // Unity keeps a RectTransform on every Graphic; a plain Transform is swapped for one.
        public RectTransform rectTransform
        {
            get { return transform as RectTransform ?? gameObject.AddComponent<RectTransform>(); }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        [SerializeField] private Sprite mOverrideSprite;
        [SerializeField] private float mFillAmount = 1f;

        // As in Unity, reading it gives the sprite shown: the override, else the sprite.
        public Sprite overrideSprite
        {
            get { return mOverrideSprite != null ? mOverrideSprite : sprite; }
            set { mOverrideSprite = value; }
        }

        public float fillAmount
        {
            get { return mFillAmount; }
            set { mFillAmount = Mathf.Clamp01(value); }
        }

        // Sizes the rect to the shown sprite's pixel size (1 pixel per unit, as on a default canvas).
        public void SetNativeSize()
        {
            Sprite s = overrideSprite;
            if (s != null)
            {
                rectTransform.sizeDelta = s.rect.size;
            }
        }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class ScrollRect : MonoBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        public RectTransform content;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
    }
}
