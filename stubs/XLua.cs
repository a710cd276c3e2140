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
local function namespace(path)
  return setmetatable({}, {__index = function(t, k)
    local full = path and (path .. '.' .. k) or k
    local assembly = __cs_assembly(full)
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
            return Wrap(lua.DoString(chunk, chunkName));
        }

        public LuaTable NewTable()
        {
            return new LuaTable((NLua.LuaTable)lua.DoString("return {}")[0]);
        }

        public LuaTable Global
        {
            get { return new LuaTable(lua.GetTable("_G")); }
        }

        public void Dispose()
        {
            lua.Dispose();
        }

        internal static object Wrap(object value)
        {
            if (value is NLua.LuaTable t) return new LuaTable(t);
            if (value is NLua.LuaFunction f) return new LuaFunction(f);
            return value;
        }

        internal static object[] Wrap(object[] values)
        {
            return (values ?? new object[0]).Select(Wrap).ToArray();
        }

        internal static object Unwrap(object value)
        {
            if (value is LuaTable t) return t.table;
            if (value is LuaFunction f) return f.function;
            return value;
        }
    }

    public class LuaTable
    {
        internal readonly NLua.LuaTable table;

        internal LuaTable(NLua.LuaTable table)
        {
            this.table = table;
        }

        public void Get<TKey, TValue>(TKey key, out TValue value)
        {
            value = Cast<TValue>(LuaEnv.Wrap(table[key]));
        }

        public TValue Get<TValue>(string key)
        {
            return Cast<TValue>(LuaEnv.Wrap(table[key]));
        }

        public void Set<TKey, TValue>(TKey key, TValue value)
        {
            table[key] = LuaEnv.Unwrap(value);
        }

        private static T Cast<T>(object value)
        {
            if (value is T t) return t;
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(typeof(T))) return (T)Convert.ChangeType(value, typeof(T));
            return default(T);
        }
    }

    public class LuaFunction
    {
        internal readonly NLua.LuaFunction function;

        internal LuaFunction(NLua.LuaFunction function)
        {
            this.function = function;
        }

        public object[] Call(params object[] args)
        {
            return LuaEnv.Wrap(function.Call((args ?? new object[0]).Select(LuaEnv.Unwrap).ToArray()));
        }
    }
}
