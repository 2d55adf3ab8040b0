/*
 * Spawns max copies of go at the origin on awake and sets each copy's MoveMe mode to this pool's
 * MoveType, so many movers run under one movement path.
 */
using UnityEngine;
using System.Collections.Generic;

public class MovePool : RalroRoBehaviour
    {
    public int
      max = 1000;

    public GameObject
      go;

    public MoveMe.MoveTypeEnum
      MoveType;

    private readonly List<GameObject>
      gameObjects = new List<GameObject>();

    private readonly List<MoveMe>
      moveMes = new List<MoveMe>();

    public override void RalroRoAwake ()
      {
      base.RalroRoAwake ();

      for (int i =0; i< max; i++)
        {
        gameObjects.Add ((GameObject) Instantiate (go, Vector3.zero, Quaternion.identity));

        // Both lists share index i; a prefab without MoveMe makes the next line throw.
        moveMes.Add (gameObjects [i].GetComponent <MoveMe> ());

        moveMes [i].MoveType = MoveType;
        }
      }
    }
