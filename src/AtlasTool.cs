/*
 * Caches sprite atlases under their file name and answers the engine's late-binding atlas requests
 * from that cache. Init must run first to subscribe, and a tag is only answered after LoadAtlas
 * has loaded that atlas.
 */
using System;
using System.Collections.Generic;
using EvroVio;
using UnityEngine;
using UnityEngine.U2D;

public static class AtlasTool
{
    private static Dictionary<string, SpriteAtlas> nameAtlas = new Dictionary<string, SpriteAtlas>();
    static SpriteAtlasManager.RequestAtlasCallback cm;

    public static void Init()
    {
        SpriteAtlasManager.atlasRequested += OnAtlasRequested;
    }

    /// <summary>
    /// A tag that LoadAtlas has never cached gets no callback. Tags are matched against the
    /// file-name keys, so loading path "ui/main" answers tag "main".
    /// </summary>
    private static void OnAtlasRequested(string tag, Action<SpriteAtlas> action)
    {
        if (nameAtlas.ContainsKey(tag))
        {
            action(nameAtlas[tag]);
        }
    }

    public static SpriteAtlas LoadAtlas(string path)
    {
        string name = GetFullName(path);
        if (nameAtlas.ContainsKey(name))
        {
            return nameAtlas[name];
        }

        SpriteAtlas atlas = SResources.Load<SpriteAtlas>(path, LoadType.Assets);
        if (atlas != null)
        {
            nameAtlas[name] = atlas;
            return nameAtlas[name];
        }

        return null;
    }

    /// <summary>
    /// Keeps the text after the last slash, so "ui/icons/main" gives "main". A slash only at index
    /// 0 leaves "/main" as it is.
    /// </summary>
    public static string GetFullName(string fullPath)
    {
        if (fullPath == null) return null;

        int index = fullPath.LastIndexOf("/");
        if (index > 0)
            return fullPath.Substring(index + 1, fullPath.Length - index - 1);

        return fullPath;
    }
}
