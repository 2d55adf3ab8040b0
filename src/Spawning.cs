/*
 * Base for pooled tile-map spawnables. Despawn eligibility comes from a flag that is cleared on
 * every reset. RightPoint is the position of a child named "RightPoint", found by a recursive
 * search on first use, with the object's own position as a fallback. The Callback overloads and
 * Setup are empty virtuals.
 */
using UnityEngine;
using System.Collections.Generic;
using RalroRo.Extensions;
using RalroRo;

/// <summary>
/// This class can be used to hold definitions of new enemies that can be spawned in the scene from the tilemap editor.
/// </summary>
public class Spawning : TileMapPoolBehaviourBase, ICallback
{
	#region References

	public TileMapBaseElement Script;
	public Vector3 TargetPosition;
	public List<GameObject> TargetObjects;
	protected bool m_isEligibleToDespawn;

	#endregion

	#region Variables

	Transform rightPointTransform;
	bool cachedRightPointTransform = false;

	#endregion

	#region Constants

	public static readonly Vector2 FlyAwaySpeed = new Vector2(0.07f, 0.03f);

	#endregion

	#region Accessors

	/// <summary>
	/// Read by the pool base; in this class the flag is only ever set to false.
	/// </summary>
	protected override bool isEligibleToDespawn	{ get { return m_isEligibleToDespawn; } }

	protected Transform RightPointTransform
	{
		get
		{
			if (!cachedRightPointTransform)
			{
				// The flag is set before the search, so a missing child is searched for and logged
				// only once. Later reads return null straight away.
				cachedRightPointTransform = true;
				TransformExtension.TryGetChildRecursive(cachedTransform, "RightPoint", out rightPointTransform);
				if (rightPointTransform == null)
				{
					Debug.Log("Center Transform doesnt exist on: " + cachedGameObject.name + "! Returning original transform position: " + cachedTransform.position);
				}
			}
			return rightPointTransform;
		}
	}

	public Vector3 RightPoint
	{
		get
		{

			if (RightPointTransform == null)
			{
				// Fallback when no RightPoint child exists.
				return cachedTransform.position;
			}
			else
			{
				return RightPointTransform.position;
			}
		}
	}

	#endregion

	#region Methods
	public override void RalroRoReset(TileMapElement element, TileMapGround ground)
	{
		// Cleared on each reuse, so a recycled object never starts out eligible for despawn.
		m_isEligibleToDespawn = false;
		base.RalroRoReset(element, ground);
	}


	public virtual void Callback()
	{

	}

	public virtual void Callback(Collider2D col)
	{
	}

	public virtual void Callback(Collision2D col)
	{
		
	}

	public virtual void Setup(TileMapElement element, TileMapGround ground = null)
	{

	}
	#endregion

}
