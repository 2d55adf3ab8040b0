using System;
using UnityEngine;

// This script defines the CauseOfDeath class, which encapsulates information about the cause of a player's death in the game.
public class CauseOfDeath
{
	
    /// <summary>
    /// Name defaults to empty, not null, and CollisionForce stays null unless set.
    /// </summary>
    public Vector3 spawnposition;
    public DeathType type;
    public Transform obj;
    public Vector3? CollisionForce;
    public string Name = string.Empty;
    public UnityEngine.Object PingObject;

	public CauseOfDeath
	(
		Vector3 apos,
		DeathType atype,
		Transform aobject
	)
	{
		spawnposition = apos;
		type = atype;
		obj = aobject;
	}

	public CauseOfDeath
	()
	{
		// Without arguments the death type defaults to Rock.
		type = DeathType.Rock;
	}

	public CauseOfDeath
	(
		DeathType atype
	)
	{
		spawnposition = Vector3.zero;
		type = atype;
		obj = null;
	}
}
