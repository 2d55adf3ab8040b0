/*
 * Runs the cloud restore as one chain of coroutines on the shared CoroutineHandler. Login fills
 * mergeStatus and userIDS, provider lookup fills each ID's Providers, and then one save, or two
 * when the accounts are Mergeable or NotMergeAble, is appended to datas. The steps talk to each
 * other only through these fields and the error flag, which MainCoroutine checks after every step;
 * any failure goes to OnError instead of saving. The last step picks the save to keep, either by
 * asking the player or by comparing timestamps, and stores it before SaveAll and onFinish run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System;

/// <summary>
/// Restores the BrisabexData save from the cloud after login: logs in, fetches providers per
/// returned user ID, downloads one or two saves, then lets the player resolve them before saving
/// everything and calling onFinish.
/// </summary>
public class BrisaBexDataClassRestore
{

	public Action<string> onFinish;
	private bool error;
	private MergeStatus mergeStatus;
	private List<LoginEntry> logins;
	private List<object> datas;
	private List<RestoredUserID> userIDS;

	public BrisaBexDataClassRestore (Action<string> onFinish)
	{
		this.onFinish = onFinish;
	}

	/// <summary>
	/// Resets all per-run state first, so one instance can be started again. mergeStatus defaults
	/// to Merged, and it stays Merged if the login reply carries an unknown status byte.
	/// </summary>
	public Coroutine Start ()
	{
		error = false;
		mergeStatus = MergeStatus.Merged;
		logins = LoginManager.LocalLoginIDsURL;
		datas = new List<object> ();
		userIDS = new List<RestoredUserID> ();
		return RalroRoSingleton<CoroutineHandler>.Instance.StartCoroutine(MainCoroutine ());
	}

	/// <summary>
	/// Each step is awaited before the next, because later steps index into userIDS and datas,
	/// which earlier steps fill.
	/// </summary>
	public IEnumerator MainCoroutine ()
	{
		Debug.Log ("Login");
		yield return RalroRoSingleton<CoroutineHandler>.Instance.StartCoroutine(Login ());
		
		if (error) {
			yield return RalroRoSingleton<CoroutineHandler>.Instance.StartCoroutine(OnError (onFinish, datas));
			yield break;
		}

		Debug.Log ("GetProviders");
		yield return RalroRoSingleton<CoroutineHandler>.Instance.StartCoroutine(GetProviders ());
		
		if (error) {
			yield return RalroRoSingleton<CoroutineHandler>.Instance.StartCoroutine(OnError (onFinish, datas));
			yield break;
		}
	
		yield return RalroRoSingleton<CoroutineHandler>.Instance.StartCoroutine(RestoreClass1());

		if (error) {
			yield return RalroRoSingleton<CoroutineHandler>.Instance.StartCoroutine(OnError (onFinish, datas));
			yield break;
		}

		yield return RalroRoSingleton<CoroutineHandler>.Instance.StartCoroutine(RestoreClass2());
		
		if (error) {
			yield return RalroRoSingleton<CoroutineHandler>.Instance.StartCoroutine(OnError (onFinish, datas));
			yield break;
		}

		// Merged needs no choice between accounts and goes to the timestamp comparison between the
		// single cloud save and the local one.
		if (mergeStatus == MergeStatus.Mergeable) {
			yield return RalroRoSingleton<CoroutineHandler>.Instance.StartCoroutine(Merge ());
			if (error) {
				yield return RalroRoSingleton<CoroutineHandler>.Instance.StartCoroutine(OnError (onFinish, datas));
				yield break;
			}
		} else if (mergeStatus == MergeStatus.NotMergeAble) {
			yield return RalroRoSingleton<CoroutineHandler>.Instance.StartCoroutine(NotMerge ());
			if (error) {
				yield return RalroRoSingleton<CoroutineHandler>.Instance.StartCoroutine(OnError (onFinish, datas));
				yield break;
			}
		} else {
			yield return RalroRoSingleton<CoroutineHandler>.Instance.StartCoroutine(LocalUpdate ());
			if (error) {
				yield return RalroRoSingleton<CoroutineHandler>.Instance.StartCoroutine(OnError (onFinish, datas));
				yield break;
			}
		}
		
		StorageManager.SaveAll ();
		onFinish.Invoke ("Sync done.");
	}

	private IEnumerator Login ()
	{
		// In a multipart reply, the first byte of argument 0 selects the status: 0 is Merged, 1 is
		// Mergeable and 2 is NotMergeAble, and any other value keeps the current one. Every later
		// argument becomes one RestoredUserID, in order. Reply codes other than the three handled
		// leave both fields unchanged.
		yield return WebSocketController.SendLoginCoroutine (callback => {
			Debug.Log (callback.code);
			switch (callback.code) {
				case WSResponseCodeEnum.ServerError:
					error = true;
					break;
				case WSResponseCodeEnum.Error:
					error = true;
					break;
				case WSResponseCodeEnum.Multipart:
					switch (callback.args [0].RawData [0]) {
						case 0:
							mergeStatus = MergeStatus.Merged;
							break;
						case 1:
							mergeStatus = MergeStatus.Mergeable;
							break;
						case 2:
							mergeStatus = MergeStatus.NotMergeAble;
							break;
					}
		
					for (int i = 1; i < callback.args.Count; ++i) {
						var arg = callback.args [i];
						userIDS.Add (new RestoredUserID (arg.Data));
					}
					break;
			}
		}, logins);
	}

	private IEnumerator GetProviders ()
	{
		// One request is sent per user ID, one after another. A failure sets error, but the loop
		// still asks for the remaining IDs, and MainCoroutine only checks the flag afterwards.
		foreach (var item in userIDS) {
			yield return WebSocketController.SendGetProvidersCoroutine (callback => {
				Debug.Log (callback.code);
				switch (callback.code) {
					case WSResponseCodeEnum.ServerError:
						error = true;
						break;
					case WSResponseCodeEnum.Error:
						error = true;
						break;
					case WSResponseCodeEnum.Multipart:
						// Each multipart argument is appended as one provider name. The save
						// prompts later read Providers[0], so each ID is expected to return at
						// least one.
						foreach (var provider in callback.args) {
							item.Providers.Add (provider.Data);
						}
						break;
				}
			}, item.UserID);
		}
	}

	private IEnumerator RestoreClass1 ()
	{
		Debug.Log ("restoring save 1");
		// Always restores from userIDS[0], so Login must have returned at least one ID. The save
		// is the protobuf payload in argument 2. A reply with fewer than three arguments appends
		// the current local save instead, so datas[0] is still filled.
		yield return WebSocketController.SendClassRestoreCoroutine (cb => {
			if (cb.code != WSResponseCodeEnum.ServerError && cb.code != WSResponseCodeEnum.Error) {
				if (cb.args.Count >= 3) {
					datas.Add (ProtobufSerializer.Instance.DeserializeObject (typeof(BrisabexData), cb.args [2].RawData));
				} else {
					datas.Add (StorageManager.Data (typeof(BrisabexData)));
				}
			} else {
				error = true;
			}
			Debug.Log ("restored save 1");
		}, userIDS [0].UserID, typeof(BrisabexData).Name);
	}

	private IEnumerator RestoreClass2 ()
	{
		// Only the two-account statuses need a second save. It comes from userIDS[1] and becomes
		// datas[1], with the same local fallback as the first save.
		if (mergeStatus == MergeStatus.Mergeable || mergeStatus == MergeStatus.NotMergeAble) {
			Debug.Log ("Restore save 2");
			yield return WebSocketController.SendClassRestoreCoroutine (cb => {
				if (cb.code != WSResponseCodeEnum.ServerError && cb.code != WSResponseCodeEnum.Error) {
					if (cb.args.Count >= 3) {
						datas.Add (ProtobufSerializer.Instance.DeserializeObject (typeof(BrisabexData), cb.args [2].RawData));
					} else {
						datas.Add (StorageManager.Data (typeof(BrisabexData)));
					}

				} else {
					error = true;
				}
				Debug.Log ("restored save 2");
			}, userIDS [1].UserID, typeof(BrisabexData).Name);
		}
	}

	private IEnumerator Merge ()
	{
		// The callback index picks both the account ID and the save, since datas[i] was restored
		// for userIDS[i]. On success that account becomes the active user and its save is put in
		// storage.
		yield return RalroRoSingleton<CoroutineHandler>.Instance.StartCoroutine(MergeEnumerator ((BrisabexData)datas [0], (BrisabexData)datas [1], userIDS, (index, err) => {
			if (err) {
				error = true;
			} else {
				LoginManager.UserId = userIDS [index].UserID;
				StorageManager.Set (typeof(BrisabexData), datas [index], false);
			}
		}));
	}

	private IEnumerator NotMerge ()
	{
		// Handled the same way as Merge, but the choice comes from NotMergeEnumerator, which sends
		// no merge request.
		yield return RalroRoSingleton<CoroutineHandler>.Instance.StartCoroutine(NotMergeEnumerator ((BrisabexData)datas [0], (BrisabexData)datas [1], userIDS, (index, err) => {
			if (err) {
				error = true;
			} else {
				LoginManager.UserId = userIDS [index].UserID;
				StorageManager.Set (typeof(BrisabexData), datas [index], false);
			}
		}));
	}

	private IEnumerator LocalUpdate ()
	{
		LoginManager.UserId = userIDS [0].UserID;
		
		// Zero stands for no timestamp. The max-with-zero keeps a parsed value only when it is
		// positive, so a missing stamp and a non-positive stamp both count as none.
		long maxServerTime = 0;
		long maxLocalTime = 0;
		if (datas [0] != null) {
			var serverState = datas [0] as ISyncableObject;
			if (serverState != null && serverState.GetTimeStamp () != null) {
				maxServerTime = long.Parse (serverState.GetTimeStamp ()) > maxServerTime ? long.Parse (serverState.GetTimeStamp ()) : maxServerTime;
			}
		}
		
		{
			var localState = StorageManager.Data (typeof(BrisabexData)) as ISyncableObject;
			if (localState != null && localState.GetTimeStamp () != null) {
				maxLocalTime = long.Parse (localState.GetTimeStamp ()) > maxLocalTime ? long.Parse (localState.GetTimeStamp ()) : maxLocalTime;
			}
		}
		
		Debug.Log (maxServerTime + " " + maxLocalTime);
		// No local stamp uses the cloud save, and no cloud stamp uses the local one. A cloud stamp
		// older than the local one asks the player, and an equal or newer cloud stamp wins.
		// Comparing the stamps as longs orders them by time, because yyyyMMddHHmmss puts larger
		// units first at a fixed width, so a later moment gives a larger 14-digit number.
		bool useLocal = false;
		if (maxLocalTime == 0) {
			useLocal = false;
		} else if (maxServerTime == 0) {
			useLocal = true;
		} else if (maxServerTime < maxLocalTime) {
			bool clicked = false;
			Warning warning = new Warning ("You have outdated cloud save version.\n Choose a savegame which you would like to use.\n");
			var serverState = (BrisabexData)datas [0];
			var localState = (BrisabexData)StorageManager.Data (typeof(BrisabexData));
			string servermsg = null;
			servermsg += "Cloud" + "\n";
			servermsg += "\n";
			servermsg += "Time: " + TimeText (maxServerTime.ToString ()) + "\n";
			servermsg += "Best Level: " + serverState.BestField.ToString () + " - " + (serverState.BestLevel + 1) + "\n";
			servermsg += "Stars: " + serverState.TotalStars;
			
			warning.AddButton (servermsg, () => {
				clicked = true;
				useLocal = false;
			});
			
			string localmsg = null;
			localmsg = null;
			localmsg += "Local" + "\n";
			localmsg += "\n";
			localmsg += "Time: " + TimeText (maxLocalTime.ToString ()) + "\n";
			localmsg += "Best Level: " + localState.BestField.ToString () + " - " + (localState.BestLevel + 1) + "\n";
			localmsg += "Stars: " + localState.TotalStars;
			
			warning.AddButton (localmsg, () => {
				clicked = true;
				useLocal = true;
			});
			
			WarningGUI.Show (warning);
			
			// Polls once per frame until a button callback sets clicked, so the whole restore
			// waits for the player's choice.
			while (!clicked) {
				yield return null;
			}
		}
		
		// The local branch passes StorageManager's own current save back into Set, so either
		// branch ends with one Set call before SaveAll.
		if (!useLocal) {
			StorageManager.Set (typeof(BrisabexData), datas [0], false);
		} else {
			StorageManager.Set (typeof(BrisabexData), StorageManager.Data (typeof(BrisabexData)), false);
		}
	}


	//---------------------- utils
	
	/// <summary>
	/// A save's yyyyMMddHHmmss timestamp as the choice shows it, or "-" for a save that has none
	/// yet.
	/// </summary>
	private static string TimeText (string timeStamp)
	{
		// ParseExact throws on any string that is not exactly this 14-digit pattern. The result is
		// formatted with the current culture's default DateTime format.
		return timeStamp != null ? DateTime.ParseExact (timeStamp, "yyyyMMddHHmmss", CultureInfo.InvariantCulture).ToString () : "-";
	}

	/// <summary>
	/// Drops the restored saves and re-stores the local save unchanged. It then waits on a single
	/// Cancel button before reporting failure through onFinish. MainCoroutine stops right after, so
	/// SaveAll is not reached.
	/// </summary>
	private IEnumerator OnError (Action<string> onFinish, List<object> datas)
	{
		datas.Clear ();
		StorageManager.Set (typeof(BrisabexData), StorageManager.Data (typeof(BrisabexData)), false);
		
		
		bool clicked = false;
		Warning warning = new Warning ("Cannot connect to Cloud server.");
		warning.AddButton ("Cancel", () => {
			clicked = true;
		});
		WarningGUI.Show (warning);
		
		while (!clicked) {
			yield return null;
		}
		onFinish.Invoke ("Cannot connect to Cloud SirVice.");
	}


	/// <summary>
	/// Shows one button per account, labelled with its first provider, save time, best field,
	/// 1-based level and stars. The pressed button decides which account is kept (updateid) and
	/// which is removed (deleteid) before one merge request is sent.
	/// </summary>
	private IEnumerator MergeEnumerator (BrisabexData save1, BrisabexData save2, List<RestoredUserID> userIDs, Action<int, bool> onFinish)
	{
		bool clicked = false;
		Warning warning = new Warning ("Select a save you would like to use.\n");
		string savemsg0 = null;
		string savemsg1 = null;
		{
			savemsg0 = null;
			savemsg0 += userIDs [0].Providers [0] + "\n";
			savemsg0 += "\n";
			savemsg0 += "Time: " + TimeText (save1.GetTimeStamp ()) + "\n";
			savemsg0 += "Best Level: " + save1.BestField.ToString () + " - " + (save1.BestLevel + 1) + "\n";
			savemsg0 += "Stars: " + save1.TotalStars;
			
			savemsg1 = null;
			savemsg1 += userIDs [1].Providers [0] + "\n";
			savemsg1 += "\n";
			savemsg1 += "Time: " + TimeText (save2.GetTimeStamp ()) + "\n";
			savemsg1 += "Best Level: " + save2.BestField.ToString () + " - " + (save2.BestLevel + 1) + "\n";
			savemsg1 += "Stars: " + save2.TotalStars;
		}
		string deleteid = string.Empty;
		string updateid = string.Empty;
		int selectedIndex = 0;
		warning.AddButton (savemsg0, () => {
			clicked = true;
			selectedIndex = 0;
			deleteid = userIDs [1].UserID;
			updateid = userIDs [0].UserID;
		});
		warning.AddButton (savemsg1, () => {
			clicked = true;
			selectedIndex = 1;
			deleteid = userIDs [0].UserID;
			updateid = userIDs [1].UserID;
		});
		WarningGUI.Show (warning);
		
		while (!clicked) {
			yield return null;
		}
		
		Debug.Log ("Need merge");
		// ServerError and Error report failure with the chosen index. Any other reply code counts
		// as success, and Merge then applies that index.
		yield return WebSocketController.SendClassMergeCoroutine (callback => {
			switch (callback.code) {
				case WSResponseCodeEnum.ServerError:
					onFinish.Invoke (selectedIndex, true);
					break;
				case WSResponseCodeEnum.Error:
					onFinish.Invoke (selectedIndex, true);
					break;
				default:
					onFinish.Invoke (selectedIndex, false);
					break;
			}
		}, updateid, deleteid);
	}


	/// <summary>
	/// Builds the same two-button choice as MergeEnumerator but sends nothing to the server. Each
	/// button reports its index straight to onFinish with no error, and the loop then waits for
	/// clicked.
	/// </summary>
	private IEnumerator NotMergeEnumerator (BrisabexData save1, BrisabexData save2, List<RestoredUserID> userIDs, Action<int, bool> onFinish)
	{
		bool clicked = false;
		Warning warning = new Warning ("Your " + userIDs [0].Providers [0] + " account cannot be merged with your " + userIDs [1].Providers [0]
                                       + " account because these accounts has benn already binded to different account." 
                                       + " Select the one you wuld like to load now.\n");
		string savemsg0 = null;
		string savemsg1 = null;
		{
			savemsg0 = null;
			savemsg0 += userIDs [0].Providers [0] + "\n";
			savemsg0 += "\n";
			savemsg0 += "Time: " + TimeText (save1.GetTimeStamp ()) + "\n";
			savemsg0 += "Best Level: " + save1.BestField.ToString () + " - " + (save1.BestLevel + 1) + "\n";
			savemsg0 += "Stars: " + save1.TotalStars;
			
			savemsg1 = null;
			savemsg1 += userIDs [1].Providers [0] + "\n";
			savemsg1 += "\n";
			savemsg1 += "Time: " + TimeText (save2.GetTimeStamp ()) + "\n";
			savemsg1 += "Best Level: " + save2.BestField.ToString () + " - " + (save2.BestLevel + 1) + "\n";
			savemsg1 += "Stars: " + save2.TotalStars;
		}
		
		warning.AddButton (savemsg0, () => {
			clicked = true;
			onFinish.Invoke (0, false);
		});
		warning.AddButton (savemsg1, () => {
			clicked = true;
			onFinish.Invoke (1, false);
		});
		WarningGUI.Show (warning);
		
		while (!clicked) {
			yield return null;
		}
	}
}
