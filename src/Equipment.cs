/*
 * Holds the player's skill list, built from the worn armor, the helmet, the helmet's enchantments
 * and the always-on items, and runs the lifecycle of a pickup that adds and removes temporary
 * skills during a level. The lazily built Skills list is the shared state. ActivateCurrentItem
 * appends a pickup's skills and moves any skills named in its Deactivates into SkillsRemoved, and
 * DeactivateCurrentItem undoes both moves. Level and player events (reset, start, end, death,
 * jump, land) feed into OnSkillActivation and OnSkillDeactivation, which switch on each skill's
 * Action string to call gameplay systems. ChangeEquipment is the entry point for a new pickup: it
 * tears down the old pickup before activating the new one, then drives the on-screen timer. The
 * cached lookups Quake, RechargeSpeed and ChargeDuration are derived from the list and are cleared
 * on a rebuild or a save.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

/// <summary>
/// Most state is static, so the singleton instance is used only for the Shield and Megasus
/// references, the OnSkillChanged event and UpdateSkillUI.
/// </summary>
public class Equipment : RalroRoSingleton<Equipment>
{
    public delegate void EquipmentChanged(Shop.Item es);

    /// <summary>
    /// Backing list for Skills. A null value means the list must be rebuilt from the current
    /// inventory on the next read.
    /// </summary>
    private static List<SkillProperty> skills;

    /// <summary>
    /// Pickup skills that ActivateCurrentItem appended to Skills, so that DeactivateCurrentItem can
    /// take exactly those objects out again.
    /// </summary>
    public static List<SkillProperty> SkillsAdded = new List<SkillProperty>();

    /// <summary>
    /// Skills that a pickup's Deactivates list took out of Skills. DeactivateCurrentItem puts them
    /// back and activates them again.
    /// </summary>
    public static List<SkillProperty> SkillsRemoved = new List<SkillProperty>();

    public static List<SkillProperty> Skills
    {
        get
        {
            // The rebuild runs only when the list is null, which happens at first use, after
            // RefreshSkills and after OnSaveEvent.
            if (skills == null)
            {
                skills = new List<SkillProperty>();
                // Removing the handler before adding it keeps exactly one subscription, however
                // many times the list is rebuilt.
                Inventory.OnSaveEvent -= OnSaveEvent;
                Inventory.OnSaveEvent += OnSaveEvent;
                //  helmet

                for (int i = 0; i < Inventory.CurrentHelmet.Enchantments.Count; i++)
                {
                    // Each enchantment's skills are copied with CopyParameters against that
                    // enchantment's own item, so every entry can point back to its source item
                    // (ItemReference is later read for icons).
                    for (int j = 0, len = Inventory.CurrentHelmet.Enchantments[i].CurrentLevel.SkillInfos.Count; j < len; j++)
                    {
                        skills.Add(Inventory.CurrentHelmet.Enchantments[i].CurrentLevel.SkillInfos[j].SkillProperty.
                            CopyParameters(Inventory.CurrentHelmet.Enchantments[i].Item));
                    }
                }

                // The order is helmet enchantments, then armor, then the helmet's own level, then
                // always-on items. UpdateSkillUI and the index loops walk the list in this order.
                for (int j = 0, len = Inventory.CurrentArmor.CurrentLevel.SkillInfos.Count; j < len; j++)
                {
                    skills.Add(Inventory.CurrentArmor.CurrentLevel.SkillInfos[j].SkillProperty.
                        CopyParameters(Inventory.CurrentArmor.Item));
                }

                for (int j = 0, len = Inventory.CurrentHelmet.CurrentLevel.SkillInfos.Count; j < len; j++)
                {
                    skills.Add(Inventory.CurrentHelmet.CurrentLevel.SkillInfos[j].SkillProperty.
                        CopyParameters(Inventory.CurrentHelmet.Item));
                }

                // alwaysOnItem

                foreach (var alwaysOnItem in BrisabexData.Instance.AlwaysOnItems)
                {
                    foreach (var skillInfo in alwaysOnItem.CurrentLevel.SkillInfos)
                    {
                        skills.Add(skillInfo.SkillProperty.CopyParameters(alwaysOnItem.Item));
                    }
                }

                // Clearing the nullable cache makes Quake search the freshly built list on its
                // next read.
                quake = null;
            }

            return skills;
        }
    }

    /// <summary>
    /// Only marks the list for a rebuild. Unlike OnSaveEvent, it keeps the RechargeSpeed and
    /// ChargeDuration caches and raises no event.
    /// </summary>
    public static void RefreshSkills()
    {
        skills = null;
    }

    /// <summary>
    /// Runs on an inventory save. It clears the skill list and both float caches (-1 means not
    /// computed), then tells listeners through OnSkillsChanged.
    /// </summary>
    public static void OnSaveEvent()
    {
        skills = null;
        rechargeSpeed = -1f;
        chargeDuration = -1f;
        OnSkillsChanged();
    }

    /// <summary>
    /// Instance event that ChangeEquipment raises after every pickup change that is not a plain
    /// recharge.
    /// </summary>
    public event Action OnSkillChanged = () => { };

    public static event Action OnGhostActivated = () => { };
    public static event Action OnGhostDeactivated = () => { };

    public static event Action OnGloveLevelChanged = () => { };
    public static event Action OnSkillsChanged = () => { };
    public static event Action OnActiveEquipmentChanged = () => { };

    /// <summary>
    /// Items that Equip received while a run was in progress, kept instead of being applied at
    /// once.
    /// </summary>
    private static List<Shop.PurchasedItem> equipmentChangedDuringGameplay = new List<Shop.PurchasedItem>();

    /// <summary>
    /// When true, ChangeEquipment starts the pickup timer at once. When false, it only sets the
    /// timer.
    /// </summary>
    public static bool AutoActivatePickups = true;
    /// <summary>
    /// The pickup whose skills are currently in Skills via SkillsAdded. Null means no pickup is
    /// active.
    /// </summary>
    public static Shop.PurchasedItem CurrentPickup;

    /// <summary>
    /// Locked by LevelBecameToStart and unlocked on level reset, level end and destroy. UnEquip
    /// checks it for armor and helmets.
    /// </summary>
    public static bool CanChangeEquipment = true;

    private bool warning = false;
    private float redalpha = 0;
    public static bool ShieldOff = false;

    /// <summary>
    /// Counts every passive GivesLife entry in the list, so two items that each give a life count
    /// as two.
    /// </summary>
    public static int LifeSlots { get { return Skills.Count(p => p.Activation == SkillProperty.ActivationEnum.Passive && p.Action == "GivesLife"); } }

    /// <summary>
    /// Takes the highest Level among the passive Glove entries, so a glove skill at level 1 and one
    /// at level 3 give 3.
    /// </summary>
    public static int GloveLevel { get { return Skills.FindAll(p => p.Activation == SkillProperty.ActivationEnum.Passive && p.Name == "Glove").Max(p => p.Level); } }

    private bool currentequipedfromslot = false;

    private bool equipchanged = false;

    public Shield Shield;

    public Megasus Megasus;

    public override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Drops the current pickup through the Death path before the slot buttons are set up again.
    /// Tutorial and boss levels get empty slots, and other levels get the inventory's slot items.
    /// </summary>
    private void OnLevelReset()
    {
        ChangeEquipment(EquipFrom.Death, null);
        if (!GameControl.CurrentMap.IsTutorialLevel && !GameControl.CurrentMap.IsBossLevel)
        {
            ControllGUI.Instance.Slot1.Equip(Inventory.CurrentSlot1, 0);
            ControllGUI.Instance.Slot2.Equip(Inventory.CurrentSlot2, 1);
            ControllGUI.Instance.Slot1.Reset();
            ControllGUI.Instance.Slot2.Reset();
        }
        else
        {
            ControllGUI.Instance.Slot1.Equip(null, 0);
            ControllGUI.Instance.Slot2.Equip(null, 1);
        }

        Shield.Deactivate();
        DurabilityGUI.Instance.Armor.Display();
        DurabilityGUI.Instance.Helmet.Display();
        DurabilityGUI.Instance.Slot1.Display();
        DurabilityGUI.Instance.Slot2.Display();
        CanChangeEquipment = true;
    }

    /// <summary>
    /// Fires every OnActivation skill of the worn gear once at level start, then locks equipment
    /// changes for the run.
    /// </summary>
    private void LevelBecameToStart()
    {
        // len is read once. This is sound because OnSkillActivation does not add to or remove from
        // Skills.
        for (int i = 0, len = Skills.Count; i < len; i++)
        {
            if (Skills[i].Activation == SkillProperty.ActivationEnum.OnActivation)
            {
                OnSkillActivation(Skills[i]);
            }
        }
        UpdateSkillUI();
        CanChangeEquipment = false;
        // Rented armor and helmets lose one use only when GameControl.FirstStart is set at level
        // start.
        if (GameControl.FirstStart)
        {
            ReduceRentitems();
        }
    }

    /// <summary>
    /// Ends every active effect on death: the pickup, shield, coin magnet and Megasus. It then
    /// wears down the armor and the helmet.
    /// </summary>
    private void OnPlayerDie()
    {
        ChangeEquipment(EquipFrom.Death, null);
        Shield.Deactivate();
        CoinMagnet.Deactivate();
        Megasus.Deactivate();
        DurabilityGUI.Instance.Armor.Display();
        DurabilityGUI.Instance.Helmet.Display();
        DurabilityGUI.Instance.Slot1.Display();
        DurabilityGUI.Instance.Slot2.Display();
        Inventory.CurrentArmor.DecreaseDurability();
        Inventory.CurrentHelmet.DecreaseDurability();
    }

    private void ReduceRentitems()
    {
        if (Inventory.CurrentArmor.Rented)
        {
            Inventory.CurrentArmor.DecreaseUsesCount();
        }

        if (Inventory.CurrentHelmet.Rented)
        {
            Inventory.CurrentHelmet.DecreaseUsesCount();
        }
    }

    /// <summary>
    /// Static fields outlive any single instance, so the pickup flags and the queue of deferred
    /// equips are reset here when the singleton is set up.
    /// </summary>
    public override void OnSingletonInitComplete()
    {
        base.OnSingletonInitComplete();
        AutoActivatePickups = true;
        ShieldOff = false;
        equipmentChangedDuringGameplay = new List<Shop.PurchasedItem>();
    }

    /// <summary>
    /// Each handler is removed before it is added, so calling Awake again does not register it
    /// twice. The three static events are then replaced with empty lambdas, which drops every
    /// earlier subscriber. OnSkillsChanged and OnActiveEquipmentChanged keep theirs.
    /// </summary>
    public override void RalroRoAwake()
    {
        base.RalroRoAwake();
        GameControl.Instance.LevelReset -= OnLevelReset;
        GameControl.Instance.LevelReset += OnLevelReset;

        GameControl.Instance.LevelBecameToStart -= LevelBecameToStart;
        GameControl.Instance.LevelBecameToStart += LevelBecameToStart;

        GameControl.Instance.OnEndLevel -= OnEndLevel;
        GameControl.Instance.OnEndLevel += OnEndLevel;

        Player.Instance.OnPlayerDie -= OnPlayerDie;
        Player.Instance.OnPlayerDie += OnPlayerDie;

        Player.Instance.OnJumpStarted -= OnPlayerJump;
        Player.Instance.OnJumpStarted += OnPlayerJump;

        Player.Instance.OnJumpFinished -= OnPlayerLand;
        Player.Instance.OnJumpFinished += OnPlayerLand;

        OnGhostActivated = () => { };
        OnGhostDeactivated = () => { };
        OnGloveLevelChanged = () => { };
    }


    /// <summary>
    /// Rebuilds the skill icon bar. Passive helmet enchantments come first, then every consumable
    /// skill, then one shared coin-doubler slot. For example, one passive enchantment plus
    /// consumables at Skills indices 3 and 5 plus two DoubleCoin entries gives a capacity of 4, and
    /// the last slot reads "x4".
    /// </summary>
    public void UpdateSkillUI(string name = "")
    {
        List<int> index = new List<int>();
        var MagnetX2Count = 0;
        for (var i = 0; i < Skills.Count; i++)
        {
            // index keeps positions in Skills, not the skills themselves, so later reads go back
            // through Skills[index[r]].
            if (Skills[i].Consumable > 0) index.Add(i);
            if (Skills[i].Action == "DoubleCoin") MagnetX2Count++;
        }

        List<Shop.PurchasedItem> helmetPassiveSkills = new List<Shop.PurchasedItem>();
        Inventory.CurrentHelmet.Enchantments.ForEach(t =>
        {
            // An enchantment counts as passive if any of its skills is non-consumable and is not
            // DoubleCoin. DoubleCoin gets its own combined slot instead.
            if (t.CurrentLevel.SkillInfos.Any(z => z.SkillProperty.Consumable == 0 && z.SkillProperty.Action != "DoubleCoin"))
                helmetPassiveSkills.Add(t);
        });

        var counts = index.Count + helmetPassiveSkills.Count;
        SkillGroup.Instance.Capacity = counts + (MagnetX2Count > 0 ? 1 : 0);

        for (var r = 0; r < helmetPassiveSkills.Count; r++)
        {
            // Passive enchantments show only their item sprite, with the text cleared.
            SkillGroup.Instance[r].Image.sprite = (helmetPassiveSkills[r].Item.Sprite);
            SkillGroup.Instance[r].Text.text = "";
        }

        for (var r = 0; r < index.Count; r++)
        {
            SkillGroup.Instance[r + helmetPassiveSkills.Count].Image.sprite = (Skills[index[r]].ItemReference.Sprite);
            // A used-up consumable keeps its slot but fades to alpha 0.3 with no count. Text turns
            // red once Usage is at or below 0.2.
            if (Skills[index[r]].CurrentConsumable > 0)
            {
                SkillGroup.Instance[r + helmetPassiveSkills.Count].Image.color = Color.white.SetAlpha(1);
                SkillGroup.Instance[r + helmetPassiveSkills.Count].Text.text = "" + Skills[index[r]].CurrentConsumable;
                if (Skills[index[r]].Usage <= 0.2f)
                {
                    SkillGroup.Instance[r + helmetPassiveSkills.Count].Text.color = Color.red;
                }
                else
                {
                    SkillGroup.Instance[r + helmetPassiveSkills.Count].Text.color = Color.white;
                }
            }
            else
            {
                SkillGroup.Instance[r + helmetPassiveSkills.Count].Image.color = Color.white.SetAlpha(0.3f);
                SkillGroup.Instance[r + helmetPassiveSkills.Count].Text.text = "";
            }

            // When a name is passed, only the consumable skills with that Name play the pop
            // animation. Passive and doubler slots never pop.
            if (!string.IsNullOrEmpty(name))
            {
                if (name == Skills[index[r]].Name)
                {
                    SkillGroup.Instance[r + helmetPassiveSkills.Count].IconPop();
                }
            }
        }

        // Each DoubleCoin entry doubles coins, so the label is twice the count: three entries show
        // "x6".
        if (MagnetX2Count > 0)
        {
            SkillGroup.Instance[counts].Text.text = "x" + MagnetX2Count * 2;
            SkillGroup.Instance[counts].Image.sprite=LanguageManager.GetSprite("CoinDoubler");
        }
    }

    /// <summary>
    /// A pickup that is no better than the current one only recharges the timer. For example, if
    /// the current pickup is ItemID 7 at level 2, picking up ItemID 7 at level 1 or 2 from the map
    /// takes the early return. EquipFrom.Inventory always swaps.
    /// </summary>
    public static void ChangeEquipment(EquipFrom efrom, Shop.PurchasedItem item, Vector3? position = null)
    {
        if (item != null && efrom != EquipFrom.Inventory && CurrentPickup != null &&
            CurrentPickup.ItemID == item.ItemID && CurrentPickup.Level >= item.Level)
        {
            ControllGUI.Instance.Timer.Recharge();
            return;
        }
        // The old pickup's skills must leave Skills, and anything it suppressed must come back,
        // before the new pickup is applied.
        DeactivateCurrentItem();
        CurrentPickup = item;
        if (CurrentPickup != null)
        {
            ActivateCurrentItem(position);
        }

        Instance.OnSkillChanged();
        // An activation handler can clear CurrentPickup, so it is checked again here. A cleared
        // pickup resets the timer instead of starting it.
        if (CurrentPickup != null)
        {
            if (AutoActivatePickups)
                ControllGUI.Instance.Timer.StartTimer(item);
            else
                ControllGUI.Instance.Timer.SetTimer(item);
        }
        else
        {
            ControllGUI.Instance.Timer.ResetTimer();
        }
    }

    public static void StartCurrentItemTimer()
    {
        ControllGUI.Instance.Timer.StartTimer(CurrentPickup);
    }

    public static void StopCurrentItemTimer()
    {
        ControllGUI.Instance.Timer.StopTimer();
    }

    /// <summary>
    /// The item argument is ignored. Whatever pickup is current when the timer ends is removed.
    /// </summary>
    public static void OnTimerFinished(Shop.PurchasedItem item)
    {
        DeactivateCurrentItem();
    }

    /// <summary>
    /// Undoes ActivateCurrentItem for each skill of the current pickup: it takes out the added
    /// skills, runs the matching deactivation handler and restores the skills the pickup
    /// suppressed. CurrentPickup is cleared and OnActiveEquipmentChanged is raised even when
    /// nothing was active.
    /// </summary>
    public static void DeactivateCurrentItem()
    {
        if (CurrentPickup != null)
        {
            for (int i = 0; i < CurrentPickup.CurrentLevel.SkillInfos.Count; i++)
            {
                var skillProperty = CurrentPickup.CurrentLevel.SkillInfos[i].SkillProperty;
                // The first pass takes every entry in SkillsAdded out of Skills and clears it, so
                // later passes of the outer loop find SkillsAdded empty.
                for (var k = 0; k < SkillsAdded.Count; k++)
                {
                    Skills.Remove(SkillsAdded[k]);
                }

                SkillsAdded.Clear();

                if (skillProperty.Activation == SkillProperty.ActivationEnum.OnActivation)
                {
                    OnSkillDeactivation(skillProperty);
                }
                else
                {
                    OnPassiveSkillDeactivation(skillProperty);
                }

                var deactive = CurrentPickup.CurrentLevel.SkillInfos[i].Skill.Deactivates;
                for (int r = 0, len = deactive.Count; r < len; r++)
                {
                    // Restored skills go back at the end of Skills, so the list order and the icon
                    // order can differ from a fresh rebuild.
                    for (int j = 0; j < SkillsRemoved.Count; j++)
                    {
                        if (deactive[r] == SkillsRemoved[j].Name)
                        {
                            var skillprop = SkillsRemoved[j];
                            Skills.Add(skillprop);
                            SkillsRemoved.RemoveAt(j);
                            if (skillprop.Activation == SkillProperty.ActivationEnum.OnActivation)
                            {
                                OnSkillActivation(skillprop, Vector3.zero);
                            }
                            else
                            {
                                OnPassiveSkillActivation(skillprop);
                            }

                            // RemoveAt shifts the later items down by one, and stepping j back
                            // keeps the next candidate from being skipped.
                            j--;
                        }
                    }
                }
            }

            Instance.UpdateSkillUI();
        }

        CurrentPickup = null;
        OnActiveEquipmentChanged();
    }


    /// <summary>
    /// Adds each skill of the current pickup to Skills as the same object, not a CopyParameters
    /// copy, and records it in SkillsAdded. Skills with other activation types, such as
    /// PlayerOnJump or PlayerOnLand, are only added here and fire later from the jump and land
    /// handlers.
    /// </summary>
    public static void ActivateCurrentItem(Vector3? position)
    {
        for (int i = 0; CurrentPickup != null && i < CurrentPickup.CurrentLevel.SkillInfos.Count; i++)
        {
            Skills.Add(CurrentPickup.CurrentLevel.SkillInfos[i].SkillProperty);
            SkillsAdded.Add(CurrentPickup.CurrentLevel.SkillInfos[i].SkillProperty);
            switch (CurrentPickup.CurrentLevel.SkillInfos[i].SkillProperty.Activation)
            {
                case SkillProperty.ActivationEnum.OnActivation:
                    OnSkillActivation(CurrentPickup.CurrentLevel.SkillInfos[i].SkillProperty, position);
                    break;
                case SkillProperty.ActivationEnum.Passive:
                    OnPassiveSkillActivation(CurrentPickup.CurrentLevel.SkillInfos[i].SkillProperty);
                    break;
            }

            // A handler may clear CurrentPickup partway through. Stopping here avoids reading
            // SkillInfos from a null pickup.
            if (CurrentPickup == null) break;

            var deactive = CurrentPickup.CurrentLevel.SkillInfos[i].Skill.Deactivates;
            for (int r = 0, len = deactive.Count; r < len; r++)
            {
                // Every skill in Skills whose Name matches an entry in Deactivates is taken out
                // and deactivated. It is parked in SkillsRemoved so DeactivateCurrentItem can
                // restore it.
                for (int j = 0; j < Skills.Count; j++)
                {
                    if (deactive[r] == Skills[j].Name)
                    {
                        var skillprop = Skills[j];
                        SkillsRemoved.Add(skillprop);
                        Skills.RemoveAt(j);
                        if (skillprop.Activation == SkillProperty.ActivationEnum.OnActivation)
                        {
                            OnSkillDeactivation(skillprop);
                        }
                        else
                        {
                            OnPassiveSkillDeactivation(skillprop);
                        }

                        // Steps back after RemoveAt so the item that moved into index j is still
                        // checked.
                        j--;
                    }
                }
            }
        }

        // CurrentPickup may have been cleared by an activation handler, so the call is skipped
        // when it is null.
        CurrentPickup?.OnActivation();
        Instance.UpdateSkillUI();

        OnActiveEquipmentChanged();
    }

    /// <summary>
    /// Runs an item's effects as a one-shot without touching Skills: each skill is activated and
    /// then deactivated at once. OnActivation on the item runs once per skill entry, so an item
    /// with two skills triggers it twice.
    /// </summary>
    public static void ApplyEffect(Shop.PurchasedItem activateItem, Vector3? position)
    {
        for (int i = 0; activateItem != null && i < activateItem.CurrentLevel.SkillInfos.Count; i++)
        {
            switch (activateItem.CurrentLevel.SkillInfos[i].SkillProperty.Activation)
            {
                case SkillProperty.ActivationEnum.OnActivation:
                    OnSkillActivation(activateItem.CurrentLevel.SkillInfos[i].SkillProperty, position);
                    OnSkillDeactivation(activateItem.CurrentLevel.SkillInfos[i].SkillProperty);
                    break;
                case SkillProperty.ActivationEnum.Passive:
                    OnPassiveSkillActivation(activateItem.CurrentLevel.SkillInfos[i].SkillProperty);
                    OnPassiveSkillDeactivation(activateItem.CurrentLevel.SkillInfos[i].SkillProperty);
                    break;
            }
            activateItem.OnActivation();
        }
    }

    /// <summary>
    /// Only the Glove passive has a listener hook. Other passive skills need nothing on removal.
    /// </summary>
    private static void OnPassiveSkillDeactivation(SkillProperty skillProperty)
    {
        switch (skillProperty.Name)
        {
            case "Glove":
                OnGloveLevelChanged();
                break;
        }
    }
    private static void OnPassiveSkillActivation(SkillProperty skillProperty)
    {
        switch (skillProperty.Name)
        {
            case "Glove":
                OnGloveLevelChanged();
                break;
        }
    }

    /// <summary>
    /// Ignored until the game has started. A PlayerOnJump skill fires at the player position when
    /// it is unlimited (Consumable 0) or still has charges. The counter is decremented after each
    /// firing in both cases.
    /// </summary>
    public static void OnPlayerJump()
    {
        if (!GameControl.GameStarted) return;
        for (int i = 0, len = Skills.Count; i < len; i++)
        {
            if (Skills[i].Activation == SkillProperty.ActivationEnum.PlayerOnJump)
            {
                if (Skills[i].Consumable == 0 || Skills[i].CurrentConsumable > 0)
                {
                    OnSkillActivation(Skills[i], Player.GetPosition());
                    Skills[i].CurrentConsumable--;
                }
            }
        }
    }

    /// <summary>
    /// Land skills fire only on a forced landing. The landing velocity is passed in the y of the
    /// position argument, so velocity -12 arrives as (0, -12, 0).
    /// </summary>
    public static void OnPlayerLand(float velocity, bool forceDown = false)
    {
        if (!GameControl.GameStarted) return;
        for (int i = 0, len = Skills.Count; i < len; i++)
        {
            if (Skills[i].Activation == SkillProperty.ActivationEnum.PlayerOnLand)
            {
                if (forceDown)
                {
                    if (Skills[i].Consumable == 0 || Skills[i].CurrentConsumable > 0)
                    {
                        OnSkillActivation(Skills[i], new Vector3(0f, velocity, 0f));
                        Skills[i].CurrentConsumable--;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Dispatches on the Action string. ExplosiveBarrel and GivesCoin read position.Value, so
    /// callers that can reach them must pass a position. Actions without a case do nothing.
    /// </summary>
    public static void OnSkillActivation(
        SkillProperty skillProperty, Vector3? position = null)
    {
        switch (skillProperty.Action)
        {
            case "Kills":
                // Returns early while the current pickup's ItemID is 45, before any tile is
                // touched.
                if (CurrentPickup != null && CurrentPickup.ItemID == 45) return;
                // Gathers visible pooled elements whose category matches the skill and whose
                // GloveType is within the skill's Glove. For example, Glove 2 accepts GloveType 1
                // or 2 but not 3.
                var keys = TileMapPool.InUseElementDictionary.Keys;
                var list = new List<TileMapPoolBehaviourBase>();
                foreach (var key in keys)
                {
                    var tileList = TileMapPool.InUseElementDictionary[key];
                    for (int i = 0, len = tileList.Count; i < len; i++)
                    {
                        var t = tileList[i].RalroRo;
                        if (t != null && t.IsVisible)
                        {
                            if (((ID4)t.Category).same(skillProperty.Category) &&
                                t.GloveType <= skillProperty.Glove)
                            {
                                list.Add(t);
                            }
                        }
                    }
                }

                var hitted = false;

                for (int i = 0, len = list.Count; i < len; i++)
                {
                    // Each candidate decides for itself whether the quake breaks it, given the
                    // collider the player last hit. Only those that agree get OnEarthQuake.
                    var isDestroyed = list[i].CanHitByEarthQuake(Player.Instance.characterController2D.LastCollision.collider);
                    hitted |= isDestroyed;
                    if (isDestroyed)
                    {
                        list[i].OnEarthQuake();
                    }
                }

                // The effect, the sound and the camera shake run even when no element was hit.
                TileMapPool.InstantiateElement("Quake_Effect", Player.GetPosition().Add(3.5f, -0.5f));
                AudioManager.Assets_Sounds_SoundSFX_Impact_Stone_SFX_Impact_Stone_Med_01_wav.Play();

                MainCamera.Shake(0.5f, 0.2f, 0.5f, 0.1f);
                break;
            case "KillsVisible":
                // keys and list were declared in the Kills section. C# scopes them across the
                // whole switch, so later sections assign them without redeclaring.
                keys = TileMapPool.InUseElementDictionary.Keys;
                list = new List<TileMapPoolBehaviourBase>();
                foreach (var key in keys)
                {
                    var tileList = TileMapPool.InUseElementDictionary[key];
                    for (int i = 0, len = tileList.Count; i < len; i++)
                    {
                        var t = tileList[i].RalroRo;
                        if (t != null && t.IsVisible)
                        {
                            if (((ID4)t.Category).same(skillProperty.Category) &&
                                t.GloveType <= skillProperty.Glove)
                            {
                                list.Add(t);
                            }
                        }
                    }
                }

                for (int i = 0, len = list.Count; i < len; i++)
                {
                    if (list[i].CanReceiveMagicBlast)
                    {
                        list[i].MagicBlast();
                    }
                }
                break;
            case "GivesLife":
                Player.AddLives();
                OGGControllGUI.InstanceOGG.CollectEffectForLife();
                break;
            case "RefreshCharge":
                Player.RefreshCharge();
                break;
            case "ChangesControl":
                GameControl.InvertsControl();
                break;
            case "ExplosiveBarrel":
                Player.DieByBomb(new CauseOfDeath(), 300f, position.Value, 5f);
                break;
            case "ShakesCamera":
                MainCamera.Shake(0.5f, 0.2f, 0.5f, 0.1f);
                break;
            case "GivesCoin":
                // Radius doubles as the coin count here and is truncated to an int, so 5.9 flies 5
                // coins.
                FlyingCoinPackManager.FlyPack((int)skillProperty.Radius, position.Value);
                OGGControllGUI.InstanceOGG.CollectEffectOnCoin();
                break;
            case "GivesToken":
                // Radius is the token amount. The effect gets true only for more than one token,
                // so Radius 3 adds 3 tokens and passes true, while Radius 1 passes false.
                UserData.TotalTokens += (int)skillProperty.Radius;
                OGGControllGUI.InstanceOGG.CollectEffectOnToken(skillProperty.Radius > 1);
                break;
            case "CoinMagnet":
                CoinMagnet.Activate(skillProperty.Radius);
                MagnetUI.Instance.Appear();
                break;
            case "AntiCoinMagnet":
                AntiCoinMagnet.Activate(skillProperty.Radius);
                AntiMagnetUI.Instance.Appear();
                break;
            case "SlowsGameplay":
                // Slows the game to 0.65, which OnSkillDeactivation's SlowsGameplay case sets back
                // to 1.
                GameManager.BulletTime(0.65f, 1f);
                BulletTimeUI.Instance.Appear();
                break;
            case "Protects":
                ShieldUI.Instance.Appear();
                Instance.Shield.Activate();
                break;
            case "TurnsToGhost":
                OnGhostActivated();
                break;
            case "TantrumMad":
                Player.TantrumBehaviour = Player.TantrumBehave.Mad;
                break;
            case "TurnsToGold":
                keys = TileMapPool.InUseElementDictionary.Keys;
                list = new List<TileMapPoolBehaviourBase>();
                foreach (var key in keys)
                {
                    var tileList = TileMapPool.InUseElementDictionary[key];
                    for (int i = 0; i < tileList.Count; i++)
                    {
                        var t = tileList[i].RalroRo;
                        if (t != null && t.IsVisible)
                        {
                            if (((ID4)t.Category).same(skillProperty.Category) &&
                                t.GloveType <= skillProperty.Glove)
                            {
                                list.Add(t);
                            }
                        }
                    }
                }

                for (int i = 0, len = list.Count; i < len; i++)
                {
                    if (list[i].IsGoldNuggetEffective)
                    {
                        list[i].TurnToGold();
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Undoes the lasting effects that OnSkillActivation starts. Instant actions such as GivesLife,
    /// GivesCoin or Kills have no case because there is nothing to undo.
    /// </summary>
    public static void OnSkillDeactivation(SkillProperty skillProperty)
    {
        switch (skillProperty.Action)
        {
            case "CoinMagnet":
                CoinMagnet.Deactivate();
                break;
            case "AntiCoinMagnet":
                AntiCoinMagnet.Deactivate();
                break;
            case "ChangesControl":
                GameControl.NormalizeControl();
                break;
            case "SlowsGameplay":
                GameManager.BulletTime(1f, 1f);
                break;
            case "Protects":
                Instance.Shield.Deactivate();
                break;
            case "TurnsToGhost":
                OnGhostDeactivated();
                break;
            case "TantrumMad":
                Player.TantrumBehaviour = Player.TantrumBehave.Normal;
                break;
        }
    }

    /// <summary>
    /// Warns the player before a pickup ends, with no change to Skills. Only OnActivation skills
    /// are passed on, and only shield and ghost react.
    /// </summary>
    public static void PrepareItemToDeactivation()
    {
        if (CurrentPickup != null)
        {
            for (int i = 0; i < CurrentPickup.CurrentLevel.SkillInfos.Count; i++)
            {
                var skillProperty = CurrentPickup.CurrentLevel.SkillInfos[i].SkillProperty;
                RalroRoLogger.Log("PrepareItemToDeactivation: "+skillProperty);
                if (skillProperty.Activation == SkillProperty.ActivationEnum.OnActivation)
                {
                    OnSkillPrepareToDeactivation(skillProperty);
                }
            }
        }
    }

    public static void OnSkillPrepareToDeactivation(SkillProperty skillProperty)
    {
        switch (skillProperty.Action)
        {
            case "Protects":
                Instance.Shield.StartFlickering();
                break;
            case "TurnsToGhost":
                Player.Instance.GhostStartFlickering();
                break;
        }
    }

    /// <summary>
    /// While a run is in progress (FirstStart set), the item is queued in
    /// equipmentChangedDuringGameplay instead of being worn.
    /// </summary>
    public static void Equip(Shop.PurchasedItem pItem)
    {
        if (GameControl.FirstStart)
        {
            RalroRoLogger.Log("Trying to equip item during gameplay. Probably a repair finished item. Will equipped after gameplay.");
            equipmentChangedDuringGameplay.Add(pItem);
        }
        else
        {
            switch (pItem.Item.Type)
            {
                case Shop.ItemType.Armor:
                    Inventory.CurrentArmor = pItem;
                    break;
                case Shop.ItemType.Helmet:
                    Inventory.CurrentHelmet = pItem;
                    break;
                case Shop.ItemType.Equipment:
                    // A general equipment item takes the first empty slot. When both slots are
                    // full, it is logged and nothing changes.
                    if (Inventory.CurrentSlot1 == null)
                    {
                        Inventory.CurrentSlot1 = pItem;
                    }
                    else if (Inventory.CurrentSlot2 == null)
                    {
                        Inventory.CurrentSlot2 = pItem;
                    }
                    else
                    {
                        RalroRoLogger.LogError("Cannot equip " + pItem.Item.Name + ". Unequip one of your equipments first.");
                    }
                    break;
                case Shop.ItemType.Enchance:
                    RalroRoLogger.LogError("Cannot equip enchance.");
                    break;
                case Shop.ItemType.Consumables:
                    RalroRoLogger.LogError("Cannot equip Consumables.");
                    break;
            }
        }
    }

    /// <summary>
    /// Armor and helmets cannot be removed while CanChangeEquipment is false, and are replaced with
    /// what Inventory.BestUsable* returns for the removed item. Slot items are cleared without that
    /// check, from both slots if the item sits in each.
    /// </summary>
    public static void UnEquip(Shop.PurchasedItem pItem)
    {
        switch (pItem.Item.Type)
        {
            case Shop.ItemType.Armor:
                if (!CanChangeEquipment)
                {
                    RalroRoLogger.Log("Trying to upequip item during gameplay. You just cant.");
                    return;
                }
                Inventory.CurrentArmor = Inventory.BestUsableArmor(pItem);
                break;
            case Shop.ItemType.Helmet:
                if (!CanChangeEquipment)
                {
                    RalroRoLogger.Log("Trying to upequip item during gameplay. You just cant.");
                    return;
                }
                Inventory.CurrentHelmet = Inventory.BestUsableHelmet(pItem);
                break;
            case Shop.ItemType.Equipment:
                if (Inventory.CurrentSlot1 == pItem)
                {
                    Inventory.CurrentSlot1 = null;
                }
                if (Inventory.CurrentSlot2 == pItem)
                {
                    Inventory.CurrentSlot2 = null;
                }

                break;
        }
    }

    private void OnEndLevel()
    {
        CanChangeEquipment = true;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        CanChangeEquipment = true;
    }

    #region PassiveItemQueue

    /// <summary>
    /// Each of these properties scans Skills on every read with no cache. A match must be passive
    /// with Consumable 0, so limited-use versions of the same skill never count.
    /// </summary>
    public static bool CanSeeBugaboo
        => Equipment.Skills.Find(p =>
            p.Activation == SkillProperty.ActivationEnum.Passive &&
            p.Action == "Shows" && CategoryType.Object_Element_Collectible_Bugaboo.same(p.Category) &&
            p.Consumable == 0) != null;

    public static bool CanSeeChest =>
        Equipment.Skills.Find(p => p.Activation == SkillProperty.ActivationEnum.Passive &&
                                   p.Action == "Shows" &&
                                   CategoryType.Object_Element_Collectible_Chest.same(p.Category) &&
                                   p.Consumable == 0) != null;

    public static bool CanSeeCollectibles => Equipment.Skills.Find(p =>
                                                 p.Activation == SkillProperty.ActivationEnum.Passive &&
                                                 p.Action == "Shows" &&
                                                 CategoryType.Object_Element_Collectible_MapSpecific.same(p.Category) &&
                                                 p.Consumable == 0) != null;

    /// <summary>
    /// Unlike the sight checks, this one tests CurrentConsumable above zero, so it stays true only
    /// while the Pegasus skill has charges left.
    /// </summary>
    public static bool Megazus => Equipment.Skills.Find(p =>
                                      p.Activation == SkillProperty.ActivationEnum.Passive &&
                                      p.Action == "Invincibility" &&
                                      CategoryType.Player_Pegasus.same(p.Category) &&
                                      p.CurrentConsumable > 0) != null;


    public static bool MagicSight => Equipment.Skills.Find(p =>
                                         p.Activation == SkillProperty.ActivationEnum.Passive &&
                                         p.Action == "RevealsTreasure" &&
                                         p.Consumable == 0) != null;

    /// <summary>
    /// Null means not yet computed. The Skills rebuild clears it, but adding a pickup through
    /// ActivateCurrentItem does not, so it reflects the list as it was at the first read after the
    /// last rebuild.
    /// </summary>
    private static bool? quake;

    public static bool Quake
    {
        get
        {
            if (!quake.HasValue)
            {
                quake = Equipment.Skills.Find(p =>
                                p.Activation == SkillProperty.ActivationEnum.PlayerOnLand &&
                                p.Action == "Kills") != null;
            }

            return quake.Value;
        }
    }

    /// <summary>
    /// Any negative value means not computed. A found Radius of 0 is cached and is not searched
    /// again, because 0 is not below 0. Only OnSaveEvent sets them back to -1.
    /// </summary>
    private static float rechargeSpeed = -1f;
    private static float chargeDuration = -1f;

    public static float RechargeSpeed
    {
        get
        {
            // Takes the Radius of the first passive RechargeSpeed skill in list order. Later
            // matches are ignored.
            if (rechargeSpeed < 0f)
                rechargeSpeed = Equipment.Skills.Find(p =>
                        p.Activation == SkillProperty.ActivationEnum.Passive &&
                        p.Action == "RechargeSpeed").Radius;

            return rechargeSpeed;
        }
    }

    public static float ChargeDuration
    {
        get
        {
            // Like RechargeSpeed, this uses the first passive ChargeDuration skill's Radius, which
            // stays cached until the next save.
            if (chargeDuration < 0f)
                chargeDuration = Equipment.Skills.Find(p =>
                        p.Activation == SkillProperty.ActivationEnum.Passive &&
                        p.Action == "ChargeDuration").Radius;

            return chargeDuration;
        }
    }


    #endregion
}
