-- The example's scene panel: LuaUiPanel runs this table's hooks.
local Debug = CS.UnityEngine.Debug
-- SDKManager switched logging off at start-up; this panel wants its lines seen.
Debug.unityLogger.logEnabled = true

local MainPanel = {}

function MainPanel.Awake()
  Debug.Log('MainPanel Awake: ' .. MainPanel.gameObject.name)
end

function MainPanel.Start()
  Debug.Log('MainPanel Start')
  CS.SDKHandler.Instance:ShowTip('hello from Lua')
  local child = MainPanel.NewChildPanel('ChildPanel', nil)
  Debug.Log('child panel: ' .. MainPanel.GetChildPanel('ChildPanel').name)
  MainPanel.HideAllChildPanel()
  Debug.Log('child panel shown: ' .. tostring(child.gameObject.activeSelf))
end

function MainPanel.Update()
  if not MainPanel.updated then
    MainPanel.updated = true
    Debug.Log('MainPanel Update')
  end
end

return MainPanel
