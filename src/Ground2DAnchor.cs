/*
 * Ground2D subtype whose activation and drawing do nothing.
 */
using UnityEngine;

public class Ground2DAnchor : Ground2D {
	public override void Activate()
	{
	}
	public override void DrawCall(bool updatemap)
	{
	}
}
