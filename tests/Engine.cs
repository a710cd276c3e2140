using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the host for one test: fresh engine, its own data and persistent folders.</summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string Data = Directory.CreateTempSubdirectory("shell-data").FullName;

    protected EngineTest()
    {
        // Made first, so that its constructor's logging switch-off is behind every test.
        _ = MimeZa.SDKManager.Instance;
        Host.Reset();
        Host.DataPath = Data;
        Host.PersistentDataPath = Path.Combine(Data, "persistent");
        Host.Scenes["game"] = () => new GameObject("GameStart").AddComponent<GameStart>();
        Host.Scenes["empty"] = () => { };
    }

    /// <summary>The repository's src/ folder, which ships Resources.</summary>
    protected static string Src
    {
        get
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "src", "Assembly-CSharp.csproj"))) dir = dir.Parent;
            return Path.Combine(dir.FullName, "src");
        }
    }

    protected string LuaDir
    {
        get { return Directory.CreateDirectory(Path.Combine(Data, "StreamingAssets", "Linux")).FullName; }
    }

    protected static void StartGame()
    {
        SceneManager.LoadScene("game");
        Frames(1);
    }

    protected static void Frames(int n, float dt = 1 / 60f)
    {
        for (int i = 0; i < n; i++) Host.Frame(dt);
    }

    /// <summary>Runs frames until the condition holds, giving worker threads (downloads) real time.</summary>
    protected static bool Until(Func<bool> condition, int maxFrames = 500)
    {
        for (int i = 0; i < maxFrames && !condition(); i++)
        {
            Host.Frame(1 / 60f);
            Thread.Sleep(5);
        }
        return condition();
    }

    protected static bool Called(string method, params object[] args)
    {
        return Host.AndroidCalls.Any(c => c.Method == method && (args.Length == 0 || c.Args.SequenceEqual(args)));
    }

    /// <summary>Forgets a MimeZa singleton, so the next Instance starts new.</summary>
    protected static void Fresh<T>() where T : class, new()
    {
        typeof(MimeZa.Singleton<T>).GetField("s_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    /// <summary>Puts the Android bridge behind SDKHandler, so the calls it makes are recorded.</summary>
    protected static void UseAndroid()
    {
        typeof(SDKHandler).GetField("sdk", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(SDKHandler.Instance, new PlatformSDK());
    }

    private static readonly FieldInfo backEnd = typeof(MimeZa.SDKManager).GetField("sdk", BindingFlags.NonPublic | BindingFlags.Instance);
    private object editorBackEnd;

    /// <summary>Puts another back-end behind SDKManager for this test (a phone build's choice).</summary>
    protected void UseBackEnd(MimeZa.ISDK sdk)
    {
        editorBackEnd ??= backEnd.GetValue(MimeZa.SDKManager.Instance);
        backEnd.SetValue(MimeZa.SDKManager.Instance, sdk);
    }

    public void Dispose()
    {
        if (editorBackEnd != null) backEnd.SetValue(MimeZa.SDKManager.Instance, editorBackEnd);
        foreach (var f in typeof(SDKHandler).GetFields(BindingFlags.Public | BindingFlags.Static).Concat(typeof(PlatformNet).GetFields()))
        {
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
        }
        Host.Reset();
        Directory.Delete(Data, true);
    }
}
