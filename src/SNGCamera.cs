/*
 * Moves the camera with EasyTouch gestures while the component is enabled. A drag pans it across
 * the horizontal plane, and pinching moves it along its forward axis. Handlers are added in
 * OnEnable and removed in OnDisable and OnDestroy. IsLock blocks only pinch movement; dragging
 * still pans.
 */
using HedgehogTeam.EasyTouch;
using UnityEngine;
using Gesture = HedgehogTeam.EasyTouch.Gesture;

[RequireComponent(typeof(Camera))]
public class SNGCamera : MonoBehaviour {
    public bool IsLock;
    public float DragUnit = 10f;

    void Start()
    {
    }

    void OnDestroy()
    {
        UnsubscribeEvent();
    }

    public void OnEnable()
    {
        EasyTouch.On_Drag += OnDrag;
        EasyTouch.On_PinchIn += OnPinchIn;
        EasyTouch.On_PinchOut += OnPinchOut;
    }

    public void OnDisable()
    {
        UnsubscribeEvent();
    }

    void OnDrag(Gesture gesture)
    {
        // Pan distance is the drag's share of the screen times DragUnit: dragging half the screen
        // width with DragUnit 10 moves 5 units.
        Vector3 vectorX = transform.right * gesture.deltaPosition.x * DragUnit / Screen.width;
        Vector3 vectorY = Vector3.Cross(Vector3.up, transform.right).normalized * gesture.deltaPosition.y * DragUnit / Screen.height;
        transform.position = transform.position - vectorX;
        transform.position = transform.position + vectorY;
    }

    void OnPinchIn(Gesture gesture)
    {
        if (IsLock)
        {
            return;
        }
        transform.position = transform.position + transform.forward * gesture.deltaPinch * Time.deltaTime;
    }

    void OnPinchOut(Gesture gesture)
    {
        if (IsLock)
        {
            return;
        }
        transform.position = transform.position - transform.forward * gesture.deltaPinch * Time.deltaTime;
    }

    void UnsubscribeEvent()
    {
        EasyTouch.On_Drag   -= OnDrag;
        EasyTouch.On_PinchIn -= OnPinchIn;
        EasyTouch.On_PinchOut -= OnPinchOut;
    }
}
