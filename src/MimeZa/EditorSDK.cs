/*
 * Implements ISDK for running inside the Unity editor without native plugins. Queries report
 * success or readiness, actions only write to the log, and payment and user calls do nothing.
 * ShowAds immediately sends a JSON reply through SDKHandler.AdsCallback, so code that waits for an
 * ad result still gets one. GetSoulAdsInfo builds a two-item sample list in the same JSON shape
 * SoulAdsManager parses, so the video ad flow can run end to end.
 */
using UnityEngine;

namespace MimeZa
{
    public class EditorSDK : ISDK
    {
        /// <summary>
        /// 初始化，进入游戏时调用
        /// </summary>
        /// <param name="userId"></param>
        public void Init(string userId)
        {
            
        }

        /// <summary>
        /// video是否准备好
        /// </summary>
        /// <returns>true 准备好 false 没有准备好</returns>
        public bool CanShowAds(string name)
        {
            // Always reports ready, so every ad request proceeds in the editor.
            return true;
        }

        /// <summary>
        /// 退出
        /// </summary>
        /// <returns>返回true是否确认退出游戏，返回false则不向服务器发送关闭窗口通知</returns>
        public bool ExitGame()
        {
            return true;
        }

        public int GetAdsConfig()
        {
            return 1;
        }
        /// <summary>
        /// 获取Android Meta值
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public string GetMetaValue(string name)
        {
            return string.Empty;
        }
        /// <summary>
        /// 支持soul的原创视频
        /// </summary>
        /// <returns></returns>
        public bool IsShowSoulAds()
        {
            return true;
        }

        public void GoAdsGame(string id)
        {
            Debug.Log("go game " + id);
        }

        public void SoulAdsShowReport(string id)
        {
            Debug.Log("report show ads " + id);
        }

        public string GetSoulAdsInfo()
        {
            // Builds the list as objects and serializes it with JsonUtility, so the output matches
            // what SoulAdsManager reads back with FromJson.
            SoulAdsList info = new SoulAdsList();
            info.data = new System.Collections.Generic.List<SoulAdsItem>();
            // Weights are strings here and are parsed to ints later. With both videos ready, these
            // two are picked in proportions 20/220 and 200/220.
            info.data.Add(new SoulAdsItem
            {
                game_name = "平衡球",
                video_url = "http://localhost/HEFramework/Game1.mp4",
                id = "go test ball",
                weight = "20"
            });
            info.data.Add(new SoulAdsItem
            {
                game_name = "黑洞",
                video_url = "http://localhost/HEFramework/Game2.mp4",
                id = "go test hole",
                weight = "200"
            });
            // The same JSON is logged and returned.
            string json = JsonUtility.ToJson(info);
            Debug.Log(json);
            return json;
        }
        /// <summary>
        /// 获取用户UUID
        /// </summary>
        public void GetUserId()
        {
            
        }

        public bool HasNotchInScreen()
        {
            // Always reports a notch in the editor.
            return true;
        }

        public void HideAds(string name)
        {
            Debug.Log("Hide Ads: " + name);
        }

        public void Pay(string userId, string productID, string goods, string price, string order)
        {
            
        }

        /// <summary>
        /// 补单，游戏打开获取订单信息使用
        /// </summary>
        public void ResetPay(string order)
        {
        }

        public void ShareContext(string title, string context, string url, string icon)
        {
            Debug.Log("分享：" + title + "," + context);
        }

        public void ShareImage(string image)
        {
            Debug.Log("分享：" + image);
        }

        public void ShowAds(string name, string type)
        {
            Debug.Log("Show Ads: " + name);
            // Replies before ShowAds returns. For example, name "home" and type "video" give
            // {"senceName":"home","adsType":"video"}.
            SDKHandler.Instance.AdsCallback("{\"senceName\":\"" +name + "\",\"adsType\":\"" + type + "\"}");
        }

        public void Vibrate(int time)
        {
            Debug.Log("Vibrate Time: " + time);
        }

        public string GetUserMAC()
        {
            return "testmac";
        }

        public void UmengEvent(string evt)
        {
            Debug.Log("Umeng Event: " + evt);
        }

        public bool CanShowWechatAds()
        {
            // Always true, so WechatAdsManager offers WeChat ads in the editor once its data and
            // icons are loaded.
            return true;
        }

        public void GoWechatApp(string appid, string username)
        {
            Debug.Log("跳转到微信小程序");
        }

        public string GetVersionName()
        {
            // No version is available in the editor, so callers get an empty string.
            return string.Empty;
        }
    }
}
