// Stand-in for Unity's UI package (UnityEngine.UI): the widgets' state as the scripts set it, nothing drawn.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
        public Color color;
    }

    public class Image : Component
    {
    }

    public class Button : Component
    {
        public bool interactable = true;
    }
}
