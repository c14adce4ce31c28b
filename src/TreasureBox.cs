/*
 * Shows one tappable treasure box. SetDataSource sets its type, picks its drop item in advance and
 * sets the icon. A tap turns off further taps and sends event 2002 carrying the box type.
 */
using UnityEngine;
using DorroNo;

public class TreasureBox : XBehaviour
{
	#region EditorOnly

	public TreasureBoxType boxType;

	#endregion EditorOnly

	#region Attributes

	UISprite m_sprite;

	DropBoxItem m_picked;

	#endregion Attributes

	public DropBoxItem GetItem()
	{
		return m_picked;
	}

	public void SetDataSource(DataModel.TreasureBoxData dataSource)
	{
		boxType = (TreasureBoxType)dataSource.Type;
		m_picked = dataSource.DropBox.RandomPick();

		UpdateIcon();

		// Boxes placed left of the parent's origin are mirrored horizontally.
		if (transform.localPosition.x < 0)
		{
			m_sprite.flip = UIBasicSprite.Flip.Horizontally;
		}
	}

	protected override void OnInit()
	{
		m_sprite = GetComponent<UISprite>();
	}

	protected void OnClick()
	{
		m_sprite.SetEnableTap(false);
		GameEventArgs args = new GameEventArgs(new object[0]);
		args.Add("Type", boxType);
		SendEvent(2002, args);
	}

	/// <summary>
	/// Refreshes the icon when boxType is edited in the inspector, looking up the sprite first if
	/// it is not yet set.
	/// </summary>
	protected void OnValidate()
	{
		if (m_sprite == null)
		{
			m_sprite = GetComponent<UISprite>();
		}

		UpdateIcon();
	}

	void UpdateIcon()
	{
		m_sprite.spriteName = boxType.GetIcon();
	}
}
