/// <summary>
/// Keys for recorded times, numbered from zero in declaration order.
/// </summary>
public enum EnumRecordTimeKey {
  UFOAdRewardTime = 0,
  RetryAdRewardTime,
  FreeGoldAdRewardTime,
}
