/*
 * Component that holds a single string Value on a GameObject and has no behaviour.
 */
using UnityEngine;

public class Tag : MonoBehaviour
{
    public string Value;
}
