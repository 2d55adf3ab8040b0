/*
 * A bridge made of sections that collapses two neighbouring sections when it comes into view.
 * Awake records every child transform of each section and its rest local position. Childs and
 * childsLocalPositions are parallel lists indexed by [section][child]. The shake coroutine waits
 * one second, starts those sections' particles and the collapse sound, then jitters their children
 * with growing amplitude for about a second. Drop then gives each child a rigidbody and a trigger
 * collider. Reset puts every child back and removes those components, so a pooled bridge starts
 * whole again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RalroRo.Extensions;
using UnityEngine;
using U = UnityEngine;

public class DragonBoneBridgeSection : MonoBehaviour
{
	public DragonBoneBridge Base;
}

public class DragonBoneBridge : TileMapPoolBehaviourBase
{
	public override void RalroRoAwake()
	{
		base.RalroRoAwake();
		// Sections must be assigned before awake. Each section index here is the index used by
		// Childs and childsLocalPositions.
		for (int i = 0; i < this.Sections.Length; i++)
		{
			this.Childs.Add(new List<U.Transform>());
			this.childsLocalPositions.Add(new List<U.Vector2>());
			for (int j = 0; j < this.Sections[i].transform.childCount; j++)
			{
				this.Childs[i].Add(this.Sections[i].transform.GetChild(j));
				this.childsLocalPositions[i].Add(this.Childs[i][j].localPosition);
			}
		}
	}

	public override void RalroRoReset(TileMapElement element, TileMapGround ground)
	{
		base.RalroRoReset(element, ground);
		this.Restore();
	}

	public override void RalroRoOnBecameVisible()
	{
		StartCoroutine(StartShaking());
	}

	private IEnumerator StartShaking()
	{
		// The integer Range excludes its upper bound, so i runs from 0 to Length-2 and i+1 is
		// still a valid section. With 5 sections, i is 0 to 3.
		int i = U.Random.Range(0, Sections.Length-1);

		yield return new U.WaitForSeconds(1f);
		Sections[i].GetComponent<U.ParticleSystem>().enableEmission = true;
		Sections[i + 1].GetComponent<U.ParticleSystem>().enableEmission = true;
		Sections[i].GetComponent<U.ParticleSystem>().Play();
		Sections[i + 1].GetComponent<U.ParticleSystem>().Play();
		float t = 0f;
		AudioManager.Assets_Sounds_SoundSFX_Enviroment_SFX_SkeletonBridge_Collapse_wav.Play();
		float lasttime = 0.0f;

		while (t < 1f)
		{
			// The amplitude ramps from 0 toward 0.2 as t nears 1.
			float amp = 0.2f * t;
			this.ShakeSection(i, amp);
			this.ShakeSection(i + 1, amp);
			// The bone sound plays on roughly 20% of frames, and no sooner than 0.1 seconds after
			// the previous one.
			if (U.Random.Range(0f, 1f) > 0.8f && lasttime + 0.1f < U.Time.time)
			{
				AudioManager.Assets_Sounds_SoundSFX_Impact_Bones_SFX_Impact_Bones_01_wav.PlayWithVolume(U.Random.Range(0f, 1f));
				lasttime = U.Time.time;
			}
			t += U.Time.unscaledDeltaTime;
			yield return 0;
		}

		Sections[i].GetComponent<U.ParticleSystem>().enableEmission = false;
		Sections[i + 1].GetComponent<U.ParticleSystem>().enableEmission = false;
		Drop(i);
		Drop(i + 1);

		yield break;
	}

	private void ShakeSection(int index, float amp)
	{
		int i = 0;
		int count = this.Childs[index].Count;
		while (i < count)
		{
			// Each offset is taken from the stored rest position rather than the current one, so
			// repeated shakes never drift.
			this.Childs[index][i].localPosition = this.childsLocalPositions[index][i] + U.Random.insideUnitCircle * amp;
			i++;
		}
	}

	private void Drop(int index)
	{
		// The section collider is turned off so nothing stands on the dropped part. Restore turns
		// it back on.
		this.Sections[index].GetComponent<U.Collider2D>().enabled = false;
		int i = 0;
		int count = this.Childs[index].Count;
		while (i < count)
		{
			// A rigidbody lets each bone piece fall under physics, and a random torque spins it.
			this.Childs[index][i].gameObject.CastOrGetOrAddComponent<U.Rigidbody2D>();
			this.Childs[index][i].GetComponent<U.Rigidbody2D>().AddTorque(U.Random.Range(-100f, 100f));
			U.CircleCollider2D circleCollider2D = this.Childs[index][i].gameObject.CastOrGetOrAddComponent<U.CircleCollider2D>();
			// As a trigger, the added collider reports contacts without pushing other bodies.
			circleCollider2D.isTrigger = true;
			i++;
		}
	}

	public void DropAll()
	{
		int i = 0;
		int num = this.Sections.Length;
		while (i < num)
		{
			this.Drop(i);
			i++;
		}
	}

	private void Restore()
	{
		int i = 0;
		int count = this.Childs.Count;
		while (i < count)
		{
			int j = 0;
			int count2 = this.Childs[i].Count;
			while (j < count2)
			{
				// Rest position and rotation undo the shake and the spin that Drop added.
				this.Childs[i][j].localPosition = this.childsLocalPositions[i][j];
				this.Childs[i][j].localRotation = U.Quaternion.identity;
				// This removes the physics components that Drop added, so the next collapse starts
				// from static pieces.
				UnityEngine.Object.Destroy(this.Childs[i][j].GetComponent<U.Rigidbody2D>());
				UnityEngine.Object.Destroy(this.Childs[i][j].GetComponent<U.Collider2D>());
				j++;
			}
			this.Sections[i].GetComponent<U.ParticleSystem>().enableEmission = false;
			this.Sections[i].GetComponent<U.ParticleSystem>().Clear();
			this.Sections[i].GetComponent<U.Collider2D>().enabled = true;
			i++;
		}
	}

	public U.Transform[] Sections;

	private List<List<U.Transform>> Childs = new List<List<U.Transform>>();

	private List<List<U.Vector2>> childsLocalPositions = new List<List<U.Vector2>>();
}
