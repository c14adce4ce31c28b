/// <summary>
/// Sent by dialogs while opening and closing, the same ids other dialogs send as 6013 and 6014.
/// </summary>
public enum DlgGlobalEvents
{
    DialogOpening = GameEventId.UI_TOUCHBLOCK_ON,
    DialogClosing = GameEventId.UI_TOUCHBLOCK_OFF,
}
