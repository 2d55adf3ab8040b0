/*
 * Drives the level-select screen. On awake it spawns the map prefab for the current field, and on
 * start it plays music and ambience. Level elements call SelectLevel, which either warns about
 * worn gear or stores the choice in UserData and loads the level scene. A static Clicked flag
 * blocks repeat selections until OnShowFinished clears it.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelector : ShopGUI<LevelSelector>
{
	public FieldTypes fieldType;
	public Text TitleText;

	/// <summary>
	/// Once FieldType is assigned, the stored value wins over the singleton's inspector field for
	/// the rest of the run, and nothing here resets the flag.
	/// </summary>
	private static bool fieldOverrided = false;
	private static FieldTypes _fieldType;
	public static FieldTypes FieldType {
		get {
			if (fieldOverrided) {
				return _fieldType;
			} else {
				return RalroRoSingleton<LevelSelector>.Instance.fieldType;
			}
		}
		set {
			_fieldType = value;
			fieldOverrided = true;
		}
	}

	private AudioSourceComp MusicComp;
	private static bool Clicked = false;

	public static GameObject Field;
	public RalroRoBundleMonoObjectRef[] Fieldpaths;
	/// <summary>
	/// Replaces any field spawned earlier. The prefab is picked by using FieldType as an index into
	/// Fieldpaths, so that array must follow the enum order.
	/// </summary>
	private void SetField ()
	{
		if (Field != null) {
			Destroy (Field);
		}
		Field = (GameObject)Instantiate (RalroRoSingleton<LevelSelector>.Instance.Fieldpaths [(int)FieldType].LoadAsset<GameObject> ());
		Field.transform.SetParent (RalroRoSingleton<LevelSelector>.Instance.cachedTransform);

		TitleText.text = Field.GetComponent<LevelSelectorField> ().TitleText;
	}

	protected override Canvas MainCanvas {
		get {
			if (!mainCanvas) {
				mainCanvas = GetComponentInParent<Canvas> ();
			}
			return mainCanvas;
		}
	}
	
	public override void RalroRoAwake ()
	{
		base.RalroRoAwake ();
		SetField ();
	}

	public override void Start ()
	{
		base.Start ();
		MusicComp = AudioManager.Assets_Sounds_Music_Map_BrisaBex_MapMusic_wav.Play ();
		MusicManager.PlayAmbient (FieldType, 5, 0.7f);
		ItemDamagedGUI.Show (() => {
			Show (false);
		});
	}

	public override void OnShowFinished ()
	{
		base.OnShowFinished ();
		// Only one hint is shown. The life-slot warning, which opens the life in-app shop, takes
		// priority over the unseen-repair warning, which opens the shop.
		if (Equipment.LifeSlots > UserData.TotalLives) {
			Vector3 vp = GameObject.Find ("Shop").transform.position;
			Vector3 screenPoint = Camera.main.WorldToViewportPoint (vp);
			DescriptionGUI.Open (screenPoint, DescriptionGUI.DismissType.Exit, Hints.Instance.Warnings [0], null,
			                     null,
			                     () => {
				RalroRoSingleton<ShopInAppGUI>.Instance.Show (Shop.InAppItemType.Life);
			});
		} else if (Repairer.ItemFinishedButNotSeen) {
			Vector3 vp = GameObject.Find ("Shop").transform.position;
			Vector3 screenPoint = Camera.main.WorldToViewportPoint (vp);
			DescriptionGUI.Open (screenPoint, DescriptionGUI.DismissType.Exit, Hints.Instance.Warnings [2], null,
			                     null,
			                     () => {
				RalroRoSingleton<LevelSelector>.Instance.OnShopButton ();
			});
		}

		// Re-enables SelectLevel each time the screen finishes showing.
		Clicked = false;
	}

	public static void SelectLevel (LevelSelectorElement wme)
	{
		// Ignores clicks while a selection is already under way, and for slots with no level
		// defined in this field's section.
		if (Clicked || Levels.Instance.Sections [(int)FieldType].Levels [wme.ID] == null) {
			return;
		}
		// Armor or helmet below 5% durability sends the player toward the shop instead of the
		// level.
		if (Inventory.CurrentArmor.normalizedDurability < 0.05f || Inventory.CurrentHelmet.normalizedDurability < 0.05f) {
			Vector3 vp = GameObject.Find ("Shop").transform.position;
			Vector3 screenPoint = Camera.main.WorldToViewportPoint (vp);
			DescriptionGUI.Open (screenPoint, DescriptionGUI.DismissType.NextDown, Hints.Instance.Warnings [1], null,
			                     null,
			                     () => {
				RalroRoSingleton<LevelSelector>.Instance.OnShopButton ();
			});
		} else {
			Clicked = true;
			UserData.SelectedField = FieldType;
			UserData.SelectedLevel = wme.ID;
			WorldMapCamera.ZoomeIn (wme.transform.position, 0.75f);
			// The scene load waits 1 second, so the 0.75 s camera zoom and the 0.5 s music fade
			// can finish first.
			CoroutineHandler.Invoke (() => {
				SceneManager.LoadLevel ("Level1");
			}, 1f);
			RalroRoSingleton<LevelSelector>.Instance.MusicComp.Stop (0.5f);
			AudioManager.Assets_Sounds_Music_Menu_LevelSelector_SFX_Menu_LevelSelect_wav.Play ();
		}
	}

	public void OnBackButton ()
	{
		SceneManager.LoadLevel ("PlayMenu");
	}

	public void OnShopButton ()
	{
		// When the store is locked, the closed notice appears at the pointer with parallax turned
		// off, and the scene does not change.
		if (Shop.Store.Unlocked) {
			ShopBackground.FieldType = FieldType;
			SceneManager.LoadLevel ("MarketMenu");
			ShopBaseGUI.FromLevelSelector = true;
			AudioManager.Assets_Sounds_SoundSFX_Enemies_Goblin_SFX_Goblin_Grunt_01_wav.Play ();
		} else {
			DescriptionGUI.Open (Camera.main.ScreenToViewportPoint (Input.mousePosition), DescriptionGUI.DismissType.NextDown, LanguageManager.Get("warning_shop_closed"));
			DescriptionGUI.Instance.parallax.enabled = false;
		}
	}

	/// <summary>
	/// This empty override means clicks on the selector itself do nothing, while level elements
	/// handle their own clicks.
	/// </summary>
	public override void OnPointerClick (UnityEngine.EventSystems.PointerEventData eventData)
	{
	}
}
