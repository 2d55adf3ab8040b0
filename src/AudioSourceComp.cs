using System;
using UnityEngine;

/// <summary>
/// One playing sound of AudioManager: the AudioSource that plays an AudioItem's clip, with fades,
/// pause and resume, and following the transform it was played at. When the sound stops, by Stop
/// or by playing out, OnStop is raised and the object is destroyed.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class AudioSourceComp : MonoBehaviour
{
    public AudioItem item;

    /// <summary>
    /// The transform the sound was played at; the sound follows it while it exists.
    /// </summary>
    public Transform Target;

    public event Action<AudioSourceComp> OnStop = delegate { };

    [SerializeField]
    private AudioSource source;

    /// <summary>
    /// The sound's own volume; music is also turned down while an overlay plays.
    /// </summary>
    [SerializeField]
    private float ownVolume = 1f;

    private float fadeFrom;
    private float fadeTo;
    private float fadeDuration;
    private float fadeTime;
    private Action onFadeEnd;
    private bool fading;

    private bool pausing;
    private float volumeBeforePause;
    private bool randomLooping;
    private bool stopped;

    public float volume
    {
        get { return ownVolume; }
        set
        {
            ownVolume = Mathf.Clamp01(value);
            ApplyVolume();
        }
    }

    public float pitch
    {
        get { return source.pitch; }
        set { source.pitch = value; }
    }

    /// <summary>
    /// 0 plays as 2D, 1 as 3D.
    /// </summary>
    public float panLevel
    {
        get { return source.spatialBlend; }
        set { source.spatialBlend = value; }
    }

    public bool loop
    {
        get { return source.loop; }
        set { source.loop = value; }
    }

    public float time
    {
        get { return source.time; }
        set { source.time = value; }
    }

    public bool mute
    {
        get { return source.mute; }
        set { source.mute = value; }
    }

    public bool isPlaying
    {
        get { return !stopped && source && source.isPlaying; }
    }

    public AudioSource Source
    {
        get { return source; }
    }

    /// <summary>
    /// Sets the sound up to play the clip (AudioManager calls it on a new object).
    /// </summary>
    public void Init(AudioItem audioItem, AudioClip clip, Transform at)
    {
        item = audioItem;
        Target = at;
        source = GetComponent<AudioSource>();
        source.clip = clip;
        source.loop = audioItem.Loop;
        bool threeD = audioItem.Pan == AudioPan.Force3D || (audioItem.Pan == AudioPan.Auto && at != null);
        source.spatialBlend = threeD ? 1f : 0f;
        if (at != null)
        {
            transform.position = at.position;
        }
        ApplyVolume();
        source.Play();
    }

    /// <summary>
    /// Plays on (or again, if it was paused) and fades the volume to the given one.
    /// </summary>
    public void Play(float fadeTime, float targetVolume)
    {
        if (stopped)
            return;
        pausing = false;
        if (!source.isPlaying)
        {
            source.UnPause();
            if (!source.isPlaying)
                source.Play();
        }
        Fade(targetVolume, fadeTime, null);
    }

    public void Stop()
    {
        if (stopped)
            return;
        stopped = true;
        fading = false;
        if (source)
            source.Stop();
        OnStop(this);
        Destroy(gameObject);
    }

    /// <summary>
    /// Fades out over fadeTime seconds, then stops.
    /// </summary>
    public void Stop(float fadeTime)
    {
        if (stopped)
            return;
        Fade(0f, fadeTime, Stop);
    }

    /// <summary>
    /// Fades out over fadeTime seconds, then pauses; Resume plays on at the volume it had.
    /// </summary>
    public void Pause(float fadeTime)
    {
        if (stopped)
            return;
        if (!pausing)
        {
            pausing = true;
            volumeBeforePause = fading ? fadeTo : ownVolume;
        }
        Fade(0f, fadeTime, source.Pause);
    }

    /// <summary>
    /// Undoes Pause; a sound that is not paused plays on as it is.
    /// </summary>
    public void Resume()
    {
        if (stopped || !pausing)
            return;
        pausing = false;
        fading = false;
        source.UnPause();
        volume = volumeBeforePause;
    }

    /// <summary>
    /// Moves to the position of the other sound, so that two versions of a track play in step.
    /// </summary>
    public void Sync(AudioSourceComp other)
    {
        if (stopped || other == null || !other.source)
            return;
        source.time = other.source.time;
    }

    /// <summary>
    /// When the clip has played out, plays a random variant of the item, until stopped.
    /// </summary>
    public void StartRandomLooping()
    {
        randomLooping = true;
        source.loop = false;
    }

    private void Fade(float to, float duration, Action then)
    {
        if (duration <= 0f)
        {
            fading = false;
            volume = to;
            if (then != null)
                then();
            return;
        }
        fadeFrom = ownVolume;
        fadeTo = to;
        fadeDuration = duration;
        fadeTime = 0f;
        onFadeEnd = then;
        fading = true;
    }

    private void ApplyVolume()
    {
        if (!source)
            return;
        source.volume = item != null && item.IsMusic ? ownVolume * AudioManager.MusicVolume : ownVolume;
    }

    void Update()
    {
        if (stopped)
            return;
        if (fading)
        {
            // Fades run on unscaled time, so they finish while the game is paused.
            fadeTime += Time.unscaledDeltaTime;
            float t = Mathf.Clamp01(fadeTime / fadeDuration);
            ownVolume = Mathf.Lerp(fadeFrom, fadeTo, t);
            if (t >= 1f)
            {
                fading = false;
                Action then = onFadeEnd;
                onFadeEnd = null;
                if (then != null)
                    then();
                if (stopped)
                    return;
            }
        }
        ApplyVolume();

        if (!source.isPlaying && !pausing)
        {
            if (randomLooping)
            {
                source.clip = item.GetClip(UnityEngine.Random.Range(0, item.ClipCount));
                source.Play();
            }
            else
            {
                // The clip has played out.
                Stop();
            }
        }
    }

    void LateUpdate()
    {
        if (Target)
        {
            transform.position = Target.position;
        }
    }
}
