/*
 * Shows a speech bubble with an icon. Open activates the GameObject, and OnEnable then plays the
 * open tween, which hands over to the idle tween. Close reverses the open tween and deactivates
 * the object when that finishes. Open and Close share m_isOpened, and only the reverse tween's
 * finish callback clears it, so calling Open while the close animation runs only swaps the icon.
 */
using UnityEngine;
using DorroNo;

public class SpecialSpeechBubble : XBehaviour
{
	public UIButton buttonSelf;

	public UISprite iconSprite;

	public UITweener idleTween;
	public UITweener openTween;

	public bool IsOpened
	{
		get
		{
			return m_isOpened;
		}
	}

	/// <summary>
	/// Returns true only when this call activated the GameObject, which starts the open animation
	/// in OnEnable. A repeat call on an open bubble swaps the icon and returns false.
	/// </summary>
	public bool Open(string iconName)
	{
		if (m_isOpened)
		{
			Change(iconName);
			return false;
		}

		m_isOpened = true;
		iconSprite.spriteName = iconName;
		if ( !gameObject.activeInHierarchy)
		{
			gameObject.SetActive(true);
			return true;
		}

		Log.Warning("SpecialSpeechBubble, already hierarchy activated.");
		return false;
	}

	public void Close( )
	{
		// The disabled button also guards against a second Close during the reverse tween.
		// OnEnable turns it back on.
		if ( !buttonSelf.enabled)
		{
			return;
		}
		
		buttonSelf.enabled = false;

		idleTween.enabled = false;
		openTween.enabled = true;
		openTween.PlayReverse();
		openTween.SetOnFinished(() =>
		{
			openTween.enabled = false;
			gameObject.SetActive(false);

			m_isOpened = false;
		});
	}

	void Change(string iconName)
	{
		iconSprite.spriteName = iconName;
	}

	protected override void OnInit()
	{

	}

	protected override void OnRelease()
	{

	}

	private void OnEnable()
	{
		buttonSelf.enabled = true;

		openTween.enabled = true;
		openTween.PlayForward();
		openTween.SetOnFinished(() =>
		{
			openTween.enabled = false;
			idleTween.enabled = true;
			idleTween.PlayForward();
		});
	}

	bool m_isOpened;
}
