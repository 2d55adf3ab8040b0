/*
 * Holds tile map pool data. TileMapPoolEvent is a serializable record of a sender method, group,
 * name, UUID, receiver type and method, and string parameters, which ToString prints separated by
 * spaces. TileMapPoolObject pairs an element script with its GameObject and an optional pool
 * behaviour, and sorts by world x.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
public class TileMapPoolEvent
{
    public string SenderMethod;
    public int Group;
    public string Name;
    public string UUID;
    public string ReceiverType;
    public string ReceiverMethod;
    public List<string> Parameters;
    
    public TileMapPoolEvent()
    {
    }
    
    public override string ToString ()
    {
        string parameters = string.Empty;
        // Joins parameters with " | " only between items, so ["a", "b"] gives "a | b" and an empty
        // list gives an empty string.
        for (int idx = 0, cnt = this.Parameters.Count; idx < cnt; idx++)
        {
            if (idx > 0)
            {
                parameters += " | ";
            }
            
            parameters += this.Parameters[idx];
        }
        
        return SenderMethod + " " + Group + " " + Name + " " + UUID + " " + ReceiverType + " " + ReceiverMethod + " " + parameters;
    }
}


public class TileMapPoolObject:IComparable<TileMapPoolObject>
{
    public TileMapBaseElement Script;
    public GameObject Object;
    
    public TileMapPoolBehaviourBase RalroRo;
    
    public TileMapPoolObject()
    {
    }
    
    public TileMapPoolObject(TileMapBaseElement tme, GameObject go)
    {
        Script = tme;
        Object = go;
    }
    
    public bool IsStatic
    {
        get
        {
            // An object counts as static when no pool behaviour is attached.
            return RalroRo == null;
        }
    }
    
    public int CompareTo(TileMapPoolObject other)
    {
        // A null other, or one without a script, sorts before this object unless it also has none.
        if (other == null)
            return 1;
        if (Script == null)
            return other.Script == null ? 0 : -1;
        if (other.Script == null)
            return 1;
 
        // Ascending by the script's world x, so sorting a list orders the objects from left to
        // right.
        return Script.WorldPosition.x.CompareTo(other.Script.WorldPosition.x);
    }
}
