using System.Linq;
using UnityEngine;
using Xunit;
public class ProbeTests
{
    [Fact]
    public void Probe()
    {
        typeof(MenuPagesTests).GetMethod("EnterMain", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, null);
        Program.FindObject("StageCargo").SendMessage("OnNotifyTapCargo"); Engine.Wait(1);
        System.Console.WriteLine("PROBE\n" + Program.Show());
    }
}
