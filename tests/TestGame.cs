using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Boots the game in process as the start does, on a fresh data folder (or a given one, to start
/// the program a second time on the same data).
/// </summary>
public static class TestGame
{
    public static string Boot(string dataFolder = null)
    {
        // The last run quits first, so its scripts unhook themselves from the static events.
        Engine.Quit();
        Engine.Reset();
        PlayFab.Internal.PlayFabServer.Reset();
        Engine.DataFolder = dataFolder ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Engine.Boot(typeof(GameApp).Assembly);
        CoinSerf.PartnerServer.Install();
        Engine.RunFrames(1);
        return Engine.DataFolder;
    }
}
