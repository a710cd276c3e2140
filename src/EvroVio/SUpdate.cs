using System;
using System.Collections;
using System.IO;
using System.IO.Compression;
using UnityEngine;
using UnityEngine.Networking;

namespace EvroVio
{
    /// <summary>
    /// Resource update. The server at Url holds two static files: version.txt (the version, one
    /// line) and res.zip (the package). When its version differs from the one kept in the asset
    /// bundle path, the package is downloaded and unpacked there.
    /// </summary>
    public class SUpdate : MonoBehaviour
    {
        private const string VersionFile = "version.txt";
        private const string PackageFile = "res.zip";

        public static string Url;
        /// <summary>Whether the game looks for updates at all.</summary>
        public static bool Open = true;
        public static string Version;
        public static float Progress;
        /// <summary>Downloaded and total size, in KB.</summary>
        public static float CurDownSize;
        public static float MaxDownSize;
        /// <summary>KB a second.</summary>
        public static float DownSpeed;
        public static bool IsDownLoadFinished;

        private static byte[] package;

        private static string LocalVersionPath
        {
            get { return Path.Combine(SAssetBundleManager.AssetBundlePath, VersionFile); }
        }

        /// <summary>Calls back true when the server's version differs from the local one.</summary>
        public static void Check(Action<bool> callback)
        {
            UnitySingleton<SUpdate>.Instance.StartCoroutine(CheckVersion(callback));
        }

        private static IEnumerator CheckVersion(Action<bool> callback)
        {
            UnityWebRequest www = UnityWebRequest.Get(Url + "/" + VersionFile);
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Log.Error("update check failed: " + www.error);
                www.Dispose();
                callback(false);
                yield break;
            }
            Version = www.downloadHandler.text.Trim();
            www.Dispose();
            string local = File.Exists(LocalVersionPath) ? File.ReadAllText(LocalVersionPath).Trim() : string.Empty;
            callback(Version != local);
        }

        /// <summary>Downloads the package; onProgress runs each frame it goes on and once at the end.</summary>
        public static void DownLoad(Action onProgress)
        {
            UnitySingleton<SUpdate>.Instance.StartCoroutine(Fetch(onProgress));
        }

        private static IEnumerator Fetch(Action onProgress)
        {
            IsDownLoadFinished = false;
            Progress = 0;
            CurDownSize = 0;
            float start = Time.realtimeSinceStartup;
            UnityWebRequest www = UnityWebRequest.Get(Url + "/" + PackageFile);
            AsyncOperation operation = www.SendWebRequest();
            while (!operation.isDone)
            {
                Measure(www, start);
                onProgress();
                yield return null;
            }
            if (www.isNetworkError || www.isHttpError)
            {
                Log.Error("update download failed: " + www.error);
                www.Dispose();
                yield break;
            }
            package = www.downloadHandler.data;
            Measure(www, start);
            www.Dispose();
            MaxDownSize = CurDownSize;
            Progress = 1f;
            IsDownLoadFinished = true;
            onProgress();
        }

        private static void Measure(UnityWebRequest www, float start)
        {
            long total;
            if (long.TryParse(www.GetResponseHeader("Content-Length"), out total))
            {
                MaxDownSize = total / 1024f;
            }
            Progress = www.downloadProgress;
            CurDownSize = www.downloadedBytes / 1024f;
            float seconds = Time.realtimeSinceStartup - start;
            DownSpeed = seconds > 0 ? (int)(CurDownSize / seconds) : 0;
        }

        /// <summary>Unzips the package into the asset bundle path and keeps its version there.</summary>
        public static void UnPack(Action callback)
        {
            string path = SAssetBundleManager.AssetBundlePath;
            using (var zip = new ZipArchive(new MemoryStream(package)))
            {
                zip.ExtractToDirectory(path, true);
            }
            File.WriteAllText(LocalVersionPath, Version);
            package = null;
            callback();
        }
    }
}
