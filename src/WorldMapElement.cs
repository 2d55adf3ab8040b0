/*
 * Controls one level node on the world map: whether it is locked, fading in or shown, its star
 * panel, and buying an early unlock with tokens. Start works out the state from the required
 * field's completion, total stars and the saved unlock lists. A first unlock goes through FadeUp,
 * which records it, and Update then raises alpha toward MaxAlpha. Clicking a locked node with a
 * known star shortfall opens a purchase popup, and a successful purchase reruns Start.
 */
using UnityEngine;
using RalroRo.Extensions;
using RalroRo.Helpers;

public class WorldMapElement : MonoBehaviour
{
	public string LevelName;
	public bool visible = false;
	bool unlocked = false;
	float alpha;

	Renderer[] RenderObjs;
	public GameObject[] ObjectsToHide;
	public Animation[] Animations;
	public int StarsNeeded;
	public FieldTypes Field;
	public FieldTypes RequireField;
	public float MaxAlpha = 300;
	private bool needShowTextWarning = false;
	/// <summary>
	/// Stars still missing; set only when the required field is done but TotalStars is too low, and
	/// it sets the purchase price.
	/// </summary>
	int starsNeededToUnlock;

	public WorldMapElementGUI GUI;

	/// <summary>
	/// Plays the clip on each Animation that has it and skips the others.
	/// </summary>
	void Play(string name)
	{
		for(int i = 0; i < Animations.Length; i++) {
			if(Animations[i].GetClip(name) != null) { Animations[i].Play(name); }
		}
	}

	void PlayQueue(string name)
	{
		for(int i = 0; i < Animations.Length; i++) {
			if(Animations[i].GetClip(name) != null) { Animations[i].PlayQueued(name); }
		}
	}

	void Start()
	{
		RenderObjs = GetComponentsInChildren<Renderer>();
		needShowTextWarning = false;
		if(visible == false) {
			alpha = 0;
			TileMapState state = TileMapStates.GetTileMapState(RequireField, 7);
			// Unlocked when the required field is completed and either TotalStars reaches
			// StarsNeeded or the field was bought with tokens.
			if(state.IsCompleted && (TileMapStates.TotalStars >= StarsNeeded || BrisabexData.Instance.FieldsUnlockedForToken.Contains((int)Field))) {
				// On an unlock not yet seen, the node stays hidden and fades in after 0.7 s;
				// otherwise it shows at full alpha at once.
				if(BrisabexData.Instance.FieldUnlockSeen.Contains((int)Field) == false) {
					Invoke("FadeUp", 0.7f);
					alpha = 0;
				}
				else {
					visible = true;
					Play("idle");
					alpha = MaxAlpha;
				}
				unlocked = true;
				GUI.StarsGUI.Visible = true;
				GUI.StarsGUI.Locked = false;
				int stars = TileMapStates.Stars(Field);
				GUI.StarsGUI.Text.text = stars + "/24";
			}
			else {
				// Required field done but too few stars: the locked panel shows total/needed, e.g.
				// 10/15, and the 5-star shortfall is kept for OnClick.
				if(state.IsCompleted && TileMapStates.TotalStars < StarsNeeded) {
					GUI.StarsGUI.Visible = true;
					GUI.StarsGUI.Locked = true;
					needShowTextWarning = true;
					starsNeededToUnlock = StarsNeeded - TileMapStates.TotalStars;
					GUI.StarsGUI.Text.text = TileMapStates.TotalStars + "/" + StarsNeeded;
				} else {
					GUI.StarsGUI.Visible = false;
				}
			}
		}
		else {
			alpha = MaxAlpha;
			Play("idle");
			GUI.StarsGUI.Visible = true;
			GUI.StarsGUI.Locked = false;
			int stars = TileMapStates.Stars(Field);
			GUI.StarsGUI.Text.text = stars + "/24";
		}
		// Renderer.materials returns this renderer's own material instances, so the value changes
		// only this element's copies.
		foreach(Renderer asd in RenderObjs) {
			foreach(Material m in asd.GetComponent<Renderer>().materials) {
				m.SetFloat("_ChangePoint", alpha);
			}
		}
		foreach(GameObject a in ObjectsToHide) {
			a.SetActive(visible);
		}
	}

	void FadeUp()
	{
		visible = true;
		Play("idle");
		// Recording the field as seen makes later Starts skip the fade.
		BrisabexData.Instance.FieldUnlockSeen.Add((int)Field);
		switch(Field) {
			case FieldTypes.Forest:
				Achievements.Consume(AchievementCategoryType.LevelUnlock_Forest, 1);
				break;
			case FieldTypes.Village:
				Achievements.Consume(AchievementCategoryType.LevelUnlock_Village, 1);
				break;
			case FieldTypes.Swamp:
				Achievements.Consume(AchievementCategoryType.LevelUnlock_Swamp, 1);
				break;
			case FieldTypes.Wasteland:
				Achievements.Consume(AchievementCategoryType.LevelUnlock_Wasteland, 1);
				break;
			case FieldTypes.DwarvenMines:
				break;
		}
		AudioManager.Assets_Sounds_Music_Maps_Kingdom_SFX_Enviro_Kingdom_Clapping_wav.Play();
		// Three explosions at independent random delays of up to 0.5 s.
		for(int i = 0; i < 3; i++)
			Invoke("PopExplosion", Random.Range(0f, 0.5f));
	}

	private void PopExplosion()
	{
		WorldMapExplosion.Pop(transform.position);
	}

	public void OnClick()
	{
		// A visible node jumps to full alpha, is selected and plays its hover clip with idle
		// queued after it.
		if(visible) {
			alpha = MaxAlpha;
			SetAlpha(alpha);
			WorldMap.SelectLevel(this);
			Play("onmouse");
			PlayQueue("idle");
		}
		else if(!unlocked) {
			GUI.ShowBigLock();
			if(needShowTextWarning) {
				ShopNotificationGUI.DisplayText(string.Format(LanguageManager.Get("levelselector_not_enough_stars"), starsNeededToUnlock));
				Vector2 viewPort = Camera.main.ScreenToViewportPoint(Input.mousePosition);
				string message = LanguageManager.Get("levelselector_stars_purchase");
				UnityEngine.Events.UnityAction yes = OnYes;
				UnityEngine.Events.UnityAction no = OnNo;
				// 100 tokens per missing star, e.g. 300 for a 3-star shortfall; OnYes builds the
				// same price.
				var price = new Shop.Price() {
					Type = Shop.Currency.Token,
					Amount = starsNeededToUnlock * 100
				};
				PopUpAskGUI.Open(viewPort, message, yes, no, price);
			}
		}
	}

	void Update()
	{
		if(visible && alpha < MaxAlpha) {
			// Each frame closes a share of the remaining gap, about 3% at 60 fps, so the fade
			// eases out.
			alpha = Mathf.Lerp(alpha, MaxAlpha, Time.deltaTime * 2);
			SetAlpha(alpha);
		}
	}

	void OnYes()
	{
		var price = new Shop.Price() {
			Type = Shop.Currency.Token,
			Amount = starsNeededToUnlock * 100
		};
		Shop.Store.TryToPurchase(price, OnSuccess, OnFailNotEnoughtCurrnecy);
	}

	void OnNo()
	{
	}

	void OnSuccess()
	{
		BrisabexData.Instance.FieldsUnlockedForToken.Add((int)Field);
		// Rerunning Start applies the token unlock, taking the fade path if this field's unlock
		// has not been seen yet.
		Start();
	}

	void OnFailNotEnoughtCurrnecy(Shop.Currency c)
	{
		ShopNotificationGUI.OnFailNotEnoughCurrency(c);
	}

	void SetAlpha(float a)
	{
		foreach(var asd in RenderObjs) {
			foreach(Material m in asd.GetComponent<Renderer>().materials) {
				m.SetFloat("_ChangePoint", alpha);
			}
		}
	}
}
