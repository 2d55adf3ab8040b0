/*
 * Holds inspector-set colours, shaders, materials, a distance range and renderer groups for fog,
 * with no behaviour of its own.
 */
using UnityEngine;

public class FogManager : RalroRoBehaviour
{
	public const string FogShaderName = "RalroRo/Mobile/Particle/AlphaBlendedFog";
	
	public Color SpriteColor, FogColor;
	public Shader FogShader;
	public Material FogMaterial;
	public Shader FallbackShader;
	public Material FallbackMaterial;
	public float MinDistance, MaxDistance;
	public SpriteRenderer[] SpriteRenderers, FogRenderers, DefaultRenderers;
}
