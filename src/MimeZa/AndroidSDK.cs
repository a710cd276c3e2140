/*
 * Implements ISDK on Android by forwarding calls to static methods of one Java class through
 * Unity's JNI bridge. A static constructor reads the current Unity activity once. Methods whose
 * Java side needs a context pass that activity as the first argument: meta data, both share calls,
 * exit and version name. Init, Pay, ResetPay and GetUserId do nothing here. Analytics events go to
 * the Umeng plugin rather than the Java class.
 */
using UnityEngine;

namespace MimeZa
{
    public class AndroidSDK : ISDK
    {
        /// <summary>
        /// Current activity, read once in the static constructor and shared by every instance; the
        /// context-taking Java calls below receive it.
        /// </summary>
        public static AndroidJavaObject sJavaObject;
        public static AndroidJavaClass sJavaClass;

        private AndroidJavaClass mMimeZaClass;
        /// <summary>
        /// Runs before the first instance is created, so sJavaObject is already set when any
        /// instance method passes it to Java.
        /// </summary>
        static AndroidSDK()
        {
            sJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            sJavaObject = sJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
        }
        public AndroidSDK()
        {
            // Each instance keeps its own handle to the Java class, and every ad, device and share
            // call below is a static call through it.
            mMimeZaClass = new AndroidJavaClass("com.alnodex.MimeZa");
        }

        public void Init(string userId)
        {
        }

        public bool CanShowAds(string name)
        {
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
            // Only the scene name is passed to Java; type is not sent on this platform.
            mMimeZaClass.CallStatic("showAdsWithScene", name);
        }

        public void Vibrate(int time)
        {
            // The Java method receives the duration as text, for example 30 becomes "30".
            mMimeZaClass.CallStatic("vibrate", time.ToString());
        }

        public string GetMetaValue(string name)
        {
            return mMimeZaClass.CallStatic<string>("getMetaData", sJavaObject, name);
        }

        public void ShareImage(string image)
        {
            mMimeZaClass.CallStatic("shareActionBoard", sJavaObject, image);
        }

        public void ShareContext(string title, string context, string url, string icon)
        {
            // Uses the same Java method name as ShareImage; the extra four strings make the call
            // match a different Java signature.
            mMimeZaClass.CallStatic("shareActionBoard", sJavaObject, title, context, url, icon);
        }

        public bool ExitGame()
        {
            return mMimeZaClass.CallStatic<bool>("exit", sJavaObject);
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
            return mMimeZaClass.CallStatic<bool>("isShowPushVideo");
        }

        public void GoAdsGame(string id)
        {
            // The Java method's result is read as a bool and not returned.
            mMimeZaClass.CallStatic<bool>("click", id);
        }

        public string GetSoulAdsInfo()
        {
            return mMimeZaClass.CallStatic<string>("getPushVideoADConfig");
        }

        public void SoulAdsShowReport(string id)
        {
            mMimeZaClass.CallStatic("showVideoSuccessReport", id);
        }

        public string GetUserMAC()
        {
            // Returns a fixed string; the device is not queried.
            return "androidtestmac";
        }

        public void UmengEvent(string evt)
        {
            Umeng.Analytics.Event(evt);
        }

        public bool CanShowWechatAds()
        {
            return mMimeZaClass.CallStatic<bool>("isShowWXApplet");
        }

        public void GoWechatApp(string appid, string username)
        {
            mMimeZaClass.CallStatic("jumpwxApplet", appid, username);
        }

        public string GetVersionName()
        {
            return mMimeZaClass.CallStatic<string>("getVersionName", sJavaObject);
        }
    }
}
