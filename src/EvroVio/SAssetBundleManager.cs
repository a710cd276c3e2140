namespace EvroVio
{
    public static class SAssetBundleManager
    {
        /// <summary>Where the game's downloaded assets and scripts live; set at start.</summary>
        public static string AssetBundlePath { get; private set; }

        public static void SetAssetBundlePath(string path)
        {
            AssetBundlePath = path;
        }
    }
}
