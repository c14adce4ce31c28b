/*
 * Destroys its own GameObject once, delay seconds after Start, by scheduling InternalDestroy by
 * name through Invoke.
 */
using UnityEngine;

namespace DorroNo
{
    public class DestroySelf : MonoBehaviour
    {
        public float delay = 1.0f;

        public DestroySelf()
        {
        }

        // Use this for initialization
        void Start()
        {
            Invoke("InternalDestroy", delay);
        }

        void InternalDestroy()
        {
            Destroy(gameObject);
        }
    }
}
