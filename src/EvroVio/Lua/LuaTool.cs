/*
 * Copies a name-to-component dictionary into a new table of the LuaManager singleton's Lua
 * environment, one entry per pair. Reading Instance creates that LuaManager when none exists.
 */
using System.Collections.Generic;
using UnityEngine;
using XLua;

namespace EvroVio.Lua
{
    public static class LuaTool
    {
        /// <summary>A Lua table with the same keys and values.</summary>
        public static LuaTable ToLuaTable(Dictionary<string, Component> components)
        {
            LuaTable table = UnitySingleton<LuaManager>.Instance.LuaEnv.NewTable();
            foreach (var pair in components)
            {
                table.Set(pair.Key, pair.Value);
            }
            return table;
        }
    }
}
