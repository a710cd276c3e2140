using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Joins a character's skinned meshes into one SkinnedMeshRenderer on target.
/// </summary>
public class CharacterCombine : MonoBehaviour
{
    public GameObject target;

    /// <summary>Puts on the clothes with these ids.</summary>
    public virtual void BuildCloth(List<int> clothes)
    {
    }

    /// <summary>Runs once the meshes are joined.</summary>
    public virtual void LoadDone()
    {
    }

    protected IEnumerator DoCombine(SkinnedMeshRenderer[] skins)
    {
        // The parts' own Awake and Start have a frame to run first.
        yield return null;
        var combine = new List<CombineInstance>();
        var bones = new List<Transform>();
        var materials = new List<Material>();
        foreach (var skin in skins)
        {
            if (skin == null || skin.sharedMesh == null) continue;
            combine.Add(new CombineInstance { mesh = skin.sharedMesh });
            bones.AddRange(skin.bones);
            materials.Add(skin.sharedMaterial);
        }
        var mesh = new Mesh { name = target.name + "_Combined" };
        mesh.CombineMeshes(combine.ToArray(), false, false);

        SkinnedMeshRenderer renderer = target.GetComponent<SkinnedMeshRenderer>();
        if (renderer == null)
        {
            renderer = target.AddComponent<SkinnedMeshRenderer>();
        }
        renderer.sharedMesh = mesh;
        renderer.bones = bones.ToArray();
        renderer.sharedMaterials = materials.ToArray();
        LoadDone();
    }
}
