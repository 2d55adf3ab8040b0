/*
 * Enemy that either hides or throws a pooled object. Reset spawns the throwing prefab under
 * HandPosition with physics and its enemy script off. When visible, it hides if underGrounded.
 * Otherwise, if Throwing, it starts the throw animation while a coroutine holds the object in
 * place. Throw releases the object with ThrowForce.x as its jump force and records the hand point
 * on it.
 */
using System.Collections;
using UnityEngine;

public class Hand : BaseEnemy
{
    /// <summary>
    /// The cast requires the attached animation controller to be a ThrowingEnemyAnimation.
    /// </summary>
    public ThrowingEnemyAnimation AnimationController { get { return (ThrowingEnemyAnimation)base.AnimationController; } }

    Collider2D topCollider;

    public GameObject ThrowingPrefab;

    GameObject ThrowingObject;

    public GameObject HandPosition;

    public Vector2 ThrowForce;

	public bool underGrounded;

	public bool Throwing;
	bool throwed;

	public override void Precache ()
	{
		base.Precache ();

		if(ThrowingPrefab)
		{
			TileMapPool.PreloadElement(ThrowingPrefab, 1);
		}
	}

	void StartThrow()
	{
		AnimationController.Throw();
		StartCoroutine(StabilizeObject());
	}

	IEnumerator StabilizeObject()
	{
		// Runs each frame until Throw sets throwed, zeroing the held object's rotation and local
		// position and keeping its enemy script disabled.
		while(!throwed)
        {
            ThrowingObject.transform.rotation = Quaternion.identity;
            ThrowingObject.GetComponent<BaseEnemy>().enabled = false;
            ThrowingObject.transform.localPosition = Vector3.zero;
            yield return null;
        }
	}

	public void Throw()
	{
		throwed = true;
		if(ThrowingObject != null)
		{
			ThrowingObject.GetComponent<Rigidbody2D>().isKinematic = false;
			ThrowingObject.transform.parent = null;
			PumpkinJumping obj = ThrowingObject.GetComponent<PumpkinJumping>();
			// The thrown object must carry a PumpkinJumping component, because its movement
			// controller is used here.
			obj.MovementController.JumpMovementForce = ThrowForce.x;
			obj.EnableMovementController();
			ThrowingObject.GetComponent<BaseEnemy>().enabled = true;
			if(obj)
            {
                // The stored hand point lies halfway between this enemy and HandPosition.
                obj.ParentHandPosition = Vector3.Lerp(cachedTransform.position, HandPosition.transform.position, 0.5f);
                obj.ParentHand = this;
            }
		}
	}

	public override void RalroRoOnBecameVisible ()
    {
		base.RalroRoOnBecameVisible();
		// underGrounded takes priority over Throwing.
		if(this.underGrounded)
        {
            AnimationController.Hide();
        }
		else if(this.Throwing)
        {
            StartThrow();
        }
    }    

	public override void RalroRoReset (TileMapElement element, TileMapGround ground = null)
	{
		base.RalroRoReset (element, ground);
        // Cleared on each reset so StabilizeObject holds the newly spawned object.
        throwed = false;
        if (Throwing)
        {
            ThrowingObject = TileMapPool.InstantiateElement(ThrowingPrefab, HandPosition.transform.position, Vector3.zero).Object;
            ThrowingObject.transform.parent = HandPosition.transform;
            ThrowingObject.GetComponent<Rigidbody2D>().isKinematic = true;
            ThrowingObject.GetComponent<BaseEnemy>().enabled = false;
            ThrowingObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        }
    }
}
