/*
 * Places markers along a progress bar: checkpoints, three collectibles, a chest, a bugaboo and a
 * Brisabex icon, each a ProgressBar given a position fraction. Checkpoint and collectible markers
 * are cloned from template children on demand and kept in static fields. OnDestroy resets those
 * fields so a later instance builds them again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DistanceGUI : RalroRoSingleton<DistanceGUI>
{
	public class Percentages
	{
		public float this[int index]
		{
			set
			{
				// The template itself serves as checkpoint 0, and clones fill any gap up to the
				// index. Setting index 2 on an empty list adds the template and then two clones,
				// leaving three markers.
				if (CheckPoints.Count == 0)
				{
					CheckPoints.Add(RalroRoSingleton<DistanceGUI>.Instance.CheckPoint);
				}
				for (int i = CheckPoints.Count; i < index + 1; i++)
				{
					ProgressBar progressBar = Object.Instantiate(RalroRoSingleton<DistanceGUI>.Instance.CheckPoint);
					progressBar.transform.SetParent(RalroRoSingleton<DistanceGUI>.Instance.CheckPoint.transform.parent, false);
					// First sibling puts each clone at the start of the parent's children, so it
					// draws beneath later siblings.
					progressBar.transform.SetAsFirstSibling();
					CheckPoints.Add(progressBar);
				}
				CheckPoints[index].Percentage = value;
			}
		}
	}

	private static List<ProgressBar> CheckPoints = new List<ProgressBar>();

	public ProgressBar CheckPoint;

	public ProgressBar Chest;

	public ProgressBar Bugaboo;

	public ProgressBar Collectible;

	public ProgressBar BrisabexIcon;

	private static ProgressBar[] collectibles;

	public Percentages checkPoints = new Percentages();

	public static ProgressBar[] Collectibles
	{
		get
		{
			if (collectibles == null)
			{
				collectibles = new ProgressBar[3];
				for (int i = 0; i < collectibles.Length; i++)
				{
					ProgressBar progressBar = Object.Instantiate(RalroRoSingleton<DistanceGUI>.Instance.Collectible);
					// The clones are activated explicitly; the template's own active state is left
					// unchanged.
					progressBar.gameObject.SetActive(value: true);
					progressBar.transform.SetParent(RalroRoSingleton<DistanceGUI>.Instance.Collectible.transform.parent, false);
					progressBar.transform.SetAsFirstSibling();
					collectibles[i] = progressBar;
				}
			}
			return collectibles;
		}
	}

	public static float BrisabexPercentage
	{
		set
		{
			RalroRoSingleton<DistanceGUI>.Instance.BrisabexIcon.Percentage = Mathf.Clamp01(value);
		}
	}

	public static float BugabooPercentage
	{
		set
		{
			RalroRoSingleton<DistanceGUI>.Instance.Bugaboo.gameObject.SetActive(value: true);
			RalroRoSingleton<DistanceGUI>.Instance.Bugaboo.Percentage = Mathf.Clamp01(value);
		}
	}

	public static float ChestPercentage
	{
		set
		{
			RalroRoSingleton<DistanceGUI>.Instance.Chest.gameObject.SetActive(value: true);
			RalroRoSingleton<DistanceGUI>.Instance.Chest.Percentage = Mathf.Clamp01(value);
		}
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		collectibles = null;
		CheckPoints = new List<ProgressBar>();
		checkPoints = new Percentages();
	}
}
