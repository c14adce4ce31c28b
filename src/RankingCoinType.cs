/// <summary>
/// Ranking coin grade, sent as RankingItem.CoinType (TypeID.MakeRankingCoinTID adds it to a base).
/// Same order as the coin item TIDs: gold 5000, silver 5001, bronze 5002.
/// </summary>
public enum RankingCoinType
{
    Gold = 0,
    Silver = 1,
    Bronze = 2,
}
