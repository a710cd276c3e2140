/*
 * Bootstraps the game from Awake: turns logging on, targets 60 fps, keeps running in the
 * background, stops screen sleep, attaches SDKHandler, keeps this object across scene loads, then
 * runs GameInit.
 */
using UnityEngine;
using EvroVio;
using EvroVio.UI;
using EvroVio.Lua;

public class GameStart : MonoBehaviour
{
    void Awake()
    {
        Debug.unityLogger.logEnabled = true;
        Debug.Log("gamestart awake");
        Application.targetFrameRate = 60;
        Application.runInBackground = true;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        gameObject.AddComponent<SDKHandler>();
        DontDestroyOnLoad(gameObject);
        GameInit();
    }

    public void GameInit()
    {
        Debug.Log("gamestart gameinit");
        // The SDK is initialised before GetExtStoDir supplies the asset bundle path, and the
        // waiting window closes only after UI and Lua loading.
        SDKHandler.Instance.Init();
        SAssetBundleManager.SetAssetBundlePath(SDKHandler.Instance.GetExtStoDir());
        UnitySingleton<UiManager>.Instance.Init();
        UnitySingleton<LuaManager>.Instance.LoadLuaFiles();
        SDKHandler.Instance.CloseWaitingWindow();
    }

    public void ClearResource()
    {
        SDKHandler.Instance.SetRestart();
    }
}
