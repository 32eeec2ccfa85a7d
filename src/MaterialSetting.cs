/*
 * Swaps a renderer's material between two choices by the VFX flag; a missing renderer is skipped.
 */
using UnityEngine;

[System.Serializable]
public struct MaterialSetting {
    public Renderer mesh;
    public Material vfxOn;
    public Material vfxOff;

    public void SetVFX(bool isVfxOn) {
        if (mesh) {
            mesh.material = isVfxOn ? vfxOn : vfxOff;
        }
    }
}
