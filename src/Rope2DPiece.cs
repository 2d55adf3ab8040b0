/*
 * Any trigger contact splits the owning rope at this piece's index.
 */
using System;
using UnityEngine;

public class Rope2DPiece : MonoBehaviour
{
	public int index;
	public Rope2D rope;

	public void OnTriggerEnter2D()
	{
		rope.Split(index);
	}
}
