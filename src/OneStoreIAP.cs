/*
 * Unity component whose only state is an inspector-editable app ID.
 */
using UnityEngine;

public class OneStoreIAP : MonoBehaviour
{
	public string AppId;
}
