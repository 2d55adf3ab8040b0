/*
 * Perspective-camera math linking vertical field of view in degrees, distance and frustum height
 * through tan(fov/2); the WithTangent variants take that tangent already computed, so the Tan call
 * is skipped.
 */
using UnityEngine;

public static class CameraExtension {
    /// <summary>
    /// Reads Camera.main, which is null when no camera is tagged MainCamera.
    /// </summary>
    public static float GetCurrentTangent()
    {
        return Mathf.Tan(Camera.main.fieldOfView * 0.5f * Mathf.Deg2Rad);
    }
    public static float GetCurrentTangent(float fieldOfView)
    {
        return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
    }

    public static float GetFrustumHeight(float distance, float fieldOfView)
    {
        // Example: fov 90 gives tan 45° = 1, so at distance 10 the visible height is 20.
        return 2.0f * distance * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
    }

    public static float GetFrustumHeightWithTangent(float distance, float tangent) {
        return 2.0f * distance * tangent;
    }

    public static float GetDistanceFromFrustumHeight(float frustumHeight, float fieldOfView) {
        return frustumHeight * 0.5f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
    }

    public static float GetDistanceFromFrustumHeightWithTangent(float frustumHeight, float tangent) {
        return frustumHeight * 0.5f / tangent;
    }

    public static float GetFieldOfView(float distance, float frustumHeight)
    {
        // Inverse of GetFrustumHeight: height 20 at distance 10 gives 2·atan(1) = 90 degrees.
        return 2.0f * Mathf.Atan(frustumHeight * 0.5f / distance) * Mathf.Rad2Deg;
    }

    public static float GetFrustumWidthFromHeight(float frustumHeight, float aspect) {
        // Width scales by aspect (width over height), e.g. height 20 at 16:9 gives about 35.6.
        return frustumHeight * aspect;
    }
}
