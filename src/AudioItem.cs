using UnityEngine;

/// <summary>
/// One sound asset of the game (AudioManager has one per asset): its clips, numbered variants of
/// one sound, loaded on first use, and the ways to play them. Each Play gives the AudioSourceComp
/// that plays it.
/// </summary>
public class AudioItem
{
    /// <summary>
    /// The asset's path, e.g. "Assets/Sounds/SoundSFX/Pickup/SFX_Pickup_General.wav"; SoundEntry
    /// names an item by it.
    /// </summary>
    public readonly string Name;

    /// <summary>
    /// Music follows the music switch, everything else the sound switch.
    /// </summary>
    public readonly bool IsMusic;

    public readonly bool Loop;

    /// <summary>
    /// Auto plays as 3D when the sound is played at a transform and as 2D otherwise.
    /// </summary>
    public AudioPan Pan;

    /// <summary>
    /// The asset bundle that carries the clips (set when bundles are built).
    /// </summary>
    public int BundleID;

    private readonly string[] clipPaths;
    private readonly AudioClip[] clips;

    /// <summary>
    /// clipPaths are the Resources paths of the variants, the first one being the asset itself.
    /// </summary>
    public AudioItem(string name, bool isMusic, bool loop, params string[] clipPaths)
    {
        Name = name;
        IsMusic = isMusic;
        Loop = loop;
        this.clipPaths = clipPaths;
        clips = new AudioClip[clipPaths.Length];
        AudioManager.Register(this);
    }

    public int ClipCount
    {
        get { return clipPaths.Length; }
    }

    /// <summary>
    /// The length in seconds of the first clip (0 when not known).
    /// </summary>
    public float Length
    {
        get { return GetClip(0).length; }
    }

    public AudioClip GetClip(int index)
    {
        // Variant indexes wrap, so an index past the last variant plays an existing one.
        index %= clipPaths.Length;
        if (clips[index] == null)
        {
            clips[index] = Resources.Load<AudioClip>(clipPaths[index]);
        }
        return clips[index];
    }

    public void PreLoad()
    {
        for (int i = 0; i < clipPaths.Length; i++)
        {
            GetClip(i);
        }
    }

    public void PreLoad(int index)
    {
        GetClip(index);
    }

    /// <summary>
    /// Forgets the loaded clips; the next play loads them again.
    /// </summary>
    public void ClearCache()
    {
        for (int i = 0; i < clips.Length; i++)
        {
            clips[i] = null;
        }
    }

    /// <summary>
    /// Plays a random variant.
    /// </summary>
    public AudioSourceComp Play()
    {
        return Play(null);
    }

    public AudioSourceComp Play(Transform at)
    {
        return PlayAt(Random.Range(0, clipPaths.Length), at);
    }

    public AudioSourceComp PlayAt(int index)
    {
        return PlayAt(index, null);
    }

    /// <summary>
    /// Plays the variant at index; with a transform the sound follows it.
    /// </summary>
    public AudioSourceComp PlayAt(int index, Transform at)
    {
        return AudioManager.CreateSource(this, index, at);
    }

    public AudioSourceComp PlayWithVolume(float volume)
    {
        AudioSourceComp comp = Play();
        comp.volume = volume;
        return comp;
    }

    /// <summary>
    /// Plays the sound over the music: the music is turned down to musicVolume of its volume
    /// until the sound ends.
    /// </summary>
    public AudioSourceComp PlayOverLay(float musicVolume)
    {
        AudioSourceComp comp = Play();
        AudioManager.AddOverlay(comp, musicVolume);
        return comp;
    }

    /// <summary>
    /// Plays the first variant from the given second on, or moves the playing sound there.
    /// </summary>
    public AudioSourceComp Sync(float time)
    {
        AudioSourceComp comp = AudioManager.FindPlaying(this);
        if (comp == null)
        {
            comp = PlayAt(0);
        }
        comp.time = time;
        return comp;
    }

    public bool IsPlaying()
    {
        return AudioManager.FindPlaying(this) != null;
    }

    /// <summary>
    /// Stops every sound of this item.
    /// </summary>
    public void Stop()
    {
        AudioManager.StopItem(this, null, true);
    }

    /// <summary>
    /// Stops the sounds of this item that follow the transform.
    /// </summary>
    public void Stop(Transform at)
    {
        AudioManager.StopItem(this, at, false);
    }
}
