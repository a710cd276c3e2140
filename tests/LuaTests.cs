/*
 * Runs Lua-scripted components end to end: each test writes .lua files into LuaDir, starts the
 * game or builds objects, steps frames, and then checks the lines the scripts log. The Lua helper
 * prepends a local log alias to every script, so scripts call log(...) directly. Said picks out
 * one script's lines by prefix, so each script's output can be checked on its own. A missing file,
 * or a script that returns no table, is expected to log an error line and let the frames run on.
 */
using EvroVio;
using EvroVio.Lua;
using EvroVio.UI;
using UnityEngine;
using Object = UnityEngine.Object;

public class LuaTests : EngineTest
{
    /// <summary>
    /// The file name must match the name the panel or trigger is later given, since that name is
    /// how its script is looked up.
    /// </summary>
    private void Lua(string name, string code)
    {
        File.WriteAllText(Path.Combine(LuaDir, name + ".lua"), "local log = CS.UnityEngine.Debug.Log\n" + code);
    }

    /// <summary>
    /// Keeps the host's log order, so assertions on the returned list also check call order.
    /// </summary>
    private static List<string> Said(string prefix)
    {
        return Host.Logs.Where(l => l.StartsWith(prefix)).ToList();
    }

    [Fact]
    public void ScenePanelRunsItsScriptThroughLuaUiPanel()
    {
        // Each hook logs once. Update is guarded by M.updated so only its first frame logs, and
        // Start drives child panels, a mediator, and NewPanel for a script that has no file.
        Lua("MainPanel", @"local M = {}
function M.Awake() log('M Awake ' .. M.gameObject.name .. ' ' .. M.transform.name .. ' ' .. tostring(M.Args) .. ' ' .. tostring(M.ParentPanel) .. ' ' .. M.UiPanel.name) end
function M.Start()
  log('M Start')
  local child = M.NewChildPanel('ChildPanel', nil)
  log('M child ' .. M.GetChildPanel('ChildPanel').name .. ' ' .. tostring(child.ParentPanel == M.UiPanel))
  M.HideAllChildPanel()
  log('M child active ' .. tostring(child.gameObject.activeSelf))
  log('M mediator ' .. tostring(M.AddUiMediator('MainMediator').Awoke))
  M.NewPanel('Other', nil)
end
function M.Update() if not M.updated then M.updated = true; log('M Update') end end
function M.Show() log('M Show ' .. tostring(M.gameObject.activeSelf)) end
function M.Hide() log('M Hide ' .. tostring(M.gameObject.activeSelf)) end
function M.BtnClick(btn) log('M BtnClick ' .. btn.name) end
function M.Close() log('M Close') end
return M");
        Lua("ChildPanel", "local C = {}\nfunction C.Awake() log('C Awake ' .. C.ParentPanel.name) end\nreturn C");
        Lua("MainMediator", "local D = {}\nfunction D.Awake() D.Awoke = true; log('D Awake ' .. tostring(D.Panel.updated) .. ' ' .. D.UiMediator.name) end\nfunction D.Start() log('D Start') end\nreturn D");
        // += chains onto the factory set in the base constructor, so GameStart is built before
        // MainPanel when the game scene loads.
        Host.Scenes["game"] += () => new GameObject("MainPanel").AddComponent<LuaUiPanel>();
        StartGame();
        // Two more frames make sure Update has run before the direct BtnClick, Hide, Show and
        // Close calls.
        Frames(2);
        var panel = GameObject.Find("MainPanel").GetComponent<LuaUiPanel>();
        panel.BtnClick(new GameObject("Btn_Ok"));
        panel.Hide();
        panel.Show();
        panel.Close();

        // M and C lines are merged back into log order, which checks that the child's Awake runs
        // inside the parent's Start, right after NewChildPanel.
        Assert.Equal(new[]
        {
            "M Awake MainPanel MainPanel nil nil MainPanel", "M Start", "C Awake MainPanel", "M child ChildPanel true",
            "M child active false", "M mediator true", "M Update", "M BtnClick Btn_Ok", "M Hide false", "M Show true", "M Close",
        }, Said("M ").Concat(Said("C ")).OrderBy(l => Host.Logs.IndexOf(l)));
        // The mediator wakes during Start, before the panel's first Update, so D.Panel.updated is
        // still nil.
        Assert.Equal(new[] { "D Awake nil MainPanel", "D Start" }, Said("D "));
        // Other has no script file, yet its panel is still created; only the table lookup fails,
        // and that is logged as a plain line.
        Assert.Contains("Error: lua script no table callback....Other", Host.Logs);
        Assert.NotNull(GameObject.Find("Other").GetComponent<LuaUiPanel>());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ArgsReachTheScriptAndCsCallsCSharp()
    {
        // Args arrives in Lua as the C# object array, so Args[0] is zero-based and Length is its
        // count; with { "x" } the tip text becomes x1.
        Lua("Tip", "local T = {}\nfunction T.Awake() CS.SDKHandler.Instance:ShowTip(T.Args[0] .. T.Args.Length) end\nreturn T");
        StartGame();
        UnitySingleton<UiManager>.Instance.NewPanel("Tip", new object[] { "x" }, null);
        Assert.Contains("提示：x1", Host.Logs);
    }

    [Fact]
    public void LuaTriggerHooksReachTheTable()
    {
        // Each hook logs only its first call, with the object name, the script name read back
        // through T.script, and whether an argument came in.
        Lua("Trigger", @"local T = {}
for _, name in ipairs({'Awake', 'Start', 'Update', 'FixedUpdate', 'LateUpdate', 'OnEnable', 'OnDisable', 'OnDestroy', 'OnTriggerEnter', 'OnTriggerStay', 'OnTriggerExit'}) do
  T[name] = function(arg) if not T[name .. 'Seen'] then T[name .. 'Seen'] = true; log('T ' .. name .. ' ' .. T.gameObject.name .. ' ' .. tostring(T.script.LuaScriptName) .. ' ' .. tostring(arg ~= nil)) end end
end
return T");
        StartGame();
        var go = new GameObject("Box");
        var trigger = go.AddComponent<LuaTrigger>();
        trigger.RegisterToLuaTable("Trigger");
        // One frame runs Awake, Start, FixedUpdate, Update and LateUpdate, in the order the
        // assertion expects.
        Frames(1);
        go.SetActive(false);
        go.SetActive(true);
        var col = go.AddComponent<Collider>();
        // SendMessage plays the physics contact and passes the collider as the hook's argument.
        foreach (var m in new[] { "OnTriggerEnter", "OnTriggerStay", "OnTriggerExit" }) go.SendMessage(m, col);
        Object.Destroy(go);
        Frames(1);
        Assert.Equal(new[] { "Awake", "Start", "FixedUpdate", "Update", "LateUpdate", "OnDisable", "OnEnable", "OnTriggerEnter", "OnTriggerStay", "OnTriggerExit", "OnDestroy" },
            Said("T ").Select(l => l.Split(' ')[1]));
        Assert.All(Said("T "), l => Assert.EndsWith(" Box Trigger " + (l.Contains("OnTrigger") ? "true" : "false"), l));
    }

    [Fact]
    public void MissingOrTablelessScriptLogsAndRunsOn()
    {
        // The script runs but returns no table, the case beside a file that does not exist.
        Lua("Empty", "local x = 1");
        StartGame();
        var go = new GameObject("Box");
        go.AddComponent<LuaTrigger>().RegisterToLuaTable("Empty");
        go.AddComponent<LuaTrigger>().RegisterToLuaTable("Nope");
        Frames(2);
        Assert.Contains("Error: lua script no table callback....Empty", Host.Logs);
        Assert.Contains("Error: lua script no table callback....Nope", Host.Logs);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void HelloworldLogsThroughCs()
    {
        // Needs no StartGame and no script file; the greeting must be the only log line.
        new GameObject("Hello").AddComponent<Helloworld>();
        Frames(1);
        Assert.Equal(new[] { "hello world" }, Host.Logs);
    }
}
