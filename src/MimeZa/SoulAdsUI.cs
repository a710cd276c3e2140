/*
 * Plays one ad video in a RawImage and offers a button that leads to the advertised game. Show
 * points the VideoPlayer at a local file and prepares it. When preparation completes,
 * OnVideoComplete sizes a reused RenderTexture to the video, routes the player into it and reveals
 * the ad. IsPlaying is set by Show and cleared only by Reset, which SoulAdsManager calls before
 * each pick.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;


namespace MimeZa
{
    public class SoulAdsUI : MonoBehaviour
    {
        /// <summary>
        /// SoulAdsManager.ShowAds reads this so it does not start a second video over this one.
        /// </summary>
        public bool IsPlaying;
        public VideoPlayer videoPlayer;
        RenderTexture renderTexture;
        public GameObject AdsObj;
        public RawImage rawImage;
        public Text NameText;
        public Text PlayText;
        string goUrl;
        private void Awake()
        {
            // Created with zero size; OnVideoComplete sets the real width and height from the
            // prepared video.
            renderTexture = new RenderTexture(0, 0, 24);
            // Subscribed once, so every Prepare on this player ends in OnVideoComplete.
            videoPlayer.prepareCompleted += OnVideoComplete;
            AdsObj.SetActive(false);

            if (Application.systemLanguage == SystemLanguage.Chinese ||
                Application.systemLanguage == SystemLanguage.ChineseSimplified)
            {
                PlayText.text = "Play";
            }
            else
            {
                PlayText.text = "Play";
            }
        }

        public void Reset()
        {
            IsPlaying = false;
        }

        public void Show(string path,string name,string gameUrl)
        {
            Debug.Log("soul ads show");
            gameObject.SetActive(true);
            IsPlaying = true;
            if (renderTexture.IsCreated())
            {
                ReleaseTexture();
            }
            videoPlayer.url = path;
            videoPlayer.Prepare();
            NameText.text = name;
            // SoulAdsManager passes the ad's id as gameUrl. The button handler uses it both to
            // drop the ad and to open the game.
            goUrl = gameUrl;
        }

        public void StopVideo()
        {
            rawImage.enabled = false;
            videoPlayer.Stop();
        }

        void ReleaseTexture()
        {
            renderTexture.Release();
            renderTexture.DiscardContents();
        }

        void OnVideoComplete(VideoPlayer source)
        {
            int width = source.texture.width;
            int height = source.texture.height;
            if (!renderTexture.IsCreated())
            {
                // Width and height can only be changed while the texture is not created; Show
                // releases it before each video, so each one gets its own size.
                renderTexture.width = width;
                renderTexture.height = height;
            }
            // Created after sizing; the player renders into it and the RawImage displays it.
            renderTexture.Create();
            videoPlayer.targetTexture = renderTexture;
            rawImage.texture = renderTexture;
            rawImage.enabled = true;
            videoPlayer.Play();
            AdsObj.SetActive(true);
        }

        public void GoGameBtnClick()
        {
            // Hides the UI, removes the ad from the ready pool, then asks the SDK to open the
            // game.
            gameObject.SetActive(false);
            SoulAdsManager.Instance.AdsClick(goUrl);
            SDKManager.Instance.GoAdsGame(goUrl);
        }
    }
}
