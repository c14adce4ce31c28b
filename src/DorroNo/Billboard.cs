/*
 * Turns the object to match a camera's orientation, so its forward and up are the camera's.
 * FixedUpdate follows TargetCamera, which Awake fills with Camera.main if it is unset.
 * InspectorUpdate does the same alignment to any transform passed in.
 */
using UnityEngine;

namespace DorroNo
{

    [ExecuteInEditMode]
    public class Billboard : MonoBehaviour
    {
        public Camera TargetCamera;

        public Billboard()
        {
        }

        void Awake()
        {
            if (!TargetCamera)
            {
                TargetCamera = Camera.main;
            }
        }

        public void InspectorUpdate(Transform target)
        {
            transform.LookAt(transform.position + target.rotation * Vector3.forward,
                             target.rotation * Vector3.up);
        }

        void FixedUpdate()
        {
            transform.LookAt(transform.position + TargetCamera.transform.rotation * Vector3.forward,
                             TargetCamera.transform.rotation * Vector3.up);
        }

        void OnValidate()
        {
        }
    }
}
