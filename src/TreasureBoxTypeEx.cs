/// <summary>
/// Maps a treasure box type to its sprite names: the box icon, the closed popup image and the
/// opened popup image. Silver and Gold have their own names, and any other value gets the bronze
/// names.
/// </summary>
public static class TreasureBoxTypeEx
{
	public static string GetIcon(this TreasureBoxType self)
	{
		switch (self)
		{
		case TreasureBoxType.Silver:
			return "icon_silver_box";
		case TreasureBoxType.Gold:
			return "icon_gold_box";
		default:
			return "icon_bronze_box";
		}
	}

	public static string GetPopupIconDefault( this TreasureBoxType self )
	{
		switch (self)
		{
		case TreasureBoxType.Silver:
			return "box_s";
		case TreasureBoxType.Gold:
			return "box_g";
		default:
			return "box_b";
		}
	}

	public static string GetPopupIconOpened(this TreasureBoxType self)
	{
		switch (self)
		{
		case TreasureBoxType.Silver:
			return "box_s_open";
		case TreasureBoxType.Gold:
			return "box_g_open";
		default:
			return "box_b_open";
		}
	}
}
