using System;
using System.Collections.Generic;
using ProtoBuf;
using RalroRo.Extensions;
using Shop;

[ProtoContract]
public class BrisabexData : IOnCreateNew, IOnInvalidate, IOnReBuild, IOnSave, ISyncableObject
{
	/// <summary>
	/// Version that OnCreateNew stamps on new data and that the upgrade loop in OnReBuild counts up
	/// to; raising it needs a matching case in that switch if existing data must change.
	/// </summary>
	const int CURRENTVERSION = 3;
	/// <summary>
	/// Protobuf reads and writes these fields by tag number, not by name or order, so changing or
	/// reusing a tag makes data that was already saved load into the wrong field.
	/// </summary>
	[ProtoMember(36)]
	public string TimeStamp;
	[ProtoMember(34)]
	public int Version;
	[ProtoMember(3)]
	public int CurrentGameVersion;
	[ProtoMember(4)]
	public int SelectedLevel;
	[ProtoMember(5)]
	public int SelectedField;

	[ProtoMember(1)]
	public bool MusicOn = true;
	[ProtoMember(2)]
	public bool SoundOn = true;
	[ProtoMember(8)]
	public bool invertControl;
	[ProtoMember(6)]
	public HashSet<int> FieldUnlockSeen = new HashSet<int>();
	[ProtoMember(7)]
	public List<int> FieldsUnlockedForToken = new List<int>();
	[ProtoMember(12)]
	public List<string> SeenCutScenes = new List<string>();
	[ProtoMember(9)]
	public int totalCoins;
	[ProtoMember(10)]
	public int totalTokens;
	[ProtoMember(11)]
	public int totalLives;
	[ProtoMember(33)]
	public HashSet<string> CompletedAchievements = new HashSet<string>();
	[ProtoMember(13)]
	public Dictionary<int, int> AchievementTypeCount = new Dictionary<int, int>();
	[ProtoMember(14)]
	public List<int> TutorialSequences = new List<int>();
	[ProtoMember(15)]
	public Dictionary<string, int> KeyMapping = new Dictionary<string, int>();
	[ProtoMember(16)]
	public HashSet<string> CustomInteractions = new HashSet<string>();
	[ProtoMember(17)]
	public Dictionary<string, TileMapState> states = new Dictionary<string, TileMapState>();
	//<-- Shop

	[ProtoMember(18)]
	public List<PurchasedItem> PurchasedItems = new List<PurchasedItem>();
	[ProtoMember(19)]
	public List<PurchasedItem> RentedItems = new List<PurchasedItem>();
	[ProtoMember(20)]
	public List<PurchasedItem> StolenItems = new List<PurchasedItem>();
	[ProtoMember(21)]
	public List<PurchasedItem> AvailableRentItems = new List<PurchasedItem>();
	[ProtoMember(22)]
	public List<PurchasedItem> AlwaysOnItems = new List<PurchasedItem>();
	[ProtoMember(23)]
	public HashSet<int> UnlockedItems = new HashSet<int>();
	[ProtoMember(24)]
	public HashSet<string> DamagedItemsSeen = new HashSet<string>();
	[ProtoMember(25)]
	public HashSet<string> SeenItemsDescriptions = new HashSet<string>();
	[ProtoMember(26)]
	public List<int> FoundItems = new List<int>();
	[ProtoMember(27)]
	public long RentExpirationTime;
	[ProtoMember(28)]
	public string CurrentHelmetID;
	[ProtoMember(29)]
	public string CurrentArmorID;
	[ProtoMember(30)]
	public string CurrentSlot1ID;
	[ProtoMember(31)]
	public string CurrentSlot2ID;
	[ProtoMember(32)]
	public RepairingItem CurrentRepair;
	[ProtoMember(35)]
	public BugabooStealAction CurrentBugabooSearch;
	//<-- Shop END

	[JsonIgnore(JsonIgnoreWhen.Serializing|JsonIgnoreWhen.Deserializing)]
	private static BrisabexData instance;
	/// <summary>
	/// Filter used by BestField, BestLevel and TotalStars; a completed state whose Field is not in
	/// this set does not count.
	/// </summary>
	public static readonly HashSet<FieldTypes> ValidFields = new HashSet<FieldTypes>
	{
		FieldTypes.Kingdom,
		FieldTypes.Forest,
		FieldTypes.Village,
		FieldTypes.Swamp,
		FieldTypes.Wasteland,
	};

	[JsonIgnore(JsonIgnoreWhen.Serializing|JsonIgnoreWhen.Deserializing)]
	public static BrisabexData Instance
	{
		get
		{
			// Loads lazily, so OnInstanceLoaded runs once per load; after OnInvalidate clears the
			// cache, the next access loads the data again.
			if(instance == null)
			{
				instance = StorageManager.Data<BrisabexData>();
				instance.OnInstanceLoaded();
			}
			return instance;
		}
	}

	public void OnInvalidate()
	{
		instance = null;
	}

	public static void SaveLocal()
	{
		StorageManager.Save<BrisabexData>(false);
	}

	public static void SaveCloud()
	{
		StorageManager.Save<BrisabexData>(true);
	}

	/// <summary>
	/// Runs on save, so Inventory gets its turn before the data is written.
	/// </summary>
	public void OnSave()
	{
		Inventory.OnSave();
	}

	public void OnInstanceLoaded()
	{
		// The completion checks run before OnReBuild, so their results come before unlock marking
		// and version upgrades.
		Repairer.CheckRepairItemCompletitions();
		BugabooSearcher.CheckSearchCompletitions();
		UserData.ApplySoundSettings();
		OnReBuild();
	}

	/// <summary>
	/// Starting state for new data: the first helmet and armor are bought, the first equipment is
	/// always on, with 100 lives and 1000 coins; Version is set to current so the upgrade loop in
	/// OnReBuild has nothing to do.
	/// </summary>
	public void OnCreateNew()
	{
		PurchasedItems.Add(PurchasedItem.New(Store.Helmets[0]));
		PurchasedItems.Add(PurchasedItem.New(Store.Armors[0]));
		AlwaysOnItems.Add(PurchasedItem.New(Store.Equipments[0]));
		SelectedField = 0;
		totalLives = 100;
		totalCoins = 1000;
		Version = CURRENTVERSION;
	}

	public void OnReBuild()
	{
		foreach(Item item in Store.AllItems)
		{
			if(Inventory.ItemUnlockedButNotSeen(item))
			{
				Inventory.ItemUnlockSeen(item);
			}
		}

		// A null or empty mapping gets the defaults first, so the version 2 step below always has
		// a dictionary to add to.
		if(KeyMapping == null || KeyMapping.Count == 0)
		{
			KeyMapping = UserData.DefaultKeyMapping();
		}

		// Upgrades one version at a time; saved Version 1 goes to 2 (adds "hidegui") and then to 3
		// (no case), and the loop stops at CURRENTVERSION.
		while(Version < CURRENTVERSION)
		{
			Version++;
			switch(Version)
			{
			case 2:
			{
				// The ContainsKey guard is needed because Dictionary.Add throws on a key that is
				// already there, such as one from the defaults or the player.
				if(!KeyMapping.ContainsKey("hidegui"))KeyMapping.Add("hidegui",51);
				break;
			}
			}

		}
	}

	public string GetTimeStamp()
	{
		return TimeStamp;
	}

	public void SetTimeStamp(string currentTime)
	{
		TimeStamp = currentTime;
	}

	public FieldTypes BestField
	{
		get
		{
			// Picks the completed state with the highest Field value; when that yields no state,
			// Kingdom is returned.
			var completedLevels = states.FindAll(s => s.Value.IsCompleted && ValidFields.Contains((FieldTypes)s.Value.Field));
			var value = completedLevels.Max(s => s.Value.Field).Value;
			if(value != null)
			{
				return (FieldTypes)value.Field;
			}
			return FieldTypes.Kingdom;
		}
	}

	public int BestLevel
	{
		get
		{
			var completedLevels = states.FindAll(s => s.Value.IsCompleted && ValidFields.Contains((FieldTypes)s.Value.Field));
			// Ranks by Field first, then Level: field 2 level 5 scores 205 and beats field 1 level
			// 30 at 130; this order holds only while levels stay below 100.
			var value = completedLevels.Max(s => s.Value.Field * 100 + s.Value.Level).Value;
			if(value != null)
			{
				return value.Level;
			}
			return 0;
		}
	}

	public int TotalStars
	{
		get
		{
			var total = 0;
			// Adds the stars of completed levels in valid fields; with no such level the total is
			// 0.
			var completedLevels = states.FindAll(s=>s.Value.IsCompleted && ValidFields.Contains((FieldTypes)s.Value.Field));
			foreach(var level in completedLevels)
			{
				total+=level.Value.StarCount;
			}
			return total;
		}
	}
};
