/// <summary>
/// The HUD icon that appears when the coin magnet's curse starts.
/// </summary>
public class AntiMagnetUI : SkillIconUI<AntiMagnetUI>
{
}
