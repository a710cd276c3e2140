using System.Collections.Generic;

namespace MimeZa
{
    /// <summary>
    /// Serializable so Unity's serializer can fill these public fields by name; every ad field,
    /// weight included, is a string.
    /// </summary>
    [System.Serializable]
    public class SoulAdsList
    {
        public List<SoulAdsItem> data = new List<SoulAdsItem>();
    }

    [System.Serializable]
    public class SoulAdsItem
    {
        public string game_name;
        public string weight;
        public string video_url;
        public string id;
    }
}
