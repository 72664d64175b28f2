/*
 * Overrides the tiling and offset of chosen material slots on the MeshRenderer through per-slot
 * MaterialPropertyBlocks, leaving the shared materials as they are. OnEnable loads a JSON list of
 * texture names and writes each entry into the matching _ST vectors. It then clears the blocks of
 * slots that have no entry and snapshots the list. In edit mode, ApplyDeferredChanges reapplies
 * only the positions that differ from that snapshot. Nothing is applied while the config or its
 * name list is null.
 */
using System.IO;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MaterialEntry
{
    [HideInInspector] public string name;
    public int materialIndex;
    /// <summary>
    /// Packed into an _ST vector as (tiling.x, tiling.y, offset.x, offset.y), so tiling (2,1) with
    /// offset (0.5,0) gives (2, 1, 0.5, 0).
    /// </summary>
    [Header("Tiling / Offset")] public Vector2 tiling = Vector2.one;
    public Vector2 offset = Vector2.zero;
}

[System.Serializable]
public class MaterialOffsetJsonConfig
{
    /// <summary>
    /// Each name gets "_ST" appended to find its tiling/offset vector property.
    /// </summary>
    public List<string> texturePropertyNames;
}

[ExecuteInEditMode]
public class MaterialOffsetTool : MonoBehaviour
{
    [SerializeField]
    private List<MaterialEntry> _materialsGroup = new List<MaterialEntry>();

    private List<MaterialEntry> _lastKnownState = new List<MaterialEntry>();
    private MeshRenderer _renderer;
    private MaterialOffsetJsonConfig _jsonConfig;

    /// <summary>
    /// The config must load before applying, and the snapshot is taken afterwards so that later
    /// edits are measured against what was applied.
    /// </summary>
    private void OnEnable()
    {
        _renderer = GetComponent<MeshRenderer>();
        if (_renderer == null)
        {
            Debug.LogWarning("MeshRenderer not founded");
            return;
        }

        LoadJsonConfig();
        ApplyTilingAndOffset();
        UpdateLastKnownState();
    }

    private void OnDisable()
    {
        _jsonConfig = null;
    }
    
    #region Core

    /// <summary>
    /// Loads the texture property names from the JSON config under the data path.
    /// </summary>
    private void LoadJsonConfig()
    {
        var path = "/contents/tools/MaterialOffset/MaterialOffsetConfig.json";
        var fullFilePath = Application.dataPath + path;

        if (!File.Exists(fullFilePath))
        {
            Debug.LogError($"[{this}] MaterialOffsetConfig.json not found at {fullFilePath}");
            return;
        }

        var jsonText = File.ReadAllText(fullFilePath);

        try
        {
            _jsonConfig = JsonUtility.FromJson<MaterialOffsetJsonConfig>(jsonText);
            // A parse that yields no list still stores the object, so every caller checks both the
            // config and its list.
            if (_jsonConfig == null || _jsonConfig.texturePropertyNames == null)
            {
                Debug.LogWarning($"[{this}] Parsed JSON is null or missing property list.");
            }            
        }
        catch (System.Exception ex)
        {
            Debug.LogError($"[{this}] Failed to parse JSON config: {ex.Message}");
        }
    }

    private void UpdateLastKnownState()
    {
        // New instances keep the snapshot apart from the entry objects in _materialsGroup, which
        // are references; name is left out because MaterialsGroupChanged never compares it.
        _lastKnownState = _materialsGroup.Select(entry => new MaterialEntry
        {
            materialIndex = entry.materialIndex,
            tiling = entry.tiling,
            offset = entry.offset
        }).ToList();
    }
    #endregion

    #region  MaterialPropertyBlock

    private void ApplyTilingAndOffset()
    {
        if (_jsonConfig == null || _jsonConfig.texturePropertyNames == null) return;

        var sharedMaterials = _renderer.sharedMaterials;
        // One block is reused for every slot, and ApplyBlockVectors loads that slot's existing
        // block into it before setting values.
        var block = new MaterialPropertyBlock();

        foreach (var entry in _materialsGroup.OrderByDescending(e => e.materialIndex).ToList())
        {
            int index = entry.materialIndex;
            if (index < 0 || index >= sharedMaterials.Length) continue;

            ApplyBlockVectors(block, sharedMaterials, index);
        }

        ClearUnusedPropertyBlocks(sharedMaterials);
    }

    private void ApplyBlockVectors(MaterialPropertyBlock block, Material[] sharedMaterials, int index)
    {
        if (index < 0 || index >= sharedMaterials.Length) return;

        _renderer.GetPropertyBlock(block, index);

        // With duplicate materialIndex values the first entry in the list wins: entries (index 1,
        // tiling 2,2) and (index 1, tiling 3,3) both put tiling (2,2) on slot 1.
        var entry = _materialsGroup.FirstOrDefault(e => e.materialIndex == index);
        if (entry == null) return;
        if (_jsonConfig == null || _jsonConfig.texturePropertyNames == null) return;

        foreach (var name in _jsonConfig.texturePropertyNames)
        {
            var texSTProperty = name + "_ST";

            // Empty slots and names the material lacks are skipped.
            if (sharedMaterials[index] != null && sharedMaterials[index].HasProperty(texSTProperty))
            {
                var tilingVec = new Vector4(entry.tiling.x, entry.tiling.y, entry.offset.x, entry.offset.y);

                block.SetVector(texSTProperty, tilingVec);
            }
        }

        _renderer.SetPropertyBlock(block, index);
    }

    /// <summary>
    /// A null block removes the override, so a slot whose entry was deleted or re-indexed goes back
    /// to its material's own tiling.
    /// </summary>
    private void ClearUnusedPropertyBlocks(Material[] sharedMaterials)
    {
        for (int i = 0; i < sharedMaterials.Length; i++)
        {
            if (!_materialsGroup.Any(e => e.materialIndex == i))
            {
                _renderer.SetPropertyBlock(null, i);
            }
        }
    }
    #endregion

    #region OnValidate hooks

    /// <summary>
    /// Compares by position, so reordering entries with unchanged values also counts as a change.
    /// </summary>
    private bool MaterialsGroupChanged()
    {
        if (_materialsGroup.Count != _lastKnownState.Count) return true;

        for (int i = 0; i < _materialsGroup.Count; i++)
        {
            if (_materialsGroup[i].materialIndex != _lastKnownState[i].materialIndex ||
                _materialsGroup[i].tiling != _lastKnownState[i].tiling ||
                _materialsGroup[i].offset != _lastKnownState[i].offset)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Walks both lists to the longer length; a position present only in the new list is applied as
    /// added, and one present only in the old list is left to ClearUnusedPropertyBlocks.
    /// </summary>
    void CompareInstancesWithCurrentIndexs()
    {
        var sharedMaterials = _renderer.sharedMaterials;
        var block = new MaterialPropertyBlock();

        int max = Mathf.Max(_materialsGroup.Count, _lastKnownState.Count);
        for (int i = 0; i < max; i++)
        {
            var entry = i < _materialsGroup.Count ? _materialsGroup[i] : null;
            var oldEntry = i < _lastKnownState.Count ? _lastKnownState[i] : null;

            if (entry == null || oldEntry == null)
            {
                if (entry != null)
                {
                    entry.name = $"Slot: {entry.materialIndex}";
                    ApplyBlockVectors(block, sharedMaterials, entry.materialIndex);
                }
                continue;
            }

            if (entry.materialIndex != oldEntry.materialIndex ||
                entry.tiling != oldEntry.tiling ||
                entry.offset != oldEntry.offset)
            {
                entry.name = $"Slot: {entry.materialIndex}";
                ApplyBlockVectors(block, sharedMaterials, entry.materialIndex);
            }
        }

        ClearUnusedPropertyBlocks(sharedMaterials);
    }

    /// <summary>
    /// Does nothing in Play mode or without a config; after reapplying it refreshes the snapshot so
    /// that the next call compares against this state.
    /// </summary>
    public void ApplyDeferredChanges()
    {
        if (Application.isPlaying || _jsonConfig == null || _jsonConfig.texturePropertyNames == null)
            return;

        if (MaterialsGroupChanged())
        {
            CompareInstancesWithCurrentIndexs();
            UpdateLastKnownState();
            return;
        }
    }

    #endregion
}
