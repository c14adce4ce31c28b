using DorroNo;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartAndAccountTests
{
    [Fact]
    public void NewPlayerGoesFromTitleThroughLoginNicknameAndPrologueIntoGameMain()
    {
        TestGame.EnterMain(nickname: "Digger");

        Assert.Equal("GameMain", SceneManager.GetActiveScene().name);
        Assert.NotNull(Object.FindObjectOfType<SceneGameMain>());
        Assert.Equal("Digger", GameApp.User.NickName);
        Assert.Equal("Digger", PlayFab.Internal.PlayFabServer.CurrentAccount.DisplayName);
    }
}
