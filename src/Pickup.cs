/*
 * Pickup driven by element data. Reset picks one id/level pair from element.Pickups, looks it up
 * in the shop, sets the sprite and builds a PurchasedItem. Item 70 is swapped for a weighted
 * random positive pickup. Negative items use the player's purchased level and the negative
 * category. ApplyPickup applies instant items as an effect, equips timed ones, and shows a flying
 * sprite in some cases.
 */
using RalroRo.Attributes;
using System;
using U = UnityEngine;

public class Pickup : Pickupable
{
	private int baseCategory;

	public Shop.Item Item { get; set; }

	public Shop.PurchasedItem PurchasedItem { get; set; }

	public bool IsRandom { get; set; }

	public override void RalroRoReset(TileMapElement element, TileMapGround ground = null)
	{
		base.RalroRoReset(element, ground);
		// The first reset stores the prefab's Category. Later resets restore it, because the
		// negative branch below can overwrite it.
		if (this.baseCategory == 0)
		{
			this.baseCategory = this.Category;
		}
		else
		{
			this.Category = this.baseCategory;
		}
		
		// Pickups holds [id, level] pairs, so the index is always even. Length 6 gives pairs 0 to
		// 2, so selected is 0, 2 or 4, and the level sits at selected+1.
		int selected = U.Random.Range(0, element.Pickups.Length / 2) * 2;
		Shop.Item item;
		if (element.Type == ElemType.PickUp)
		{
			item = this.GetItem(element, selected);
		}
		else
		{
			// Elements of any other type take their item from the helmet list.
			item = Shop.Store.Helmets.Find((Shop.Item p) => p.ID == element.Pickups[selected]);
		}
		this.GetComponent<U.SpriteRenderer>().sprite = item.Sprite;
		int num = element.Pickups[selected + 1];
		bool flag = false;
		// Item 70 becomes a random positive pickup, weighted by Quantity, at level 0. Its sprite
		// stays the item-70 sprite unless MagicSight is on.
		if (item.ID == 70)
		{
			flag = true;
			item = Shop.Store.PositivePickups.RandomElementByWeight((Shop.Item p) => p.Quantity);
			num = 0;
		}
		if (flag && Equipment.MagicSight)
		{
			this.GetComponent<U.SpriteRenderer>().sprite = item.Sprite;
		}
		if (item.IsNegative)
		{
			// A negative item takes its DefaultLevel unless the inventory holds a purchase with
			// the same ID. If several match, the last one wins.
			num = item.DefaultLevel;
			int i = 0;
			int count = Inventory.PurchasedItems.Count;
			while (i < count)
			{
				if (Inventory.PurchasedItems[i].ItemID == item.ID)
				{
					num = Inventory.PurchasedItems[i].Level;
				}
				i++;
			}
		}
		this.IsRandom = flag;
		this.Item = item;
		if (item.IsNegative)
		{
			this.Category = (int)CategoryType.Object_Element_Pickup_Negative;
		}
		this.PurchasedItem = Shop.PurchasedItem.New(item, num);
	}

	public virtual Shop.Item GetItem(TileMapElement element, int selected)
	{
		return Shop.Store.Equipments.Find((Shop.Item p) => p.ID == element.Pickups[selected]);
	}

	public override void ApplyPickup()
	{
		// A protected player gets no effect from a negative item, only the sprite and the ghost
		// sound.
		if (this.Item.IsNegative && this.IsPlayerProtected(false))
		{
			PickupSpriteGUI.Fly(this.cachedTransform.position, this.Item.Sprite, 0);
			AudioManager.Assets_Sounds_SoundSFX_Pickup_SFX_Pickup_Ghost_wav.Play();
		}
		else
		{
			// A zero Duration means an instant effect. Any other value equips the item as the
			// current pickup.
			if (this.PurchasedItem.CurrentLevel.Duration == 0f)
			{
				Equipment.ApplyEffect(this.PurchasedItem, new U.Vector3?(this.cachedTransform.position));
			}
			else
			{
				Equipment.ChangeEquipment(EquipFrom.Pickup, this.PurchasedItem, new U.Vector3?(this.cachedTransform.position));
			}
			int id = this.Item.ID;
			// Items 71 and 72 show the Radius of level 0's first skill as the amount. Other items
			// show a sprite only when they were rolled at random.
			if (id != 71)
			{
				if (id != 72)
				{
					if (this.IsRandom)
					{
						PickupSpriteGUI.Fly(this.cachedTransform.position, this.Item.Sprite, 0);
					}
				}
				else
				{
					PickupSpriteGUI.Fly(this.cachedTransform.position, this.Item.Sprite, (int)this.Item.GetLevel(0).SkillInfos[0].SkillProperty.Radius);
				}
			}
			else
			{
				PickupSpriteGUI.Fly(this.cachedTransform.position, this.Item.Sprite, (int)this.Item.GetLevel(0).SkillInfos[0].SkillProperty.Radius);
			}
			id = this.PurchasedItem.ItemID;
			switch (id)
			{
			case 43:
				Achievements.Consume(AchievementCategoryType.Collect_Apple, 1);
				break;
			}
			if (this.Item.IsNegative)
			{
				AudioManager.Assets_Sounds_VoiceOver_Wizard_WizardAttentionGettingVO_BrisaBex__WizardExclamations21_wav.Play();
			}
		}
	}

	public override void OnFree()
	{
		base.OnFree();
		// References are cleared when the object goes back to the pool.
		this.Item = null;
		this.PurchasedItem = null;
	}

	public override bool isEligibleToSpawn(TileMapElement element)
	{
		// A new index is rolled here, so the check may look at a different pair than the one
		// RalroRoReset picks later.
		if (element.Type == ElemType.PickUp && Equipment.CurrentPickup != null)
		{
			int index = UnityEngine.Random.Range(0, element.Pickups.Length / 2) * 2;
			Shop.Item item = this.GetItem(element, index);
			// Spawning is blocked when the rolled item is already the current pickup at its top
			// level (LevelCount-1) with Duration -1.
			return !(Equipment.CurrentPickup.ItemID == item.ID && Equipment.CurrentPickup.Level == item.LevelCount - 1 && Equipment.CurrentPickup.CurrentLevel.Duration == -1f);
		}

		return base.isEligibleToSpawn(element);
	}
}
