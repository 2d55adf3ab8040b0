/// <summary>
/// Switches collectible icons on and off by type. After each non-boss level finishes loading, it
/// gives icons 2 to 4 the on and off sprites of the current field's collectible.
/// </summary>
public class CollectiblesGUI : RalroRoSingleton<CollectiblesGUI>
{
	[EnumList(typeof(CollectibleType))]
	public ImageSwitcherList Icons;

	public override void OnSingletonInitComplete()
	{
		base.OnSingletonInitComplete();
		RalroRoSingleton<GameControl>.Instance.LevelInitEnded -= OnLevelLoaded;
		RalroRoSingleton<GameControl>.Instance.LevelInitEnded += OnLevelLoaded;
	}

	private void OnLevelLoaded()
	{
		if (!GameControl.CurrentMap.IsBossLevel)
		{
			OnOffSprite onOffSprite = Collectibles.Instance.CollectibleList[GameControl.CurrentMap.FieldIndex];
			Icons[2].OnSprite = onOffSprite.On;
			Icons[3].OnSprite = onOffSprite.On;
			Icons[4].OnSprite = onOffSprite.On;
			Icons[2].OffSprite = onOffSprite.Off;
			Icons[3].OffSprite = onOffSprite.Off;
			Icons[4].OffSprite = onOffSprite.Off;
			// Assigning IsOn to itself runs its setter again, so the current state is reapplied
			// with the new sprites.
			Icons[2].IsOn = Icons[2].IsOn;
			Icons[3].IsOn = Icons[3].IsOn;
			Icons[4].IsOn = Icons[4].IsOn;
		}
	}

	public void SetCollectible(CollectibleType type, bool b)
	{
		Icons[(int)type].IsOn = b;
	}
}
