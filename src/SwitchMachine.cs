/*
 * A switchable machine that breaks apart on Despawn. The intact mesh is swapped for the broken
 * one, the bridge collider turns off, and each part becomes a dynamic body pushed away from the
 * glove. Reset restores the mesh and collider and returns every part to its local origin as a
 * kinematic body.
 */
using UnityEngine;

public class SwitchMachine : SwitchableObject 
{
    public SkinnedMeshRenderer OriginalMesh;
    public SkinnedMeshRenderer DestroyMesh;
    public GameObject[] Parts;
    public Collider2D BridgeCollider;
    public float Force;
    public float Radius;
    public string Layer = "Drawing";

	public override void RalroRoReset(TileMapElement element, TileMapGround ground = null) 
    {
		base.RalroRoReset(element, ground);
        BridgeCollider.enabled = true;
        DestroyMesh.enabled = false;
        OriginalMesh.enabled = true;

        for (int i = 0, imax = Parts.Length; i < imax; i++)
        {
            // Velocity is cleared before the body turns kinematic, so a part keeps no motion from
            // the last break.
            Parts[i].GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            Parts[i].transform.localPosition = Vector3.zero;
            Parts[i].transform.localRotation = Quaternion.identity;
            Parts[i].GetComponent<Rigidbody2D>().isKinematic = true;
          
        }
	}

    /// <summary>
    /// Overrides the base, so the object is not returned to the pool here and the debris stays in
    /// place.
    /// </summary>
    public override void Despawn()
    {
        DestroyMesh.enabled = true;
        OriginalMesh.enabled = false;
        BridgeCollider.enabled = false;


        Debug.Log("Glove: " + Glove.Instance.cachedTransform.position);
        AudioManager.Assets_Sounds_SoundSFX_Enviroment_PlatformCollapse_SFX_PlatformCollapse_Wood_wav.Play();

        for (int i = 0, imax = Parts.Length; i < imax; i++)
        {   
            Parts[i].GetComponent<Rigidbody2D>().isKinematic = false;
            Parts[i].gameObject.layer = LayerHelper.NameToLayer(Layer);
            Parts[i].GetComponent<Rigidbody2D>().AddExplosionForce(Parts[i].GetComponent<Collider2D>().bounds.center, Force, Glove.Instance.cachedTransform.position, Radius);
        }
    }
}
