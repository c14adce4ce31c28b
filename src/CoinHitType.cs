/// <summary>
/// Values are fixed explicitly, so adding members elsewhere in the list cannot shift them.
/// </summary>
public enum CoinHitType {
  TouchHit=0, // 터치 레벨로 주는 코인
  HeroHit=1   // 히어로 레벨로 주는 코인 
}
