using DorroNo;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests
{
    [Fact]
    public void StartRunsEntryPointFindsTheSceneAppAndLoadsTheFirstScene()
    {
        TestGame.Boot();

        Assert.NotNull(GameObject.Find("ServiceManager").GetComponent<GameServiceManager>());
        Assert.IsType<GameApp>(EntryPoint.AppBase);
        Assert.Equal("@GameApp", EntryPoint.AppBase.name);
        Assert.NotNull(XGameApp.FindService<EventService>());
        // Finding a hero entry by its TID shows the data tables were loaded during the boot.
        Assert.NotNull(XGameApp.FindService<DataService>().Find<DataModel.HeroData>(110001));
        Assert.Equal("Splash", SceneManager.GetActiveScene().name);
        Assert.Contains("SceneSplash", Program.Show());
    }
}
