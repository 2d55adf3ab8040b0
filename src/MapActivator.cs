/*
 * Streams a tile map's contents into the scene as the player moves along x, and tracks phases,
 * checkpoints and restarts. AssignMap runs setup and then InitPhase, which sweeps the map's
 * elements and grounds into per-phase lists (front elements, late-activated event receivers, front
 * grounds, spawned grounds) and shared middle-layer lists, and instantiates far elements straight
 * away. Each Activate call instantiates queued items through TileMapPool once they come within a
 * camera-scaled distance of the player. It wires their events with CreateEventActions and moves to
 * the next phase once the current front list is used up. A map without phases uses the Checkpoint
 * system, where checkpoint elements split the level into phases; a map with phases uses the Phase
 * system, which stores positions relative to each phase's start and shifts them by the accumulated
 * phaseDifference.
 */
using System;
using System.Collections.Generic;
using RalroRo.Helpers;
using UnityEngine;

public class MapActivator : MapActivatorBase
{
    public const float MiddlePhaseCheckCheckPoint = 200.0f;
    public const float MiddlePhaseCheckPhase = 300.0f;
    /// <summary>
    /// Default look-ahead for activation checks, the margin behind the spawn point used to pick the
    /// first front element, and the back-off from a phase end when resuming at a checkpoint.
    /// </summary>
    private const float CheckPointActivationDistance = 50.0f;

    /// <summary>
    /// Set only by AssignMap and read by nearly every other method, so AssignMap has to run before
    /// Activate or any restart.
    /// </summary>
    private TileMap map;
    /// <summary>
    /// ActivateNextPhase calls this with the previous phase index and the index it chose, and uses
    /// the return value as the new current phase; InitPhase resets it to null.
    /// </summary>
    public Func<int, int, int> OverrideNextPhase;
    /// <summary>
    /// InitPhase overwrites this default: 0 when the map has no phases, MiddlePhaseCheckPhase
    /// otherwise. It is added to a middle-layer x before the comparison with the player, so a
    /// larger value delays activation.
    /// </summary>
    public float MiddlePhaseCheck = MiddlePhaseCheckCheckPoint;

    /// <summary>
    /// The events start with empty handlers, so they can be raised without null checks.
    /// </summary>
    public event Action<TileMapBaseElement, Vector2> ObjectSpawn = (a, b) => { };
    public event Action<int, int, Phase> OnPhaseChanged = (a, b, c) => { };
    public event Action<int> OnNextPhase = (a) => { };

    /// <summary>
    /// Maps a receiver UUID to the first map element found with an event aimed at it. Being a key
    /// here is what marks an element or ground as an event receiver.
    /// </summary>
    public Dictionary<string, TileMapElement> EventElements = new Dictionary<string, TileMapElement>();
    private Action<bool, TileMapElement> ActivationCheck;

    public void AssignMap(TileMap assignedmap)
    {
        map = assignedmap;
        // The pool is given the map before InitPhase, which preloads through it and instantiates
        // the first grounds.
        TileMapPool.AssignMap(assignedmap);

        PreInitialize();
        InitPhase();
        // Removing the handler before adding it keeps a single subscription when AssignMap runs
        // more than once.
        GameControl.Instance.LevelInitEnded -= Instance_LevelInitEnded;
        GameControl.Instance.LevelInitEnded += Instance_LevelInitEnded;
        Rope2D.ResetRopes();

        TileMapWeather.InitializeWeather();
        TileMapLogger.Instance.SendGamePlayLog = assignedmap.SendPlayerLog;
        // The logger is keyed by the map object's name with Unity's "(Clone)" suffix removed.
        TileMapLogger.Instance.Reset(map.gameObject.name.Replace("(Clone)", string.Empty), map.RevisionDescription);
    }

    private void Instance_LevelInitEnded()
    {
        TileMapWeather.InitClouds();
    }

    /// <summary>
    /// Gets the front elements of the current phase which must be activated later.
    /// </summary>
    public List<TileMapElementObject> CurrentFrontLateActivateElements
    {
        get
        {
            // Throws if currentPhaseIndex has moved past the last phase list.
            return phaseFrontLateActivateElements[currentPhaseIndex];
        }
    }

    public int PhaseCount
    {
        get
        {
            // Only the Checkpoint system reports a count; the Phase system returns 0 even though
            // it keeps one list per phase.
            if (phaseSystem == PhaseSystemType.Checkpoint)
                return phaseFrontElements.Count;
            return 0;
        }
    }

    #region Variables

    /// <summary>
    /// Player x snapshotted at the start of Activate; every distance check in that call compares
    /// against it.
    /// </summary>
    private float cachedPlayerPosition;
    #region Current position index

    /// <summary>
    /// Next front element to consider in the current phase's list. InitPhase uses -1 to mean no
    /// start element found yet, and reaching the list's Count means the phase's elements are done.
    /// </summary>
    private int currentPhaseFrontElementIndex = 0;
    /// <summary>
    /// The ground indices advance only inside ActivateFrontGround and ActivateFrontSpawnedGround,
    /// which is what ends the while loops that call them.
    /// </summary>
    private int currentPhaseFrontGroundIndex = 0;

    private int currentPhaseFrontSpawnedGroundIndex = 0;
    /// <summary>
    /// Last Ground or Water instance that was not nested inside an earlier one; the next such
    /// ground bridges the gap to it with a death trigger.
    /// </summary>
    private TileMapGroundObject previousFrontGround = null;

    /// <summary>
    /// Index into middleElements; set back to 0 each time the Phase system repeats the middle
    /// layer.
    /// </summary>
    private int currentMiddleElementIndex = 0;
    #endregion

    #region Checkpoint

    /// <summary>
    /// Respawn position saved by CheckPoint, one unit above the position it receives.
    /// </summary>
    public Vector2 LastCheckPointPos;
    public ID4 LastCheckPointPlayerState;

    #endregion

    #region Phase

    /// <summary>
    /// Index of the current phase
    /// </summary>
    public int currentPhaseIndex = 0;

    /// <summary>
    /// Phase index recorded at the last checkpoint; RestartLastCheckpoint resumes in the phase
    /// before it.
    /// </summary>
    public int _currentCheckPointPhase = 0;

    /// <summary>
    /// _canActivateNextPhase makes ActivateNextPhase leave a repeatable phase; checkPhaseEnd is set
    /// once the current phase's front elements are exhausted and cleared when the phase changes.
    /// </summary>
    bool _canActivateNextPhase = false, checkPhaseEnd = false;
    /// <summary>
    /// Target phase passed to NextPhase; -1 means follow the phase's own NextPhaseIndex.
    /// </summary>
    int _NextPhaseIndex = -1;
    /// <summary>
    /// In the Phase system, the player x that must be passed before the next phase is entered.
    /// </summary>
    float currentPhaseCheckPoint;
    /// <summary>
    /// In the Phase system, the running sum of EndPoint - StartPoint over finished phases, added to
    /// each front item's phase-local position. After a phase from (0,0) to (400,20), items of the
    /// next phase are shifted by (400,20,0).
    /// </summary>
    public UnityEngine.Vector3 phaseDifference = Vector3.zero;
    /// <summary>
    /// Offset added to middle-layer positions; it grows by the end of the first middle ground's
    /// path each time the middle layer repeats.
    /// </summary>
    public UnityEngine.Vector3 middlePhaseDifference = Vector3.zero;

    private List<List<TileMapElementObject>> phaseFrontElements = new List<List<TileMapElementObject>>();
    /// <summary>
    /// UUIDs that ActivateFrontElement skips; none of the restart methods clear this set.
    /// </summary>
    private HashSet<string> ignoredPhaseFrontElements = new HashSet<string>();

    /// <summary>
    /// The front elements which must be activated later.
    /// </summary>
    private List<List<TileMapElementObject>> phaseFrontLateActivateElements = new List<List<TileMapElementObject>>();

    /// <summary>
    /// Receivers whose sender lies in another phase: UUID mapped to that phase's index (Key) and
    /// that phase list's Count when the entry was made (Value). They are streamed as ordinary front
    /// elements, and the lookup in CreateEventActions uses only Key.
    /// </summary>
    private Dictionary<string, IntIntPair> differentPhaseCache = new Dictionary<string, IntIntPair>();

    /// <summary>
    /// The processed elements which are referenced by elements that can be spawned later.
    /// These elements are always static, the first instance of the element will be kept in memory, until the level is not restarted.
    /// </summary>
    public Dictionary<string, TileMapElementObject> processedStaticElements = new Dictionary<string, TileMapElementObject>();
    /// <summary>
    /// The processed elements.
    /// </summary>
    public Dictionary<string, TileMapElementObject> processedPhaseFrontLateActivateElements = new Dictionary<string, TileMapElementObject>();
    /// <summary>
    /// Instances of event receivers keyed by UUID, so CreateEventActions can find them when wiring
    /// senders.
    /// </summary>
    public Dictionary<string, TileMapElementObject> processedMiddleElements = new Dictionary<string, TileMapElementObject>();
    public Dictionary<string, TileMapGroundObject> processedPhaseFrontGrounds = new Dictionary<string, TileMapGroundObject>();

    private List<List<TileMapGroundObject>> phaseFrontGrounds = new List<List<TileMapGroundObject>>();
    /// <summary>
    /// Per-phase grounds that arrive through a spawner; InitPhase sorts each list.
    /// </summary>
    private List<List<TileMapGroundObject>> phaseFrontSpawnedGrounds = new List<List<TileMapGroundObject>>();

    private List<TileMapElementObject> middleElements = new List<TileMapElementObject>();
    private List<TileMapGroundObject> middleGrounds = new List<TileMapGroundObject>();
    /// <summary>
    /// UUID of a spawned group head mapped to the nearby spawned elements that are instantiated
    /// together with it.
    /// </summary>
    private Dictionary<string, List<TileMapElementObject>> SpawnGroups = new Dictionary<string, List<TileMapElementObject>>();
    public enum PhaseSystemType { Checkpoint, Phase }
    public PhaseSystemType phaseSystem = PhaseSystemType.Checkpoint;
    /// <summary>
    /// GroupIndex mapped to the indices of the phases sharing it; a repeatable phase picks its
    /// successor from here at random.
    /// </summary>
    private readonly Dictionary<int, List<int>> PhaseGroups = new Dictionary<int, List<int>>();

    #endregion

    #endregion

    #region Init

    public GameObject GroundParent;

    /// <summary>
    /// UUIDs whose events are already wired in the current phase; cleared on phase change and on
    /// restarts so they get wired again.
    /// </summary>
    private HashSet<string> eventsCreated = new HashSet<string>();

    public static Transform mainCamera
    {
        get { return MainCamera.Instance.cachedTransform; }
    }

    public static Vector3 playerPosition
    {
        get { return (Vector3)Player.GetPosition(); }
    }

    /// <summary>
    /// Front elements use raw x; other layers subtract z, so an element at x=100, z=20 counts as
    /// x=80.
    /// </summary>
    public float CalculateXPos(TileMapBaseElement be)
    {
        if (be.Layer == TileMap.DrawLayer.Front)
            return be.WorldPosition.x;
        else
            return be.WorldPosition.x - be.WorldPosition.z;
    }

    /// <summary>
    /// Full restart from the first phase, reusing the lists built by InitPhase.
    /// </summary>
    public void RestartBegin()
    {
        Debug.Log("RestartBegin");
        map.FirstStart = false;
        // Pooled instances are reset before the indices and processed dictionaries, which are
        // rebuilt as streaming restarts.
        ResetElements();

        phaseDifference = Vector3.zero;
        middlePhaseDifference = Vector3.zero;

        currentPhaseFrontElementIndex = 0;
        currentPhaseFrontGroundIndex = 0;
        currentPhaseFrontSpawnedGroundIndex = 0;

        processedPhaseFrontLateActivateElements.Clear();
        processedMiddleElements.Clear();
        processedStaticElements.Clear();
        eventsCreated.Clear();


        currentPhaseIndex = 0;
        currentMiddleElementIndex = 0;
        previousFrontGround = null;
        checkPhaseEnd = false;

        // Front grounds of phase 0 are instantiated at once; the loop ends because
        // ActivateFrontGround advances currentPhaseFrontGroundIndex.
        if (phaseFrontGrounds.Count > currentPhaseIndex)
        {
            while (phaseFrontGrounds[currentPhaseIndex].Count != currentPhaseFrontGroundIndex)
            {
                ActivateFrontGround(phaseFrontGrounds[currentPhaseIndex][currentPhaseFrontGroundIndex]);
            }
        }
    }

    private void ResetElements()
    {
        // The pool is told whether the Phase system is active.
        TileMapPool.ResetElements(phaseSystem == PhaseSystemType.Phase);
        foreach (var list in phaseFrontLateActivateElements)
        {
            foreach (var element in list)
            {
                // Dropping the instance references lets late-activated receivers be instantiated
                // again after the restart.
                element.Object = null;
            }
        }
        Rope2D.ResetRopes();
        TileMapWeather.InitClouds();
    }

    private void ResetPhaseVariables()
    {
        processedPhaseFrontLateActivateElements.Clear();
        processedMiddleElements.Clear();
    }

    public void CheckPoint(Vector2 pos, ID4 ptype)
    {
        // The saved position is lifted one unit on y; the player state and phase index are
        // recorded alongside it.
        LastCheckPointPos = pos.AddY(1);
        LastCheckPointPlayerState = ptype;
        OnCheckPointSave(pos, ptype);
        _currentCheckPointPhase = currentPhaseIndex;
    }

    public void RestartLastCheckpoint()
    {
        // The Phase system has no mid-level resume and always restarts from the beginning.
        if (phaseSystem == PhaseSystemType.Phase)
        {
            RestartBegin();
            return;
        }

        map.FirstStart = false;
        ResetElements();

        currentPhaseFrontElementIndex = 0;
        currentMiddleElementIndex = 0;
        currentPhaseFrontGroundIndex = 0;
        currentPhaseFrontSpawnedGroundIndex = 0;

        processedPhaseFrontLateActivateElements.Clear();
        processedMiddleElements.Clear();
        processedStaticElements.Clear();
        eventsCreated.Clear();

        if (_currentCheckPointPhase > 0)
        {
            // Resumes in the phase before the checkpoint's, so the elements just before the
            // checkpoint are streamed again.
            currentPhaseIndex = _currentCheckPointPhase - 1;
            float start = map.Phases[currentPhaseIndex].EndPoint.x - CheckPointActivationDistance;
            // Walking downward leaves the smallest index whose x is past start. With
            // EndPoint.x=300, start is 250; elements at x 240, 260, 280 give index 1.
            for (int i = phaseFrontElements[currentPhaseIndex].Count - 1; i >= 0; i--)
            {
                if (phaseFrontElements[currentPhaseIndex][i].Script.WorldPosition.x > start)
                {
                    currentPhaseFrontElementIndex = i;
                }
            }
        }
        else
        {
            currentPhaseIndex = 0;
        }

        previousFrontGround = null;
        checkPhaseEnd = false;

        // In the Checkpoint system only one ground list exists, so front grounds are
        // re-instantiated here only when resuming in phase 0.
        if (phaseFrontGrounds.Count > currentPhaseIndex)
        {
            while (phaseFrontGrounds[currentPhaseIndex].Count != currentPhaseFrontGroundIndex)
            {
                ActivateFrontGround(phaseFrontGrounds[currentPhaseIndex][currentPhaseFrontGroundIndex]);
            }
        }
    }

    /// <summary>
    /// Activates the next phase, even if the current phase is repeatable and the activation check has not startedf yet
    /// </summary>
    public void NextPhase(int index = -1)
    {

        // Only sets the request; the phase changes when ActivateNextPhase next runs at the end of
        // the current phase.
        _canActivateNextPhase = true;
        _NextPhaseIndex = index;
        OnNextPhase(index);
    }


    /// <summary>
    /// Builds the per-phase lists from the map, converts positions to phase-local in the Phase
    /// system, and sets the starting phase and indices.
    /// </summary>
    private void InitPhase()
    {
        currentPhaseIndex = 0;
        // -1 marks that no front element past the spawn point has been found yet; the sorting
        // below fills it in.
        currentPhaseFrontElementIndex = -1;
        currentPhaseFrontGroundIndex = 0;
        currentPhaseFrontSpawnedGroundIndex = 0;
        currentMiddleElementIndex = 0;
        currentPhaseFrontGroundIndex = 0;
        previousFrontGround = null;
        middlePhaseDifference = Vector3.zero;
        OverrideNextPhase = null;

        #region Initialize lists

        if (GroundParent == null)
        {
            GroundParent = new GameObject("GroundParent");
        }

        // With no authored phases the Checkpoint system starts from one open-ended phase, which
        // checkpoint elements split during sorting.
        if (map.Phases.Count == 0)
        {
            AddFirstCheckPoint();
            phaseFrontElements.Add(new List<TileMapElementObject>());
            phaseFrontLateActivateElements.Add(new List<TileMapElementObject>());
            phaseFrontGrounds.Add(new List<TileMapGroundObject>());
            phaseFrontSpawnedGrounds.Add(new List<TileMapGroundObject>());
            phaseSystem = PhaseSystemType.Checkpoint;
            MiddlePhaseCheck = 0;
        }
        else
        {
            for (int i = 0, l = map.Phases.Count; i < l; i++)
            {
                // Phases are grouped by GroupIndex so a repeatable phase can be swapped for
                // another phase of its group.
                if (!PhaseGroups.ContainsKey(map.Phases[i].GroupIndex))
                {
                    PhaseGroups[map.Phases[i].GroupIndex] = new List<int>();
                }
                PhaseGroups[map.Phases[i].GroupIndex].Add(i);
                phaseFrontElements.Add(new List<TileMapElementObject>());
                phaseFrontLateActivateElements.Add(new List<TileMapElementObject>());
                phaseFrontGrounds.Add(new List<TileMapGroundObject>());
                phaseFrontSpawnedGrounds.Add(new List<TileMapGroundObject>());
            }
            MiddlePhaseCheck = MiddlePhaseCheckPhase;
            phaseSystem = PhaseSystemType.Phase;
        }
        #endregion

        #region Event element creation
        // Fills EventElements, passing InvokeAll a filter on non-empty ReceiverUUID and an action
        // that records the sender; when several elements target one receiver, the first one
        // recorded is kept.
        for (int i = 0, l = map.Elements.Count; i < l; i++)
        {
            if (map.Elements[i].TMEvents != null)
            {
                map.Elements[i].TMEvents.InvokeAll(e => !string.IsNullOrEmpty(e.ReceiverUUID), @event =>
                {
                    if (!EventElements.ContainsKey(@event.ReceiverUUID))
                    {
                        EventElements.Add(@event.ReceiverUUID, map.Elements[i]);
                    }
                });
            }
        }
        #endregion

        #region Element Sorting

        // i2 and i3 persist across phases. Elements and grounds are swept once each and handed to
        // the first phase whose EndPoint they fall before, so this depends on the map's lists
        // being ordered by x.
        int i2 = 0;
        int i3 = 0;
        // map.Phases.Count is re-read on every pass, so phases appended by checkpoint splits below
        // are visited too.
        for (int i = 0; i < map.Phases.Count; i++)
        {
            while (i2 < map.Elements.Count && map.Elements[i2].WorldPosition.x - map.Elements[i2].WorldPosition.z < map.Phases[i].EndPoint.x)
            {
                TileMapElement currentElement = map.Elements[i2];
                // A checkpoint splits the current phase. With phase i open to 10000000 and a
                // checkpoint at x=120, z=0, phase i now ends at 120 and a new phase from 120 to
                // 10000000 is appended, holding the checkpoint as its first front element.
                if (currentElement.Type == ElemType.Checkpoint && phaseSystem == PhaseSystemType.Checkpoint)
                {
                    map.Phases.Add(new Phase() { StartPoint = currentElement.WorldPosition, EndPoint = new Vector3(10000000, 0, 0), NextPhaseIndex = map.Phases.Count + 1 });
                    map.Phases[i].EndPoint = currentElement.WorldPosition.AddX(-currentElement.WorldPosition.z);
                    phaseFrontElements.Add(new List<TileMapElementObject>());
                    phaseFrontLateActivateElements.Add(new List<TileMapElementObject>());
                    phaseFrontSpawnedGrounds.Add(new List<TileMapGroundObject>());
                    phaseFrontElements[i + 1].Add(new TileMapElementObject(currentElement, null));
                    if (currentElement.PreloadCount > 0)
                    {
                        TileMapPool.PreloadElement(currentElement, currentElement.PreloadCount);
                    }

                    // A checkpoint already ignored in the level state is ignored here only
                    // locally, without adding it to that state again.
                    if (!string.IsNullOrEmpty(currentElement.UUID) && IgnoredObjectsUUID.Contains(currentElement.UUID))
                    {
                        MarkElementIgnored(currentElement, false);
                    }
                    i2++;
                    continue;
                }

                switch (currentElement.Layer)
                {
                    case TileMap.DrawLayer.Front:
                        // The last phase takes every remaining front element; earlier phases take
                        // only those whose CalculateXPos lies within their bounds.
                        if (i == map.Phases.Count - 1 || (MathfHelper.Between(CalculateXPos(currentElement), map.Phases[i].StartPoint.x, map.Phases[i].EndPoint.x)))
                        {
                            TileMapElement eventElement = null;
                            bool isEventElement = EventElements.TryGetValue(currentElement.UUID, out eventElement);
                            // A receiver is late-activated, appearing only when its sender
                            // activates it, if the Checkpoint system is active or the sender sits
                            // in the same phase.
                            if (isEventElement && (phaseSystem == PhaseSystemType.Checkpoint || ObjetsOnSamePhase(currentElement, eventElement)))
                                phaseFrontLateActivateElements[i].Add(new TileMapElementObject(currentElement, null));
                            else
                            {
                                // Common element
                                if (isEventElement)
                                {
                                    // A receiver in another phase than its sender is recorded in
                                    // differentPhaseCache and streamed like a common element.
                                    isEventElement = false;
                                    differentPhaseCache.Add(currentElement.UUID, new IntIntPair() { Key = i, Value = phaseFrontElements[i].Count });
                                }
                            }

                            if (!isEventElement)
                            {
                                phaseFrontElements[i].Add(new TileMapElementObject(currentElement, null));

                                // The first element past the spawn margin becomes the start index:
                                // with a spawn point at x=100, that is the first element whose x -
                                // z exceeds 50.
                                if (currentElement.WorldPosition.x - currentElement.WorldPosition.z > map.PlayerSpawnPoint.x - CheckPointActivationDistance && currentPhaseFrontElementIndex == -1)
                                {
                                    currentPhaseFrontElementIndex = phaseFrontElements[i].Count - 1;
                                }
                            }
                        }
                        break;
                    case TileMap.DrawLayer.Middle:
                        middleElements.Add(new TileMapElementObject(currentElement, null));
                        break;
                    case TileMap.DrawLayer.Far:
                        // Far-layer elements are instantiated right away instead of being
                        // streamed.
                        ActivateFarElement(new TileMapElementObject(currentElement, null));
                        break;
                }

                if (currentElement.PreloadCount > 0)
                {
                    TileMapPool.PreloadElement(currentElement, currentElement.PreloadCount);
                }
                i2++;
            }

            while (i3 < map.Grounds.Count && map.Grounds[i3].WorldPosition.x <= map.Phases[i].EndPoint.x)
            {
                TileMapGround currentGround = map.Grounds[i3];

                switch (currentGround.Layer)
                {
                    case TileMap.DrawLayer.Front:
                        if (currentGround.WorldPosition.x <= map.Phases[i].EndPoint.x)
                        {

                            if (currentGround.SpawnedBySomething != SpawnedBy.None)
                            {
                                phaseFrontSpawnedGrounds[i].Add(new TileMapGroundObject() { Script = currentGround });
                            }
                            else
                            {
                                // The Checkpoint system puts all front grounds in list 0, so the
                                // whole level's front ground is instantiated at the start.
                                phaseFrontGrounds[(phaseSystem == PhaseSystemType.Checkpoint ? 0 : i)].Add(new TileMapGroundObject() { Script = currentGround });
                            }

                        }
                        break;
                    case TileMap.DrawLayer.Middle:
                        // Middle grounds are placed at once in the Checkpoint system and queued in
                        // the Phase system, where Activate repeats them.
                        if (phaseSystem == PhaseSystemType.Checkpoint)
                        {
                            ActivateMiddleGround(currentGround);
                        }
                        else
                        {
                            middleGrounds.Add(new TileMapGroundObject() { Script = currentGround });
                        }
                        break;
                }

                if (phaseSystem == PhaseSystemType.Phase && currentGround.PreloadCount > 0)
                {
                    TileMapPool.PreloadGrounds(currentGround, currentGround.PreloadCount);
                }
                i3++;
            }
            // Sorted with the default comparer of TileMapGroundObject.
            phaseFrontSpawnedGrounds[i].Sort();
        }
        #endregion

        #region SpawnGroup fixup
        // Folds runs of spawned elements into groups. Within one phase list, a spawned element of
        // the same spawner type as the previous spawned element and less than 20 units to its
        // right is moved into the current head's group. Same-type elements at x 100, 110 and 125
        // form one group headed by the first; a fourth at 150 starts a new group.
        TileMapElementObject lastParentElement = null;
        for (int j = 0, l = phaseFrontElements.Count; j < l; j++)
        {
            lastParentElement = null;
            var lastUUID = string.Empty;
            for (int i = 0; i < phaseFrontElements[j].Count; i++)
            {
                var currentElementObject = phaseFrontElements[j][i];
                // Object is not a spawn child
                if (currentElementObject.Script.SpawnedBySomething == SpawnedBy.None)
                {
                    continue;
                }

                if (lastParentElement == null)
                {
                    lastParentElement = currentElementObject;
                    lastUUID = currentElementObject.Script.UUID;
                    continue;
                }

                if (currentElementObject.Script.SpawnedBySomething == lastParentElement.Script.SpawnedBySomething && currentElementObject.Script.WorldPosition.x - lastParentElement.Script.WorldPosition.x < 20f)
                {
                    List<TileMapElementObject> spawnGroup = null;
                    if (SpawnGroups.TryGetValue(lastUUID, out spawnGroup))
                    {
                        spawnGroup.Add(currentElementObject);
                    }
                    else
                    {
                        spawnGroup = new List<TileMapElementObject>() { currentElementObject };
                        SpawnGroups.Add(lastUUID, spawnGroup);
                    }
                    // Removing the element and stepping i back re-examines the same index, which
                    // now holds the following element.
                    phaseFrontElements[j].RemoveAt(i);
                    --i;
                }
                else
                {
                    lastUUID = currentElementObject.Script.UUID;
                }
                // The distance is measured from the previous spawned element, not from the head,
                // so a group can stretch as long as each gap stays under 20.
                lastParentElement = currentElementObject;
            }
        }
        #endregion

        #region Phase heigh difference calc
        // Positions are rewritten in place through ref into the map's data, so later code works in
        // coordinates relative to each phase's StartPoint and adds phaseDifference back when
        // instantiating.
        if (phaseSystem == PhaseSystemType.Phase)
        {
            for (int i = 0, l = map.Phases.Count; i < l; i++)
            {
                Vector3 start = map.Phases[i].StartPoint;

                for (int j = 0, p = phaseFrontElements[i].Count; j < p; j++)
                {
                    Vector3Extension.SubLocal(ref phaseFrontElements[i][j].Script.WorldPosition, start);
                }
                for (int j = 0, p = phaseFrontLateActivateElements[i].Count; j < p; j++)
                {
                    Vector3Extension.SubLocal(ref phaseFrontLateActivateElements[i][j].Script.WorldPosition, start);
                }
                for (int j = 0, p = phaseFrontGrounds[i].Count; j < p; j++)
                {
                    Vector3Extension.SubLocal(ref phaseFrontGrounds[i][j].Script.WorldPosition, start);
                }
                for (int j = 0, p = phaseFrontSpawnedGrounds[i].Count; j < p; j++)
                {
                    Vector3Extension.SubLocal(ref phaseFrontSpawnedGrounds[i][j].Script.WorldPosition, start);
                }
            }
            // The spawn point is shifted to match phase 0's local coordinates.
            map.PlayerSpawnPoint -= map.Phases[0].StartPoint;
        }
        else
        {
            middlePhaseDifference = Vector3.zero;
        }
        #endregion

        LastCheckPointPos = map.PlayerSpawnPoint;
        OnCheckPointSave(LastCheckPointPos);
        // If no front element lies past the spawn margin, the index starts at Count, so phase 0's
        // elements count as already consumed.
        if (currentPhaseFrontElementIndex == -1)
        {
            currentPhaseFrontElementIndex = phaseFrontElements[currentPhaseIndex].Count;
        }
        // Phase 0's front grounds are instantiated before the search below may move
        // currentPhaseIndex.
        if (phaseFrontGrounds.Count > currentPhaseIndex)
        {
            while (phaseFrontGrounds[currentPhaseIndex].Count != currentPhaseFrontGroundIndex)
            {
                ActivateFrontGround(phaseFrontGrounds[currentPhaseIndex][currentPhaseFrontGroundIndex]);
            }
        }

        // Finds the phase holding the spawn point, with the last match winning, and, as in
        // RestartLastCheckpoint, starts streaming in the phase before it; here the element test
        // uses x + z.
        for (int i = 0, l = map.Phases.Count; i < l; i++)
        {
            if (MathfHelper.Between(map.PlayerSpawnPoint.x, map.Phases[i].StartPoint.x, map.Phases[i].EndPoint.x))
            {
                _currentCheckPointPhase = i;
                currentPhaseIndex = i;
                if (i != 0)
                {
                    currentPhaseIndex = _currentCheckPointPhase - 1;
                    float start = map.Phases[currentPhaseIndex].EndPoint.x - CheckPointActivationDistance;
                    for (int j = phaseFrontElements[currentPhaseIndex].Count - 1; j >= 0; j--)
                    {
                        if (phaseFrontElements[currentPhaseIndex][j].Script.WorldPosition.x + phaseFrontElements[currentPhaseIndex][j].Script.WorldPosition.z > start)
                        {
                            currentPhaseFrontElementIndex = j;
                        }
                    }
                }
            }
        }


        for (int i = 0, l = map.PreloadExtraElements.Count; i < l; i++)
        {
            TileMapPool.PreloadElement(map.PreloadExtraElements[i], map.PreloadExtraElements[i].PreloadCount);
        }

        Shader.WarmupAllShaders();
    }

    /// <summary>
    /// Each element gets the last phase whose range holds its raw x; two elements outside every
    /// phase both get -1 and count as on the same phase.
    /// </summary>
    bool ObjetsOnSamePhase(TileMapElement element1, TileMapElement element2)
    {
        int e1phase = -1;
        int e2phase = -1;
        for (int i = 0, l = map.Phases.Count; i < l; i++)
        {
            if (MathfHelper.Between(element1.WorldPosition.x, map.Phases[i].StartPoint.x, map.Phases[i].EndPoint.x))
            {
                e1phase = i;
            }
            if (MathfHelper.Between(element2.WorldPosition.x, map.Phases[i].StartPoint.x, map.Phases[i].EndPoint.x))
            {
                e2phase = i;
            }
        }

        return e1phase == e2phase;
    }

    /// <summary>
    /// The first phase starts at the smaller of the first element's and the first ground's
    /// positions, e.g. element at 12 and ground at 5 gives 5; without elements it starts at 0 and a
    /// ground counts only if it lies below 0.
    /// </summary>
    private void AddFirstCheckPoint()
    {
        float xpos = 0f;
        if (map.Elements.Count > 0)
        {
            xpos = CalculateXPos(map.Elements[0]);
        }

        if (map.Grounds.Count > 0 && CalculateXPos(map.Grounds[0]) < xpos)
        {
            xpos = CalculateXPos(map.Grounds[0]);
        }
        map.Phases.Add(new Phase() { StartPoint = new Vector3(xpos, 0, 0), EndPoint = new Vector3(10000000, 0, 0), NextPhaseIndex = 1 });
    }
    #endregion

    /// <summary>
    /// Scales the Front-layer look-ahead distances; keeps its last value, starting at 0, while the
    /// map disallows dynamic activation.
    /// </summary>
    float activationCoefficient;
    public const float PhaseCheck = 50f;
    public const float PickupCheck = 70f;

    #region Update

    public void Activate()
    {
        if (!map.DisallowDynamicActivation)
        {
            // sqrt(|camera z| / 45): at z=-45 the factor is 1, and at z=-180 it is 2, doubling how
            // far ahead front items appear.
            activationCoefficient = Mathf.Sqrt(Mathf.Abs(mainCamera.position.z) / Mathf.Abs(-45));
        }
        cachedPlayerPosition = playerPosition.x;

        // All remaining front grounds of the current phase are instantiated at once, without a
        // distance check.
        if (phaseFrontGrounds.Count > currentPhaseIndex)
        {
            while (phaseFrontGrounds[currentPhaseIndex].Count != currentPhaseFrontGroundIndex)
            {
                ActivateFrontGround(phaseFrontGrounds[currentPhaseIndex][currentPhaseFrontGroundIndex]);
            }
        }

        if (phaseFrontSpawnedGrounds.Count > currentPhaseIndex)
        {
            // In the Phase system the check is true for Front-layer grounds, so all spawned
            // grounds of the phase appear together; otherwise each waits until the player is
            // within PickupCheck of it.
            while (phaseFrontSpawnedGrounds[currentPhaseIndex].Count > currentPhaseFrontSpawnedGroundIndex && ActivationPositionCheckBoss(phaseFrontSpawnedGrounds[currentPhaseIndex][currentPhaseFrontSpawnedGroundIndex].Script, PickupCheck))
            {
                ActivateFrontSpawnedGround(phaseFrontSpawnedGrounds[currentPhaseIndex][currentPhaseFrontSpawnedGroundIndex], 0);
            }
        }

        if (phaseFrontElements.Count > currentPhaseIndex)
        {
            // Each activated element gets its events wired right away; ActivateFrontElement
            // advances the index even for ignored elements, so the loop always moves forward.
            while (phaseFrontElements[currentPhaseIndex].Count > currentPhaseFrontElementIndex && ActivationPositionCheckBoss(phaseFrontElements[currentPhaseIndex][currentPhaseFrontElementIndex].Script, map.ActivationCheck))
            {
                var element = ActivateFrontElement(phaseFrontElements[currentPhaseIndex][currentPhaseFrontElementIndex]);
                CreateEventActions(element, string.Empty);
            }
            // Runs once per phase, when the front list is exhausted.
            if (!checkPhaseEnd && phaseFrontElements[currentPhaseIndex].Count == currentPhaseFrontElementIndex && phaseFrontElements.Count > currentPhaseIndex)
            {
                checkPhaseEnd = true;
                if (phaseSystem == PhaseSystemType.Phase)
                    currentPhaseCheckPoint = map.Phases[currentPhaseIndex].Distance.x + phaseDifference.x - map.ActivationCheck;


            }
        }

        // In the Phase system, once the first middle ground qualifies, the whole middle layer is
        // instantiated again further on, so it repeats without end.
        if (phaseSystem == PhaseSystemType.Phase && middleGrounds.Count > 0 && ActivationPositionCheck(middleGrounds[0].Script, PhaseCheck))
        {
            while (middleElements.Count > currentMiddleElementIndex)
            {
                ActivateMiddleElement(middleElements[currentMiddleElementIndex]);
            }

            for (int i = 0, l = middleGrounds.Count; i < l; i++)
            {
                ActivateMiddleGround(middleGrounds[i].Script);
            }
            // The next repetition is shifted by the end of the first middle ground's path: with a
            // path ending at (500,0), the next cycle starts 500 units on.
            middlePhaseDifference += middleGrounds[0].Script.Path[middleGrounds[0].Script.Path.Length - 1];
            currentMiddleElementIndex = 0;
        }
        else
        {
            // Otherwise middle elements are streamed one at a time as the player approaches.
            while (middleElements.Count > currentMiddleElementIndex && ActivationPositionCheck(middleElements[currentMiddleElementIndex].Script, PhaseCheck))
            {
                ActivateMiddleElement(middleElements[currentMiddleElementIndex]);
            }
        }

        if (checkPhaseEnd)
        {
            if (phaseSystem == PhaseSystemType.Phase)
            {
                if (cachedPlayerPosition > currentPhaseCheckPoint)
                {
                    ActivateNextPhase();
                }
            }
            else
            {
                // The Checkpoint system moves on as soon as the front list is exhausted; the next
                // phase's elements still wait for their own distance checks.
                ActivateNextPhase();
            }
        }
    }

    /// <summary>
    /// Picks and enters the next phase, resetting the per-phase indices first so streaming restarts
    /// at the head of the new lists.
    /// </summary>
    void ActivateNextPhase()
    {
        currentPhaseFrontGroundIndex = 0;
        currentPhaseFrontSpawnedGroundIndex = 0;
        currentPhaseFrontElementIndex = 0;

        int previousIndex = currentPhaseIndex;
        if (phaseSystem == PhaseSystemType.Phase)
        {
            // The finished phase's length is added before the successor is chosen, so its
            // phase-local items appear right after the phase just left.
            phaseDifference += (map.Phases[currentPhaseIndex].EndPoint - map.Phases[currentPhaseIndex].StartPoint);
            if (map.Phases[currentPhaseIndex].Repeatable && !_canActivateNextPhase && PhaseGroups[map.Phases[currentPhaseIndex].GroupIndex].Count > 1)
            {
                // A repeatable phase that is not forced swaps to a random phase of its group,
                // passing the current phase's position in the group as the excluded value.
                var i = MathfHelper.RandomExclude(0, PhaseGroups[map.Phases[currentPhaseIndex].GroupIndex].Count, PhaseGroups[map.Phases[currentPhaseIndex].GroupIndex].FindIndex(p => p == currentPhaseIndex));
                currentPhaseIndex = PhaseGroups[map.Phases[currentPhaseIndex].GroupIndex][i];
            }
        }
        // Tests the phase chosen above, so a swap into a non-repeatable phase also follows that
        // phase's NextPhaseIndex in the same call.
        if (!map.Phases[currentPhaseIndex].Repeatable || _canActivateNextPhase)
        {
            currentPhaseIndex = _NextPhaseIndex == -1 ? map.Phases[currentPhaseIndex].NextPhaseIndex : _NextPhaseIndex;
            _canActivateNextPhase = false;
            _NextPhaseIndex = -1;
        }
        checkPhaseEnd = false;

        if (OverrideNextPhase != null)
        {
            currentPhaseIndex = OverrideNextPhase(previousIndex, currentPhaseIndex);
        }
        // Past the last phase no event fires, and the Count guards in Activate stop further front
        // streaming.
        if (currentPhaseIndex < map.Phases.Count)
        {
            eventsCreated.Clear();
            if (phaseSystem == PhaseSystemType.Phase)
            {
                ResetPhaseVariables();
            }
            OnPhaseChanged(previousIndex, currentPhaseIndex, map.Phases[currentPhaseIndex]);
        }
    }

    /// <summary>
    /// Front layer: with x=120, z=0, positionCheck=50 and coefficient 1, the element qualifies once
    /// the player passes x=70. Other layers ignore positionCheck and trail the player by
    /// MiddlePhaseCheck plus the middle offset.
    /// </summary>
    private bool ActivationPositionCheck(TileMapBaseElement be, float positionCheck = CheckPointActivationDistance)
    {
        float adjustedCheck = positionCheck * activationCoefficient;
        if (be.Layer == TileMap.DrawLayer.Front)
        {
            return be.WorldPosition.x - be.WorldPosition.z - adjustedCheck < cachedPlayerPosition;
        }
        else
            return be.WorldPosition.x - be.WorldPosition.z + middlePhaseDifference.x + MiddlePhaseCheck < cachedPlayerPosition;
    }

    private bool ActivationPositionCheckBoss(TileMapBaseElement be, float positionCheck = CheckPointActivationDistance)
    {
        float adjustedCheck = positionCheck * activationCoefficient;
        if (be.Layer == TileMap.DrawLayer.Front)
        {
            // The Phase system passes every Front-layer item; in the Checkpoint system the
            // phaseDifference.x term is zero, as only the Phase system changes it.
            return phaseSystem == PhaseSystemType.Phase ? true : be.WorldPosition.x - be.WorldPosition.z - adjustedCheck + phaseDifference.x < cachedPlayerPosition;
        }
        else
            return be.WorldPosition.x - be.WorldPosition.z + MiddlePhaseCheck < cachedPlayerPosition;
    }

    private void ActivateFrontGround(TileMapGroundObject ground)
    {
        // The parameter is replaced by the pooled instance placed at the phase-shifted position.
        ground = TileMapPool.InstantiateGround(ground.Script, ground.Script.WorldPosition + phaseDifference);

        ground.RalroRo.cachedTransform.parent = GroundParent.transform;
        GroundBase currentGroundbase = ground.RalroRo.GetComponent<GroundBase>();
        ground.RalroRo.GetComponent<Renderer>().sortingOrder += ground.Script.SortLayerOrder;

        if (EventElements.ContainsKey(ground.Script.UUID))
        {
            // Event receivers keep their latest instance here so CreateEventActions can subscribe
            // senders to it.
            if (processedPhaseFrontGrounds.ContainsKey(ground.Script.UUID))
                processedPhaseFrontGrounds[ground.Script.UUID] = ground;
            else
                processedPhaseFrontGrounds.Add(ground.Script.UUID, ground);
        }

        if (currentGroundbase)
        {
            if (ground.Script.Type == ElemType.Ground || ground.Script.Type == ElemType.Water)
            {
                // A ground ending before the previous ground's end lies inside it: it gets no
                // death trigger and does not become previousFrontGround.
                if (!(previousFrontGround != null && currentGroundbase.EndPoint(ground.Script).x < previousFrontGround.RalroRo.GetComponent<GroundBase>().EndPoint(previousFrontGround.Script).x))
                {
                    if (previousFrontGround != null)
                    {
                        // A trigger edge spans the gap from the previous ground's end to this
                        // ground's start.
                        var dt = new GameObject("DeathTrigger");
                        dt.transform.parent = map.transform;
                        var ec = dt.AddComponent<EdgeCollider2D>();
                        dt.AddComponent<DeathTrigger>();
                        ec.isTrigger = true;
                        var p1 = previousFrontGround.RalroRo.GetComponent<GroundBase>().EndPoint(previousFrontGround.Script);
                        var p2 = currentGroundbase.StartPoint(ground.Script);
                        p1 = p1.AddY(-1);
                        p2 = p2.AddY(-1);

                        dt.transform.position = p1.Add(phaseDifference);
                        dt.layer = Layers.GROUND_LAYER;
                        // Points are local to the trigger placed one unit below the previous end;
                        // both ends sit a further unit lower, and the shared one-unit lift cancels
                        // in p2 - p1.
                        ec.points = new Vector2[] { Vector2.zero.AddY(-1), (p2 - p1).AddY(-1) };
                    }
                    previousFrontGround = new TileMapGroundObject(ground.Script, ground.RalroRo, ground.Object);
                }
            }
        }
        // Advanced on every path, which the calling while loops depend on to terminate.
        currentPhaseFrontGroundIndex++;
    }

    private void ActivateFrontSpawnedGround(TileMapGroundObject ground, int index = 0)
    {
        float middlePoint = 0;

        ground = TileMapPool.InstantiateGround(ground.Script, ground.Script.WorldPosition + phaseDifference);
        var be = ground.RalroRo.GetComponent<GroundBase>();
        middlePoint = be.MiddlePoint();

        var eos = new List<GameObject>();
        eos.Add(ground.Object);


        // The spawner effect plays only for grounds still ahead of the live player position;
        // others are simply placed.
        if (ground.Script.WorldPosition.x + phaseDifference.x > playerPosition.x)
        {
            // The spawner targets the ground's middle point, shifted by phaseDifference.
            MageSpawn(ground.Script, eos, phaseDifference.AddX(middlePoint));
        }
        currentPhaseFrontSpawnedGroundIndex++;
    }

    private void ActivateMiddleGround(TileMapGround ground)
    {
        TileMapPool.InstantiateGround(ground, ground.WorldPosition + middlePhaseDifference);
    }

    /// <summary>
    /// The local set skips the element for this activator; global also records it in the level
    /// state, which InitPhase consults for checkpoints.
    /// </summary>
    public void MarkElementIgnored(TileMapBaseElement baseScript, bool global = true)
    {
        ignoredPhaseFrontElements.Add(baseScript.UUID);
        if (global)
        {
            IgnoredObjectsUUID.Add(baseScript.UUID);
        }
    }
    private TileMapElementObject ActivateFrontElement(TileMapElementObject element, bool isLinked = false)
    {
        var poolObjes = TileMapPool.ElementDictionary[element.Script.Name];
        // Eligibility is asked of a pooled template: a free instance if any, otherwise one in use.
        var poolObje = poolObjes.Count > 0 ? poolObjes[0].RalroRo : TileMapPool.InUseElementDictionary[element.Script.Name][0].RalroRo;
        // Unity's implicit bool treats a missing or destroyed template as absent, and then the
        // element is spawned.
        var ignoreElement = ignoredPhaseFrontElements.Contains(element.Script.UUID) || (poolObje && !poolObje.isEligibleToSpawn(element.Script));

        if (!ignoreElement)
        {
            element.Script.IsLinked = isLinked;
            TileMapPool.InstantiateElement(ref element, phaseDifference);
            element.Object.name = element.Script.Name;
            ObjectSpawn(element.Script, element.Script.WorldPosition + phaseDifference);
            // Cross-phase receivers are kept so senders in other phases can find their instance.
            if (differentPhaseCache.ContainsKey(element.Script.UUID))
            {
                processedStaticElements[element.Script.UUID] = element;
            }



            // A spawned head instantiates its whole group and hands all instances to one spawner
            // effect.
            if (element.Script.SpawnedBySomething != SpawnedBy.None)
            {
                var targets = new List<GameObject>();
                targets.Add(element.Object);
                List<TileMapElementObject> spawnGroup = null;
                if (SpawnGroups.TryGetValue(element.Script.UUID, out spawnGroup))
                {
                    for (int i = 0, leng = spawnGroup.Count; i < leng; i++)
                    {
                        var elementInSpawnGroup = spawnGroup[i];

                        TileMapPool.InstantiateElement(ref elementInSpawnGroup, phaseDifference);
                        elementInSpawnGroup.Object.gameObject.name = elementInSpawnGroup.Script.Name;
                        ObjectSpawn(elementInSpawnGroup.Script, elementInSpawnGroup.Script.WorldPosition + phaseDifference);
                        targets.Add(elementInSpawnGroup.Object);
                    }
                }
                // The spawner effect plays only when the head is still ahead of the player.
                if (element.Script.SpawnedBySomething != SpawnedBy.None && element.Script.WorldPosition.x + phaseDifference.x > cachedPlayerPosition)
                {
                    MageSpawn(element.Script, targets, phaseDifference);
                }
            }
            if (element.Script.Type == ElemType.Enviroment)
            {
                element.Object.transform.localScale = element.Script.WorldScale;
            }
        }

        // Receivers are activated even when the element itself was ignored.
        ActivateEventElements(element);
        currentPhaseFrontElementIndex++;

        return element;
    }

    /// <summary>
    /// Instantiates the late-activated receivers that this element's events target in the current
    /// phase, recursing through ActivateFrontElement.
    /// </summary>
    private void ActivateEventElements(TileMapElementObject element)
    {
        if (element.Script.TMEvents == null || element.Script.TMEvents.Count == 0)
            return;

        for (int i = 0; i < element.Script.TMEvents.Count; i++)
        {
            var currentEvent = element.Script.TMEvents[i];
            if (string.IsNullOrEmpty(currentEvent.ReceiverUUID) || processedPhaseFrontLateActivateElements.ContainsKey(currentEvent.ReceiverUUID))
                continue;


            var receiver = phaseFrontLateActivateElements[currentPhaseIndex].Find(elem => elem.Script.UUID == currentEvent.ReceiverUUID);

            if (receiver != null)
            {
                // A null placeholder is stored before recursing, so a cycle of events back to this
                // receiver stops at the ContainsKey check.
                processedPhaseFrontLateActivateElements.Add(currentEvent.ReceiverUUID, null);
                var recElem = ActivateFrontElement(receiver, true);
                // ActivateFrontElement advanced the front index, but the receiver did not come
                // from the front list, so the step is undone.
                currentPhaseFrontElementIndex--;
                processedPhaseFrontLateActivateElements[currentEvent.ReceiverUUID] = recElem;
            }
        }
    }

    /// <summary>
    /// Subscribes each of the element's events to its receiver's instance, then recurses into
    /// receivers so their events are wired too.
    /// </summary>
    private void CreateEventActions(TileMapElementObject element, string parentUUID)
    {
        // An element is wired at most once per phase, which also ends longer cycles in the
        // recursion.
        if (element.Script.TMEvents == null || element.Script.TMEvents.Count == 0 || element.RalroRo == null || eventsCreated.Contains(element.Script.UUID))
            return;

        eventsCreated.Add(element.Script.UUID);
        HashSet<string> receivers = new HashSet<string>();

        for (int i = 0; i < element.Script.TMEvents.Count; i++)
        {
            var currentEvent = element.Script.TMEvents[i];
            TileMapElementObject receiverElement = null;

            // An event without a receiver is delivered back to the sender itself.
            if (string.IsNullOrEmpty(currentEvent.ReceiverUUID))
            {
                currentEvent.Receiver = element.RalroRo;
                element.RalroRo.SubscribeEvent(currentEvent.SenderMethod, currentEvent);
            }

            else
            {

                // Receiver instances are looked up in the late-activated, middle and static
                // dictionaries, in that order.
                if (!processedPhaseFrontLateActivateElements.TryGetValue(currentEvent.ReceiverUUID, out receiverElement) &&
                !processedMiddleElements.TryGetValue(currentEvent.ReceiverUUID, out receiverElement) &&
                !processedStaticElements.TryGetValue(currentEvent.ReceiverUUID, out receiverElement))
                {
                    IntIntPair location = null;
                    // Falls back to the entry kept in its recorded phase's front list and logs an
                    // error either way.
                    if (differentPhaseCache.TryGetValue(currentEvent.ReceiverUUID, out location))
                    {
                        receiverElement = phaseFrontElements[location.Key].Find(elem => elem.Script.UUID == currentEvent.ReceiverUUID);
                        Debug.LogError("Megtaláltuk: " + currentEvent.ToString() + " " + receiverElement.RalroRo.PrintIsNull());
                    }
                    else
                    {
                        Debug.LogError("Valami gebasz van: " + currentEvent.ToString());
                    }
                }

                if (receiverElement != null)
                {
                    // A receiver without a live instance is skipped and no subscription is made.
                    if (receiverElement.RalroRo == null)
                        continue;
                    OnAddCustomEvent(element, receiverElement, currentEvent);
                    currentEvent.Receiver = receiverElement.RalroRo;
                    element.RalroRo.SubscribeEvent(currentEvent.SenderMethod, currentEvent);
                    // Each receiver is recursed into once, and not back into the element that
                    // triggered this call.
                    if (!receivers.Contains(currentEvent.ReceiverUUID) && currentEvent.ReceiverUUID != parentUUID)
                    {
                        receivers.Add(currentEvent.ReceiverUUID);
                        CreateEventActions(receiverElement, element.Script.UUID);
                    }
                }
                else
                {
                    TileMapGroundObject groundobject = null;
                    if (!processedPhaseFrontGrounds.TryGetValue(currentEvent.ReceiverUUID, out groundobject))
                    {
                        // The phase index is clamped because the Checkpoint system keeps a single
                        // ground list.
                        int clampedPhaseIndex = Math.Min(currentPhaseIndex, phaseFrontGrounds.Count - 1);
                        groundobject = phaseFrontGrounds[clampedPhaseIndex].Find(ground => ground.Script.UUID == currentEvent.ReceiverUUID);
                    }
                    if (groundobject != null)
                    {
                        currentEvent.Receiver = groundobject.RalroRo;
                        element.RalroRo.SubscribeEvent(currentEvent.SenderMethod, currentEvent);
                    }
                }
            }
        }

        if (element.RalroRo != null)
        {
            // The element is notified once its events are wired.
            element.RalroRo.EventElementsInstantiated();
        }
    }

    /// <summary>
    /// Creates the spawner effect prefab chosen by the SpawnedBySomething value and aims it at the
    /// given instances.
    /// </summary>
    private void MageSpawn(TileMapBaseElement script, List<GameObject> targets, Vector3 diff)
    {
        Spawning sb = TileMapPool.InstantiateElement(SpawnedBySettings.Instance.SpawnedByObjects[(int)script.SpawnedBySomething], Vector3.zero, Vector3.zero, null).Object.GetComponent<Spawning>();
        var resultAsTileMapElement = script as TileMapElement;
        TileMapGround resultAsTileMapGround = null;
        if (resultAsTileMapElement == null)
            resultAsTileMapGround = script as TileMapGround;
        sb.Script = script;
        // An element targets its own position; a ground targets its position raised by its first
        // base vertex's y; both are shifted by diff.
        sb.TargetPosition = (resultAsTileMapElement != null ? script.WorldPosition : script.WorldPosition.AddY(resultAsTileMapGround.BaseVertices[0].y)) + diff;
        sb.TargetObjects = targets;

        sb.Setup(resultAsTileMapElement, resultAsTileMapGround);
    }

    private void ActivateMiddleElement(TileMapElementObject element)
    {
        TileMapPool.InstantiateElement(ref element, middlePhaseDifference);

        // Middle-layer receivers are recorded so their senders can find them.
        if (EventElements.ContainsKey(element.Script.UUID))
        {
            processedMiddleElements[element.Script.UUID] = element;
        }

        currentMiddleElementIndex++;
    }

    private void ActivateFarElement(TileMapElementObject element)
    {
        var go = TileMapPool.SpawnObject(element.Script, Vector3.zero);

        // Sky elements are parented to the camera so they follow it.
        if (go.Script.Type.Equals(ElemType.Sky))
        {
            go.Object.transform.parent = mainCamera;
        }
    }

    #endregion
    public HashSet<string> IgnoredObjectsUUID
    {
        get
        {
            // Lives in the level state, not in this activator.
            return GameControl.CurrentLevelState.IgnoredObjectsUUID;
        }
    }

    void OnCheckPointSave(Vector2 pos, ID4? ptype = null)
    {
        // Without an explicit state, the player's current category is stored.
        if (ptype == null)
        {
            this.LastCheckPointPlayerState = Player.PlayerCategory;
        }
        else
        {
            this.LastCheckPointPlayerState = ptype.Value;
        }
    }

    /// <summary>
    /// Hardcoded solution for spawning treasures on treasure flags
    /// </summary>
    void OnAddCustomEvent(TileMapElementObject sender, TileMapElementObject receiver, TileMapEvent currentEvent)
    {
        // Only a "Die" event aimed at a treasure-icon receiver from a sender with a treasure flag
        // gets the extra event, which repositions the receiver by the sender's transform.
        if (currentEvent.SenderMethod == "Die" && GeneratedGameData.TreasureIconElementNames.Contains(currentEvent.ReceiverName) && sender.RalroRo.TreasureFlag != null)
        {
            var newEvent = new TileMapEvent();
            newEvent.Receiver = receiver.RalroRo;
            newEvent.ReceiverMethod = "RepositionMovementModifierByTransform";
            newEvent.Parameters = new List<RalroRoEventParam>() { new RalroRoEventParam() { TransformParameter = (Transform)sender.RalroRo.cachedTransform } };
            sender.RalroRo.SubscribeEvent(currentEvent.SenderMethod, newEvent);
        }
    }

    void PreInitialize()
    {
        // Sets up singletons and precaches effects before InitPhase builds the level.
        Achievements.Init();
        SpawnedBySettings.Init();
        RalroRoSingleton<AchievementsGUI>.Init();
        FlyingCoinPackManager.Precache(70);
        FireworksExplosion.Precache(3);
        Explosion.Precache(3);
    }
}
