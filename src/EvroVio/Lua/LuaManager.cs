using System.Collections.Generic;
using System.IO;
using UnityEngine;
using XLua;

namespace EvroVio.Lua
{
    /// <summary>
    /// Holds the game's Lua environment and its scripts: every *.lua under the asset bundle
    /// path, by file name.
    /// </summary>
    public class LuaManager : MonoBehaviour
    {
        private readonly Dictionary<string, string> luaFiles = new Dictionary<string, string>();

        public LuaEnv LuaEnv { get; private set; }

        private void Awake()
        {
            LuaEnv = new LuaEnv();
        }

        public void LoadLuaFiles()
        {
            luaFiles.Clear();
            string path = SAssetBundleManager.AssetBundlePath;
            if (!Directory.Exists(path))
            {
                Log.Error("no lua folder " + path);
                return;
            }
            foreach (var file in Directory.GetFiles(path, "*.lua", SearchOption.AllDirectories))
            {
                luaFiles[Path.GetFileNameWithoutExtension(file)] = File.ReadAllText(file);
            }
            Log.Info("lua files loaded: " + luaFiles.Count);
        }

        /// <summary>
        /// Runs the named script; its results, with at least one slot (null when it returned
        /// nothing or is missing).
        /// </summary>
        public object[] DoString(string luaName)
        {
            string chunk;
            if (!luaFiles.TryGetValue(luaName, out chunk))
            {
                Log.Error("no lua file " + luaName);
                return new object[1];
            }
            object[] result = LuaEnv.DoString(chunk, luaName);
            return result.Length > 0 ? result : new object[1];
        }
    }
}
