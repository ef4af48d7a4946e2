// Stand-in for Unity UI (not Unity): graphics, texts, images, scroll views and canvas groups.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform => Rect(gameObject);

        // A UI object's transform is a RectTransform; a plain one is replaced
        internal static RectTransform Rect(GameObject go)
        {
            return go.transform as RectTransform ?? go.AddComponent<RectTransform>();
        }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
    }

    public class ScrollRect : UIBehaviour
    {
    }
}

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true;
    }
}
