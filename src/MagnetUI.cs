/// <summary>
/// The HUD icon that appears when the coin magnet starts.
/// </summary>
public class MagnetUI : SkillIconUI<MagnetUI>
{
}
