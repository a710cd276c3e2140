/*
 * Checks two asset helpers of the game: the mapping from a runtime platform to its asset folder
 * name, and sprite atlas loading. The atlas test writes an empty .spriteatlas file under
 * Resources, loads it, and then checks that later atlas requests are answered with that same
 * loaded object.
 */
using EvroVio;
using UnityEngine;
using UnityEngine.U2D;

public class AssetTests : EngineTest
{
    [Theory]
    [InlineData(RuntimePlatform.Android, "Android")]
    [InlineData(RuntimePlatform.IPhonePlayer, "iOS")]
    [InlineData(RuntimePlatform.WindowsEditor, "Windows")]
    [InlineData(RuntimePlatform.OSXPlayer, "OSX")]
    [InlineData(RuntimePlatform.LinuxPlayer, "Linux")]
    public void PlatformFolderNames(RuntimePlatform platform, string folder)
    {
        Assert.Equal(folder, SPathTools.GetPlatformFolderName(platform));
    }

    [Fact]
    public void AtlasIsLoadedOnceAndAnswersItsTag()
    {
        var dir = Directory.CreateDirectory(Path.Combine(Data, "Resources", "UI", "Atlas")).FullName;
        File.WriteAllText(Path.Combine(dir, "Common.spriteatlas"), "");
        StartGame();
        var atlas = AtlasTool.LoadAtlas("UI/Atlas/Common");
        Assert.Equal("Common", atlas.name);
        // The same last path segment under another folder still gives the first atlas, so the
        // cache is expected to go by the name after the last slash.
        Assert.Same(atlas, AtlasTool.LoadAtlas("Elsewhere/Common"));
        Assert.Null(AtlasTool.LoadAtlas("UI/Atlas/Missing"));

        var answers = new List<SpriteAtlas>();
        Host.RequestAtlas("Common", answers.Add);
        Host.RequestAtlas("Unknown", answers.Add);
        // Answers must arrive before RequestAtlas returns; the unknown tag may go unanswered, but
        // any answer given must be the loaded atlas.
        Assert.NotEmpty(answers);
        Assert.All(answers, a => Assert.Same(atlas, a));
    }
}
