using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays and stops the sounds set on it in the editor, by index, for the level's events; a sound
/// plays at this object's position.
/// </summary>
public class AudioManagerPlayer : RalroRoBehaviour
{
    public List<SoundEntry> Sounds = new List<SoundEntry>();

    private readonly Dictionary<int, AudioSourceComp> playing = new Dictionary<int, AudioSourceComp>();

    [RegisterEventMethod("Plays the sound at the index")]
    public void Play(int index)
    {
        AudioSourceComp source = Sounds[index].Play(cachedTransform);
        if (source != null)
        {
            playing[index] = source;
        }
    }

    [RegisterEventMethod("Stops the sound at the index")]
    public void Stop(int index)
    {
        AudioSourceComp source;
        if (playing.TryGetValue(index, out source))
        {
            playing.Remove(index);
            if (source != null)
            {
                source.Stop();
            }
        }
    }
}
