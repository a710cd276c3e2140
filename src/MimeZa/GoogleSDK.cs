/*
 * Implements ISDK for an Android build that keeps only ads, notch detection and vibration. Those
 * calls go to the same Java class AndroidSDK uses. Everything else answers locally: no meta data
 * or version name, no video or WeChat ads, exit always confirmed, and sharing, payment and
 * analytics do nothing.
 */
using UnityEngine;

namespace MimeZa
{
    public class GoogleSDK : ISDK
    {
        public static AndroidJavaObject sJavaObject;
        public static AndroidJavaClass sJavaClass;
        static GoogleSDK()
        {
            sJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            sJavaObject = sJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
        }

        private AndroidJavaClass mMimeZaClass;
        public GoogleSDK()
        {
            mMimeZaClass = new AndroidJavaClass("com.alnodex.MimeZa");
        }

        public void Init(string userId)
        {
            Debug.Log("init google sdk");
        }

        public bool CanShowAds(string name)
        {
            // Ad readiness, showing and hiding reach the same Java methods AndroidSDK calls, keyed
            // by scene name.
            return mMimeZaClass.CallStatic<bool>("isAdsReady", name);
        }

        public int GetAdsConfig()
        {
            return mMimeZaClass.CallStatic<int>("getAdsServerConfig");
        }

        public bool HasNotchInScreen()
        {
            return mMimeZaClass.CallStatic<bool>("hasNotchInScreen");
        }

        public void HideAds(string name)
        {
            mMimeZaClass.CallStatic("hideWithScene", name);
        }

        public void ShowAds(string name, string type)
        {
            // Only the scene name is passed to Java; type is not sent.
            mMimeZaClass.CallStatic("showAdsWithScene", name);
        }

        public void Vibrate(int time)
        {
            // The duration crosses to Java as text.
            mMimeZaClass.CallStatic("vibrate", time.ToString());
        }

        public string GetMetaValue(string name)
        {
            return string.Empty;
        }

        public void ShareImage(string image)
        {
        }

        public void ShareContext(string title, string context, string url, string icon)
        {
        }

        public bool ExitGame()
        {
            // Always confirms exit without asking native code.
            return true;
        }

        public void Pay(string userId, string productID, string goods, string price, string order)
        {
        }

        public void ResetPay(string order)
        {
        }

        public void GetUserId()
        {
        }

        public bool IsShowSoulAds()
        {
            // False makes SoulAdsManager.ShowSoulAds hide its UI and return before it fetches any
            // ad list.
            return false;
        }
        /// <summary>
        /// 前往广告
        /// </summary>
        /// <param name="id"></param>
        public void GoAdsGame(string id)
        {
        }

        public string GetSoulAdsInfo()
        {
            // An empty JSON object rather than an empty string. Because IsShowSoulAds is false,
            // SoulAdsManager does not request it.
            return "{}";
        }
        /// <summary>
        /// 上报广告显示
        /// </summary>
        /// <param name="id"></param>
        public void SoulAdsShowReport(string id)
        {
        }

        public string GetUserMAC()
        {
            return "google test mac";
        }

        public void UmengEvent(string evt)
        {
        }

        public bool CanShowWechatAds()
        {
            // False makes WechatAdsManager.GetAdsTexture return null, so no WeChat entry is
            // offered.
            return false;
        }

        public void GoWechatApp(string appid, string username)
        {
        }

        public string GetVersionName()
        {
            return string.Empty;
        }
    }
}
