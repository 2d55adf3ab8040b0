// Stand-in for iTween (the tween library for Unity): the calls the game makes. PointOnPath gives the
// point at a fraction of a smooth curve (Catmull-Rom) through the path's nodes; MoveTo adds an
// iTween component that moves the object along such a path over time, one step each frame;
// Hash builds the argument table; DrawPath (an editor gizmo) draws nothing here.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>How a tween's progress follows time; the game asks for linear only.</summary>
    public enum EaseType
    {
        linear
    }

    Vector3[] path;
    float duration;
    float delay;
    float elapsed;

    /// <summary>A table of the arguments given as name, value, name, value ...</summary>
    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(args.Length / 2);
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    /// <summary>
    /// Moves target along args["path"] over args["time"] seconds, after args["delay"] seconds.
    /// With args["movetopath"] true the move first goes from where the object is to the path.
    /// The move is linear in time (EaseType.linear, the only ease the game asks for).
    /// </summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        var nodes = (Vector3[])args["path"];
        if (args["movetopath"] is bool && (bool)args["movetopath"])
        {
            var withStart = new Vector3[nodes.Length + 1];
            withStart[0] = target.transform.position;
            Array.Copy(nodes, 0, withStart, 1, nodes.Length);
            nodes = withStart;
        }
        iTween tween = target.AddComponent<iTween>();
        tween.path = (Vector3[])nodes.Clone();
        tween.duration = Convert.ToSingle(args["time"]);
        tween.delay = Convert.ToSingle(args["delay"]);
    }

    void Update()
    {
        if (path == null)
        {
            Destroy(this);
            return;
        }
        elapsed += Time.deltaTime;
        if (elapsed < delay) return;
        float fraction = duration > 0f ? Mathf.Clamp01((elapsed - delay) / duration) : 1f;
        transform.position = PointOnPath(path, fraction);
        if (fraction >= 1f)
        {
            path = null;
            Destroy(this);
        }
    }

    /// <summary>
    /// The point at fraction percent (clamped to 0..1) of a Catmull-Rom curve through every node,
    /// each segment between two nodes taking an equal share; the ends are continued by mirroring
    /// the neighbouring node.
    /// </summary>
    public static Vector3 PointOnPath(Vector3[] path, float percent)
    {
        int count = path.Length;
        if (count == 1) return path[0];
        int segments = count - 1;
        float position = Mathf.Clamp01(percent) * segments;
        int segment = Mathf.Min((int)Mathf.Floor(position), segments - 1);
        float t = position - segment;

        Vector3 p1 = path[segment];
        Vector3 p2 = path[segment + 1];
        Vector3 p0 = segment > 0 ? path[segment - 1] : p1 + (p1 - p2);
        Vector3 p3 = segment + 2 < count ? path[segment + 2] : p2 + (p2 - p1);

        float t2 = t * t;
        float t3 = t2 * t;
        return 0.5f * ((2f * p1) + (-p0 + p2) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (-p0 + 3f * p1 - 3f * p2 + p3) * t3);
    }

    /// <summary>Draws the path as an editor gizmo; there is no editor here, so it draws nothing.</summary>
    public static void DrawPath(Vector3[] path, Color color, float extra)
    {
    }
}
