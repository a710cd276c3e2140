/*
 * Keeps a list of GameObjects with no duplicates. Add ignores one that is already listed. Clear
 * destroys each listed object that still exists, skipping those already destroyed elsewhere, and
 * then empties the list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EvroVio.Base
{
    /// <summary>
    /// The GameObjects of every UnitySingleton; Clear destroys them for a restart.
    /// </summary>
    public static class UnitySingleBuffer
    {
        private static readonly List<GameObject> singles = new List<GameObject>();

        public static void Add(GameObject single)
        {
            // Contains checks by reference, so the same GameObject is never listed twice, even
            // when several singletons share it.
            if (!singles.Contains(single))
            {
                singles.Add(single);
            }
        }

        public static void Clear()
        {
            foreach (var single in singles)
            {
                if (single != null)
                {
                    Object.Destroy(single);
                }
            }
            singles.Clear();
        }
    }
}
