using UnityEngine;

/// <summary>
/// The helmet on the knight's head: drawn with the equipped helmet's texture, tinted with the
/// knight and drawn with the ghost material while he is a ghost. OnPlayerHelmetShut is the idle
/// clip's event for the knight shutting his visor.
/// </summary>
public class PlayerHelmet : RalroRoBehaviour
{
    public Renderer HelmetMesh;
    public Material BaseMaterial;
    public Material GhostMaterial;
    public Animation VisorAnimation;

    private Texture2D currentTexture;

    public void Refresh()
    {
        currentTexture = Inventory.CurrentHelmet.Item.Texture;
        HelmetMesh.sharedMaterial.mainTexture = currentTexture;
    }

    public void SetColor(Color color)
    {
        HelmetMesh.sharedMaterial.SetColor("_Color", color);
    }

    public void SetGhost(bool ghost)
    {
        // The texture goes with the material, as for the knight's own mesh.
        HelmetMesh.sharedMaterial = ghost ? GhostMaterial : BaseMaterial;
        HelmetMesh.sharedMaterial.mainTexture = currentTexture;
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    public void OnPlayerHelmetShut()
    {
        if (VisorAnimation != null)
        {
            VisorAnimation.Play();
        }
        AudioManager.Assets_Sounds_SoundSFX_Impact_Metal_SFX_Impact_Metal_01_wav.Play(cachedTransform);
    }
}
