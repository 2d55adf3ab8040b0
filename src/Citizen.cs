/*
 * A guard whose look is randomised on each reset: every head is hidden, then one random head is
 * shown, and one random body is picked.
 */
using UnityEngine;
public class Citizen : Guard
{
    public GameObject[] Heads;
    public Mesh[] BodyMeshes;
    public Material[] BodyMaterials;
    public SkinnedMeshRenderer BodyRenderer;
    public override void RalroRoReset(TileMapElement element, TileMapGround ground = null)
    {
        base.RalroRoReset(element, ground);
        foreach (var head in Heads)
            head.SetActive(false);
        Heads.Random().SetActive(true);
        // A single index selects from both arrays, so BodyMaterials needs at least as many entries
        // as BodyMeshes.
        var meshId = Random.Range(0, BodyMeshes.Length);
        BodyRenderer.sharedMaterial = BodyMaterials[meshId];
        BodyRenderer.sharedMesh = BodyMeshes[meshId];
    }
}
