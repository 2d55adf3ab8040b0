using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using System.Xml.Linq;

using RalroRo;
using RalroRo.Extensions;
using System;

/// <summary>
/// Tilemap
/// A Tilemap holds references to all the information on a game scene. 
/// It handles the activation of ground pieces and scene elements, editor parameters when building the level, and adding shortcut
/// functions for loading from and writing it to disk. 
/// </summary>
[Serializable]
public class TileMap : BaseTileMap
{
	#region References
	public List<TileMapElement> Elements = new List<TileMapElement>();
	public List<TileMapGround> Grounds = new List<TileMapGround>();
	public List<Phase> Phases = new List<Phase>();

	[NonSerialized]
	[HideInInspector]
	public Dictionary<TileMapBaseElement, GameObject> SceneElements = new Dictionary<TileMapBaseElement, GameObject>();

	[NonSerialized]
	public MapActivator Activator = new MapActivator();

	public float ActivationCheck = 50;
	public bool SendPlayerLog = true;

	public Vector3Range CloudDirection = new Vector3Range(new Vector3(-1, 0, 0), new Vector3(-5, 0, 0));
	public Vector2 CloudZ = new Vector2(500, 700);
	public Vector2 CloudTopRegion = new Vector2(0.8f, 1);
	public int CloudPrewarmCount = 10;
	public float CloudEmissionRate = 10;

	public List<TileMapElement> PreloadExtraElements = new List<TileMapElement>();
	#endregion

	#region Constants

	/// <summary>
	/// pegasus rope layer
	/// </summary>
	public const int LAYER_ROPE2D		= 25;
	/// <summary>
	/// dead layer 
	/// </summary>
	public const int LAYER_DEATHTRIGGER = 9;
	/// <summary>
	/// deprecated layer for ground raycasting
	/// </summary>
	public const int LAYER_GROUND = 512;
	/// <summary>
	/// deprecated layer for platfore raycasting 
	/// </summary>
	public const int LAYER_PLATFORM = 65536;
	/// <summary>
	/// deprecated layer for water grounds
	/// </summary>
	public const int LAYER_WATER = 16;
	/// <summary>
	/// deprecated layer, used for raycasting with boss colliders
	/// </summary>
	public const int LAYER_BOSS = 524288;
	/// <summary>
	/// deprecated, here for the sake of compilers. use SortLayer instead
	/// </summary>
	public const int LAYER_MIDDLE = 0;
	#endregion

	#region Variables

	[HideInInspector]
	public string RevisionDescription;

	/// <summary>
	/// Editor mode, enum to change the behaviour of the editor script
	/// </summary>
	[HideInInspector]
	public EditorMode eMode;
	/// <summary>
	/// Draw mode, enum for choosing if we are going to build the level, put down enemies, or boulders 
	/// </summary>
	[HideInInspector]
	public DrawMode dMode;

	/// <summary>
	/// deprecated, used previously to differentiat tiles in front of the level or behind it (layering sytem)
	/// used for backward compatibility
	/// </summary>
	[HideInInspector]
	public DrawLayer dLayer;

	/// <summary>
	/// Helper vars used in the editor to keep track of which asset we are currently adding to the level 
	/// </summary>
	[HideInInspector]
	public TileMapElement SelectedElement;

	[HideInInspector]
	public TileMapGround SelectedGround;

	public Vector3 playerSpawnPoint;

	#region Editor References

	/// <summary>
	/// used when placing objects, to differentiate them in the editor
	/// </summary>
	public static GameObject DrawingElement;

	#endregion

	List<TileMapElement> checkPoints;
	List<TileMapElement> collectibles;

	#endregion

	#region Editor

	public static List<LogGamePlay> GamePlays = new List<LogGamePlay>();
	public static HashSet<int> SelectedGamePlays = new HashSet<int>();

	[NonSerialized]
	[HideInInspector]
	public static Dictionary<string, GameObject> TempObjectPool = new Dictionary<string, GameObject>();

	[HideInInspector]
	public Vector3 PlayerEditorSpawnPoint;
	[HideInInspector]
	public float MaxFlyY;
	[HideInInspector]
	public Vector3 EndPoint;

	[HideInInspector]
	public int SelectedElementIndex;
	[HideInInspector]
	public int SelectedEnemyIndex;
	[HideInInspector]
	public int SelectedField;
	[HideInInspector]
	public int SelectedRevisionIndex;
	[HideInInspector]
	public bool FirstStart = true;	

	[HideInInspector]
	public bool ShowPlayerSpawnPosition;
	[HideInInspector]
	public bool ShowSpecialMovement;
	[HideInInspector]
	public bool ShowFlyLimit;
	[HideInInspector]
	public bool ShowLinks;
	[HideInInspector]
	public bool ShowPlayerHeight;
	[HideInInspector]
	public bool ShowPlayerLogSettings;
	[HideInInspector]
	public bool ShowPlayerLogPath;
	[HideInInspector]
	public bool ShowPlayerLogAttack;
	[HideInInspector]
	public bool ShowPlayerLogJump;
	[HideInInspector]
	public bool ShowPlayerLogSwitch;
	[HideInInspector]
	public bool ShowPlayerLogDeath;
	[HideInInspector]
	public bool ShowPlayerLogInfo;
	[HideInInspector]
   	public bool ShowPlayerLogAll;

	public string MapSettingName;
	[HideInInspector]
	public TileMapWeather.WeatherTypes WeatherType; 

	/// <summary>
    /// keeps the index for this level in it's Field (a version of another level)
    /// </summary>
	public int LevelIndex = 0;

	/// <summary>
	/// keeps track in what field/biome is this level part of
	/// </summary>
	[UnityEngine.Serialization.FormerlySerializedAs("FieldType")]
	public int FieldIndex = 0;

	/// <summary>
	/// [LEVEL BUILDER == TRUE]: editor buils levels at runtime
	/// this prevents the editor level activator from seeing those levels as built
	/// </summary>
	public bool DisallowDynamicActivation = false;

	[HideInInspector]
	public int[] LayerDistances = new int[] { 0, 500, 1000 };

	/// <summary>
	/// Level index 7 of any field counts as the boss level.
	/// </summary>
	public bool IsBossLevel { get { return LevelIndex == 7; } }

	#endregion

	public GameObject Clouds;

	#region Instance
	/// <summary>
	/// TileMap singleton
	/// </summary>
	public static TileMap Instance;

	public Vector3 PlayerSpawnPoint
	{
		get
		{
			return playerSpawnPoint;
		}
		set
		{
			playerSpawnPoint = value;
		}
	}
	#endregion

	#region Accessors

	public List<TileMapElement> CheckPoints
	{
		get
		{
			// Built once on first access; elements added to or removed from Elements later are not
			// reflected.
			if (checkPoints == null)
			{
				checkPoints = new List<TileMapElement>();
				for (int i = 0; i < Elements.Count; i++)
				{
					if (Elements[i].Type == ElemType.Checkpoint)
					{
						checkPoints.Add(Elements[i]);
					}
				}
			}
			return checkPoints;
		}
	}

	public List<TileMapElement> Collectibles
	{
		get
		{
			// Same lazy cache as CheckPoints, with the same staleness when Elements changes.
			if (collectibles == null)
			{
				collectibles = new List<TileMapElement>();
				for (int i = 0; i < Elements.Count; i++)
				{
					if (Elements[i].Type == ElemType.Collectible)
					{
						collectibles.Add(Elements[i]);
					}
				}
			}
			return collectibles;
		}
	}

	public bool IsTutorialLevel { get { return FieldIndex == 0 && LevelIndex == 0; } }

	public bool hasPegasusZone { get { return Elements.Contains(e => e.Name == "PegasusStart", 0); } }

	#endregion

	#region Methods

	#region Element Lists
	public void RemoveFromElements(TileMapBaseElement tbe)
	{
		// Matches on the exact runtime type name, so a subclass of either type falls through both
		// cases and is neither added nor removed.
		switch (tbe.GetType().ToString())
		{
			case "TileMapElement":
				Elements.Remove((TileMapElement)tbe);
				break;
			case "TileMapGround":
				Grounds.Remove((TileMapGround)tbe);
				break;
		}
	}

	public void AddToElements(TileMapBaseElement tbe)
	{
		switch (tbe.GetType().ToString())
		{
			case "TileMapElement":
				Elements.Add((TileMapElement)tbe);
				break;
			case "TileMapGround":
				Grounds.Add((TileMapGround)tbe);
				break;
				
		}
	}
	#endregion

	public GameObject InstantiateLocal(UnityEngine.Object o, Vector3 pos, Quaternion rot)
	{
		// Renamed to the source name so the Unity "(Clone)" suffix is dropped.
		var go = (GameObject)Instantiate(o, pos, rot);
		go.name = o.name;
		return go;
	}

	void OnDestroy()
	{
		// Clears the singleton so nothing holds on to a destroyed map.
		Instance = null;
	}

	/// <summary>
	/// Prepares the tilemap for use
	/// Sets internal references, initializes load balancer for tiles and prefabs
	/// Refreshes local variables
	/// </summary>
	public void Setup()
	{
		// Instance must be set before the activator is assigned, in case activation code reads
		// TileMap.Instance.
		Instance = this;
		SpoofPrefabs();
		Activator.AssignMap(this);
		// Turning vSync off lets the frame rate be set by the target frame rate rather than the
		// display refresh.
		QualitySettings.vSyncCount = 0;
	}

	void LateUpdate()
	{
		// Runs after every Update, so activation sees the camera and player positions of the
		// current frame.
		Activate();
	}

	void SpoofPrefabs()
	{
		int count = Elements.Count;
		for (int i = 0; i < count; i++)
		{
			Elements[i].LoadAsset<GameObject>();
		}
	}

	/// <summary>
	/// Gets called when the player passes the end of the actual group of levels
	/// this will activate levels of the next group if they exsit
	/// </summary>
	public void NextPhase(int index = -1)
	{
		Activator.NextPhase(index);
	}

	void Activate()
	{
		Activator.Activate();
	}

	public void RefreshSceneElements()
	{
		SceneElements.Clear();
		var sceneElements = transform.GetComponentsInChildren<Transform>();

		var elementsHash = new Dictionary<string, int>();
		for (int i = 0, iMax = Elements.Count; i < iMax; i++)
		{
			// Dictionary.Add throws on a duplicate UUID, so every element and ground must have a
			// distinct UUID.
			elementsHash.Add(Elements[i].UUID, i);
		}
		var groundsHash = new Dictionary<string, int>();
		for (int i = 0, iMax = Grounds.Count; i < iMax; i++)
		{
			groundsHash.Add(Grounds[i].UUID, i);
		}

		for (int i = 0; i < sceneElements.Length; i++)
		{
			// Only objects whose name contains "*" carry a UUID; everything else is skipped.
			if (sceneElements[i] == null || !sceneElements[i].name.ContainsFast("*"))
			{
				continue;
			}
			var key = TileMapHelper.GetUUIDFromName(sceneElements[i].name);

			int index = -1;
			TileMapBaseElement value = null;
			if (elementsHash.TryGetValue(key, out index))
			{
				value = Elements[index];
			}
			else
			{
				if (groundsHash.TryGetValue(key, out index))
				{
					value = Grounds[index];
				}
			}

			if (value != null)
			{
				if (!SceneElements.ContainsKey(value))
				{
					SceneElements.Add(value, sceneElements[i].gameObject);
				}
				else
				{
					Debug.Log("Duplicated key: " + key + " " + sceneElements[i].gameObject);
				}
			}
			else
			{
				Debug.LogError("UUID not found: " + key + ". Deleting object: " + sceneElements[i].name);
				// Scene objects whose UUID matches no stored element or ground are destroyed at
				// once.
				DestroyImmediate(sceneElements[i].gameObject);
			}
		}
	}
	public void Recalculate()
	{
		RefreshSceneElements();
		Recalculate(Grounds);
		Recalculate((IList<TileMapElement>)Elements);

		// The element named "Mage_Fireworks" marks the level end; without one EndPoint becomes
		// zero.
		var flag = Elements.Find(e => e.Name == "Mage_Fireworks");
		EndPoint = flag != null ? flag.WorldPosition : Vector3.zero;
	}

	void RefreshMapName()
	{
	}

	/// <summary>
	/// Gets the layermask according to the DrawLayer and ElemType we are requesting
	/// </summary>
	/// <returns>The layer mask.</returns>
	public LayerMask GetLayerMask(DrawLayer dl, ElemType type)
	{
		if (type == ElemType.Boss)
		{
			return LAYER_BOSS;
		}
		if (type == ElemType.InWater)
		{
			return LAYER_WATER;
		}
		// Boss and in-water types take priority over the draw layer; the back layers use mask 1,
		// the default layer.
		return dl == DrawLayer.Front ? (LAYER_GROUND | LAYER_PLATFORM) : 1;
	}

	void Recalculate(List<TileMapGround> grounds)
	{
	}

	void Recalculate(IList<TileMapElement> elements)
	{
	}

	public static Quaternion Stabilize(Vector3 t, int layer, float width = 1)
	{
		float zRotation;
		// Casts down from 2 units above each edge, for example width 1 at x=5 casts from x=4 and
		// x=6, each reaching 100 units.
		var left = Physics2D.Raycast(t.AddX(-width).AddY(2), Vector3.down, 100, layer);
		var right = Physics2D.Raycast(t.AddX(width).AddY(2), Vector3.down, 100, layer);

		Debug.DrawLine(right.point, left.point, Color.blue);

		Vector2 hypo = right.point - left.point;

        // Tilts only when the slope is under 45 degrees and right lies past left; otherwise, such
        // as when one ray misses, the rotation stays flat.
        zRotation = Mathf.Abs(hypo.y) < hypo.x ? (Vector2.Angle(Vector2.right, hypo) * Mathf.Sign(right.point.y - left.point.y)) : 0;
		
		return Quaternion.Euler(0, 0, zRotation);
	}

	public static Quaternion Stabilize(Transform t, int layer)
	{
		if (t.GetComponent<BoxCollider2D>())
		{
			// Half the collider width puts the two rays at the collider's edges.
			return Stabilize(t.position, layer, t.GetComponent<BoxCollider2D>().size.x/2);
		}
		return Stabilize(t.position, layer);
	}

	public void SetElementPosition(TileMapElement tmbe)
	{
		// GroundLeviate elements keep the position they were placed at.
		if (tmbe.Type == ElemType.GroundLeviate)
		{
			return;
		}

		// Exact type check, so subclasses of TileMapElement are never snapped to the ground.
		if (tmbe.GetType() == typeof(TileMapElement))
		{
			Quaternion rot;
			Vector3 pos;
			if (tmbe.Type == ElemType.InWater)
			{
				// In-water elements keep their stored position and rotation; the call is made for
				// the water UUID and index it records.
				SetElementPosition(tmbe, out pos, out rot);
			}
			else if (tmbe.FollowGroundRotation && tmbe.FollowGroundPosition)
			{
				SetElementPosition(tmbe, out tmbe.WorldPosition, out tmbe.WorldRotation);
			}
			else if (tmbe.FollowGroundRotation)
			{
				SetElementPosition(tmbe, out pos, out tmbe.WorldRotation);
			}
			else if (tmbe.FollowGroundPosition)
			{
				SetElementPosition(tmbe, out tmbe.WorldPosition, out rot);
			}
		}
	}

	#region Raycasting

	public void SetElementPosition(TileMapElement tmbe, out Vector3 position, out Quaternion rotation)
	{
		var pos = tmbe.WorldPosition;

		var prefab = tmbe.LoadAsset<GameObject>();

		// Without a BoxCollider2D on the prefab, a half width of 1 is used.
		float width = prefab.GetComponent<BoxCollider2D>() ? prefab.GetComponent<BoxCollider2D>().size.x / 2 : 1;

		Raycast2DHelper.Raycast2DInfo info = new Raycast2DHelper.Raycast2DInfo();

		// Uses the map's current editor draw layer, not the element's own layer.
		LayerMask layer = GetLayerMask(dLayer, tmbe.Type);

		// Far-layer elements do no raycast, so info has no hit and they keep their stored
		// position.
		if ((tmbe.Layer == TileMap.DrawLayer.Front) || (tmbe.Layer == TileMap.DrawLayer.Middle))
		{
			info = Raycast2DHelper.RaycastPriority(pos.Add(-width, 1), pos.Add(width, 1),
				Vector2Extension.down, Vector2.up, 1000, layer,
				true, !tmbe.FollowGroundRotation);
		}

		if (info.DidHit)
		{
			if (tmbe.Type == ElemType.InWater)
			{
				var uuid = TileMapHelper.GetUUIDFromName(info.Hit.transform.name);
				var col = Grounds.Find(p => p.UUID == uuid);

				// Only a hit on a Water ground records the water UUID and index; the index is the
				// rounded x offset from the ground's origin, for example hit x 12.6 on ground at x
				// 10 gives 3.
				if (col.Type == ElemType.Water)
				{
					tmbe.WaterUUID = col.UUID;
					tmbe.WaterIndex = Mathf.RoundToInt(info.Hit.point.x - col.WorldPosition.x);
				}
				rotation = Quaternion.identity;
				// Placed 1 unit above the hit point, with z taken from its layer and depth.
				position = ((Vector3)info.Hit.point.AddY(1)).SetZ(GetZByType(tmbe, tmbe));
			}
			else
			{
				rotation = Stabilize(pos, (int)layer, width);
				// Keeps the element's own z and lifts it by DistanceFromGound above the hit.
				position = ((Vector3)info.Hit.point).SetZ(tmbe.WorldPosition.z).AddY(tmbe.DistanceFromGound);
			}
		}
		else
		{
			rotation = Quaternion.identity;
			position = pos;
		}
	}

	#endregion
	#endregion
	private const float AdditionalY = 1.0f;

	public float GetZByType(TileMapBaseElement sceneElem, TileMapObject collectionElem)
	{
		// The layer's enum value indexes LayerDistances, so Front, Middle and Far map to 0, 500
		// and 1000; a new DrawLayer value needs a matching entry.
		float f = LayerDistances[(int) sceneElem.Layer];
		return f + collectionElem.Depth + TileMapObject.GetElementDepth(collectionElem.SortLayer);
	}

	public string TitleLabel
	{
		get
		{
			if (IsTutorialLevel)
				return LanguageManager.Get("tutorial_start_label");
			// Levels of field 0 show LevelIndex unchanged, other fields show LevelIndex + 1; for
			// example field 2, index 0 reads "... - 1".
			return LanguageManager.Get("field_" + ((FieldTypes)FieldIndex).ToString().ToLower() + "_name") + " - " + (LevelIndex + (FieldIndex == 0 ? 0 : 1));
		}
	}

	public string ResultLabel
	{
		get
		{
			if (IsTutorialLevel)
				return LanguageManager.Get("tutorial_complete_label");
			return LanguageManager.Get("field_" + ((FieldTypes)FieldIndex).ToString().ToLower() + "_name") + " - " + (LevelIndex + (FieldIndex == 0 ? 0 : 1));
		}
	}


	public enum DrawMode
	{
		Elements = 0,
		Grounds = 1,
		Enemies = 2
	}

	public enum DrawLayer
	{
		Front = 0,
		Middle,
		Far
	}

	public enum EditorMode
	{
		Draw = 0,
		Erase = 1,
		Selector = 2,
		Backup = 3,
		Event = 4,
		EditorLog = 5,
		Phases = 6,
		MovementModifiers = 7,
		GamePlays = 8,
		Settings = 9,
		Layout = 10
	}

	/// <summary>
	/// Values are powers of two so directions can be combined as bit flags.
	/// </summary>
	public enum Directions
	{
		Left = 1,
		Right = 2,
		Down = 4,
		Up = 8,
	}
}
