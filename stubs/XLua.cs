// Stand-in for xLua (namespace XLua) over NuGet's NLua: LuaEnv, LuaTable and LuaFunction, with the
// global CS table through which Lua reaches C# types, e.g. CS.UnityEngine.Debug.Log('hello world').
using System;
using System.Linq;

namespace XLua
{
    public class LuaEnv : IDisposable
    {
        private readonly NLua.Lua lua = new NLua.Lua();

        // CS.A.B resolves lazily: a name that is a type of a loaded assembly becomes that type,
        // anything else a namespace table one level deeper.
        private const string CsTable = @"
local assemblyOf = __cs_assembly
local function namespace(path)
  return setmetatable({}, {__index = function(t, k)
    local full = path and (path .. '.' .. k) or k
    local assembly = assemblyOf(full)
    local v
    if assembly then
      luanet.load_assembly(assembly)
      v = luanet.import_type(full)
    else
      v = namespace(full)
    end
    rawset(t, k, v)
    return v
  end})
end
CS = namespace(nil)
__cs_assembly = nil";

        public LuaEnv()
        {
            lua.State.Encoding = System.Text.Encoding.UTF8;
            lua.LoadCLRPackage();
            lua.RegisterFunction("__cs_assembly", typeof(LuaEnv).GetMethod(nameof(AssemblyOf), System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic));
            lua.DoString(CsTable);
        }

        private static string AssemblyOf(string fullName)
        {
            return AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => !a.IsDynamic && a.GetType(fullName) != null)?.GetName().Name;
        }

        public object[] DoString(string chunk, string chunkName = "chunk", LuaTable env = null)
        {
            return Wrap(lua, lua.DoString(chunk, chunkName));
        }

        public LuaTable NewTable()
        {
            return (LuaTable)Wrap(lua, lua.DoString("return {}")[0]);
        }

        public void Dispose()
        {
            lua.Dispose();
        }

        /// <summary>NLua's tables and functions as xLua's, each holding its own registry reference.</summary>
        internal static object Wrap(NLua.Lua lua, object value)
        {
            if (value is LuaTable || value is LuaFunction || !(value is NLua.LuaBase)) return value;
            lua.Push(value);
            int reference = lua.State.Ref(KeraLua.LuaRegistry.Index);
            if (value is NLua.LuaTable) return new LuaTable(reference, lua);
            return new LuaFunction(reference, lua);
        }

        internal static object[] Wrap(NLua.Lua lua, object[] values)
        {
            return (values ?? new object[0]).Select(v => Wrap(lua, v)).ToArray();
        }
    }

    /// <summary>A Lua table; handed back to Lua it is the table itself.</summary>
    public class LuaTable : NLua.LuaTable
    {
        private readonly NLua.Lua lua;

        internal LuaTable(int reference, NLua.Lua lua) : base(reference, lua)
        {
            this.lua = lua;
        }

        public void Get<TKey, TValue>(TKey key, out TValue value)
        {
            value = Cast<TValue>(LuaEnv.Wrap(lua, this[key]));
        }

        public TValue Get<TValue>(string key)
        {
            return Cast<TValue>(LuaEnv.Wrap(lua, this[key]));
        }

        public void Set<TKey, TValue>(TKey key, TValue value)
        {
            this[key] = value;
        }

        private static T Cast<T>(object value)
        {
            if (value is T t) return t;
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(typeof(T))) return (T)Convert.ChangeType(value, typeof(T));
            return default(T);
        }
    }

    public class LuaFunction : NLua.LuaFunction
    {
        private readonly NLua.Lua lua;

        internal LuaFunction(int reference, NLua.Lua lua) : base(reference, lua)
        {
            this.lua = lua;
        }

        public new object[] Call(params object[] args)
        {
            return LuaEnv.Wrap(lua, base.Call(args ?? new object[0]));
        }
    }
}
