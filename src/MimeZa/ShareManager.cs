/*
 * Passes share requests to the SDK layer and keeps the caller's callback, which ShareResult later
 * calls with the outcome. Only one callback is held, so a new request replaces one that is still
 * waiting.
 */
using UnityEngine;

namespace MimeZa
{
    public class ShareManager : Singleton<ShareManager>
    {
        System.Action<bool> shareCallBack;

        public ShareManager()
        {   
        }

        public void ShareImage(string image, System.Action<bool> callback = null)
        {
            shareCallBack = callback;
            SDKManager.Instance.ShareImage(image);
        }

        public void ShareContext(string title, string context, string url, string icon = "app_icon", System.Action<bool> callback = null)
        {
            shareCallBack = callback;
            Debug.Log("share " + title);
            SDKManager.Instance.ShareContext(title, context, url, icon);
        }

        public void ShareResult(bool result)
        {
            // With no callback the result is ignored; the callback is not cleared, so a second
            // result calls it again.
            if(shareCallBack != null)
            {
                shareCallBack(result);
            }
        }
    }
}
