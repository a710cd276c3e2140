/*
 * Tests the standalone scene scripts on bare GameObjects. It covers turning and moving per second,
 * skid marks, copying and combining meshes, loading a texture, pointer hit tests, on-screen
 * labels, scene buttons, and the settings and dictionary helpers. Frames run at the default 1/60,
 * so per-second rates become exact totals. Keys and clicks are injected through the host before
 * the frame that reads them.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class SceneScriptTests : EngineTest
{
    [Fact]
    public void RotateAndNewBehaviourScriptTurnAndMovePerSecond()
    {
        var rotate = new GameObject("r").AddComponent<Rotate>();
        var mover = new GameObject("m").AddComponent<NewBehaviourScript>();
        mover.rotatespeed = 30;
        Frames(60);
        // Sixty frames make one second: Rotate turns 100 degrees, and the mover at rotatespeed 30
        // turns 30 degrees and moves 10 along z.
        Assert.Equal(100f, rotate.transform.eulerAngles.y, 2);
        Assert.Equal(30f, mover.transform.eulerAngles.y, 2);
        Assert.Equal(10f, mover.transform.position.z, 2);
        // After R, one more frame leaves z at 10/60, one frame's step from zero.
        Host.Key(KeyCode.R);
        Frames(1);
        Assert.Equal(10f / 60, mover.transform.position.z, 3);
    }

    [Fact]
    public void MoveSnakesAndLaysChainedSkidMarks()
    {
        var go = new GameObject("car");
        var marks = go.AddComponent<Skidmarks>();
        var move = go.AddComponent<Move>();
        move.Skidmarks = marks;
        Frames(5);
        Assert.Equal(5, marks.count);
        // Each mark stores the index of the one before it; the first two both hold 0.
        Assert.Equal(new[] { 0, 0, 1, 2, 3 }, marks.marks.Take(5).Select(m => m.lastIndex));
        // x follows the sine of real time since start-up.
        Assert.Equal(Mathf.Sin(Time.realtimeSinceStartup), move.transform.position.x, 3);
        Assert.True(move.transform.position.z > 0.6f);
        Assert.Contains("按Q清除 Space暂停", Host.Labels);

        // Space pauses laying marks and Q clears them. A second Space resumes, one mark per frame,
        // giving 2 after two frames.
        Host.Key(KeyCode.Space);
        Frames(3);
        Assert.Equal(5, marks.count);
        Host.Key(KeyCode.Q);
        Frames(1);
        Assert.Equal(0, marks.count);
        Host.Key(KeyCode.Space);
        Frames(2);
        Assert.Equal(2, marks.count);
    }

    [Fact]
    public void MeshTestCopySharesTheMaterial()
    {
        var go = new GameObject("mesh");
        go.transform.position = new Vector3(2, 0, 0);
        go.AddComponent<Renderer>().sharedMaterial = new Material();
        go.AddComponent<MeshTest>();
        go.SendMessage("CopySelf");
        var copy = GameObject.Find("mesh(Clone)");
        // The clone lands at x 1, one unit left of the original, and shares its material.
        Assert.Equal(1f, copy.transform.position.x);
        Assert.Same(go.GetComponent<Renderer>().sharedMaterial, copy.GetComponent<Renderer>().sharedMaterial);
        Assert.NotNull(copy.GetComponent<MeshTest>());
    }

    private static Mesh Triangle()
    {
        return new Mesh { vertices = new Vector3[3], triangles = new[] { 0, 1, 2 } };
    }

    [Fact]
    public void ClothCombineJoinsMeshesAndDropsParts()
    {
        var body = new GameObject("body");
        foreach (var part in new[] { "arm", "leg" })
        {
            var p = new GameObject(part);
            p.transform.SetParent(body.transform);
            p.AddComponent<SkinnedMeshRenderer>().sharedMesh = Triangle();
        }
        var cloth = body.AddComponent<ClothCombine>();
        cloth.obi = new[] { new GameObject("obi") };
        cloth.Buid();
        Frames(1);
        // Two three-index triangles combine into one mesh whose second triangle is offset by three
        // vertices: 0,1,2 then 3,4,5.
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, body.GetComponent<SkinnedMeshRenderer>().sharedMesh.triangles);

        Directory.CreateDirectory(Path.Combine(Data, "Resources"));
        foreach (var id in new[] { "93001", "93002" })
        {
            // Writes a minimal prefab holding a SkinnedMeshRenderer under Resources, then gives
            // the loaded prefab a triangle mesh.
            File.WriteAllText(Path.Combine(Data, "Resources", id + ".prefab"), ". SkinnedMeshRenderer\n");
            Resources.Load<GameObject>(id).GetComponent<SkinnedMeshRenderer>().sharedMesh = Triangle();
        }
        // With one cloth id, obi is hidden and the clone is added as a child; two frames later it
        // is merged in and removed.
        cloth.BuildCloth(new List<int> { 93001 });
        Assert.False(cloth.obi[0].activeSelf);
        Assert.NotNull(body.transform.Find("93001(Clone)"));
        Frames(2);
        // Only the cloth's three vertices remain, so the arm and leg meshes are no longer part of
        // the combined mesh.
        Assert.Equal(3, body.GetComponent<SkinnedMeshRenderer>().sharedMesh.vertices.Length);
        Assert.Null(body.transform.Find("93001(Clone)"));

        // With two ids obi shows again, and the combined mesh holds both cloths' six vertices.
        cloth.BuildCloth(new List<int> { 93001, 93002 });
        Assert.True(cloth.obi[0].activeSelf);
        Frames(2);
        Assert.Equal(6, body.GetComponent<SkinnedMeshRenderer>().sharedMesh.vertices.Length);
        Assert.Equal(2, body.transform.childCount);
    }

    [Fact]
    public void ArcheryShowsTheLoadedTextureAndFindsUiUnderThePointer()
    {
        const string file = "D:/uploads_20181214_db2faa2bdc3d84e69bdb18763e94e01a111.png";
        // On this host D: is an ordinary relative folder, made in the working directory and
        // deleted afterwards.
        Directory.CreateDirectory("D:");
        File.WriteAllBytes(file, new byte[] { 7, 7 });
        try
        {
            var go = new GameObject("archery");
            var raw = go.AddComponent<RawImage>();
            go.AddComponent<ArcheryCs>();
            // The texture arrives asynchronously, so frames run until the RawImage holds it.
            Assert.True(Until(() => raw.texture != null));
            Assert.Equal(new byte[] { 7, 7 }, ((Texture2D)raw.texture).EncodeToPNG());
        }
        finally
        {
            Directory.Delete("D:", true);
        }

        new GameObject("events").AddComponent<EventSystem>();
        var image = new GameObject("img").AddComponent<Image>();
        image.transform.position = new Vector3(100, 100, 0);
        image.rectTransform.sizeDelta = new Vector2(50, 50);
        // An image centred at 100,100 and 50 wide covers 75 to 125 on each axis, so 110,90 hits
        // and 130,100 misses; once inactive it is never hit.
        Assert.True(ArcheryCs.IsPointerOverUIObject(new Vector3(110, 90, 0)));
        Assert.False(ArcheryCs.IsPointerOverUIObject(new Vector3(130, 100, 0)));
        image.gameObject.SetActive(false);
        Assert.False(ArcheryCs.IsPointerOverUIObject(new Vector3(110, 90, 0)));
    }

    [Fact]
    public void TestDrawsTheReporterFps()
    {
        var go = new GameObject("fps");
        go.AddComponent<Reporter>();
        go.AddComponent<Test>();
        Frames(40);
        // After 40 frames at 1/60 the Reporter reads 60.0 fps, and Test draws it as the only
        // label.
        Assert.Equal(new[] { "fps : 60.0" }, Host.Labels);
    }

    [Fact]
    public void EntryButtonsLoadTheirScenes()
    {
        var loaded = new List<string>();
        foreach (var scene in new[] { "AnalyticsEntry", "PushDemo", "SocialDemo" }) Host.Scenes[scene] = () => loaded.Add(scene);
        // Clicks at x 200, one per fresh Entry: three heights load the three scenes in order, and
        // 700 loads nothing.
        foreach (var y in new[] { 150, 350, 550, 700 })
        {
            new GameObject("entry").AddComponent<Entry>();
            Frames(1);
            Host.Click(200, y);
            Frames(1);
        }
        Assert.Equal(new[] { "AnalyticsEntry", "PushDemo", "SocialDemo" }, loaded);
    }

    [Fact]
    public void SettingToolsAndMultiKeyDictionary()
    {
        SettingTools.SetGravity(0, -1, 2);
        Assert.Equal(2f, Physics.gravity.z);
        SettingTools.StartWatch();
        Thread.Sleep(100);
        // 100 ms of sleep reads at least 100, and a watch restarted and stopped at once reads
        // under 50.
        Assert.True(SettingTools.StopWatch() >= 100);
        SettingTools.StartWatch();
        Assert.True(SettingTools.StopWatch() < 50);

        var dict = new MultiKeyDictionary<string, int, string>();
        Assert.False(dict.ContainsKey("a", 1));
        Assert.False(dict.ContainsKey("a"));
        // Indexing a missing outer key creates its inner dictionary, so reading dict["b"] adds an
        // empty entry and Count, which counts outer keys, becomes 2.
        dict["a"][1] = "x";
        Assert.True(dict.ContainsKey("a", 1));
        Assert.Empty(dict["b"]);
        Assert.Equal(2, dict.Count);
    }
}
