// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.EventSystems): labels and images
// that hold their text, sprite and colour, and the event system's selection. Nothing is drawn.
namespace UnityEngine.UI {
    public class Graphic : Component {
        public Color color = Color.white;
    }

    public class Text : Graphic {
        public string text = "";
    }

    public class Image : Graphic {
        public Sprite sprite;
    }
}

namespace UnityEngine.EventSystems {
    public class EventSystem : MonoBehaviour {
        public static EventSystem current;
        public GameObject currentSelectedGameObject;

        void OnEnable() { current = this; }
    }
}
