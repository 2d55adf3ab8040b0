/*
 * Gives scene objects cached component lookups, delayed actions and named event lists. Each cached
 * property calls GetComponent once and then returns the stored result. InvokeAction wraps an
 * action in a frame-counting coroutine. When a name is given, it also keeps the coroutine so
 * CancelAction can stop it. SubscribeEvent files RalroRoEvent entries under string keys in two
 * dictionaries, and InvokeIfExists passes every entry under a key to RalroRoEventHandler.Invoke.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene-object base that caches components lazily, runs delayed actions as coroutines and fires
/// named events through RalroRoEventHandler.
/// </summary>
public class RalroRoBehaviour : BaseBehaviour
{
    /// <summary>
    /// Each flag records that its lookup has run. A missing component, which GetComponent returns
    /// as null, is therefore not searched for again, and a component added after the first read
    /// stays unseen.
    /// </summary>
    private bool m_didCacheAnimation;
    private Animation m_cachedAnimation;
    private bool m_didCacheRigidbody2D;
    private Rigidbody2D m_cachedRigidbody2D;
    private bool m_didCacheRigidbody;
    private Rigidbody m_cachedRigidbody;
    private bool m_didCacheRectTransform;
    private RectTransform m_cachedRectTransform;
    /// <summary>
    /// Layer copied in AssignCachedComponents; later layer changes on the object are not reflected
    /// here.
    /// </summary>
    internal int cachedLayer;
    /// <summary>
    /// Named coroutines started through InvokeAction. They stay here until CancelAction removes
    /// them by name, even after their action has run.
    /// </summary>
    private List<NamedEnumerator> cachedInvokes = new List<NamedEnumerator>();

    /// <summary>
    /// Neither event dictionary is serialized or shown in the Inspector, so subscriptions exist
    /// only at runtime and start empty on each instance.
    /// </summary>
    [System.NonSerialized, HideInInspector]
    public Dictionary<string, List<RalroRoEvent>> EventPool = new Dictionary<string, List<RalroRoEvent>>(0);

    [System.NonSerialized, HideInInspector]
    public Dictionary<string, List<RalroRoEvent>> PermanentEvents = new Dictionary<string, List<RalroRoEvent>>(0);

    /// <summary>
    /// The new modifier hides an inherited member of the same name, so only references typed as
    /// this class or a subclass reach this cache.
    /// </summary>
    internal new Animation cachedAnimation
    {
        get
        {
            if (!m_didCacheAnimation) {
                m_didCacheAnimation = true;
                m_cachedAnimation = GetComponent<Animation>();
            }

            return m_cachedAnimation;
        }
    }

    internal Rigidbody2D cachedRigidbody2D
    {
        get
        {
            if (!m_didCacheRigidbody2D) {
                m_didCacheRigidbody2D = true;
                m_cachedRigidbody2D = GetComponent<Rigidbody2D>();
            }

            return m_cachedRigidbody2D;
        }
    }

    internal new Rigidbody cachedRigidbody
    {
        get
        {
            if (!m_didCacheRigidbody) {
                m_didCacheRigidbody = true;
                m_cachedRigidbody = GetComponent<Rigidbody>();
            }

            return m_cachedRigidbody;
        }
    }

    internal RectTransform cachedRectTransform
    {
        get
        {
            if (!m_didCacheRectTransform) {
                m_didCacheRectTransform = true;
                m_cachedRectTransform = GetComponent<RectTransform>();
            }

            return m_cachedRectTransform;
        }
    }

    /// <summary>
    /// Uses unscaled time and no name, so the action ignores Time.timeScale and cannot be
    /// cancelled.
    /// </summary>
    public void InvokeAction(System.Action action, float delay)
    {
        InvokeAction(action, delay, string.Empty, true);
    }

    public void InvokeAction(System.Action action, float delay, bool unscaled)
    {
        InvokeAction(action, delay, string.Empty, unscaled);
    }

    /// <summary>
    /// With a null or empty name the coroutine is not tracked. On an inactive object no coroutine
    /// is started and the action does not run, although a named entry is still stored.
    /// </summary>
    public void InvokeAction(System.Action action, float delay, string name, bool unscaled = true)
    {
        IEnumerator enumerator = unscaled ? UnscaledEnumerator(action, delay) : ScaledEnumerator(action, delay);

        if (!string.IsNullOrEmpty(name))
            cachedInvokes.Add(new NamedEnumerator() { Name = name, Enumerator = enumerator });

        if (gameObject.activeInHierarchy)
            StartCoroutine(enumerator);
    }

    /// <summary>
    /// Several entries may share a name, so every match is stopped before all are removed; removing
    /// first would lose the references StopCoroutine needs. An unknown name does nothing.
    /// </summary>
    public void CancelAction(string name)
    {
        cachedInvokes.ForEach(p =>
        {
            if (p.Name == name)
                StopCoroutine(p.Enumerator);
        });
        cachedInvokes.RemoveAll(p => p.Name == name);
    }

    /// <summary>
    /// Sums scaled frame time, so Time.timeScale 0 holds the action back. At 60 fps and scale 1, a
    /// delay of 0.5 fires after about 30 frames, on the first frame the sum reaches it. A delay of
    /// 0 or less runs the action inside StartCoroutine.
    /// </summary>
    private IEnumerator ScaledEnumerator(System.Action action, float delay)
    {
        float timer = 0;
        while (timer < delay)
        {
            timer += Time.deltaTime;
            yield return null;
        }

        action.Invoke();
    }

    /// <summary>
    /// Same countdown with unscaled frame time, so pausing through Time.timeScale does not stop it.
    /// </summary>
    private IEnumerator UnscaledEnumerator(System.Action action, float delay)
    {
        float timer = 0;
        while (timer < delay)
        {
            timer += Time.unscaledDeltaTime;
            yield return null;
        }

        action.Invoke();
    }

    public override void AssignCachedComponents()
    {
        base.AssignCachedComponents();
        cachedLayer = cachedGameObject.layer;
    }

    /// <summary>
    /// Runs the EventPool list for the name before the PermanentEvents list; a name in neither does
    /// nothing. Each count is read once, so entries added during a call wait for the next call.
    /// </summary>
    public void InvokeIfExists(string name)
    {
        List<RalroRoEvent> values = null;
        if (EventPool.TryGetValue(name, out values))
        {
            for (int i = 0, count = values.Count; i < count; i++)
            {
                RalroRoEventHandler.Invoke(values[i]);
            }
        }

        if (PermanentEvents.TryGetValue(name, out values))
        {
            for (int i = 0, count = values.Count; i < count; i++)
            {
                RalroRoEventHandler.Invoke(values[i]);
            }
        }
    }

    /// <summary>
    /// The first subscription under a name creates its list. Nothing checks for duplicates, so an
    /// event added twice is invoked twice.
    /// </summary>
    public void SubscribeEvent(string name, RalroRoEvent current, bool isPermanent = false)
    {
        List<RalroRoEvent> currentValues = null;
        if (isPermanent)
        {
            if (!PermanentEvents.TryGetValue(name, out currentValues))
            {
                currentValues = new List<RalroRoEvent>();
                PermanentEvents.Add(name, currentValues);
            }

            currentValues.Add(current);
        }
        else
        {
            if (!EventPool.TryGetValue(name, out currentValues))
            {
                currentValues = new List<RalroRoEvent>();
                EventPool.Add(name, currentValues);
            }

            currentValues.Add(current);
        }
    }
}
