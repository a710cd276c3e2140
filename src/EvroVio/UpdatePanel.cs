/*
 * Runs the resource update flow behind a panel. Awake points SUpdate at the resource base URL,
 * then takes one of two routes. If updating is off or the check finds nothing, it finishes at
 * once. Otherwise it shows the panel and starts a download whose callback refreshes the slider and
 * labels. After the download the labels switch to unpack text, and each of the three exits raises
 * DownLoadFinish and closes the panel.
 */
using System;
using EvroVio;
using EvroVio.UI;
using UnityEngine;
using UnityEngine.UI;

namespace EvroVio
{
    /// <summary>
    /// 更新对话框
    /// </summary>
    public class UpdatePanel : UiPanel
    {
        /// <summary>
        /// 当下载结束时
        /// </summary>
        public static Action DownLoadFinish;

        /// <summary>
        /// The base comes from the RES_URL environment variable when that is set, else from a
        /// built-in default, with the platform folder name appended. Field initializers run before
        /// Awake, which hands the result to SUpdate.
        /// </summary>
        private string _resUrl = (Environment.GetEnvironmentVariable("RES_URL") ?? "http://203.0.113.10:8080/res/") + SPathTools.GetPlatformFolderName(Application.platform);

        protected override void Awake()
        {
            base.Awake();

            // The panel stays hidden unless the check reports an update, so a player with nothing
            // to download never sees it.
            gameObject.SetActive(false);
            ((Text) UIComponents["Lab_Content"]).text = "正在为您下载更新资源包";
            ((Text) UIComponents["Lab_DownLoad"]).text = "本次下载0MB/0MB，速度0KB/s(v1.0.0.0)";
            ((Text) UIComponents["Lab_Progress"]).text = "0%";
            ((Slider) UIComponents["Slider_Progress"]).value = 0;

            SUpdate.Url = _resUrl;
            if (!SUpdate.Open)
            {
                if (DownLoadFinish != null)
                {
                    DownLoadFinish();
                }

                Close(false);
                return;
            }

            //执自动更新
            SUpdate.Check(state =>
            {
                Log.Info("版本更新检测..." + state);
                if (!state)
                {
                    if (DownLoadFinish != null)
                    {
                        DownLoadFinish();
                    }

                    Close(false);
                    return;
                }

                gameObject.SetActive(true);
                Log.Info("检测到版本需要更新...");

                ((Text) UIComponents["Lab_DownLoad"]).text =
                    $"本次下载0MB/{SUpdate.MaxDownSize / 1000f}MB，速度100KB/s({SUpdate.Version})";
                SUpdate.DownLoad(StartDownLoad);
            });
        }

        /// <summary>
        /// Sets the UI from SUpdate's current values on every call. A progress of 0.456 shows 46%.
        /// Sizes are divided by 1000 for the MB labels, so 2500 reads 2.5.
        /// </summary>
        private void StartDownLoad()
        {
            ((Slider) UIComponents["Slider_Progress"]).value = SUpdate.Progress;
            ((Text) UIComponents["Lab_Progress"]).text = $"{(int)Mathf.Round(SUpdate.Progress * 100f)}%";
            ((Text) UIComponents["Lab_DownLoad"]).text =
                $"本次下载{SUpdate.CurDownSize / 1000f}MB/{SUpdate.MaxDownSize / 1000f}MB，速度{SUpdate.DownSpeed}KB/s({SUpdate.Version})";

            if (SUpdate.IsDownLoadFinished)
            {
                ((Text) UIComponents["Lab_Content"]).text = "正在为您解压资源包（过程不耗流量）";
                ((Text) UIComponents["Lab_DownLoad"]).gameObject.SetActive(false);
                ((Text) UIComponents["Lab_Progress"]).gameObject.SetActive(false);
                SUpdate.UnPack(() =>
                {
                    if (DownLoadFinish != null)
                    {
                        DownLoadFinish();
                    }

                    Close(false);
                });
            }
        }
    }
}
