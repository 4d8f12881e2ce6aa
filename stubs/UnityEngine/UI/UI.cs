// Stand-in for the Unity engine's UI components (Text, Image, Button, Slider): nothing is drawn;
// they hold the values the scripts set and read.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
    }

    public class Slider : Selectable
    {
        float current;

        /// <summary>Kept within the slider's default range, 0 to 1, as the engine's slider does.</summary>
        public float value { get { return current; } set { current = Mathf.Clamp01(value); } }
    }
}
