/*
 * Describes one skill's parameters: an action string from the constants below, activation flags,
 * glove, radius, category and a charge count. At runtime CopyParameters binds the owning item and
 * fills the current charges. Each later change of charges refreshes the skill UI and plays a sound
 * when charges fall, and Usage reports the charges left as a fraction.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SkillProperty {   
    /// <summary>
    /// Collects the action constants for selection; GloveLevel is not among them. Using the consts
    /// above their declaration works because they are compile-time values.
    /// </summary>
    public static List<string> Actions = new List<string>() {
        Action_Kills,
        Action_KillsVisible,
        Action_Protects,
        Action_TurnsToGold,
        Action_TurnsToGhost,
        Action_SlowsGameplay,
        Action_CoinMagnet,
        Action_AntiCoinMagnet,
        Action_DoubleJump,
        Action_DoubleAttack,
        Action_DoubleCoin,
        Action_GivesLife,
        Action_ShakesCamera,
        Action_Invincibility,
        Action_ChangesControl,
        Action_ChangesGameSpeed,
        Action_Shows,
        Action_IncreasesDurability,
        Action_MakesPenetrable,
        Item_Modifier_ExtraSocket,
        Action_InfiniteHearts,
        Action_ExtraLife,
        Action_ExplosiveBarrel,
        Action_Random,
        Action_RevealsTreasure,
        Action_RefreshCharge,
        Action_TantrumMad,
        Action_GivesCoin,
        Action_GivesToken,
        Action_ChargeDuration,
        Action_RechargeSpeed
    };


    public string Name;
    public int Level = 0;

    /// <summary>
    /// Each value is its own bit, so activations combine; None is 1, so a zero value has no name.
    /// </summary>
    [System.Flags]
    public enum ActivationEnum {
        None = 1,
        Passive = 2,
        PlayerOnLand = 4,
        PlayerOnJump = 8,
        OnActivation = 16
    }

    public ActivationEnum Activation;

    /// <summary>
    /// Holds one of the action constants; Crafter tests it against Item_Modifier_ExtraSocket.
    /// </summary>
    public string Action;

    public int Category = 0;

    public GloveType Glove;

    public float Radius = 0;

    public int Consumable = 0;
    int m_CurrentConsumable;
    internal int CurrentConsumable {
        get {
            return m_CurrentConsumable;
        }
        set {
            // Refreshes the UI on every set, even when the value is unchanged, and plays the sound
            // only on a decrease: 3 to 2 plays, 2 to 3 is silent.
            int old = m_CurrentConsumable;
            m_CurrentConsumable = value;
            Equipment.Instance.UpdateSkillUI(Name);

            if(old > m_CurrentConsumable) {
                AudioManager.Assets_Sounds_SoundSFX_Pickup_SFX_Pickup_Ghost_wav.Play();
            }
        }
    }

    internal float Usage {
        get {
            // Float division: 2 of 4 charges gives 0.5, and a Consumable of 0 gives NaN or
            // Infinity rather than throwing.
            return (float)m_CurrentConsumable / (float)Consumable;
        }
    }

    public int[] Levels = new int[] { 1, 2, 3 };

    /// <summary>
    /// Excluded from serialization and set at runtime by CopyParameters.
    /// </summary>
    [System.NonSerialized]
    public Shop.Item ItemReference = null;

    // actions
    public const string Action_Kills = "Kills";
    public const string Action_KillsVisible = "KillsVisible";
    public const string Action_Protects = "Protects";
    public const string Action_TurnsToGold = "TurnsToGold";
    public const string Action_TurnsToGhost = "TurnsToGhost";
    public const string Action_MakesPenetrable = "MakesPenetrable";
    public const string Action_SlowsGameplay = "SlowsGameplay";
    public const string Action_CoinMagnet = "CoinMagnet";
    public const string Action_AntiCoinMagnet = "AntiCoinMagnet";
    public const string Action_DoubleJump = "DoubleJump";
    public const string Action_DoubleAttack = "DoubleAttack";
    public const string Action_DoubleCoin = "DoubleCoin";
    public const string Action_GivesLife = "GivesLife";
    public const string Action_ShakesCamera = "ShakesCamera";
    public const string Action_Invincibility = "Invincibility";
    public const string Action_ChangesControl = "ChangesControl";
    public const string Action_ChangesGameSpeed = "ChangesGameSpeed";
    public const string Action_Shows = "Shows";
    public const string Action_IncreasesDurability = "IncreasesDurability";
    public const string Item_Modifier_ExtraSocket = "ExtraSocket";
    public const string GloveLevel = "Glove";
    public const string Action_InfiniteHearts = "InfiniteHearts";
    public const string Action_ExtraLife = "ExtraLife";
    public const string Action_ExplosiveBarrel = "ExplosiveBarrel";
    public const string Action_Random = "Random";
    public const string Action_RevealsTreasure = "RevealsTreasure";
    public const string Action_RefreshCharge = "RefreshCharge";
    public const string Action_TantrumMad = "TantrumMad";
    public const string Action_GivesCoin = "GivesCoin";
    public const string Action_GivesToken = "GivesToken";
    public const string Action_ChargeDuration = "ChargeDuration";
    public const string Action_RechargeSpeed = "RechargeSpeed";
   

    public override string ToString() {
        // Pipe-separated dump of the main fields, in declaration order.
        return string.Format("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}",
            Name,
            Level,
            Activation,
            Action,
            Category,
            Glove,
            Radius,
            Consumable);
    }

    public SkillProperty CopyParameters(Shop.Item item) {
        ItemReference = item;
        // Writes the field directly, bypassing the setter, so there is no UI refresh or sound; it
        // modifies and returns this instance rather than a copy.
        m_CurrentConsumable = Consumable;
        return this;
    }
}
