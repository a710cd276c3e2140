/*
 * Chooses and plays promotional videos from a list the SDK supplies, weighting each pick by the
 * entry's priority. ShowSoulAds checks platform support and fetches the list. After the first
 * non-empty list, InitInfo splits entries into videos already cached under persistentDataPath and
 * ones given to a SoulAdsDownload component. Cached and newly downloaded videos collect in
 * readyAds, and ShowAds draws one from there for the SoulAdsUI. A clicked ad is removed from
 * readyAds and is not picked again while the manager lives.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MimeZa
{
    /// <summary>
    /// One playable video: display name, local file path, the id reported to the SDK, and the
    /// weight used in random selection.
    /// </summary>
    struct AdsInfo
    {
        public string Name;
        public string VideoPath;
        public string ID;
        public int Priority;

        public AdsInfo(string name, string videoPath, string id, int priority)
        {
            this.Name = name;
            this.VideoPath = videoPath;
            this.ID = id;
            this.Priority = priority;
        }
    }

    public class SoulAdsManager : Singleton<SoulAdsManager>
    {
        /// <summary>
        /// Once true it stays true; while false, every ShowSoulAds call asks the SDK again.
        /// </summary>
        private bool isCanShowAds;
        private List<AdsInfo> readyAds = new List<AdsInfo>();
        private bool isGetInfo;
        private SoulAdsList adsList;
        private SoulAdsUI adsUI;
        private bool isPlayingAds;
        /// <summary>
        /// Counts list fetch attempts across calls; see ShowSoulAds.
        /// </summary>
        private int getAdsTime;

        private void GetSoulAdsInfo()
        {
            var json = SDKManager.Instance.GetSoulAdsInfo();
            Debug.Log(json);
            // A null or empty reply leaves adsList null, which ShowSoulAds treats as no ads.
            if (string.IsNullOrEmpty(json))
            {
                adsList = null;
            }
            else
            {
                adsList = JsonUtility.FromJson<SoulAdsList>(json);
            }
        }

        public void ShowSoulAds(SoulAdsUI uI)
        {
            if (!isCanShowAds)
            {
                isCanShowAds = SDKManager.Instance.IsShowSoulAds();
            }

            if (!isCanShowAds)
            {
                uI.gameObject.SetActive(false);
                return;
            }

            if (adsList == null || adsList.data.Count == 0)
            {
                // The list is fetched only on the first four calls that find it missing or empty.
                // From the fifth such call on, the UI is just hidden.
                getAdsTime++;
                if (getAdsTime < 5)
                {
                    GetSoulAdsInfo();
                }
            }


            if (adsList == null || adsList.data.Count == 0)
            {
                uI.gameObject.SetActive(false);
                return;
            }

            // InitInfo runs only once, after the first non-empty list; readyAds is never rebuilt
            // afterwards.
            if (!isGetInfo)
            {
                isGetInfo = true;
                InitInfo();
            }
            adsUI = uI;

            // Clears IsPlaying so ShowAds below is not blocked by the previous video.
            adsUI.Reset();
            ShowAds();
        }

        public void CloseSoulAds()
        {
            if (adsUI != null)
            {
                adsUI.gameObject.SetActive(false);
            }
        }

        public void AdsClick(string id)
        {
            // Walks backwards so a removal does not skip the next entry; every entry with this id
            // is dropped.
            for (int i = readyAds.Count - 1; i >= 0; i--)
            {
                if (readyAds[i].ID == id)
                {
                    readyAds.Remove(readyAds[i]);
                }
            }
        }

        void ShowAds()
        {
            // Does nothing while the UI is active or playing, so a download finishing mid-video
            // does not start another.
            if (adsUI == null || adsUI.gameObject.activeInHierarchy || adsUI.IsPlaying) return;
            if (readyAds.Count == 0) return;

            int weight = 0;
            foreach (var ad in readyAds)
            {
                weight += ad.Priority;
            }

            // Int Random.Range excludes the upper bound. With priorities 20 and 200, ran is 0 to
            // 219: 0 to 19 picks the first and 20 to 219 the second. If all priorities are 0, ran
            // is 0, no check exceeds it, and nothing is shown.
            int ran = Random.Range(0,weight);

            int check = 0;
            Debug.Log("random " + ran + "," + weight);
            foreach (var ad in readyAds)
            {
                check += ad.Priority;
                if (ran < check)
                {
                    SDKManager.Instance.SoulAdsShowReport(ad.ID);
                    adsUI.Show(ad.VideoPath,ad.Name,ad.ID);
                    break;
                }
            }
        }

        private void InitInfo()
        {
            List<SoulAdsItem> list = adsList.data;
            List<SoulAdsDownload.DownloadItem> eList = new List<SoulAdsDownload.DownloadItem>();
            foreach (var item in list)
            {
                var n = GetNameFromUrl(item.video_url);
                int weight;
                // A non-numeric weight stays 0, so that entry is never picked.
                int.TryParse(item.weight,out weight);
                if (System.IO.File.Exists(GetVideoPath(n)))
                {
                    readyAds.Add(new AdsInfo(item.game_name, GetVideoPath(n),item.id, weight));
                }
                else
                {
                    // Missing videos are queued with their URL so DownloadComplete can derive the
                    // same file name.
                    eList.Add(new SoulAdsDownload.DownloadItem(item.game_name,item.video_url,item.id,weight));
                }
            }

            if (eList.Count > 0)
            {
                // A new GameObject hosts the downloader, which reports each finished item through
                // OnDownloadComplete.
                GameObject obj = new GameObject();
                var sadt = obj.AddComponent<SoulAdsDownload>();
                sadt.OnDownloadComplete = DownloadComplete;
                sadt.AddDownload(eList);
            }
        }

        public string GetNameFromUrl(string url)
        {
            // Takes the text after the last slash, for example ".../Game1.mp4" gives "Game1.mp4".
            // With no slash, LastIndexOf is -1 and the whole string comes back.
            int n = url.LastIndexOf("/");
            return url.Substring(n+1);
        }

        public string GetVideoPath(string name)
        {
            return System.IO.Path.Combine(Application.persistentDataPath,name);
        }

        void DownloadComplete(SoulAdsDownload.DownloadItem item)
        {
            Debug.Log("download complete " + item.Name);
            var n = GetNameFromUrl(item.DownloadUrl);
            Debug.Log(n);
            // Adds the ad only if the file is now on disk, then tries to show it at once.
            if (System.IO.File.Exists(GetVideoPath(n)))
            {
                Debug.Log("exist");

                readyAds.Add(new AdsInfo(item.Name, GetVideoPath(n),item.ID, item.Priotity));
                
                ShowAds();
            }
        }
    }
}
