/*
 * Loads one prefab per clothing id in the list, instantiates each under target, gathers every
 * SkinnedMeshRenderer from those copies and starts the inherited DoCombine coroutine on them;
 * LoadDone later destroys the copies before calling the base LoadDone.
 */
using System.Collections.Generic;
using EvroVio;
using UnityEngine;

public class ClothCombine : CharacterCombine
{
    private List<GameObject> targetPartsRes = new List<GameObject>();
    private List<SkinnedMeshRenderer> skins = new List<SkinnedMeshRenderer>();
    public GameObject[] obi;
    private SkinnedMeshRenderer[] skinArray;

    private void Awake()
    {
        // Falls back to this object when no target is assigned, so BuildCloth and Buid have
        // something to parent under and search.
        if (target == null)
        {
            target = this.gameObject;
        }
    }

    public override void BuildCloth(List<int> clothes)
    {
        // Every obi object is shown only when the id list contains 93002, and hidden otherwise.
        bool light = clothes.Contains(93002);
        for (int i = 0; i < obi.Length; ++i)
        {
            obi[i].SetActive(light);
        }
        var clo = clothes.ToArray();
        targetPartsRes.Clear();
        for (int i = 0; i < clo.Length; ++i)
        {
            // Each id's decimal string is the resource name; ids with no matching asset are
            // skipped.
            GameObject part = SResources.Load<GameObject>(clo[i].ToString(), LoadType.Assets);
            if (part != null)
            {
                GameObject go = Instantiate(part);
                go.transform.SetParent(target.transform);
                targetPartsRes.Add(go);
            }
        }
        // Cleared so renderers from an earlier build are not passed to DoCombine again.
        skins.Clear();
        for (int i = 0; i < targetPartsRes.Count; ++i)
        {
            skins.AddRange(targetPartsRes[i].GetComponentsInChildren<SkinnedMeshRenderer>());
        }
        StartCoroutine(DoCombine(skins.ToArray()));
    }

    [ContextMenu("Build")]
    public void Buid()
    {
        // Loads nothing: gathers renderers from whatever already sits under target.
        skinArray = target.GetComponentsInChildren<SkinnedMeshRenderer>();
        StartCoroutine(DoCombine(skinArray));
    }

    public override void LoadDone()
    {
        gameObject.SetActive(false);
        foreach (var i in targetPartsRes)
        {
            Destroy(i);
        }
        // Cleared so a later LoadDone does not try to destroy these objects again.
        targetPartsRes.Clear();
        gameObject.SetActive(true);
        base.LoadDone();
    }
}
