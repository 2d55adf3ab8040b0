using UnityEngine;

/// <summary>
/// On a part of the horse's ragdoll. The knight enables it when the ragdoll comes loose on his death
/// and disables it when the parts are put back; while enabled, a hard knock on the part plays the
/// impact sound, at most once per MinInterval seconds.
/// </summary>
public class PlayerRagdollComponent : MonoBehaviour
{
    public float MinImpactSpeed = 5f;
    public float MinInterval = 0.3f;

    private float lastImpactTime = float.MinValue;

    public void OnCollisionEnter2D(Collision2D col)
    {
        // Collision messages reach disabled scripts too.
        if (!enabled)
        {
            return;
        }

        if (col.relativeVelocity.magnitude < MinImpactSpeed || Time.time < lastImpactTime + MinInterval)
        {
            return;
        }

        lastImpactTime = Time.time;
        AudioManager.Assets_Sounds_SoundSFX_Impact_Animal_SFX_Impact_Animal_01_wav.Play(transform);
    }
}
