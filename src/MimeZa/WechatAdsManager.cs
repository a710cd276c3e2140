/*
 * Offers each WeChat mini-program ad at most once per calendar day and rewards the player on
 * return from WeChat. SetInitData stores the server list and downloads each icon. GetAdsTexture
 * picks an icon not yet shown today and remembers its app id. GoWechatApp then saves today's date
 * for that id, drops the icon and opens the mini program through SDKManager. The reward runs when
 * the application resumes from pause after that jump.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

namespace MimeZa
{
[Serializable]
public class WechatInitData
{
    public int code;
    public string codemsg;
    public List<WechatDataList> data;
}

[Serializable]
public class WechatDataList
{
    public string app_id;
    public string icon;
    public string user_name;
}

public class WechatAdsManager : MonoSingleton<WechatAdsManager>
{
    private const string WechatStateKey = "WechatAdsManager.WechatStateKey";

    private WechatInitData initData;
    private Dictionary<string, Texture2D> imageDict = new Dictionary<string, Texture2D>();
    private string currentShowKey;
    private Action rewardAction;
    private bool isGoWechatApp;

    protected override void Init()
    {
        base.Init();
    }

    public void SetInitData(WechatInitData data)
    {
        initData = data;
        if (data.data != null && data.data.Count > 0)
        {
            foreach (var item in data.data)
            {
                // One coroutine per entry, so icons arrive in any order; a failed download simply
                // leaves no entry in imageDict.
                StartCoroutine(GetAdsImage(item));
            }
        }
    }

    IEnumerator GetAdsImage(WechatDataList data)
    {
        var www = UnityWebRequestTexture.GetTexture(data.icon);
        yield return www.SendWebRequest();
        if (www.isDone && !www.isNetworkError && !www.isHttpError)
        {
            // Keyed by app_id, so a repeated app_id overwrites the earlier icon.
            imageDict[data.app_id] = ((DownloadHandlerTexture)www.downloadHandler).texture;
        }
        www.Dispose();
    }

    WechatDataList GetDataList(string key)
    {
        foreach (var item in initData.data)
        {
            if (key == item.app_id)
            {
                return item;
            }
        }
        return null;
    }
    /// <summary>
    /// 今天是否显示过
    /// </summary>
    /// <param name="appId"></param>
    /// <returns></returns>
    bool TodayIsShowed(string appId)
    {
        // The saved key is the app id itself. With nothing saved, the default is
        // DateTime.MinValue's short date, which never equals today.
        var str = PlayerPrefs.GetString(appId, DateTime.MinValue.ToShortDateString());
        // Written with ToShortDateString and read with Parse, both in the current culture.
        var date = DateTime.Parse(str);

        var loginDate = date.Date;
        if (loginDate.Equals(DateTime.Now.Date))
        {
            return true;
        }

        return false;
    }

    public Texture2D GetAdsTexture()
    {
        // Cleared first so a later GoWechatApp finds no entry when no icon is returned here.
        currentShowKey = null;
        if (initData == null || !SDKManager.Instance.CanShowWechatAds())
        {
            return null;
        }
        if (imageDict.Count == 0) return null;
        foreach (var key in imageDict.Keys)
        {
            // Returns the first icon, in dictionary order, whose app id has not been shown today.
            if (!TodayIsShowed(key))
            {
                currentShowKey = key;
                return imageDict[key];
            }
        }
        return null;
    }

    public void GoWechatApp(Action rewardCallback = null)
    {
        var item = GetDataList(currentShowKey);
        // Cleared so a callback from an earlier jump cannot run for this one.
        rewardAction = null;
        if (item != null)
        {
            isGoWechatApp = true;
            rewardAction = rewardCallback;
            PlayerPrefs.SetString(currentShowKey, DateTime.Now.ToShortDateString());
            // Removing the icon keeps it out of later GetAdsTexture calls this session.
            imageDict.Remove(currentShowKey);
            SDKManager.Instance.GoWechatApp(item.app_id, item.user_name);
        }
    }

    void OnApplicationPause(bool pause)
    {
        // Fires on resume only after a jump, then resets the flag, so each GoWechatApp rewards at
        // most once.
        if (!pause && isGoWechatApp)
        {
            isGoWechatApp = false;
            rewardAction?.Invoke();
        }
    }
}
}
