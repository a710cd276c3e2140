/*
 * Declares what every back-end must implement: showing and hiding ads by name, payment and its
 * reset by order, sharing, vibration, device and version queries, and analytics events, so one
 * ISDK reference can stand for any platform.
 */
namespace MimeZa
{
    /// <summary>
    /// The ads, pay, share and promotion back-end that SDKManager picks at build time: EditorSDK,
    /// AndroidSDK, GoogleSDK, TecnoSDK or IosSDK.
    /// </summary>
    public interface ISDK
    {
        void Init(string userId);
        bool CanShowAds(string name);
        int GetAdsConfig();
        bool HasNotchInScreen();
        void HideAds(string name);
        void ShowAds(string name, string type);
        void Vibrate(int time);
        string GetMetaValue(string name);
        void ShareImage(string image);
        void ShareContext(string title, string context, string url, string icon);
        bool ExitGame();
        /// <summary>
        /// Every argument, price included, is a string; order is the same kind of value that
        /// ResetPay takes.
        /// </summary>
        void Pay(string userId, string productID, string goods, string price, string order);
        void ResetPay(string order);
        void GetUserId();
        bool IsShowSoulAds();
        void GoAdsGame(string id);
        string GetSoulAdsInfo();
        void SoulAdsShowReport(string id);
        string GetUserMAC();
        void UmengEvent(string evt);
        bool CanShowWechatAds();
        void GoWechatApp(string appid, string username);
        string GetVersionName();
    }
}
