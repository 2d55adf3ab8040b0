/*
 * Ties a pooled tile-map object to a Rope2D. Initialize subscribes four handlers to the pooled
 * object's events, takes a free rope at the root offset, stores the anchor, ensures both joints
 * and zeroes motion before Rope.Reset, which reads HangingObject and the anchor fields. Show and
 * hide toggle the rope's GameObject, visibility starts its simulation, and freeing hands it back
 * to the pool.
 */
using UnityEngine;
using RalroRo.Extensions;

public class Rope2DObject : RalroRoBehaviour
{
	public Rope2D Rope;
	public Vector3 AnchorLocal;
	public Vector3 AnchorWorldPosition;
	public HingeJoint2D HingeJoint;
	public DistanceJoint2D DistanceJoint;

	public void Initialize(TileMapElement element, TileMapPoolBehaviourBase tmpObject, SerializedRope rope)
	{
		tmpObject.SubscribeEvent("OnBecameVisible", new RalroRoEvent{Receiver = this, ReceiverMethod = "OnBecameVisible"});
		tmpObject.SubscribeEvent("ShowObject", new RalroRoEvent{Receiver = this, ReceiverMethod = "OnShowObject"});
		tmpObject.SubscribeEvent("HideObject", new RalroRoEvent{Receiver = this, ReceiverMethod = "OnHideObject"});
		tmpObject.SubscribeEvent("OnFree", new RalroRoEvent{Receiver = this, ReceiverMethod = "OnFree"});

		Rope = Rope2D.GetRope(transform.position + rope.Root);
		Rope.HangingObject = this;
		AnchorLocal = rope.Anchor;
		AnchorWorldPosition = transform.position + rope.Anchor;
		HingeJoint = this.gameObject.CastOrGetOrAddComponent<HingeJoint2D>();
		DistanceJoint = this.gameObject.CastOrGetOrAddComponent<DistanceJoint2D>();
		DistanceJoint.enabled = true;
		HingeJoint.enabled = true;
		cachedRigidbody2D.velocity = Vector2.zero;
		cachedRigidbody2D.angularVelocity = 0f;
		// Reset must come last, after HangingObject, the anchors and the joints are set.
		Rope.Reset();
	}

	[RegisterInvokableMethod]
	public void OnHideObject()
	{
		if (Rope)
		{
			Rope.gameObject.SetActive(false);
		}
	}

	[RegisterInvokableMethod]
	public void OnShowObject()
	{
		if (Rope)
		{
			Rope.gameObject.SetActive(true);
			HingeJoint.enabled = false;
			DistanceJoint.enabled = false;
			HingeJoint.enabled = true;
			DistanceJoint.enabled = true;
		}
	}

	[RegisterInvokableMethod]
	public void OnBecameVisible()
	{
		Rope.ActivateColliders(true);
		Rope.enabled = true;
	}

	[RegisterInvokableMethod]
	public void OnFree()
	{
		// Marks the rope free for GetRope but leaves its GameObject active.
		Rope.InUse = false;
		Rope.ActivateColliders(false);
		Rope.enabled = false;
		DistanceJoint.enabled = false;
		DistanceJoint.connectedBody = null;
	}

	public void ResetVelocity()
	{
		cachedRigidbody2D.velocity = Vector2.zero;
		cachedRigidbody2D.angularVelocity = 0f;
	}
}
