-- A child panel opened by MainPanel.
local ChildPanel = {}

function ChildPanel.Awake()
  CS.UnityEngine.Debug.Log('ChildPanel Awake, parent ' .. ChildPanel.ParentPanel.name)
end

return ChildPanel
