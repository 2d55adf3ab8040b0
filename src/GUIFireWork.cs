/*
 * Plays firework particle effects at viewport-fraction points on the first screen-space-camera
 * canvas it finds. For each point it reuses a pooled particle system that is not playing, or
 * clones the prefab, then anchors it at that point and plays it. One explosion sound follows the
 * whole batch.
 */
using RalroRo.Attributes;
using System.Collections.Generic;
using UnityEngine;

[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/FireWork")]
public class GUIFireWork : RalroRoSingleton<GUIFireWork>
{
	private List<ParticleSystem> Pool = new List<ParticleSystem>();

	public ParticleSystem Prefab;

	private static Canvas m_worldCanvas;

	private static Canvas worldCanvas
	{
		get
		{
			// Unity's bool test also fails for a destroyed canvas, which starts a new search.
			if (!m_worldCanvas)
			{
				m_worldCanvas = System.Array.Find(Object.FindObjectsOfType<Canvas>(), (Canvas c) => c.renderMode == RenderMode.ScreenSpaceCamera);
			}
			return m_worldCanvas;
		}
	}

	public static void Pop(Vector2[] viewPort)
	{
		for (int i = 0; i < viewPort.Length; i++)
		{
			Vector2 viewPort2 = viewPort[i];
			ParticleSystem particleSystem;
			if ((bool)(particleSystem = Init(viewPort2)))
			{
				particleSystem.Play();
				continue;
			}
			// Returning here skips the sound, while systems already started for earlier points
			// keep playing.
			Debug.LogError("Cannot pop firework, because cannot find worldspace camera.");
			return;
		}
		AudioManager.Assets_Sounds_SoundSFX_Enviroment_Firework_SFX_Fireworks_Explode_wav.Play();
	}

	public static void PopRandom(int count = 1)
	{
		// A count of 0 gives an empty batch that only plays the sound; points stay within 10% to
		// 90% of each axis.
		Vector2[] array = new Vector2[count];
		for (int i = 0; i < count; i++)
		{
			array[i] = new Vector2(Random.Range(0.1f, 0.9f), Random.Range(0.1f, 0.9f));
		}
		Pop(array);
	}

	private static ParticleSystem Init(Vector2 viewPort)
	{
		if ((bool)worldCanvas)
		{
			RalroRoSingleton<GUIFireWork>.Instance.cachedTransform.SetParent(m_worldCanvas.transform, false);
			// The prefab itself joins the pool, so it is used before any clone is made.
			if (!RalroRoSingleton<GUIFireWork>.Instance.Pool.Contains(RalroRoSingleton<GUIFireWork>.Instance.Prefab))
			{
				RalroRoSingleton<GUIFireWork>.Instance.Pool.Add(RalroRoSingleton<GUIFireWork>.Instance.Prefab);
			}
			RectTransform fireWork = RalroRoSingleton<GUIFireWork>.Instance.GetFireWork();
			fireWork.anchoredPosition = Vector3.zero;
			// Setting both anchors to the point with zero offset places the effect at that
			// fraction of the parent rect; for example, (0.5, 0.5) is its centre.
			fireWork.anchorMax = viewPort;
			fireWork.anchorMin = viewPort;
			return fireWork.GetComponent<ParticleSystem>();
		}
		return null;
	}

	private RectTransform GetFireWork()
	{
		ParticleSystem particleSystem = Pool.Find((ParticleSystem f) => !f.isPlaying);
		if (!particleSystem)
		{
			particleSystem = Object.Instantiate(Prefab);
			particleSystem.transform.SetParent(Prefab.transform.parent, false);
			Pool.Add(particleSystem);
		}
		return particleSystem.GetComponent<RectTransform>();
	}

	private void Play()
	{
		Prefab.Play();
	}
}
