/*
 * Starts the game, lets three frames run, then checks that the SDK handler and the UI and Lua
 * managers exist, that assets load from StreamingAssets/Linux under the data folder, and that
 * nothing logged an error.
 */
using EvroVio;
using EvroVio.Lua;
using EvroVio.UI;
using UnityEngine;
using Object = UnityEngine.Object;

public class StartTests : EngineTest
{
    [Fact]
    public void GameSceneRunsGameInit()
    {
        StartGame();
        Frames(3);

        Assert.NotNull(SDKHandler.Instance);
        Assert.NotNull(Object.FindObjectOfType<UiManager>());
        Assert.NotNull(Object.FindObjectOfType<LuaManager>());
        Assert.Equal(Path.Combine(Data, "StreamingAssets", "Linux"), SAssetBundleManager.AssetBundlePath);
        Assert.Empty(Host.Errors);
    }
}
