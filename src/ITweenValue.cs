/// <summary>
/// A value a TweenRunner drives: it is told the progress each frame and told when the run ends.
/// </summary>
public interface ITweenValue
{
    /// <summary>
    /// Run time in seconds; a negative duration runs the progress backwards, from 1 down to 0.
    /// </summary>
    float duration { get; }

    bool ignoreTimeScale { get; }

    void TweenValue(float floatPercentage);

    bool ValidTarget();

    void Finished();
}
