// Stand-in for UnityEngine.UI: graphics keep what is set on them.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public Material material;
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public Font font;
        public int fontSize = 14;
        public FontStyle fontStyle;
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class RawImage : MaskableGraphic { public Texture texture; }

    public class Selectable : Behaviour { public bool interactable = true; }

    public class Button : Selectable
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }

    public class Scrollbar : Selectable
    {
        public float value;
        public float size;
    }
}
