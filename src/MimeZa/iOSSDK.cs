/*
 * Implements ISDK on iOS by calling C functions linked into the app through P/Invoke. Most methods
 * are one-to-one wrappers, sometimes with arguments reordered to the native signature. A few
 * answer locally: ads config, exit confirmation, channel meta data, notch detection by aspect
 * ratio, and WeChat ads, which are never offered here. Sharing passes a static callback to native
 * code. The status code it reports is turned into "ok" or "fail" for SDKHandler.onShareResult.
 */
using AOT;
using System.Runtime.InteropServices;
using UnityEngine;


namespace MimeZa
{
    public class IosSDK : ISDK
    {
        public delegate void ShareDelegate(int strCode);
        /// <summary>
        /// Held in a static field for the app's lifetime. Code 200 maps to "ok" and any other code,
        /// such as 0 or 500, to "fail".
        /// </summary>
        private static ShareDelegate shareDelegate = (stCode) =>
        {
            Debug.Log("Share sharecallback " + stCode);
            string msg;
            if (stCode == 200)
            {
                msg = "ok";
            }
            else
            {
                msg = "fail";
            }
            SDKHandler.Instance.onShareResult(msg);
        };

        /// <summary>
        /// __Internal binds to functions statically linked into the iOS app rather than to a
        /// separate library.
        /// </summary>
        [DllImport("__Internal")]
        private static extern void _InitAds(string userid);

        [DllImport("__Internal")]
        private static extern bool _IsShowAds(string name);

        [DllImport("__Internal")]
        private static extern void _ShowAds(string name);

        [DllImport("__Internal")]
        private static extern void _HideAds(string name);

        [DllImport("__Internal")]
        private static extern void _GetUserId();

        [DllImport("__Internal")]
        private static extern void _GetVibrate();

        [DllImport("__Internal")]
        private static extern void _GetPay(string userId, string goods, string price,string order,string productID);

        [DllImport("__Internal")]
        private static extern void _GetResetPay(string order);

        [DllImport("__Internal")]
        private static extern bool _CanShowSoulAds();

        [DllImport("__Internal")]
        private static extern string _GetSoulAdsInfo();

        [DllImport("__Internal")]
        private static extern void _GoAdsGame(string id);

        [DllImport("__Internal")]
        private static extern void _SoulAdsReport(string id);

        [DllImport("__Internal")]
        private static extern string _GetUserMac();

        [DllImport("__Internal")]
        private static extern void _UmengEvent(string evt);

        [DllImport("__Internal")]
        private static extern void _ShareImage(string imageUrl, ShareDelegate shareDelegate);

        [DllImport("__Internal")]
        private static extern void _ShareContext(string title, string text, string imgPath, string url, ShareDelegate shareDelegate);

        /// <summary>
        /// 初始化，进入游戏时调用
        /// </summary>
        /// <param name="userId"></param>
        public void Init(string userId)
        {
            _InitAds(userId);
        }

        /// <summary>
        /// video是否准备好
        /// </summary>
        /// <returns>true 准备好 false 没有准备好</returns>
        public bool CanShowAds(string name)
        {
            return _IsShowAds(name);
        }

        public int GetAdsConfig()
        {
            // A fixed 1; no native or server value is consulted on iOS.
            return 1;
        }
        /// <summary>
        /// 退出
        /// </summary>
        /// <returns>返回true是否确认退出游戏，返回false则不向服务器发送关闭窗口通知</returns>
        public bool ExitGame()
        {
            return true;
        }

        /// <summary>
        /// 获取Android Meta值
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public string GetMetaValue(string name)
        {
            // Only this key has a value on iOS; any other name yields an empty string.
            if (name == "UMENG_CHANNEL")
            {
                return "appstore";
            }
            return string.Empty;
        }
        /// <summary>
        /// 获取用户UUID
        /// </summary>
        public void GetUserId()
        {
            _GetUserId();
        }

        public bool HasNotchInScreen()
        {
            // Treats screens taller than twice their width as notched. For example 1125x2436 gives
            // 2436 > 2250, true, while 750x1334 gives 1334 > 1500, false. Screen size follows
            // orientation, so landscape always gives false.
            return Screen.height > Screen.width * 2;
        }

        public void HideAds(string name)
        {
            _HideAds(name);
        }

        /// <summary>
        /// Pay
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="goods"></param>
        /// <param name="price"></param>
        public void Pay(string userId, string productID, string goods, string price, string order)
        {
            // The native function takes productID last, so it moves from second to fifth place
            // here.
            _GetPay(userId, goods, price, order, productID);
        }
        /// <summary>
        /// 补单，游戏打开获取订单信息使用
        /// </summary>
        public void ResetPay(string order)
        {
            _GetResetPay(order);
        }

        /// <summary>
        /// Under AOT compilation, native code can only call back into static methods marked this
        /// way, so the lambda is reached through this wrapper.
        /// </summary>
        [MonoPInvokeCallback(typeof(ShareDelegate))]
        static void ShareCallback(int stCode)
        {
            if (shareDelegate != null)
            {
                shareDelegate(stCode);
            }
        }

        public void ShareContext(string title, string context, string url, string image)
        {
            // The native order is title, text, image path, url, so image and url swap places here.
            _ShareContext(title, context, image, url, ShareCallback);
        }

        public void ShareImage(string image)
        {
            // The same static callback serves both share calls, so both report through
            // SDKHandler.onShareResult.
            _ShareImage(image, ShareCallback);
        }

        public void ShowAds(string name,string type)
        {
            _ShowAds(name);
        }

        public void Vibrate(int time)
        {
            // The native function takes no duration, so time is not used.
            _GetVibrate();
        }
        /// <summary>
        /// 默认关闭是否支持soul的 影片
        /// </summary>
        /// <returns></returns>
        public bool IsShowSoulAds()
        {
            return _CanShowSoulAds();
        }
        /// <summary>
        /// 前往广告
        /// </summary>
        /// <param name="id"></param>
        public void GoAdsGame(string id)
        {
            _GoAdsGame(id);
        }

        public string GetSoulAdsInfo()
        {
            return _GetSoulAdsInfo();
        }
        /// <summary>
        /// 上报广告显示
        /// </summary>
        /// <param name="id"></param>
        public void SoulAdsShowReport(string id)
        {
            _SoulAdsReport(id);
        }

        public string GetUserMAC()
        {
            return _GetUserMac();
        }

        public void UmengEvent(string evt)
        {
            _UmengEvent(evt);
        }

        public bool CanShowWechatAds()
        {
            // False keeps WechatAdsManager from returning any icon on iOS.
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
