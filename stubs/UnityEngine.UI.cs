// Stand-in of Unity's UI (UnityEngine.UI): not Unity, only the members that the game's scripts and the host use.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
        public Color color;
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
    }

    public class Toggle : MonoBehaviour
    {
        public bool isOn;
    }

    public class Button : MonoBehaviour { }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color;
        float fill = 1;
        // 和 Unity 一样保持在 0..1 之间
        public float fillAmount { get => fill; set => fill = System.Math.Clamp(value, 0, 1); }
    }
}
