using System;
using UnityEngine;

/// <summary>
/// One clip of an object's Animation, set in the editor by name, with the sound that plays with
/// it. The owner sets cachedAnimation (its Animation component) on Awake.
/// </summary>
[Serializable]
public class AnimationEntry
{
    public string AnimationName;

    public SoundEntry SoundEntry = new SoundEntry();

    [NonSerialized]
    public Animation cachedAnimation;

    private AnimationState State
    {
        get
        {
            if (!cachedAnimation || string.IsNullOrEmpty(AnimationName))
                return null;
            return cachedAnimation[AnimationName];
        }
    }

    /// <summary>
    /// Seconds (0 without a clip).
    /// </summary>
    public float Length
    {
        get
        {
            AnimationState state = State;
            return state ? state.length : 0f;
        }
    }

    /// <summary>
    /// Plays the clip with its sound, or queues it to play after the others. A clip that already plays
    /// starts over when resetIfPlaying, else plays on. False when there is no such clip.
    /// </summary>
    public bool PlayAnimation(bool queued = false, bool crossFade = false, bool resetIfPlaying = true)
    {
        AnimationState state = State;
        if (!state)
            return false;

        if (queued)
        {
            if (crossFade)
                cachedAnimation.CrossFadeQueued(AnimationName);
            else
                cachedAnimation.PlayQueued(AnimationName);
        }
        else
        {
            if (resetIfPlaying && state.enabled)
                state.time = 0f;
            if (crossFade)
                cachedAnimation.CrossFade(AnimationName);
            else
                cachedAnimation.Play(AnimationName);
            // A queued clip starts later, so only a clip that starts now brings its sound.
            if (SoundEntry != null)
                SoundEntry.Play(cachedAnimation.transform);
        }
        return true;
    }

    /// <summary>
    /// Shows the clip's first frame: the clip is stopped at its start.
    /// </summary>
    public void Sample()
    {
        AnimationState state = State;
        if (!state)
            return;
        state.time = 0f;
        state.enabled = false;
    }

    /// <summary>
    /// Moves the clip to its end, so that a negative speed plays it backwards from its last frame.
    /// </summary>
    public void RollToEnd()
    {
        AnimationState state = State;
        if (state)
            state.time = state.length;
    }

    public void SetSpeed(float speed)
    {
        AnimationState state = State;
        if (state)
            state.speed = speed;
    }

    /// <summary>
    /// The clip's speed (1 without a clip).
    /// </summary>
    public float GetSpeed()
    {
        AnimationState state = State;
        return state ? state.speed : 1f;
    }
}
