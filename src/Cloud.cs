/*
 * Drifts an object right by Speed local units every physics step and wraps it from any x above 420
 * back to -420, keeping y and forcing z to 0.
 */
using UnityEngine;

public class Cloud : MonoBehaviour
{
    public float Speed = 1.0f;

    void FixedUpdate()
    {
        //speed increase
        transform.localPosition = new Vector3(transform.localPosition.x + Speed, 
                                              transform.localPosition.y, 
                                              0f);
        // out of camera , return start point
        Vector3 pos = transform.localPosition;
        if (pos.x > 420f)
            transform.localPosition = new Vector3(-420f, transform.localPosition.y, 0f);
    }
}
