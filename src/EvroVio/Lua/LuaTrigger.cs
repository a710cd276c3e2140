/*
 * Binds a Lua table to a Unity component so a script can react to lifecycle and trigger-collider
 * events. RegisterToLuaTable runs the named script through the shared LuaManager and keeps the
 * table the script returns. It writes this object's transform, game object and component into that
 * table, caches the table's hook functions by name and calls the script's Awake at once.
 * Afterwards, each Unity callback runs the base behaviour first and then the cached Lua function,
 * skipping any hook that is null. Registration must happen before Unity's Start for the script's
 * Start to run, because each hook is read only at the moment Unity fires it.
 */
using EvroVio;
using UnityEngine;
using XLua;
namespace EvroVio.Lua
{
    public class LuaTrigger : BaseBehaviour
    {
        /// <summary>
        /// Cached hook functions, filled only by RegisterToLuaTable; the null checks in every
        /// callback skip any name the script does not define.
        /// </summary>
        protected LuaFunction AwakeFunction;
        protected LuaFunction StartFunction;
        protected LuaFunction UpdateFunction;
        protected LuaFunction FixedUpdateFunction;
        protected LuaFunction LateUpdateFunction;
        protected LuaFunction OnEnableFunction;
        protected LuaFunction OnDisableFunction;
        protected LuaFunction OnDestroyFunction;
        protected LuaFunction OnTriggerEnterFunction;
        protected LuaFunction OnTriggerStayFunction;
        protected LuaFunction OnTriggerExitFunction;
        public string LuaScriptName;
        public LuaTable LuaScript { get; private set; }

        protected override void Awake()
        {
            // Only the base behaviour runs here. No table is bound yet when Unity calls Awake, so
            // the script's Awake is called at the end of RegisterToLuaTable instead.
            base.Awake();

        }

        protected override void Start()
        {
            base.Start();
            if (StartFunction != null)
            {
                StartFunction.Call();                
            }

        }
        protected override void Update()
        {
            base.Update();
            if (UpdateFunction != null)
            {
                UpdateFunction.Call();              
            }
        }
        protected override void FixedUpdate()
        {
            base.FixedUpdate();
            if (FixedUpdateFunction != null)
            {
                FixedUpdateFunction.Call();
            }
        }
        protected override void LateUpdate()
        {
            base.LateUpdate();
            if (LateUpdateFunction != null)
            {
                LateUpdateFunction.Call();
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (OnEnableFunction != null)
            {
                OnEnableFunction.Call();               
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (OnDisableFunction != null)
            {
                OnDisableFunction.Call();              
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (OnDestroyFunction != null)
            {
                OnDestroyFunction.Call();
            }
        }

        /// <summary>
        /// Unity calls the three trigger methods with the other collider, which is passed straight
        /// on as the Lua hook's only argument.
        /// </summary>
        protected void OnTriggerEnter(Collider col)
        {
            if (OnTriggerEnterFunction != null)
            {
                OnTriggerEnterFunction.Call(col);
            }
        }

        protected void OnTriggerStay(Collider col)
        {
            if (OnTriggerStayFunction != null)
            {
                OnTriggerStayFunction.Call(col);                
            }
        }

        protected void OnTriggerExit(Collider col)
        {
            if (OnTriggerExitFunction != null)
            {
                OnTriggerExitFunction.Call(col);
            }
        }

        public void RegisterToLuaTable(string lueFileName)
        {
            LuaScriptName = lueFileName;
            // DoString returns the script's results as an array. Only the first result is used,
            // and it must be a table, or the error is logged and no hooks are read.
            var script = UnitySingleton<LuaManager>.Instance.DoString(lueFileName);
            LuaScript = script[0] as LuaTable;
            if (LuaScript == null)
            {
                Log.Error("lua script no table callback...." + lueFileName);
            }
            else
            {
                // The fields are written before the hooks are read and before Awake runs, so the
                // script's Awake can already use transform, gameObject and script.
                LuaScript.Set("transform", transform);
                LuaScript.Set("gameObject", gameObject);
                LuaScript.Set("script", this);
                LuaScript.Get("Awake", out AwakeFunction);
                LuaScript.Get("Start", out StartFunction);
                LuaScript.Get("Update", out UpdateFunction);
                LuaScript.Get("FixedUpdate", out FixedUpdateFunction);
                LuaScript.Get("LateUpdate", out LateUpdateFunction);
                LuaScript.Get("OnEnable", out OnEnableFunction);
                LuaScript.Get("OnDisable", out OnDisableFunction);
                LuaScript.Get("OnDestroy", out OnDestroyFunction);
                LuaScript.Get("OnTriggerEnter",out OnTriggerEnterFunction);
                LuaScript.Get("OnTriggerStay",out OnTriggerStayFunction);
                LuaScript.Get("OnTriggerExit",out OnTriggerExitFunction);
            }
            // Awake is called here rather than from Unity's Awake, so it runs once per
            // registration.
            if (AwakeFunction != null)
            {
                AwakeFunction.Call();
            }
        }
    }
}
