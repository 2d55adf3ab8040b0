/// <summary>
/// The HUD icon that appears when slow motion starts.
/// </summary>
public class BulletTimeUI : SkillIconUI<BulletTimeUI>
{
}
