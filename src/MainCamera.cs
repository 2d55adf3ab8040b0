/*
 * Makes a side-view camera follow the player's head node, easing its x, y and depth each frame.
 * Update takes its target from a focused transform, from the live player through
 * CalculatePlayerOffset, or from the spot where the player died. It then damps toward that target
 * and writes the view's left and right edges into static fields. CameraMode sets a viewport
 * anchor; Focus saves the mode and CancelFocus restores it. The level-start and player-death
 * handlers subscribed in RalroRoAwake reset this state, and static helpers map viewport corners to
 * world points at a depth.
 */
using System.Collections.Generic;
using RalroRo.Extensions;
using UnityEngine;

public class MainCamera : RalroRoSingleton<MainCamera>
{
	public LayerMask GroundCheck;
	public float defaultfrustrumWidth = 40f;

	public float defaultfrustrumHeight = 10f;

	private float? maxTopPosY;

	private float? minTopPosY;

	private float? minBottomPosY;

	private float minHeight;
	private float? tangent;
	private float currentfrustrumHeight;

	private float targetfrustrumWidth;
	private float targetfrustrumHeight;
	private float targetY;
	private float targetZ;
	private List<Vector2> TopRaycastHits = new List<Vector2>();
	private List<Vector2> BottomRaycastHits = new List<Vector2>();

	public static Vector3 CameraLeftCorner;
	public static Vector3 CameraRightCorner;
	private float zoomScalar = 1f;
	private float playerDiff;
	private Vector3 viewPortDelta;
	private Transform FocusTransform;
	private Vector3 FocusTransformOffset;
	private Vector3 PlayerCalculatedPosition;
	private Vector3 deathPosition;
	private Raycast2DHelper.Raycast2DInfo lastRayHit;
	/// <summary>
	/// Tangent of half the vertical field of view, computed on first read and then cached. Frustum
	/// height at distance d is 2·d·tan, so a 60° view gives about 0.577.
	/// </summary>
	private float Tangent
	{
		get
		{
			if (!tangent.HasValue)
			{
				tangent = Mathf.Tan(GetComponent<Camera>().fieldOfView * 0.5f * Mathf.Deg2Rad);
			}
			return tangent.Value;
		}
	}

	/// <summary>
	/// Distance is -cachedPosition.z, so z = -55 with the 60° view above gives a height of about
	/// 63.5, and a width of about 112.9 at a 16:9 aspect. It also stores that height in
	/// currentfrustrumHeight as a side effect.
	/// </summary>
	private float currentfrustrumWidth
	{
		get
		{
			currentfrustrumHeight = Tangent * -cachedPosition.z * 2f;
			return currentfrustrumHeight * GetComponent<Camera>().aspect;
		}
	}

	private Vector3 TargetPos;
	private Vector3 cachedPosition;
	public static bool fullRect;
	private float velocityY;
	private float velocityX;
	private float velocityZ;
	private static float m_smoothTime;
	private static float m_targetSmoothTime;
	private static CameraModeEnum prev_cameraMode;
	private static CameraModeEnum m_cameraMode;
	/// <summary>
	/// Each read eases m_smoothTime toward the target by a Time.deltaTime fraction, while a write
	/// changes only the target. Callers that also assign m_smoothTime directly snap the current
	/// value as well.
	/// </summary>
	public static float smoothTime
	{
		private get
		{
			m_smoothTime = Mathf.Lerp(m_smoothTime, m_targetSmoothTime, Time.deltaTime);
			return m_smoothTime;
		}
		set
		{
			m_targetSmoothTime = value;
		}
	}

	/// <summary>
	/// The anchor is the viewport point that Update moves onto the target. Left puts the target 95%
	/// across the view, Middle 60%. Update overwrites z every frame, and vertical motion follows
	/// targetY, so only x and z of the anchor move the camera.
	/// </summary>
	public static CameraModeEnum CameraMode
	{
		set
		{
			switch (value)
			{
				case CameraModeEnum.Left:
					RalroRoSingleton<MainCamera>.Instance.viewPortDelta = new Vector3(0.95f, 0.7f);
					break;
				case CameraModeEnum.Middle:
					RalroRoSingleton<MainCamera>.Instance.viewPortDelta = new Vector3(0.6f, 0.7f);
					break;
				case CameraModeEnum.Hugo:
					RalroRoSingleton<MainCamera>.Instance.viewPortDelta = new Vector3(0.7f,0.7f);
					break;
				case CameraModeEnum.Fly:
					RalroRoSingleton<MainCamera>.Instance.viewPortDelta = new Vector3(0.95f, 0.5f);
					break;
			}
			// Stored so that Focus can save it in prev_cameraMode for CancelFocus to restore.
			m_cameraMode = value;
		}
	}

	public override void RalroRoAwake()
	{
		GetComponent<Camera>().transparencySortMode = TransparencySortMode.Perspective;
		RalroRoSingleton<GameControl>.Instance.LevelStart += OnLevelStarted;
		RalroRoSingleton<Player>.Instance.OnPlayerDie += OnPlayerDie;
	}

	/// <summary>
	/// CancelFocus restores the saved mode, so Left is set after it to force the level's starting
	/// mode.
	/// </summary>
	private void OnLevelStarted()
	{
		CancelFocus();
		Setposition(cachedTransform.position);
		CameraMode = CameraModeEnum.Left;
		smoothTime = 15;
		zoomScalar = 1f;
	}

	private void OnPlayerDie()
	{
		CancelFocus();
		m_smoothTime = 50f;
		smoothTime = 50f;
		CameraMode = CameraModeEnum.Middle;
		// Update's dead branch clamps the view against this point.
		deathPosition = RalroRoSingleton<Player>.Instance.KnightHeadNode.position;

	}

	/// <summary>
	/// Focus runs after the smoothing assignments and sets the damping target to 0. Setposition
	/// snaps the view, and the z of -30 then starts the camera near and lets it ease back out.
	/// </summary>
	public void CenterPlayer()
	{
		CancelFocus();
		m_smoothTime = 50f;
		smoothTime = 50f;
		CalculatePlayerOffset();
		Focus(RalroRoSingleton<Player>.Instance.KnightHeadNode, 0.5f);
		CameraMode = CameraModeEnum.Middle;
		Setposition(RalroRoSingleton<Player>.Instance.KnightHeadNode.position);
		cachedPosition.z = -30f;
		zoomScalar = 0.75f;
	}
	
	public static void TileMapEventCenterPlayer(bool center)
	{
		if(center)
		{
			CameraMode = CameraModeEnum.Middle;
		}
		else
		{
			CameraMode = CameraModeEnum.Left;
		}
		m_smoothTime = 50f;
	}

	/// <summary>
	/// Moves the view instantly but keeps its current depth. TargetPos is set too, so the next
	/// Update starts with no offset.
	/// </summary>
	public static void Setposition(Vector3 pos)
	{
		Instance.cachedPosition = pos.SetZ(Instance.cachedTransform.position.z);
		Instance.TargetPos = Instance.cachedPosition;
		Instance.cachedTransform.position = Instance.cachedPosition;
		Instance.TopRaycastHits.Clear();
		Instance.BottomRaycastHits.Clear();
	}

	private void Update()
	{
		bool Checktop = true;
		// Focus takes priority over following the player, and it also turns off the left-edge
		// clamp below.
		if (FocusTransform)
		{
			TargetPos = FocusTransform.position + FocusTransformOffset;
			targetY = TargetPos.y;
			targetZ = -55f;
			Checktop = false;
		}
		else if (Player.isAlive)
		{
			CalculatePlayerOffset();
			TargetPos = RalroRoSingleton<Player>.Instance.KnightHeadNode.position;
		}
		else
		{
			// Aims 3 units above the head. Vertically the view stays no higher than the death
			// point and no lower than belowY; since the Max runs last, belowY wins when the two
			// conflict. Horizontally the view stays within 20 units to the right of the death
			// point.
			TargetPos = RalroRoSingleton<Player>.Instance.KnightHeadNode.position.AddY(3);
			targetY = TargetPos.y;
			targetZ = -55f;

			// Casts down from 100 units above the target over 200 units so the ground is found whether
			// above or below.
			var hit = Raycast2DHelper.RaycastPriority(TargetPos.Add(0f, 100), Vector2Extension.down, Vector2.up, 200, GroundCheck, true);
			// Half the frustum height at the current depth.
			float height = -cachedPosition.z * Tangent;
			float belowY = hit.Hit.point.y - 2f + height / 1.25f;
			float aboveY = deathPosition.y;

			targetY = Mathf.Min(targetY, aboveY);
			targetY = Mathf.Max(targetY, belowY);
			
			TargetPos.x = Mathf.Max(deathPosition.x, TargetPos.x);
			TargetPos.x = Mathf.Min(deathPosition.x + 20, TargetPos.x);
		}

		// The vertical damp uses twice this time, so y settles more slowly than x and z.
		float time = smoothTime * Time.fixedDeltaTime / GameManager.pausedTimeScale;
		// zoomScalar scales the depth, so 0.5 halves the distance and brings the view closer.
		viewPortDelta.z = realTargetZ * zoomScalar;
		Vector3 dis = TargetPos - GetComponent<Camera>().ViewportToWorldPoint(viewPortDelta);
		Vector3 velocityVector3 = cachedPosition + dis;
		var framewidth = currentfrustrumWidth;

		if (Checktop)
		{
			// Caps the camera centre at target + width/2 − 3, so the view's left edge stays at
			// least 3 units left of the target.
			velocityVector3.x = Mathf.Min(velocityVector3.x, TargetPos.x + framewidth / 2 - 3);
		}

		cachedPosition.x = Mathf.SmoothDamp(cachedPosition.x, velocityVector3.x, ref velocityX, time);
		cachedPosition.y = Mathf.SmoothDamp(cachedPosition.y, targetY, ref velocityY, time * 2);
		cachedPosition.z = Mathf.SmoothDamp(cachedPosition.z, viewPortDelta.z, ref velocityZ, time);

		cachedTransform.localPosition = cachedPosition;
		CameraLeftCorner.x = cachedPosition.x - framewidth / 2;
		CameraRightCorner.x = cachedPosition.x + framewidth / 2;
	}

	/// <summary>
	/// Scales depth so a 16:9 screen keeps targetZ unchanged. At 4:3 the depth is -55 × 1.777777 /
	/// 1.333 ≈ -73.3, which pulls back to keep the visible width.
	/// </summary>
	float realTargetZ
	{
		get
		{
			float _targetZ = targetZ * 1.777777f;
			return _targetZ / GetComponent<Camera>().aspect;
		}
	}

	private void CalculatePlayerOffset()
	{
		Vector3 playerPos = RalroRoSingleton<Player>.Instance.KnightHeadNode.transform.position;
		// Samples the ground 20 units ahead of the player so the view anticipates terrain, casting
		// down from 100 units above him.
		var hit = Raycast2DHelper.RaycastPriority(playerPos.Add(20f, 100), Vector2Extension.down, Vector2.up, 200, GroundCheck, true);
		Debug.DrawLine(hit.Hit.point.SetZ(-1), playerPos.Add(20f, 100), Color.red);

		// With no hit, playerDiff and targetY keep their previous values.
		if (hit.DidHit)
		{
			playerDiff = playerPos.y - hit.Hit.point.y;
			// Puts the vertical target halfway between the head and the ground sampled ahead.
			targetY = playerPos.y - playerDiff/2;
		}

		if (Player.PlayerCategory == CategoryType.Player_Pegasus)
		{

			float height = -cachedPosition.z * Tangent;
			// Limits the view centre so the top edge reaches 3 units past the map's flying ceiling
			// and the bottom edge sits 2 units below the sampled ground.
			float aboveY = GameControl.CurrentMap.MaxFlyY + 3.0f - height;
			float belowY = hit.Hit.point.y - 2f + height / 2f;
			
			targetY += 3.88f;
			
			targetY = Mathf.Min(targetY, aboveY);
			targetY = Mathf.Max(targetY, belowY);
			
			// Zooms out as the player rises above the ground: a playerDiff of 10 eases toward -70.
			targetZ = Mathf.Lerp(targetZ, -55f - playerDiff * 1.5f, Time.deltaTime);
			
			// maxZ is the depth at which the allowed vertical band, scaled by aspect, fills the
			// frame. The Max keeps the camera from pulling back beyond it, and the Min keeps it at
			// least 55 units away.
			var frameHeight = aboveY - belowY;
			frameHeight *= GetComponent<Camera>().aspect;
			frameHeight *= 1.777777f;
			var maxZ = -(frameHeight * 0.5f) / Tangent; 
			
			targetZ = Mathf.Max(targetZ, maxZ); // this is to allow the camera to zoom more when the frame is zoomed.
			targetZ = Mathf.Min(targetZ, -55f); 
		}
		else
		{
			targetZ = Mathf.Lerp(targetZ, -55f - playerDiff * 1.5f, Time.deltaTime);
			targetZ = Mathf.Min(targetZ, -55f); // this is to allow the camera to zoom more when the frame is zoomed.
			// Unlike the flying case, the vertical target here is not clamped.
			targetY += 3.88f;
		}
	}

	public static void Shake(float time = 1, float ampx = 0.2f, float ampy = 0.5f, float ampDuration = 0.1f)
	{
		// Shakes the parent transform: Update places the camera under it (its local position), so
		// the parent's offset moves the view and Update does not cancel it.
		RalroRoSingleton<MainCamera>.Instance.StartCoroutine(RalroRo.Extensions.TransformExtension.Shake(RalroRoSingleton<MainCamera>.Instance.cachedTransform.parent, time, ampx, ampy,ampDuration));
	}

	/// <summary>
	/// The mode in effect before focusing is saved for CancelFocus. The damping time snaps to 50
	/// and then eases toward 0, which tightens tracking of the focus.
	/// </summary>
	public static void Focus(Transform obj, float zoomScalar = 1f, Vector3 offset = default(Vector3))
	{
		prev_cameraMode = m_cameraMode;
		RalroRoSingleton<MainCamera>.Instance.FocusTransform = obj;
		RalroRoSingleton<MainCamera>.Instance.FocusTransformOffset = offset;
		RalroRoSingleton<MainCamera>.Instance.zoomScalar = zoomScalar;
		CameraMode = CameraModeEnum.Middle;
		m_smoothTime = 50f;
		smoothTime = 0f;
	}

	public void CancelFocus()
	{
		FocusTransform = null;
		RalroRoSingleton<MainCamera>.Instance.zoomScalar = 1f;
		CameraMode = prev_cameraMode;
		m_smoothTime = 50f;
		smoothTime = 15;
	}

	/// <summary>
	/// Uses the camera's own -z as the distance, giving a random point along the top edge between
	/// viewport x values from and to.
	/// </summary>
	public static Vector3 RandomAtTop(float from = 0f, float to = 1f)
	{
		Vector3Range range = new Vector3Range { Min = Camera.main.ViewportToWorldPoint(new Vector3(from, 1, -RalroRoSingleton<MainCamera>.Instance.cachedTransform.position.z)),
			Max = Camera.main.ViewportToWorldPoint(new Vector3(to, 1, -RalroRoSingleton<MainCamera>.Instance.cachedTransform.position.z)) };
		return range.GetRandom();
	}
	
	/// <summary>
	/// These helpers measure at a distance of -cameraZ + z, which is z units beyond the distance
	/// RandomAtTop uses.
	/// </summary>
	public static float WidthAtZ(float z)
	{
		Vector3 left = Camera.main.ViewportToWorldPoint(new Vector3(0f, 1f, -RalroRoSingleton<MainCamera>.Instance.cachedTransform.position.z + z));
		Vector3 right = Camera.main.ViewportToWorldPoint(new Vector3(1f, 1f, -RalroRoSingleton<MainCamera>.Instance.cachedTransform.position.z + z));
		return right.x - left.x;
	}
	
	/// <summary>
	/// Both corners share x = 1, so the result is purely vertical extent.
	/// </summary>
	public static float HeightAtZ(float z)
	{
		var left2 = Camera.main.ViewportToWorldPoint(new Vector3(1f, 0f, -RalroRoSingleton<MainCamera>.Instance.cachedTransform.position.z + z));
		var right2 = Camera.main.ViewportToWorldPoint(new Vector3(1f, 1f, -RalroRoSingleton<MainCamera>.Instance.cachedTransform.position.z + z));
		return right2.y - left2.y;
	}

	public static Vector3 RectAtZ(float z)
	{
		Vector3 left = Camera.main.ViewportToWorldPoint(new Vector3(0f, 0f, -RalroRoSingleton<MainCamera>.Instance.cachedTransform.position.z + z));
		Vector3 right = Camera.main.ViewportToWorldPoint(new Vector3(1f, 1f,  -RalroRoSingleton<MainCamera>.Instance.cachedTransform.position.z + z));
		// Packs width and height into x and y and passes z through unchanged.
		return new Vector3(right.x - left.x, right.y - left.y, z);
	}

	/// <summary>
	/// Bottom-left corner of the view.
	/// </summary>
	public static Vector3 BottomAtZ(float z)
	{
		Vector3 left = Camera.main.ViewportToWorldPoint(new Vector3(0f, 0f, -RalroRoSingleton<MainCamera>.Instance.cachedTransform.position.z + z));
		return left;
	}

	/// <summary>
	/// Top-right corner, the same point RightPositionAtZ returns.
	/// </summary>
	public static Vector3 TopAtZ(float z)
	{
		Vector3 right = Camera.main.ViewportToWorldPoint(new Vector3(1f, 1f,  -RalroRoSingleton<MainCamera>.Instance.cachedTransform.position.z + z));
		return right;
	}

	/// <summary>
	/// Top-left corner of the view.
	/// </summary>
	public static Vector3 LeftPositionAtZ(float z)
	{
		Vector3 leftPosition = Camera.main.ViewportToWorldPoint(new Vector3(0f, 1f, -RalroRoSingleton<MainCamera>.Instance.cachedTransform.position.z + z));
		return leftPosition;
	}

	public static Vector3 RightPositionAtZ(float z)
	{
		Vector3 rightPosition = Camera.main.ViewportToWorldPoint(new Vector3(1f, 1f,  -RalroRoSingleton<MainCamera>.Instance.cachedTransform.position.z + z));
		return rightPosition;
	}
	
	/// <summary>
	/// Each value selects a viewport anchor in the CameraMode setter.
	/// </summary>
	public enum CameraModeEnum
	{
		Left,
		Middle,
		Hugo,
		Fly
	}
}
