/*
 * Plain data holders for leaderboard display, filled from PlayFab statistic and leaderboard
 * results. TitleRankingInfo keeps the player's own entry plus two lists. Each Update clears a list
 * and rebuilds it, turning zero-based positions into ranks. When the local player appears, that
 * Update copies the player's rank and name into Me.
 */
using System.Collections.Generic;
using PlayFab.ClientModels;

#region DisplayRankingItem
public class RankingItem
{
    public int Id;
    public int CoinType;
    public int Stage;
}

public class UserRankingInfo
{
    public UserRankingInfo()
    {
        DisplayName = "Unknown";
        IsMe = false;
    }

    public int Rank { get; set; }
    public string DisplayName { get; set; }
    public int Score { get; set; }
    public bool IsMe { get; set; }
}

public class MyRankingInfo : UserRankingInfo
{
    public MyRankingInfo()
    {
    }
    public int Gold { get; set; }
    public int Silver { get; set; }
    public int Bronze { get; set; }
}

public class TitleRankingInfo
{
    public TitleRankingInfo()
    {
        Me = new MyRankingInfo();
        Top10 = new List<UserRankingInfo>();
        AroundMe = new List<UserRankingInfo>();
    }

    public MyRankingInfo Me { get; set; }
    public List<UserRankingInfo> Top10 { get; set; }
    public List<UserRankingInfo> AroundMe { get; set; }

    /// <summary>
    /// Copies only the four named statistics into Me and ignores all other names. Fields missing
    /// from the result keep their earlier values, and if a name repeats, the last value wins.
    /// </summary>
    public void UpdateMe(GetPlayerStatisticsResult result)
    {
        foreach (var stat in result.Statistics)
        {
            if (stat.StatisticName == "Ranking")
            {
                Me.Score = stat.Value;
            }
            else if(stat.StatisticName == "GoldCoin")
            {
                Me.Gold = stat.Value;
            }
            else if(stat.StatisticName == "SilverCoin")
            {
                Me.Silver = stat.Value;
            }
            else if(stat.StatisticName == "BronzeCoin")
            {
                Me.Bronze = stat.Value;
            }
        }
    }

    /// <summary>
    /// Replaces the list contents with the given entries and leaves Me untouched.
    /// </summary>
    public void UpdateAroundMe(UserRankingInfo[] arr)
    {
        AroundMe.Clear();
        AroundMe.AddRange(arr);
    }


    public void Update(GetLeaderboardAroundPlayerResult result)
    {
        AroundMe.Clear();
        foreach (var item in result.Leaderboard)
        {
            var rank = new UserRankingInfo
            {
                DisplayName = item.DisplayName,
                Score = item.StatValue,
                Rank = item.Position + 1,
            };

            AroundMe.Add(rank);
            // If the player is not in the results, Me keeps its earlier rank and name.
            if (item.PlayFabId == GameApp.User.PlayFabId)
            {
                Me.Rank = rank.Rank;
                Me.DisplayName = rank.DisplayName;
                rank.IsMe = true;
            }
        }
    }

    /// <summary>
    /// Rebuilds Top10 in result order and marks the local player the same way the around-me update
    /// does.
    /// </summary>
    public void Update(GetLeaderboardResult result)
    {
        Top10.Clear();
        foreach (var item in result.Leaderboard)
        {
            var rank = new UserRankingInfo
            {
                DisplayName = item.DisplayName,
                Score = item.StatValue,
                Rank = item.Position + 1,
            };

            if (item.PlayFabId == GameApp.User.PlayFabId)
            {
                Me.Rank = rank.Rank;
                Me.DisplayName = item.DisplayName;
                rank.IsMe = true;
            }

            Top10.Add(rank);
        }
    }
}
#endregion
