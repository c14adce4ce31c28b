// Stand-in for the Unity engine's UnityEngine.UI (uGUI) Selectable, Button and Image: a Selectable
// keeps its interactable flag; src uses nothing else of them.
namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable { }

    public class Image : MonoBehaviour { }
}
