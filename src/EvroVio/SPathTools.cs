/*
 * Maps the running platform to the name of its asset folder and joins that name onto the streaming
 * assets path. The Windows and OSX editors share their players' folders, so running in the editor
 * reads the same assets as the player. Any platform not listed falls to Linux.
 */
using System.IO;
using UnityEngine;

namespace EvroVio
{
    public static class SPathTools
    {
        /// <summary>The asset folder name of the platform the game runs on.</summary>
        public static string PlatformFolderName
        {
            get { return GetPlatformFolderName(Application.platform); }
        }

        public static string GetPlatformFolderName(RuntimePlatform platform)
        {
            switch (platform)
            {
                case RuntimePlatform.Android:
                    return "Android";
                case RuntimePlatform.IPhonePlayer:
                    return "iOS";
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.WindowsEditor:
                    return "Windows";
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.OSXEditor:
                    return "OSX";
                default:
                    return "Linux";
            }
        }

        /// <summary>streamingAssetsPath/PlatformFolderName.</summary>
        public static string GetPlatformStreamingAssetsPathDataPath()
        {
            // Path.Combine inserts the platform's separator, so on Android the result is the
            // streaming assets path followed by the Android folder.
            return Path.Combine(Application.streamingAssetsPath, PlatformFolderName);
        }
    }
}
