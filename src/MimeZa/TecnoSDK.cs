/*
 * Implements ISDK on Android by calling static methods of a Java bridge class through Unity's JNI
 * wrappers. The static constructor runs once, before the first instance or static use, and caches
 * the UnityPlayer class and its current activity for the Java calls that take the activity as an
 * argument. Each instance opens its own handle to the bridge class. Ads, notch, vibration,
 * metadata, exit, version and event calls go to Java. Init only logs, and the sharing, payment,
 * user and WeChat members are empty or return fixed values.
 */
using UnityEngine;

namespace MimeZa
{
    public class TecnoSDK : ISDK
    {

        public static AndroidJavaObject sJavaObject;
        public static AndroidJavaClass sJavaClass;

        AndroidJavaClass mMimeZaClass;

        static TecnoSDK()
        {
            sJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            // The activity is read once here, and every later call that needs it reuses this
            // reference.
            sJavaObject = sJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
        }

        public TecnoSDK()
        {
            mMimeZaClass = new AndroidJavaClass("com.alnodex.MimeZa");
        }



        public void Init(string userId)
        {
            Debug.Log("init Tceno sdk");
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
            // The type argument is not passed on, so only the scene name reaches Java.
            mMimeZaClass.CallStatic("showAdsWithScene", name);
        }

        public void Vibrate(int time)
        {
            // The duration goes across as its decimal text, so 50 becomes "50".
            mMimeZaClass.CallStatic("vibrate", time.ToString());
        }

        public string GetMetaValue(string name)
        {
            // The cached activity goes first and the key second.
            return mMimeZaClass.CallStatic<string>("getMetaData", sJavaObject, name);
        }

        /// <summary>
        /// No share happens, and the call returns at once.
        /// </summary>
        public void ShareImage(string image)
        {

        }

        public void ShareContext(string title, string context, string url, string icon)
        {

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
            return false;
        }

        public void GoAdsGame(string id)
        {
        
        }

        public string GetSoulAdsInfo()
        {
            // Returns an empty JSON object, so callers that parse it get no entries.
            return "{}";
        }

        public void SoulAdsShowReport(string id)
        {
          
        }

        public string GetUserMAC()
        {
            return "Tceno test mac";
        }

        public void UmengEvent(string evt)
        {
            // The event name goes to a differently named Java method, with an empty string as the
            // second argument.
            mMimeZaClass.CallStatic("appflyerTrackEvent", evt, string.Empty);
        }

        public bool CanShowWechatAds()
        {
            return false;
        }

        public void GoWechatApp(string appid, string username)
        {
           
        }

        public string GetVersionName()
        {
            return mMimeZaClass.CallStatic<string>("getVersionName", sJavaObject);
        }
    }
}
