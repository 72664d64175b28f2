/*
 * Puts a road material carrying this object's mask texture into one slot of its MeshRenderer, in
 * edit mode as well as at runtime. On enable it takes the nearest parent RoadSystem's template
 * material and calls Override. Override reuses or creates a material in that RoadSystem's
 * materialInstances cache, keyed by mask texture, so objects with the same mask share one
 * material.
 */
using UnityEngine;
using JBooth.MicroVerseCore;

[ExecuteInEditMode]
public class RoadMaterialOverrideWrapper : MonoBehaviour
{
    [SerializeField]
    int _materialIndex = 0;
    public MeshRenderer meshRenderer;
    public Texture2D maskTexture;

    void OnEnable()
    {
        if (meshRenderer == null)
            meshRenderer = GetComponent<MeshRenderer>();
        if (meshRenderer != null)
        {
            JBooth.MicroVerseCore.RoadSystem rs = GetComponentInParent<JBooth.MicroVerseCore.RoadSystem>();
            if (rs != null && rs.templateMaterial != null)
            {
                Override(rs.templateMaterial);
            }
        }
    }

    public void Override(Material m)
    {
        JBooth.MicroVerseCore.RoadSystem rs = GetComponentInParent<JBooth.MicroVerseCore.RoadSystem>();
        if (meshRenderer != null && maskTexture != null && rs != null && rs.materialInstances != null)
        {
            Material mat = null;
            if (rs.materialInstances.ContainsKey(maskTexture))
            {
                mat = rs.materialInstances[maskTexture];
            }
            else
            {
                mat = new Material(m);
                rs.materialInstances.Add(maskTexture, mat);
            }
            // Copying runs even for a cached material, so it picks up the current template values,
            // and every object sharing this mask sees the change.
            mat.CopyPropertiesFromMaterial(m);
            mat.SetTexture("_Mask", maskTexture);
            mat.hideFlags = HideFlags.DontSave;
            // sharedMaterials hands back a copy of the array, so the slot edit only takes effect
            // once the array is assigned back.
            Material[] ms = meshRenderer.sharedMaterials;
            if(_materialIndex >= 0 && _materialIndex < ms.Length)
            {
                ms[_materialIndex] = mat;
                meshRenderer.sharedMaterials = ms;
            } else
            {
                Debug.LogError($"[{this}] _materialIndex: { _materialIndex} out of range");
            }
        }
    }

    public void EnableSecondaryMask(bool enable)
    {
        Material[] allMaterials = meshRenderer.sharedMaterials;
        if (allMaterials == null || allMaterials.Length == 0) return;
        if (_materialIndex < 0 || _materialIndex >= allMaterials.Length) return;

        Material mat = allMaterials[_materialIndex];

        if (enable)
            mat.EnableKeyword("_WEAR_B");
        else
            mat.DisableKeyword("_WEAR_B");
    }
}
