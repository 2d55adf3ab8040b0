/*
 * While enabled, keeps its transform in the shared light list. Set replaces that list with this
 * transform and renders it immediately.
 */
using UnityEngine;

public class GroundPlatform2DMaskLight : MonoBehaviour 
{
	[ContextMenu("Set")]
	public void Set()
	{
		GroundPlatform2D.ClearLights();
		GroundPlatform2D.AddLight(this.transform);
		GroundPlatform2D.RenderLights();
	}

	public void OnEnable()
	{
		GroundPlatform2D.AddLight(this.transform);
	}

	public void OnDisable()
	{
		GroundPlatform2D.RemoveLight(this.transform);
	}
}
