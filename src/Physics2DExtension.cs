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

    /// <summary>
    /// Pushes the body away from explosionPosition, measured from the body's position.
    /// </summary>
    public static void AddExplosionForce(this Rigidbody2D body, float explosionForce, Vector3 explosionPosition, float explosionRadius)
    {
        body.AddExplosionForce(body.transform.position, explosionForce, explosionPosition, explosionRadius);
    }

    /// <summary>
    /// Pushes the body away from explosionPosition, measured from center (e.g. the centre of the
    /// body's collider). The force falls off linearly from explosionForce at the explosion to zero
    /// at explosionRadius, and nothing is pushed beyond it; a radius of 0 pushes with the full force
    /// at any distance. A body at the explosion point itself has no direction and is not pushed.
    /// </summary>
    public static void AddExplosionForce(this Rigidbody2D body, Vector3 center, float explosionForce, Vector3 explosionPosition, float explosionRadius)
    {
        Vector2 direction = (Vector2)(center - explosionPosition);
        float distance = direction.magnitude;
        if (explosionRadius > 0f && distance > explosionRadius)
            return;
        float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
        body.AddForce(direction.normalized * explosionForce * falloff);
    }
}
