using UnityEngine;

/// <summary>
/// The lightning that kills an object at once (a "KillsVisible" skill, see
/// TileMapPoolBehaviourBase.CheckForMagicBlast): it follows FollowTransform, strikes after
/// StrikeDelay and hides HideObject, then goes back to the pool after Duration.
/// </summary>
public class MagicBlast : MonoBehaviour, IPoolEvents
{
	public float StrikeDelay = 0.2f;
	public float Duration = 1f;

	[System.NonSerialized]
	public Transform FollowTransform;

	[System.NonSerialized]
	public TileMapPoolBehaviourBase HideObject;

	private float time;
	private bool struck;

	public void Reset()
	{
		time = 0;
		struck = false;
	}

	public void Free()
	{
		FollowTransform = null;
		HideObject = null;
	}

	void LateUpdate()
	{
		if (FollowTransform)
		{
			transform.position = FollowTransform.position;
		}

		time += Time.deltaTime;
		if (!struck && time >= StrikeDelay)
		{
			struck = true;
			if (HideObject)
			{
				HideObject.HideObject();
			}
		}
		if (time >= Duration)
		{
			Free();
			ObjectPool.Despawn(gameObject);
		}
	}
}
