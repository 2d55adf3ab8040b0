/*
 * Writes the object's position and a random offset into its renderer's property block each time it
 * is enabled.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CurvedShaderHelper : MonoBehaviour
{
	void OnEnable()
	{
		var block = new MaterialPropertyBlock();
		GetComponent<Renderer>().GetPropertyBlock(block);
		block.AddVector("_Root", transform.position);
		block.AddFloat("_Offset", Random.value);
		GetComponent<Renderer>().SetPropertyBlock(block);
	}
}
