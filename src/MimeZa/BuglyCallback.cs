/*
 * Limits ad display per named placement. Each placement registered with AddAdsItem gets a cooldown
 * and a daily cap, both kept in PlayerPrefs. ShowAds and AdsReady check a global switch read once
 * from SDKManager, then the cap, then the cooldown, before handing off to SDKManager. The SDK's
 * result comes back through AdsCallback, which on success adds one to the day counter, writes the
 * cooldown stamp and then fires the callback ShowAds stored. Only one success/failure pair is held
 * at a time, so a later ShowAds replaces an earlier caller's callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class BuglyCallback
{
    public abstract void OnApplicationLogCallbackHandler(string condition, string stackTrace, LogType type);
}

namespace MimeZa
{
    #region 广告管理
    public class AdsManager : Singleton<AdsManager>
    {
        Dictionary<string, AdsItem> adsItems = new Dictionary<string, AdsItem>();
        bool isInit = false;

        /// <summary>
        /// Read once in Init; zero turns off every placement in both AdsReady and ShowAds.
        /// </summary>
        int adsShowType;

        System.Action<string> AdsSucCallback;
        System.Action<string> AdsFailCallback;

        public void AddAdsItem(string name, int coolTime, int dayNum)
        {
            adsItems[name] = new AdsItem
            {
                Name = name,
                CoolTime = coolTime,
                EveryDayShowNum = dayNum
            };
            // Runs when the placement is registered, and this is the only place the daily count
            // goes back to zero.
            InitDayNum(name);
            Init();
        }

        public void Init()
        {
            if (!isInit)
            {
                adsShowType = SDKManager.Instance.GetAdsConfig();
                isInit = true;
            }
        }

        /// <summary>
        /// Unless the switch is zero, the name must have been added with AddAdsItem, or the
        /// dictionary lookup in IsCanDayNum throws KeyNotFoundException.
        /// </summary>
        public bool AdsReady(string name)
        {
            if (adsShowType == 0)
            {
                return false;
            }

            if (!IsCanDayNum(name))
            {
                return false;
            }

            if (!IsCoolDone(name))
            {
                return false;
            }

            return SDKManager.Instance.CanShowAds(name);
        }

        public void HideAds(string name)
        {
            SDKManager.Instance.HideAds(name);
        }

        public void ShowAds(string name, System.Action<string> callback = null, System.Action<string> failCallback = null)
        {
            // Cleared first so that a call rejected below leaves no earlier callbacks to fire on a
            // later SDK result.
            this.AdsSucCallback = null;
            this.AdsFailCallback = null;
            if (!adsItems.ContainsKey(name))
            {
                Debug.LogError("没有添加广告，请调用AddAdsItem方法添加广告参数");
                return;
            }
            if (adsShowType == 0)
            {
                return;
            }
            if (!IsCanDayNum(name))
            {
                return;
            }

            if (!IsCoolDone(name))
            {
                return;
            }
            AdsSucCallback = callback;
            AdsFailCallback = failCallback;
            SDKManager.Instance.ShowAds(name, string.Empty);
        }

        public void AdsCallback(string name, bool suc, string type)
        {
            if (adsItems.ContainsKey(name) && suc)
            {
                AddDayNum(name);
                SetCoolTime(name);
            }
            if (suc && AdsSucCallback != null)
            {
                AdsSucCallback(name);
            }

            if (!suc && AdsFailCallback != null)
            {
                AdsFailCallback(name);
            }
        }

        bool IsCoolDone(string name)
        {
            if (adsItems[name].CoolTime > 0)
            {
                // The stamp is show time plus CoolTime: with CoolTime 60 and a show at 1000, the
                // stamp is 1060 and this turns true at 1061.
                return TimeTools.CurrentTime > GetCoolTime(name);
            }

            return true;
        }

        long GetCoolTime(string name)
        {
            string coolTimeStr = PlayerPrefs.GetString("AdsManager.CoolTime." + name, "0");
            long result;

            if (long.TryParse(coolTimeStr, out result))
            {
                return result;
            }
            return 0;
        }

        void SetCoolTime(string name)
        {
            // A daily limit needs the stamp too: InitDayNum reads the day of the last show from it.
            if (adsItems[name].CoolTime > 0 || adsItems[name].EveryDayShowNum > 0)
            {
                PlayerPrefs.SetString("AdsManager.CoolTime." + name, (TimeTools.CurrentTime + adsItems[name].CoolTime).ToString());
            }
        }

        /// <summary>
        /// 每天次数
        /// </summary>
        bool IsCanDayNum(string name)
        {

            if (adsItems[name].EveryDayShowNum > 0)
            {
                // With a cap of 3 and 3 shows counted today this is false; a cap of 0 or less
                // means no limit.
                return adsItems[name].EveryDayShowNum > GetDayNum(name);
            }

            return true;
        }

        void InitDayNum(string name)
        {
            if (adsItems[name].EveryDayShowNum > 0)
            {
                // The stamp is show time plus CoolTime, and its day is taken as the last show's
                // day. With no stamp it parses as 0, the day differs from today and the counter
                // resets.
                string lastShowDay = TimeTools.Unix2DateTime(GetCoolTime(name)).ToString("d");
                if (DateTime.Now.ToString("d") != lastShowDay)
                {
                    PlayerPrefs.SetInt("AdsManager.DayNum." + name, 0);
                }
            }
        }

        int GetDayNum(string name)
        {
            return PlayerPrefs.GetInt("AdsManager.DayNum." + name, 0);
        }

        void AddDayNum(string name)
        {
            if (adsItems[name].EveryDayShowNum > 0)
            {
                PlayerPrefs.SetInt("AdsManager.DayNum." + name, GetDayNum(name) + 1);
            }
        }
    }
    #endregion

    #region AdsData
    public class AdsItem
    {
        public string Name;
        public int EveryDayShowNum;
        public int CoolTime;
    }

    public class AdsBackInfo
    {
        public string senceName;
        public string adsType;
    }
    #endregion
}
