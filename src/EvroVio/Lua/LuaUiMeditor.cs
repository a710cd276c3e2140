/*
 * Attaches an extra Lua script to a UI object alongside its panel script. RegisterToLuaTable runs
 * the named script and gives the returned table this object's transform and game object, this
 * component as UiMediator and the owning panel's table as Panel. It then caches the Awake, Start,
 * Update and OnDestroy functions and calls Awake immediately. Unity's Start, Update and OnDestroy
 * then run the base behaviour, followed by the matching Lua function when one is present.
 */
using EvroVio;
using EvroVio.UI;
using UnityEngine;
using UnityEngine.UI;
using XLua;

namespace EvroVio.Lua
{
    /// <summary>
    /// UI:MVC 中Medi
    /// </summary>
    public class LuaUiMeditor : UiMediator
    {
        protected LuaFunction AwakeFunction;
        protected LuaFunction StartFunction;
        protected LuaFunction UpdateFunction;
        protected LuaFunction OnDestroyFunction;

        public string LuaScriptName;

        public LuaTable LuaScript { get; private set; }



        protected override void Awake()
        {
            // The component is added before it is registered, so there is no table yet; the
            // script's Awake is called from RegisterToLuaTable.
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

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (OnDestroyFunction != null)
            {
                OnDestroyFunction.Call();
            }
        }

        public void RegisterToLuaTable(string lueFileName,LuaTable panel)
        {
            LuaScriptName = lueFileName;
            object[] script = UnitySingleton<LuaManager>.Instance.DoString(lueFileName);
            LuaScript = script[0] as LuaTable;
            if (LuaScript == null)
            {
                Log.Error("lua script no table callback...." + lueFileName);
            }
            else
            {
                LuaScript.Set("transform", transform);
                LuaScript.Set("gameObject", gameObject);
                LuaScript.Set("UiMediator", this);
                // Panel gives the mediator script direct access to the panel script's table. It is
                // null when the panel's own script did not return a table.
                LuaScript.Set("Panel", panel);

                LuaScript.Get("Awake", out AwakeFunction);
                LuaScript.Get("Start", out StartFunction);
                LuaScript.Get("Update", out UpdateFunction);
                LuaScript.Get("OnDestroy", out OnDestroyFunction);

            }
            if (AwakeFunction != null)
            {
                AwakeFunction.Call();
            }
        }


    }
}
