// Stand-in for Unity's UI, event system, events, networking, video and sprite atlas modules
// (UnityEngine.UI, .EventSystems, .Events, .Networking, .Video, .U2D, and the WWW class).
// Requests really fetch, over HTTP with HttpClient or from disk, without blocking the frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Events
{
    /// <summary>
    /// Listeners are called from a copy of the list, so a listener added during Invoke first runs
    /// on the next Invoke.
    /// </summary>
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (var l in listeners.ToArray()) l();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        private void OnEnable()
        {
            current = this;
        }

        /// <summary>Hits each active Image, RawImage and Text whose rect holds the point.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            // Results stay in object order, unsorted, whereas Unity sorts raycast results by
            // raycaster, depth and distance before returning them.
            foreach (var go in Engine.objects.ToArray())
            {
                if (!go.activeInHierarchy || !(go.transform is RectTransform rt)) continue;
                var graphic = go.GetComponent<UI.Graphic>();
                if (graphic == null || !graphic.enabled) continue;
                var r = rt.rect;
                var hit = new Rect(rt.position.x + r.x, rt.position.y + r.y, r.width, r.height);
                if (hit.Contains(eventData.position))
                {
                    raycastResults.Add(new RaycastResult { gameObject = go });
                }
            }
        }
    }

    public class PointerEventData
    {
        public Vector2 position;

        public PointerEventData(EventSystem eventSystem)
        {
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : EventSystems.UIBehaviour
    {
        public RectTransform rectTransform
        {
            get { return (RectTransform)transform; }
        }
    }

    public class Image : Graphic
    {
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : EventSystems.UIBehaviour
    {
    }

    public class Button : Selectable
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }

    public class Slider : Selectable
    {
        /// <summary>
        /// A plain field with no bounds: unlike Unity's Slider, setting it neither clamps to a min
        /// and max nor fires a value-changed event.
        /// </summary>
        public float value;
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; }

        public string text
        {
            get { return data == null ? null : System.Text.Encoding.UTF8.GetString(data); }
        }
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        private Texture2D loaded;

        public Texture2D texture
        {
            get
            {
                if (loaded == null && data != null)
                {
                    loaded = new Texture2D();
                    loaded.LoadImage(data);
                }
                return loaded;
            }
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequest request;

        public override float progress
        {
            get { return request.downloadProgress; }
        }
    }

    public class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient client = new HttpClient();

        public string url;
        public DownloadHandler downloadHandler = new DownloadHandler();
        private readonly UnityWebRequestAsyncOperation operation = new UnityWebRequestAsyncOperation();
        private long total = -1;
        private long received;
        private readonly System.Collections.Concurrent.ConcurrentDictionary<string, string> headers = new System.Collections.Concurrent.ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public UnityWebRequest(string url)
        {
            this.url = url;
            operation.request = this;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri);
        }

        public bool isDone => operation.isDone;
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public ulong downloadedBytes => (ulong)System.Threading.Interlocked.Read(ref received);

        public float downloadProgress
        {
            get
            {
                if (isDone) return 1f;
                long t = System.Threading.Interlocked.Read(ref total);
                return t > 0 ? (float)downloadedBytes / t : 0f;
            }
        }

        /// <summary>Starts the fetch on a worker; the frame goes on and isDone turns true when it ends.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // Each call starts another fetch on the same request, while Unity throws if a request
            // is sent twice; isDone is also set from the worker thread, not at a frame boundary.
            Task.Run(Fetch);
            return operation;
        }

        private async Task Fetch()
        {
            try
            {
                if (url.StartsWith("http://") || url.StartsWith("https://"))
                {
                    using (var response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead))
                    {
                        responseCode = (long)response.StatusCode;
                        // Only content headers such as Content-Type and Content-Length are kept,
                        // so GetResponseHeader gives null for other response headers that Unity
                        // would return.
                        foreach (var h in response.Content.Headers) headers[h.Key] = string.Join(",", h.Value);
                        System.Threading.Interlocked.Exchange(ref total, response.Content.Headers.ContentLength ?? -1);
                        var body = new MemoryStream();
                        using (var stream = await response.Content.ReadAsStreamAsync())
                        {
                            var buffer = new byte[16384];
                            int n;
                            while ((n = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
                            {
                                body.Write(buffer, 0, n);
                                System.Threading.Interlocked.Add(ref received, n);
                            }
                        }
                        downloadHandler.data = body.ToArray();
                        if (responseCode >= 400)
                        {
                            isHttpError = true;
                            error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                        }
                    }
                }
                else
                {
                    var path = url.StartsWith("file://") ? url.Substring(7) : url;
                    var bytes = await File.ReadAllBytesAsync(path);
                    System.Threading.Interlocked.Exchange(ref total, bytes.Length);
                    System.Threading.Interlocked.Exchange(ref received, bytes.Length);
                    downloadHandler.data = bytes;
                    responseCode = 200;
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e.Message;
            }
            operation.isDone = true;
        }

        public string GetResponseHeader(string name)
        {
            return headers.TryGetValue(name, out var value) ? value : null;
        }

        /// <summary>
        /// Does nothing here, so the data stays readable after disposal, unlike Unity, which frees
        /// the native request and its handlers.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri)
        {
            return new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerTexture() };
        }
    }
}

namespace UnityEngine
{
    /// <summary>The old web loader: fetches at once; a coroutine can yield it until done.</summary>
    public class WWW
    {
        private readonly Networking.UnityWebRequest request;

        public WWW(string url)
        {
            request = Networking.UnityWebRequestTexture.GetTexture(url);
            request.SendWebRequest();
        }

        public bool isDone => request.isDone;

        public Texture2D texture
        {
            get { return ((Networking.DownloadHandlerTexture)request.downloadHandler).texture ?? new Texture2D(8, 8); }
        }
    }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public event EventHandler prepareCompleted;

        public string url;
        public RenderTexture targetTexture;
        public Texture texture { get; private set; }
        public bool isPlaying { get; private set; }
        private bool preparing;

        /// <summary>prepareCompleted follows on a later frame, with a blank texture.</summary>
        public void Prepare()
        {
            // The url and targetTexture are never read: the next Update gives a blank 640 by 360
            // texture instead of decoding the clip as Unity does.
            preparing = true;
        }

        private void Update()
        {
            if (!preparing) return;
            preparing = false;
            texture = new Texture2D(640, 360);
            prepareCompleted?.Invoke(this);
        }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
    }

    public static class SpriteAtlasManager
    {
        public delegate void RequestAtlasCallback(string tag, Action<SpriteAtlas> action);

        public static event Action<string, Action<SpriteAtlas>> atlasRequested;

        internal static void Request(string tag, Action<SpriteAtlas> action)
        {
            atlasRequested?.Invoke(tag, action);
        }
    }
}
