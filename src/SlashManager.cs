/*
 * Spawns a prefab chosen by index from vfxList as a child of a given transform, reached through
 * the static instance set in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class SlashManager : MonoBehaviour
{
    public List<GameObject> vfxList;
    public static SlashManager instance { get; private set; }

    private void Awake()
    {
        instance = this;
    }

    public void InstantiateVFX(int vfxIndex, Transform parentTransform)
    {
        // vfxIndex must lie in 0..Count-1.
        if (vfxList.Count > 0)
        {
            Instantiate(vfxList[vfxIndex], parentTransform);
        }
    }
}
