/// <summary>
/// Button layout of DlgMessageBox: a single OK button, or Yes and No.
/// </summary>
public enum MessageBoxType
{
    Ok,
    YesNo,
}
