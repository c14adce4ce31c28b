// Stand-in for SRDebugger (global SRDebug, SROptionsPropertyChanged): the debug service whose panel is
// never opened here, so hiding it only records that it is closed.
public delegate void SROptionsPropertyChanged(object sender, string propertyName);

public static class SRDebug
{
    private static readonly SRDebugService s_instance = new SRDebugService();

    public static SRDebugService Instance
    {
        get { return s_instance; }
    }
}

public class SRDebugService
{
    internal SRDebugService()
    {
    }

    internal bool IsDebugPanelVisible { get; private set; }

    public void HideDebugPanel()
    {
        IsDebugPanelVisible = false;
    }
}
