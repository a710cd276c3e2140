/*
 * Tests the UI panel layer and the update panel. Prefabs are written as text files under
 * Resources/UI in the data folder before the game starts, and MenuPanel records the args, parent
 * and buttons it sees so the tests can assert on them. The update tests serve a version file and a
 * zipped Lua patch from a local StaticServer, point RES_URL at it through the Update helper, and
 * then wait for the DownLoadFinish callback.
 */
using System.IO.Compression;
using EvroVio;
using EvroVio.Lua;
using EvroVio.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Panel subclass that keeps what Awake saw and each button passed to BtnClick.
/// </summary>
public class MenuPanel : UiPanel
{
    public object[] AwakeArgs;
    public UiPanel AwakeParent;
    public readonly List<GameObject> Clicks = new List<GameObject>();

    protected override void Awake()
    {
        base.Awake();
        // These are read after base.Awake. The test expects the arguments given to NewPanel to be
        // present by then.
        AwakeArgs = Args;
        AwakeParent = ParentPanel;
    }

    public override void BtnClick(GameObject btn)
    {
        Clicks.Add(btn);
    }
}

public class UiTests : EngineTest
{
    /// <summary>
    /// In the strings the tests pass, each line gives an object path and a component type, with '.'
    /// standing for the root.
    /// </summary>
    private void Prefab(string name, string text)
    {
        Directory.CreateDirectory(Path.Combine(Data, "Resources", "UI"));
        File.WriteAllText(Path.Combine(Data, "Resources", "UI", name + ".prefab"), text);
    }

    [Fact]
    public void PanelsAreMadeShownHiddenAndClosed()
    {
        // Sub is a nested MenuPanel with its own Lab_Inner. The key check below expects only
        // Btn_Start and Lab_Title, so the outer panel does not collect the nested panel's
        // components.
        Prefab("Menu", ". MenuPanel\nBox/Btn_Start Button\nLab_Title Text\nSub MenuPanel\nSub/Lab_Inner Text\n");
        Prefab("LuaMenu", "Btn_Go Button\n");
        // LuaMenu has no C# panel type, so it becomes a LuaUiPanel. Its button click reaches the
        // Lua table's BtnClick, which logs the button name.
        File.WriteAllText(Path.Combine(LuaDir, "LuaMenu.lua"), "local L = {}\nfunction L.BtnClick(b) CS.UnityEngine.Debug.Log('lua click ' .. b.name) end\nreturn L");
        StartGame();
        var ui = UnitySingleton<UiManager>.Instance;
        var menu = (MenuPanel)ui.NewPanel("Menu", new object[] { 1 }, null);
        Assert.Equal(new object[] { 1 }, menu.AwakeArgs);
        Assert.Null(menu.AwakeParent);
        Assert.Equal(new[] { "Btn_Start", "Lab_Title" }, menu.UIComponents.Keys.OrderBy(k => k));
        var start = (Button)menu.UIComponents["Btn_Start"];
        start.onClick.Invoke();
        Assert.Equal(new[] { start.gameObject }, menu.Clicks);
        // A second copy of the prefab holds its own components and listeners, and a closed one hears no click.
        var twin = (MenuPanel)ui.NewPanel("Menu", null, null);
        ((Button)twin.UIComponents["Btn_Start"]).onClick.Invoke();
        // Clicking the twin's button must leave the first panel's components and clicks untouched.
        Assert.Same(start, menu.UIComponents["Btn_Start"]);
        Assert.Single(menu.Clicks);
        twin.Close();
        // One frame lets the close take effect. After that, clicking the first panel's button must
        // not reach the closed twin.
        Frames(1);
        start.onClick.Invoke();
        Assert.Single(twin.Clicks);

        var child = menu.NewChildPanel("LuaMenu", null);
        Assert.IsType<LuaUiPanel>(child);
        Assert.Same(menu, child.ParentPanel);
        Assert.Same(child, menu.GetChildPanel("LuaMenu"));
        ((Button)child.UIComponents["Btn_Go"]).onClick.Invoke();
        Assert.Contains("lua click Btn_Go", Host.Logs);

        // HideAllChildPanel deactivates the child itself. Hiding the parent is checked through
        // activeInHierarchy instead.
        menu.HideAllChildPanel();
        Assert.False(child.gameObject.activeSelf);
        child.Show();
        Assert.True(child.gameObject.activeInHierarchy);
        menu.Hide();
        Assert.False(child.gameObject.activeInHierarchy);
        menu.Show();
        child.Close();
        Frames(1);
        Assert.Null(menu.GetChildPanel("LuaMenu"));
        // Unity's overloaded == reports a destroyed object as null. Assert.Null would not do this,
        // since the reference itself is still set.
        Assert.True(child == null);

        // Empty is only a non-prefab file. The panel is still made and named Empty, with no "no
        // component type" log, but the Lua "no table callback" error is logged.
        File.WriteAllText(Path.Combine(Data, "Resources", "UI", "Empty.png"), "blank art");
        // Unlike NewChildPanel, menu.NewPanel gives a panel with no ParentPanel.
        var other = menu.NewPanel("Empty", null);
        Assert.DoesNotContain(Host.Logs, l => l.Contains("no component type"));
        Assert.Equal("Empty", other.name);
        Assert.Null(other.ParentPanel);
        Assert.Contains("Error: lua script no table callback....Empty", Host.Logs);
    }

    /// <summary>
    /// Sets up one update run: a StaticServer over root, RES_URL pointed at it (or at url when one
    /// is given), and a count of DownLoadFinish calls. Dispose puts all of these back.
    /// </summary>
    private sealed class Update : IDisposable
    {
        public readonly StaticServer Server;
        public int Finished;
        public UpdatePanel Panel;

        public Update(EngineTest test, string root, string url = null)
        {
            Server = new StaticServer(root);
            Environment.SetEnvironmentVariable("RES_URL", url ?? Server.Url);
            // DownLoadFinish is static, so Dispose clears it to keep it from counting in later
            // tests.
            UpdatePanel.DownLoadFinish = () => Finished++;
        }

        public void Open()
        {
            Panel = (UpdatePanel)UnitySingleton<UiManager>.Instance.NewPanel("UpdatePanel", null, null);
        }

        public void Dispose()
        {
            Server.Dispose();
            Environment.SetEnvironmentVariable("RES_URL", null);
            UpdatePanel.DownLoadFinish = null;
            // One case of the no-update test turns SUpdate.Open off, so it is set back to true
            // here.
            SUpdate.Open = true;
        }
    }

    /// <summary>
    /// Lays out server/Linux with version.txt and a res.zip holding one Patch.lua entry, copies the
    /// real UpdatePanel prefab into the data folder, and returns the server folder for use as root.
    /// </summary>
    private string Server(string version)
    {
        var dir = Directory.CreateDirectory(Path.Combine(Data, "server", "Linux")).FullName;
        File.WriteAllText(Path.Combine(dir, "version.txt"), version + "\n");
        // The nested usings dispose the writer first and then the archive, so the entry is flushed
        // and the zip is written before any request.
        using (var zip = ZipFile.Open(Path.Combine(dir, "res.zip"), ZipArchiveMode.Create))
        using (var writer = new StreamWriter(zip.CreateEntry("Patch.lua").Open()))
        {
            writer.Write("return { fixed = 'yes' }");
        }
        Directory.CreateDirectory(Path.Combine(Data, "Resources", "UI"));
        // Overwrite is allowed because every update test calls Server.
        File.Copy(Path.Combine(Src, "Resources", "UI", "UpdatePanel.prefab"), Path.Combine(Data, "Resources", "UI", "UpdatePanel.prefab"), true);
        return Path.Combine(Data, "server");
    }

    [Fact]
    public void NewerVersionIsDownloadedAndUnpacked()
    {
        using var update = new Update(this, Server("1.0.2"));
        StartGame();
        update.Open();
        Assert.True(Until(() => update.Panel.gameObject.activeSelf));
        Assert.Equal("正在为您下载更新资源包", ((Text)update.Panel.UIComponents["Lab_Content"]).text);
        Assert.True(Until(() => update.Finished == 1));
        Assert.Equal(1f, ((Slider)update.Panel.UIComponents["Slider_Progress"]).value);
        Assert.Equal("100%", ((Text)update.Panel.UIComponents["Lab_Progress"]).text);
        // The server file holds "1.0.2\n", and the local version.txt must end up as exactly
        // "1.0.2".
        Assert.Equal("1.0.2", File.ReadAllText(Path.Combine(LuaDir, "version.txt")));
        // Lua files are reloaded so that Patch.lua, unpacked from res.zip, can run and return its
        // table.
        UnitySingleton<LuaManager>.Instance.LoadLuaFiles();
        var patch = (XLua.LuaTable)UnitySingleton<LuaManager>.Instance.DoString("Patch")[0];
        Assert.Equal("yes", patch.Get<string>("fixed"));
        Frames(1);
        // The panel closes itself once it finishes, and a frame later it compares equal to null.
        Assert.True(update.Panel == null);
    }

    [Fact]
    public void NoUpdateFinishesAtOnce()
    {
        string root = Server("3");
        // Server and local versions are both 3, so there is nothing to download.
        File.WriteAllText(Path.Combine(LuaDir, "version.txt"), "3");
        StartGame();
        // Each case must finish exactly once: the test server with equal versions, loopback port 9
        // in place of the test server, and updates turned off with RES_URL set to "closed".
        foreach (var url in new[] { null, "http://127.0.0.1:9/", "closed" })
        {
            using var update = new Update(this, root, url);
            SUpdate.Open = url != "closed";
            update.Open();
            Assert.True(Until(() => update.Finished == 1));
            Frames(1);
            Assert.True(update.Panel == null);
        }
    }
}
