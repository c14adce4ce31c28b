/*
 * Clears and hides the HUD's mark label when the object wakes.
 */
using UnityEngine;

public class GameTitleHud : MonoBehaviour
{
	public UILabel markLabel;

	protected void Awake()
	{
		markLabel.text = string.Empty;
		markLabel.gameObject.SetActive(false);
	}
}
