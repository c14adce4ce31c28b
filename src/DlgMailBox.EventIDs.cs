public partial class DlgMailBox
{
    /// <summary>
    /// Sent by a mail panel when its open button is tapped; the mail box hears it as
    /// EventID.Game.DlgMailBoxPanelRecieveButtonDown.
    /// </summary>
    public enum EventIDs
    {
        MailSelected = EventID.Game.DlgMailBoxPanelRecieveButtonDown,
    }
}
