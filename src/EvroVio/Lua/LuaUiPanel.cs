/*
 * Drives a UI panel from a Lua script named after its game object. In Awake it first binds the
 * panel-management methods to delegate fields, then runs the script. It fills the returned table
 * with those delegates and with this panel's transform, game object, Args, UIComponents and
 * ParentPanel. It then caches the table's lifecycle, button, show, hide and close handlers and
 * calls the script's Awake. Each overridden panel or Unity method runs the base behaviour before
 * the Lua handler, and AddUiMediator lets the script attach LuaUiMeditor components that share
 * this panel's table.
 */
using System;
using EvroVio;
using EvroVio.UI;
using UnityEngine;
using UnityEngine.UI;
using XLua;

namespace EvroVio.Lua
{
    public partial class LuaUiPanel : UiPanel
    {
        protected LuaFunction AwakeFunction;
        protected LuaFunction StartFunction;
        protected LuaFunction UpdateFunction;
        protected LuaFunction OnDestroyFunction;
        protected LuaFunction BtnClickFunction;
        /// <summary>
        /// These delegate fields hold this panel's own methods so the Lua table can call back into
        /// C#. Awake assigns them before registration; if registration ran first, the table would
        /// receive nulls.
        /// </summary>
        protected Func<string, object[], UiPanel> NewPanelFunction;
        protected Func<string, object[], UiPanel> NewChildPanelFunction;
        protected Func<string, UiPanel> GetChildPanelFunction;
        protected Func<string, LuaTable> AddUiMediatorFunction;
        protected LuaFunction ShowFunction;
        protected LuaFunction HideFunction;
        protected LuaFunction CloseFunction;
        protected Action HideAllChildPanelFunction;
        
        public string LuaScriptName;

      

        public LuaTable LuaScript { get; private set; }

        protected override void Awake()
        {
            base.Awake();
			
            NewPanelFunction = NewPanel;
            NewChildPanelFunction = NewChildPanel;
            GetChildPanelFunction = GetChildPanel;
            AddUiMediatorFunction = AddUiMediator;
            HideAllChildPanelFunction = HideAllChildPanel;

            // The script name is the game object's name, so an object named LoginPanel loads the
            // script LoginPanel. Args, UIComponents and ParentPanel are copied into the table at
            // this moment, so the script does not see values assigned to them later through those
            // fields.
            RegisterToLuaTable(gameObject.name);
            if (AwakeFunction != null)
            {
                AwakeFunction.Call();
            }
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


        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);
            if (BtnClickFunction != null)
            {
                BtnClickFunction.Call(btn);
            }

        }
        public override void Show()
        {
            base.Show();
            if (ShowFunction != null)
            {
                ShowFunction.Call();
            }
        }

        public override void Hide()
        {
            base.Hide();
            if (HideFunction != null)
            {
                HideFunction.Call();
            }
        }

        /// <summary>
        /// The base close runs first, so the script's Close handler runs after the panel's own
        /// close logic.
        /// </summary>
        public override void Close(bool isAssetBundle = true)
        {
            base.Close(isAssetBundle);
            
            if (CloseFunction != null)
            {
                CloseFunction.Call();                
            }
        }

        /// <summary>
        /// 增加另外一个Ui
        /// </summary>
        public LuaTable AddUiMediator(string mediatorName)
        {
            // Each call adds another LuaUiMeditor to this same game object and registers it
            // against this panel's table. The mediator's table is returned, or null when its
            // script returned no table.
            LuaUiMeditor meditor = gameObject.AddComponent<LuaUiMeditor>();
            meditor.RegisterToLuaTable(mediatorName, LuaScript);
            return meditor.LuaScript;
        }

        /// <summary>
        /// This method does not call the Lua Awake; Awake does that after this method returns.
        /// Calling the method again rebinds the table but does not run Awake again.
        /// </summary>
        public void RegisterToLuaTable(string lueFileName)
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
                LuaScript.Set("NewPanel", NewPanelFunction);
                LuaScript.Set("NewChildPanel", NewChildPanelFunction);
                LuaScript.Set("GetChildPanel", GetChildPanelFunction);
                LuaScript.Set("HideAllChildPanel", HideAllChildPanelFunction);
                LuaScript.Set("AddUiMediator", AddUiMediatorFunction);
                LuaScript.Set("transform", transform);
                LuaScript.Set("gameObject", gameObject);
                LuaScript.Set("Args", Args);
                LuaScript.Set("UiPanel", this);
                // UIComponents is converted to a Lua table by LuaTool rather than passed as the C#
                // object.
                LuaScript.Set("UIComponents", LuaTool.ToLuaTable(this.UIComponents));
                LuaScript.Set("ParentPanel", ParentPanel);

                LuaScript.Get("Awake", out AwakeFunction);
                LuaScript.Get("Start", out StartFunction);
                LuaScript.Get("Update", out UpdateFunction);
                LuaScript.Get("OnDestroy", out OnDestroyFunction);
                LuaScript.Get("BtnClick", out BtnClickFunction);
                LuaScript.Get("Show", out ShowFunction);
                LuaScript.Get("Hide", out HideFunction);
                LuaScript.Get("Close", out CloseFunction);
            }
        }


    }
}
