using UnityEngine;

public static class Physics2DExtension
{
    public static float GetForceForHeight(this Rigidbody2D rigidbody2D, float targetHeight)
    {
	    // Launch speed v = sqrt(2gh), ex: gravity -9.81, scale 1, height 2 gives about 6.26.
	    return Mathf.Sqrt(2f * -Physics2D.gravity.y * rigidbody2D.gravityScale * targetHeight);
    }
    public static float GetHeightByForce(this Rigidbody2D rigidbody2D, float force)
    {
	    // Inverse of the above: h = v² / 2g.
	    return (force*force) / (2f * -Physics2D.gravity.y * rigidbody2D.gravityScale);
    }	    
    
    public static float GetRigidbody2DForceForHeight(Rigidbody2D rigidbody2D, float targetHeight)
    {
	    return GetForceForHeight(rigidbody2D, targetHeight);
    }
}
