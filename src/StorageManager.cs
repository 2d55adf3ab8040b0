using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using RalroRo.Settings;
using RalroRo.Helpers;
using RalroRo.Tools.MySQL;
using UnityEngine;
using Random=UnityEngine.Random;

public static class StorageManager
{	
	// this is a generated script, do not edit it manually - you could loss your saved data
	
	public const string GeneratedDirectory = "Assets/Scripts/Generated";
	public const string GeneratedFilePath = "Assets/Scripts/Generated/StorageManager.cs";
	
	public static string SaveTimeStamp = null;
	public static readonly Dictionary<Type,object> data = new Dictionary<Type, object>();
	public static readonly Dictionary<Type,ISerializer> serializerByType = new Dictionary<Type, ISerializer>();
	
	public static int syncCounter = 0;
		
	[RuntimeInitializeOnLoadMethod]
	static void Init()
	{
		CoroutineHandler.OnApplicationPauseEvent += CoroutineHandler_OnApplicationPauseEvent;
	}

	static void CoroutineHandler_OnApplicationPauseEvent (bool pause)
	{
		if(pause)
		{
			Debug.Log("Saving from pause");
			SaveAll();
		}
	}
	
	#region HELPERS
	
	public static ISerializer GetSerializerForType(Type t)
	{
		ISerializer serializer = null;
		
		if(!serializerByType.TryGetValue(t, out serializer))
		{
			if(BasicSingleton<ProtobufSerializer>.Instance.IsSerializable(t))
			{
				serializer = BasicSingleton<ProtobufSerializer>.Instance;
			}	
			else if(BasicSingleton<JsonSerializer>.Instance.IsSerializable(t))
			{
				serializer = BasicSingleton<JsonSerializer>.Instance;
			}
			
			serializerByType.Add(t,serializer);
		}
		
		return serializer;
	}
	
	public static ISerializer GetSerializerFromVersion(byte versionNumber)
	{
		switch(versionNumber)
		{
			case 2:
				return BasicSingleton<ProtobufSerializer>.Instance;			
			case 1:
				return BasicSingleton<JsonSerializer>.Instance;			
			default:
				return BasicSingleton<JsonSerializer>.Instance;
		}
	}
	
	public static string GetClassBackupUrl()
	{
		return string.Format("{0}/controller.php?operation=ClassBackup",
		                     URLHelper.BaseApiURL);
	}
	
	public static string GetClassRestoreUrl()
	{
		return string.Format("{0}/controller.php?operation=ClassRestore",
		                     URLHelper.BaseApiURL);
	}
	
	public static string GetClassMergeUrl(string delete, string deleteid, string update, string updateid)
	{
		return string.Format("{0}/controller.php?operation=ClassMerge&delete={1}&deleteid={2}&update={3}&updateid={4}",
		                     URLHelper.BaseApiURL,
		                     WWW.EscapeURL(delete,Encoding.UTF8),
		                     WWW.EscapeURL(deleteid,Encoding.UTF8),
		                     WWW.EscapeURL(update,Encoding.UTF8),	
		                     WWW.EscapeURL(updateid,Encoding.UTF8));
	}
	
	#endregion
	
	#region API
	
	public static T Data<T>() where T : class, new() { return (T)Data(typeof(T)); }
	public static object Data(Type type)
	{
		object obj;
		if(!data.TryGetValue(type, out obj))
		{
			obj = Load(type);
			data.Add(type, obj);
		}
		return obj;
	}
	
	public static void Set<T>(T val, bool forceSave = true) where T : class,new() { Set(typeof(T), (object)val, forceSave); }
	public static void Set(Type type, object val, bool forceSave = true)
	{
		if(!data.ContainsKey(type))
		{
			data.Add(type,val);
		}else
		{
			var invalidate = data[type] as IOnInvalidate;
			if(invalidate != null)
			{
				invalidate.OnInvalidate();
			}
			
			data[type] = val;
		}
		if(forceSave){ SaveTimeStamp = DateHelper.GetTimeStamp(); Save(type); }
	}
	public static void Clear<T>() where T : class,new() { Clear(typeof(T)); }
	public static void Clear(Type type) { Set(type, null); data.Remove(type); }
	
	#endregion

	#region Load class instance
	
	private static object Load(Type t)
	{
		object obj = null;

		var serializer = GetSerializerForType(t);
		if(!serializer.TryLoad(t, ref obj, GetFileName(t)))
		{
			obj = NewClass(t);		
		}
		
		return obj;
	}
	
	public static object NewClass(Type type)
	{
		var result = Activator.CreateInstance(type);
		var newClass = result as IOnCreateNew;
		if(newClass != null) newClass.OnCreateNew();
		return result;
	}
	
	public static void Rebuild(object t)
	{
		var rebuild = (t as IOnReBuild);
		if(rebuild != null)
			rebuild.OnReBuild();
		
		UpgradeClass(t);
	}

	public static void UpgradeClass(object t)
	{
		var upgrade = (t as SyncableObject);
		
		if(upgrade != null)
			upgrade.OnUpgrade();
	}
	
	#endregion
	
	#region Save class instance
	
	public static void ClearAll()
	{
		foreach(var type in data.Keys)
		{
			var invalidate = data[type] as IOnInvalidate;
			
			if(invalidate != null)
				invalidate.OnInvalidate();
		}
		
		data.Clear();
	}
	
	public static void SaveAll()
	{
		SaveTimeStamp = DateHelper.GetTimeStamp();
		foreach(var type in data.Keys)
			Save(type);
	}
	
	public static void Save<T>(bool cloud=true) where T : class,new()
	{
		SaveTimeStamp = DateHelper.GetTimeStamp();
		Data<T>();
		Save(typeof(T), cloud);
	}
	
	private static void Save(Type t, bool cloud=true)
	{
		var sync = data[t] as ISyncableObject;

		if(sync != null) sync.SetTimeStamp(SaveTimeStamp);
		
		var save = data[t] as IOnSave;
		
		if(save != null) save.OnSave();
		
		var serializer = GetSerializerForType(t);
		
		serializer.Save(t, data[t], GetFileName(t));
		
		if(cloud && data[t] is ISyncableObject && RalroRo.Settings.Component.ComponentSettings.Instance.CloudSaveAllowed)
			SaveToCloud(serializer, data[t]);
	}
	
	public static string GetFileName(Type t)
	{
		return Path.Combine(PathHelper.Documents,t.UnderlyingSystemType.ToString());
	}
	
	public static void SaveToCloud(ISerializer serializer, object o)
	{
		if(LoginManager.IsLoggedIn)
		{
			((ISyncableObject)o).SetTimeStamp(SaveTimeStamp);
			
			WebSocketController.SendClassBackup(callback => 
			{
				Debug.Log("Class backup: " + callback.code.ToString());
			}, LoginManager.UserId, serializer.VersionNumber, o.GetType().Name, serializer.SerializeObject(o), SaveTimeStamp);
			
			Debug.Log("Class backup: " + LoginManager.UserId);
		}
	}
	
	#endregion
	#region Checkpoint API
	
	public static int SyncCounter
	{
		get
		{
			return syncCounter;
		}
		set
		{
			syncCounter = value;
		}
	}
	
	public static Type[] SyncTypes = new Type[]{
		typeof(BrisabexData),
	};
	
	public static IEnumerator RestoreFromCloud(System.Action<string> onFinish)
	{
		var restore = new BrisaBexDataClassRestore(onFinish);
		yield return restore.Start();
		yield return null;
	}
	#endregion
}
