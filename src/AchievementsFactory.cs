using UnityEngine;
using RalroRo;

/// <summary>
/// Type of the Achievement
/// </summary>
public enum AchievementTypeEnum
{
    /// <summary>
    /// Values follow declaration order from 0, so reordering changes any stored integer.
    /// </summary>
    Flying,
    Rock,
    Moving,
    Jumping
}

/// <summary>
/// The Achievements Factory is used to report the achievements to the platform (Currently Game Center, Amyzon Game Circle)
/// </summary>
public interface AchievementsFactory
{
    /// <summary>
    /// Report the Achievement at a certain percentage
    /// </summary>
    /// <param name="achievement">Achievement.</param>
    /// <param name="percentage">Percentage.</param>
    void Report(Achievement achievement, float percentage);
}
