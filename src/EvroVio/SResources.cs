/*
 * Loads an asset through Resources when the load type is Assets; any other value gives null, as
 * does an asset Resources cannot find.
 */
using UnityEngine;

namespace EvroVio
{
    public enum LoadType
    {
        /// <summary>Built into the game, through Resources.</summary>
        Assets
    }

    public static class SResources
    {
        public static T Load<T>(string path, LoadType type) where T : Object
        {
            if (type == LoadType.Assets)
            {
                return Resources.Load<T>(path);
            }
            return null;
        }
    }
}
