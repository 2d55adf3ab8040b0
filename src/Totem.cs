/*
 * Pooled checkpoint that records the checkpoint and copies the current kill count into the saved
 * count on its first trigger entry, playing a voice line only the first time "first_checkpoint" is
 * recorded. SetActive switches its particles, water renderer and Update loop together; becoming
 * visible turns them on and restarts the water fade-in, while a reset turns them off unless the
 * totem already lies left of the player.
 */
using System;
using UnityEngine;
using RalroRo;

public class Totem : TileMapPoolBehaviourBase
{
    /// <summary>
    /// Set on first trigger entry so later entries do nothing; only the reset branch that
    /// deactivates the totem clears it.
    /// </summary>
    bool isActive;

    public MeshRenderer Water;
    Vector2 wateroffset;
    float WaterAlpha;

    ParticleSystem[] particleSystems;
    public ParticleSystem[] ParticleSystems
    {
        get
        {
            // Children are searched once on first access, then the array is reused.
            if (particleSystems == null)
            {
                particleSystems = GetComponentsInChildren<ParticleSystem>();
            }
            return particleSystems;
        }
    }

    public void OnTriggerEnter2D(Collider2D col)
    {
        if (isActive)
            return;

        GameControl.CurrentMap.Activator.CheckPoint(transform.position, Player.PlayerCategory);
        isActive = true;

        Debug.Log("Totem Reached! Saving kill Count: " + GameControl.CurrentEnemiesKilled + " / " + GameControl.CurrentEnemiesKilledSaved);
        GameControl.CurrentEnemiesKilledSaved = GameControl.CurrentEnemiesKilled;
        
        if (!BrisabexData.Instance.CustomInteractions.Contains("first_checkpoint"))
        {
            AudioManager.Assets_Sounds_VoiceOver_Wizard_Glitterwing_checkpoint_fountain_wav.PlayOverLay(0.5f);
            BrisabexData.Instance.CustomInteractions.Add("first_checkpoint"); 
        }
    }

    void SetActive(bool active)
    {
        foreach (ParticleSystem particleSystem in ParticleSystems)
        {
            particleSystem.enableEmission = active;
        }
        Water.gameObject.SetActive(active);
        // Disabling the component also stops Update, freezing the water scroll and fade.
        enabled = active;
    }

    void Update()
    {
        wateroffset += new Vector2(0, Time.deltaTime);
        Water.material.SetTextureOffset("_MainTex", wateroffset);

        // Fades the water in over about one second: alpha grows by elapsed seconds until it is no
        // longer below 1.
        if (WaterAlpha < 1)
        {
            WaterAlpha += Time.deltaTime;
            Water.material.color = Color.white.SetAlpha(WaterAlpha);
        }
    }

    public override void RalroRoReset(TileMapElement element, TileMapGround ground = null)
    {
        base.RalroRoReset(element, ground);

        // A totem already behind the player is shown at once; isActive keeps its value on this
        // path.
        if (cachedTransform.position.x < Player.Instance.cachedTransform.position.x)
        {
            RalroRoOnBecameVisible();
        }
        else
        {
            SetActive(false);
            isActive = false;
        }
    }

    public override void RalroRoOnBecameVisible()
    {
        base.RalroRoOnBecameVisible();
        SetActive(true);

        WaterAlpha = 0;

        AudioManager.Assets_Sounds_SoundSFX_Enviroment_Totem_SFX_Enviro_Fountain_LP_wav.Play(cachedTransform);
    }

    public override void RalroRoOnBecameInvisible()
    {
        base.RalroRoOnBecameInvisible();
        AudioManager.Assets_Sounds_SoundSFX_Enviroment_Totem_SFX_Enviro_Fountain_LP_wav.Stop(cachedTransform);
    }
}
