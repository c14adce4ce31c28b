/*
 * Builds one ranking row: Create instantiates the row prefab under a grid and fills it with rank,
 * nickname, score and a check mark for the player's own entry. A zero score shows "-" with no
 * icon. Otherwise ranks 1 to 3 get gold, silver and bronze medals, ranks 4 to 10 a plain medal,
 * and higher ranks no icon. For example, rank 7 shows icon_medal and rank 11 shows nothing.
 */
using UnityEngine;
using DorroNo;

public class UCRankUserPanel : XBehaviour
{
    #region Exported variables
    public UISprite checkMark, iconRank;
    public UILabel labelRank, labelUserNick, labelScore;
	#endregion

    public class DataSource
    {
        public int Rank { get; set; }

        public int Score { get; set; }

        public string UserNick { get; set; }

        public bool IsMe { get; set; }
    }

    public static UCRankUserPanel Create(UIGrid parent, DataSource dataSource)
    {
        var obj = ResourceManager.Instantiate("CP_RankUserPanel", parent.transform);
        var comp = obj.GetComponent<UCRankUserPanel>();
        comp.SetDataSource(dataSource);
        return comp;
    }

    #region public methods

    /// <summary>
    /// Copies the entry's IsMe flag so callers can find the player's own row after creation.
    /// </summary>
    public bool IsMe
    { get; private set; }

    private void SetDataSource(DataSource dataSource)
	{
        if (dataSource.Score == 0)
        {
            iconRank.spriteName = string.Empty;
            labelRank.text = "-";
        }
        else
        {
            switch (dataSource.Rank)
            {
                case 1:
                    iconRank.spriteName = "icon_medal_gold";
                    break;
                case 2:
                    iconRank.spriteName = "icon_medal_silver";
                    break;
                case 3:
                    iconRank.spriteName = "icon_medal_bronze";
                    break;
                default:
                    if (dataSource.Rank <= 10)
                        iconRank.spriteName = "icon_medal";
                    else
                        iconRank.spriteName = string.Empty;
                    break;
            }

            labelRank.text = dataSource.Rank.ToString();
        }

        labelUserNick.text = dataSource.UserNick;
        labelScore.text = dataSource.Score.ToString();
        checkMark.SetActive(dataSource.IsMe);
        IsMe = dataSource.IsMe;
	}

    #endregion public methods

}
