using UnityEngine;

namespace MimeZa
{
    /// <summary>
    /// SDK管理类
    /// </summary>
    public class SDKManager : Singleton<SDKManager>,ISDK
    {
        private const string USER_ID_KEY = "SDKManager.Userid";
        private ISDK sdk;

        private string userId;

        public SDKManager()
        {
            Debug.unityLogger.logEnabled = false;
#if UNITY_EDITOR
            sdk = new EditorSDK();
#elif UNITY_ANDROID
            sdk = new AndroidSDK();
#elif UNITY_IOS
            sdk = new IosSDK();
#else
            sdk = new EditorSDK();
#endif
            BuglyAgent.EnableExceptionHandler();
        }

        public void Init()
        {
            userId = GetUserMAC();
            Init(userId);
        }
        /// <summary>
        /// 初始化，进入游戏时调用
        /// </summary>
        /// <param name="userId"></param>
        public void Init(string userId)
        {
            sdk.Init(userId);
        }

        /// <summary>
        /// 获取渠道名（打包渠道）
        /// </summary>
        /// <returns></returns>
        public string GetChannelName()
        {
            return sdk.GetMetaValue("ALNODEX_CHANNEL");
        }

        /// <summary>
        /// video是否准备好
        /// </summary>
        /// <returns>true 准备好 false 没有准备好</returns>
        public bool CanShowAds(string name)
        {
            return sdk.CanShowAds(name);
        }

        public int GetAdsConfig()
        {
            return sdk.GetAdsConfig();
        }

        public bool HasNotchInScreen()
        {
            return sdk.HasNotchInScreen();
        }

        public void HideAds(string name)
        {
            sdk.HideAds(name);
        }

        public void ShowAds(string name,string type)
        {
            sdk.ShowAds(name,type);
        }

        public void Vibrate(int time)
        {
            sdk.Vibrate(time);
        }

        public string GetMetaValue(string name)
        {
            return sdk.GetMetaValue(name);
        }

        public void ShareImage(string image)
        {
            sdk.ShareImage(image);
        }

        public void ShareContext(string title, string context, string url, string icon = "app_icon")
        {
            sdk.ShareContext(title, context, url, icon);
        }

        public bool ExitGame()
        {
            return sdk.ExitGame();
        }

        public bool IsShowSoulAds()
        {
            var result = sdk.IsShowSoulAds();
            Debug.Log("IsShowSoulAds " + result);
            return result;
        }

        public void GoAdsGame(string url)
        {
            sdk.GoAdsGame(url);
        }

        public string GetSoulAdsInfo()
        {
            var result = sdk.GetSoulAdsInfo();
            Debug.Log("Get Soul Ads Info " + result);
            return result;
        }

        public void SoulAdsShowReport(string id)
        {
            sdk.SoulAdsShowReport(id);
        }

        public string GetUserMAC()
        {
            return sdk.GetUserMAC();
        }
        /// <summary>
        /// 调用Umeng Event
        /// </summary>
        /// <param name="evt">Event的名称</param>
        public void Event(string evt)
        {
            sdk.UmengEvent(evt);
        }

        /// <summary>
        /// 事件事件
        /// </summary>
        /// <param name="Level">关卡</param>
        /// <param name="Rank">通关奖励</param>
        public void EventResult(string Level, string Rank)
        {
            sdk.UmengEvent(Level + Rank);
        }

        public void UmengEvent(string evt)
        {
            sdk.UmengEvent(evt);
        }

        public void Pay(string userId, string productID, string goods, string price, string order)
        {
            sdk.Pay(userId, productID, goods, price, order);
        }

        /// <summary>
        /// 补单，游戏打开获取订单信息使用
        /// </summary>
        public void ResetPay(string order)
        {
            sdk.ResetPay(order);
        }

        /// <summary>
        /// 获取用户UUID
        /// </summary>
        public void GetUserId()
        {
            sdk.GetUserId();
        }

        public string UserId
        {
            get { return userId; }
            set
            {
                if (userId != value)
                {
                    userId = value;
                    PlayerPrefs.SetString(USER_ID_KEY, userId);
                }
            }
        }


        public bool CanShowWechatAds()
        {
            return sdk.CanShowWechatAds();
        }

        public void GoWechatApp(string appid, string username)
        {
            sdk.GoWechatApp(appid, username);
        }

        public string GetVersionName()
        {
            return sdk.GetVersionName();
        }
    }
}
