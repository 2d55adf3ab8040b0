using System;
using UnityEngine;

/// <summary>
/// A sound set on an object in the editor: the sound asset's path (an AudioManager item) and
/// whether it plays at all.
/// </summary>
[Serializable]
public class SoundEntry
{
    public bool Enabled;

    /// <summary>
    /// The sound asset's path, as AudioItem.Name.
    /// </summary>
    public string Name;

    public AudioItem Item
    {
        get { return string.IsNullOrEmpty(Name) ? null : AudioManager.GetItem(Name); }
    }

    /// <summary>
    /// Seconds (0 when there is no sound or its length is not known).
    /// </summary>
    public float Length
    {
        get { return Item == null ? 0f : Item.Length; }
    }

    /// <summary>
    /// Plays the sound at the transform (or unplaced for null); a disabled entry plays nothing and
    /// gives null.
    /// </summary>
    public AudioSourceComp Play(Transform at)
    {
        if (!Enabled || Item == null)
            return null;
        return AudioManager.PlaySound(this, at);
    }

    /// <summary>
    /// Plays the sound over the music, which is turned down to half as for the game's voice-overs;
    /// a disabled entry plays nothing and gives null.
    /// </summary>
    public AudioSourceComp PlayOverlay()
    {
        if (!Enabled || Item == null)
            return null;
        return Item.PlayOverLay(0.5f);
    }
}
