/*
 * Downloads a queue of ad videos one at a time from an object that survives scene loads. Update
 * picks the highest-priority pending item whenever no request is running. GetAdsVideo fetches it,
 * writes the bytes to the path SoulAdsManager gives for its name and reports it through
 * OnDownloadComplete. Failed items stay queued for retry, and the object destroys itself once the
 * queue is empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace MimeZa
{
    public class SoulAdsDownload : MonoBehaviour
    {
        public struct DownloadItem
        {
            public string DownloadUrl;
            public int Priotity;
            public string Name;
            public string ID;
            public int DownloadTime;

            public DownloadItem(string name, string dUrl, string id, int priority)
            {
                this.Name = name;
                this.DownloadUrl = dUrl;
                this.ID = id;
                this.Priotity = priority;
                this.DownloadTime = 0;
            }
        }


        List<DownloadItem> needDownloads = new List<DownloadItem>();
        public Action<DownloadItem> OnDownloadComplete;

        bool isDownloading = false;

        private void Awake()
        {
            DontDestroyOnLoad(this.gameObject);
        }

        public void AddDownload(List<DownloadItem> items)
        {
            // The caller's own list becomes the queue, replacing anything still pending.
            needDownloads = items;
        }

        private void Update()
        {
            if (isDownloading)
            {
                return;
            }
            if (needDownloads.Count == 0)
            {
                Destroy(this.gameObject);
                return;
            }

            //寻找优先级高的
            int p = 0;
            // The strict comparison keeps the first of equal priorities: for [0, 2, 5, 5] the
            // third item wins, and if none is above 0 the first item is used.
            DownloadItem item = needDownloads[0];
            foreach( var v in needDownloads)
            {
                if( v.Priotity > p)
                {
                    p = v.Priotity;
                    item = v;
                }
            }
            StartCoroutine(GetAdsVideo(item));
        }

        IEnumerator GetAdsVideo(DownloadItem item)
        {
            // Set before the first yield, which StartCoroutine reaches at once, so the next Update
            // does not start a second request.
            isDownloading = true;
            UnityWebRequest www = UnityWebRequest.Get(item.DownloadUrl);
            yield return www.SendWebRequest();
          
            if (www.isDone && !www.isNetworkError && !www.isHttpError)
            {
                string gName = SoulAdsManager.Instance.GetNameFromUrl(item.DownloadUrl);
                System.IO.File.WriteAllBytes(SoulAdsManager.Instance.GetVideoPath(gName), www.downloadHandler.data);
                if (OnDownloadComplete != null)
                {
                    OnDownloadComplete(item);
                }
                needDownloads.Remove(item);
                
            }
            else
            {
                // Looked up before the increment because struct equality compares every field,
                // DownloadTime included. The counter lives on the copy and is written back, and
                // the fourth failure drops the item.
                int index = needDownloads.IndexOf(item);
                item.DownloadTime++;
                if (index >= 0)
                {
                    if (item.DownloadTime > 3)
                    {
                        needDownloads.RemoveAt(index);
                    }
                    else
                    {
                        needDownloads[index] = item;
                    }
                }
            }
            www.Dispose();
            isDownloading = false;
        }
    }
}
