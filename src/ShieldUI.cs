/// <summary>
/// The HUD icon that appears when the shield starts.
/// </summary>
public class ShieldUI : SkillIconUI<ShieldUI>
{
}
