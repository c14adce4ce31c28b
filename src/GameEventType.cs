/// <summary>
/// Event ids heard by the event map dialog.
/// </summary>
public enum GameEventType
{
    PlayerCashUpdated = (int)EventIDs.CASH_UPDATED,
}
