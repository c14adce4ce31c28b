/*
 * Declares an empty MonoBehaviour component with no fields, callbacks or behaviour.
 */
using UnityEngine;

namespace DorroNo {
    public class SceneViewCamera : MonoBehaviour {
    }
}
