using UnityEngine;

/// <summary>
/// The in-game controls with the effects of extras given by a skill: a burst over the hearts for a
/// life, over the coin counter for coins, and a small or a large one for tokens. InstanceOGG is the
/// controls' singleton seen as this class.
/// </summary>
public class OGGControllGUI : ControllGUI
{
    public ParticleSystem LifeEffect;
    public ParticleSystem CoinEffect;
    public ParticleSystem TokenEffect;
    public ParticleSystem BigTokenEffect;

    public static OGGControllGUI InstanceOGG
    {
        get { return (OGGControllGUI)Instance; }
    }

    public void CollectEffectForLife()
    {
        LifeEffect.Play();
        AudioManager.Assets_Sounds_SoundSFX_Pickup_SFX_Pickup_General_wav.Play();
    }

    public void CollectEffectOnCoin()
    {
        CoinEffect.Play();
        IngameCoinsGUI.Instance.IconPop();
    }

    public void CollectEffectOnToken(bool big)
    {
        (big ? BigTokenEffect : TokenEffect).Play();
        AudioManager.Assets_Sounds_SoundSFX_Pickup_SFX_Pickup_General_wav.Play();
    }
}
