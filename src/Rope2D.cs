/*
 * Builds a 2D rope from a hanging object's anchor to the rope's own root as a chain of trigger box
 * pieces joined by HingeJoint2D, drawn as a strip mesh whose vertex pairs follow the pieces each
 * Update. Ropes are pooled in a static list: GetRope hands one out, the hanging object calls Reset
 * to rebuild it, and OnTrigger or visibility unfreezes the chain. A piece's trigger calls Split,
 * which cuts one hinge, hides that segment's triangles and releases the hanging object's joints,
 * keeping the removed indices so ResetSplit can restore them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RalroRo.Extensions;
using Random = UnityEngine.Random;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(Rigidbody2D))]
public class Rope2D : RalroRoBehaviour
{
	public enum RopeTypes
	{
		Spider,
		Linen
	}

	public const int widthscale = 15;

	static Transform ropeRootsParent;
	public static Transform RopeRootsParent
	{
		get
		{
			if (!ropeRootsParent)
			{
				GameObject tempRootObject = GameObject.Find("RopeRootsParent");
				if (!tempRootObject)
				{
					ropeRootsParent = (new GameObject("RopeRootsParent")).transform;
				}
				else
				{
					ropeRootsParent = tempRootObject.transform;
				}
			}
			return ropeRootsParent;
		}
	}

	public static List<Rope2D> Ropes
	{
		get
		{
			return ropes ?? (ropes = new List<Rope2D>());
		}
	}

	public static List<Material> RopeMaterials
	{
		get
		{
			if (ropeMaterials == null)
			{
				ropeMaterials = new List<Material>();
				ropeMaterials.Add(Resources.Load("Ropes/Materials/SpiderMaterial") as Material);
				ropeMaterials.Add(Resources.Load("Ropes/Materials/LinenMaterial") as Material);
			}
			return ropeMaterials;
		}
	}

	static List<Rope2D> ropes;
	static List<Material> ropeMaterials;

	public int Width;
	float density = 1f;
	float calculatedDensity;
	public float height = 0.05f;

	public bool UpdateNodes = false;

	public MeshFilter MeshFilter;

	Mesh meshA;
	Mesh meshB;
	Mesh bufferMesh;

	bool on = false;
	bool splitted = false;

	public bool InUse = false;

	/// <summary>
	/// Slot 0 holds the split segment index; slots 1 to 6 hold the six triangle indices removed for
	/// it.
	/// </summary>
	public int[] splittedTriangles = new int[3 * 2 + 1];

	public Rope2DObject HangingObject;

	List<Transform> Colliders = new List<Transform>();

	[HideInInspector]
	public List<Vector3> vertices = new List<Vector3>();

	Vector3 transformStartPos;
	float RopeLength;

	/// <summary>
	/// Moving true makes every piece kinematic; false lets them simulate.
	/// </summary>
	public bool Moving
	{
		get
		{
			return moving;
		}
		set
		{
			moving = value;
			ActivateColliders(!value);
		}
	}
	bool moving;

	ParticleSystem[] particleSystems;
	public ParticleSystem[] ParticleSystems
	{
		get
		{
			if (particleSystems == null)
			{
				particleSystems = GetComponentsInChildren<ParticleSystem>();
			}
			return particleSystems;
		}
	}

	public override void RalroRoAwake()
	{
		base.RalroRoAwake();
		MeshFilter = GetComponent<MeshFilter>();
	}

	/// <summary>
	/// Outside play mode Destroy cannot be used, so DestroyImmediate removes the pieces there;
	/// entries already destroyed are just dropped.
	/// </summary>
	public void Clear()
	{
		vertices.Clear();

		while (Colliders.Count > 0)
		{
			if (Colliders[0] != null)
			{
				if (Application.isPlaying)
				{
					Destroy(Colliders[0].gameObject);
				}
				else
				{
					DestroyImmediate(Colliders[0].gameObject);
				}
			}
			Colliders.RemoveAt(0);
		}
		Colliders.Clear();
	}

	public void DrawCall(bool updatemap)
	{
		Clear();
		height = 100f / Screen.width;

		RopeLength = Vector2.Distance(HangingObject.AnchorWorldPosition, cachedTransform.position);
		// One piece per whole density unit: with density 1 and RopeLength 4.5, Width is 4 and
		// calculatedDensity is 4.5 / 4 * 0.9 = 1.0125, the piece length.
		Width = Mathf.FloorToInt(RopeLength / density);

		calculatedDensity = RopeLength / (density * Width) * density * 0.9f;

		List<Vector3> updatedTriangles = new List<Vector3>();
		List<Vector2> updatedUVs = new List<Vector2>();

		float uvCounter = 0f;

		// Piece i gets a top and bottom vertex (indices 2i and 2i+1) and a collider; UV x counts
		// pieces, so the material repeats once per piece.
		for (int i = 0; i < Width; ++i)
		{
			vertices.Add(new Vector3(i, height, -.5f));
			vertices.Add(new Vector3(i, -height, -.5f));
			CreateColliders(i, 0f, Width);
			updatedUVs.Add(new Vector2(uvCounter, 1f));
			updatedUVs.Add(new Vector2(uvCounter, 0f));
			uvCounter = uvCounter + 1f;
		}

		// These two closing vertices make 2 * Width + 2 in all and give the last segment its far
		// edge; Update never moves them.
		vertices.Add(new Vector3(-height / 2, 0, 0));
		vertices.Add(new Vector3(height / 2, 0, 0));
		updatedUVs.Add(new Vector2(uvCounter, 1f));
		updatedUVs.Add(new Vector2(uvCounter, 0f));

		// Two triangles per segment; segment k fills triangle entries 6k to 6k+5, the layout Split
		// and ResetSplit rely on.
		for (int i = 0; i < Width * 2; i += 2)
		{
			updatedTriangles.Add(new Vector3(i + 2, i + 1, i));
			updatedTriangles.Add(new Vector3(i + 3, i + 1, i + 2));
		}

		List<int> triangles = new List<int>();
		foreach (Vector3 v in updatedTriangles)
		{
			triangles.Add((int)v.x);
			triangles.Add((int)v.y);
			triangles.Add((int)v.z);
		}

		Mesh mesh = new Mesh();
		mesh = new Mesh();
		mesh.subMeshCount = 1;
		mesh.vertices = vertices.ToArray();
		mesh.triangles = triangles.ToArray();
		mesh.uv = updatedUVs.ToArray();
		mesh.RecalculateBounds();
		MeshFilter.sharedMesh = mesh;

		meshA = mesh;
		meshB = mesh;
		// Bounds are widened to RopeLength by 100; later vertex moves in Update do not recalculate
		// them.
		Bounds temp = meshA.bounds;
		temp.size = new Vector2(RopeLength, 100f);
		meshA.bounds = temp;
		MeshFilter.GetComponent<Renderer>().material = RopeMaterials[0];
		Update();
	}

	/// <summary>
	/// Must run in index order after calculatedDensity is set: each piece hinges at its far end to
	/// the piece created next.
	/// </summary>
	void CreateColliders(int i, float yPos, int length)
	{
		GameObject collider = new GameObject("Collider" + (i), new Type[]{ typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(HingeJoint2D)});
		collider.layer = Layers.ONLYGLOVE_LAYER;

		BoxCollider2D collider2d = collider.GetComponent<BoxCollider2D>();
		collider2d.size = new Vector2(calculatedDensity, .1f);
		collider2d.offset = new Vector2(calculatedDensity / 2f, 0f);
		collider2d.isTrigger = true;

		Rope2DPiece newPiece = collider.AddComponent<Rope2DPiece>();
		newPiece.index = i;
		newPiece.rope = this;
		Colliders.Add(collider.transform);
		SetColliderPosition(i);

		Rigidbody2D colliderRB = collider.GetComponent<Rigidbody2D>();
		colliderRB.drag = 0f;
		colliderRB.mass = 1f;
		colliderRB.angularDrag = 0f;

		float offsetX = .5f * calculatedDensity;

		// Piece 0 sits at the anchor; the hanging object's hinge pins it, and a max-only distance
		// joint keeps the object within the initial length from the root.
		if (i == 0)
		{
			HangingObject.HingeJoint.connectedBody = Colliders[0].GetComponent<Rigidbody2D>();
			HangingObject.HingeJoint.anchor = HangingObject.AnchorLocal;
			HangingObject.HingeJoint.connectedAnchor = Vector2.zero;

			DistanceJoint2D distanceJoint = HangingObject.gameObject.CastOrGetOrAddComponent<DistanceJoint2D>();
			distanceJoint.connectedBody = this.GetComponent<Rigidbody2D>();
			distanceJoint.anchor = HangingObject.AnchorLocal;
			distanceJoint.connectedAnchor = Vector2.zero;
			distanceJoint.distance = Vector2.Distance(HangingObject.AnchorWorldPosition, cachedTransform.position);
			distanceJoint.maxDistanceOnly = true;

			HangingObject.GetComponent<Rigidbody2D>().mass = 1f;
			HangingObject.GetComponent<Rigidbody2D>().drag = 1f;
			HangingObject.GetComponent<Rigidbody2D>().angularDrag = 1f;
			HangingObject.GetComponent<Rigidbody2D>().gravityScale = 1f;
		}
		else if (Colliders.Count > 1)
		{
			Colliders[Colliders.Count - 2].GetComponent<HingeJoint2D>().connectedBody = collider.GetComponent<Rigidbody2D>();
		}

		collider.GetComponent<HingeJoint2D>().anchor = new Vector2(2 * offsetX, 0);
		collider.GetComponent<HingeJoint2D>().connectedAnchor = new Vector2(0, 0);

		// The last piece hinges to the rope's own body, made kinematic so the root stays fixed.
		if (i == length - 1)
		{
			cachedTransform.gameObject.CastOrGetOrAddComponent<Rigidbody2D>().isKinematic = true;
			Colliders[Colliders.Count - 1].GetComponent<HingeJoint2D>().connectedBody = cachedTransform.GetComponent<Rigidbody2D>();
		}
	}

	/// <summary>
	/// Places piece i at fraction i / Width from anchor to root, rotated along that line; with
	/// Width 4, piece 2 sits halfway.
	/// </summary>
	public void SetColliderPosition(int i)
	{
		Vector2 pos = Vector2.Lerp(HangingObject.AnchorWorldPosition, cachedTransform.position, i / (float)Width);
		Vector3 fwd = cachedTransform.position - HangingObject.AnchorWorldPosition;
		float desiredRot = Mathf.Atan2(fwd.y, fwd.x) * Mathf.Rad2Deg;

		Colliders[i].position = pos;
		Colliders[i].rotation = Quaternion.AngleAxis(desiredRot, Vector3.forward);
	}

	/// <summary>
	/// Rewrites each piece's two vertices from its position relative to the root, offset by half of
	/// height either side along its rotation minus 90 degrees, then assigns the mesh back.
	/// </summary>
	public void Update()
	{
		bufferMesh = on ? meshA : meshB;
		on = !on;

		Vector3[] updatedVertices = bufferMesh.vertices;

		int v = 0;
		for (int i = 0, count = Colliders.Count; i < count; ++i)
		{
			Vector3 pos = Colliders[i].position - cachedTransform.position;
			float angle = Colliders[i].rotation.eulerAngles.z - 90;
			float rads = angle * Mathf.Deg2Rad;
			Vector2 temp = height * new Vector2(Mathf.Cos(rads), Mathf.Sin(rads)) * .5f;
			updatedVertices[v + 1] = pos.Add(temp);
			updatedVertices[v] = pos.Add(-temp);
			v += 2;
		}
		bufferMesh.vertices = updatedVertices;
		MeshFilter.sharedMesh = bufferMesh;
	}

	/// <summary>
	/// Rebuilds while disabled and with every piece kinematic, so the rope stays still until
	/// OnTrigger or OnBecameVisible starts it.
	/// </summary>
	public void Reset()
	{
		Clear();

		enabled = false;

		DrawCall(false);
		ActivateColliders(false);

		splitted = false;
	}

	public void ActivateColliders(bool a)
	{
		for (int i = 0, count = Colliders.Count; i < count; ++i)
		{
			Colliders[i].GetComponent<Rigidbody2D>().isKinematic = !a;
		}
	}

	public void OnTrigger()
	{
		if (!Moving)
		{
			ActivateColliders(true);
		}

		enabled = true;
	}

	/// <summary>
	/// Runs at most once until ResetSplit; the next piece is pushed only when it is not the last
	/// one.
	/// </summary>
	public void Split(int splitIndex)
	{
		if (splitted)
		{
			return;
		}

		splitted = true;
		Moving = false;

		splittedTriangles[0] = splitIndex;

		Colliders[splitIndex].GetComponent<HingeJoint2D>().enabled = false;

		if (Colliders.Count - 2 > splitIndex)
		{
			Colliders[splitIndex + 1].GetComponent<Rigidbody2D>().AddForce(Vector2.right * 3);
		}

		int[] currentTriangles = bufferMesh.triangles;
		for (int i = 1; i < 2 * 3 + 1; ++i)
		{
			// Saves then zeroes the six entries of the segment, e.g. 12 to 17 for index 2, making
			// its triangles degenerate so a gap shows.
			splittedTriangles[i] = currentTriangles[splitIndex * 3 * 2 + i - 1];
			currentTriangles[splitIndex * 3 * 2 + i - 1] = 0;
		}

		// With both joints off, the hanging object moves free of the rope.
		HangingObject.gameObject.GetComponent<DistanceJoint2D>().enabled = false;

		HangingObject.gameObject.GetComponent<HingeJoint2D>().enabled = false;

		HangingObject.gameObject.GetComponent<TileMapPoolBehaviourBase>().OnRopeSplit();

		bufferMesh.triangles = currentTriangles;
	}

	/// <summary>
	/// Writes the saved indices back, re-enables the cut hinge, lines all pieces up again and
	/// refreshes the vertices.
	/// </summary>
	void ResetSplit()
	{
		if (!splitted)
		{
			return;
		}

		int[] currentTriangles = bufferMesh.triangles;
		for (int i = 1; i < 2 * 3 + 1; i ++)
		{
			int index = splittedTriangles[0] * 6 + i - 1;
			currentTriangles[index] = splittedTriangles[i];
		}
		bufferMesh.triangles = currentTriangles;

		Colliders[splittedTriangles[0]].GetComponent<HingeJoint2D>().enabled = true;

		for (int i = 0, count = Colliders.Count; i < count; ++i)
		{
			SetColliderPosition(i);
		}

		Update();

		splitted = false;
	}

	/// <summary>
	/// Integer Random.Range excludes the upper bound, so piece 0 is never chosen.
	/// </summary>
	public void Split()
	{
		Split(Random.Range(1, Colliders.Count));
	}

	/// <summary>
	/// Vertical velocity becomes f + RopeLength minus local y; e.g. 2 + 3 - 4 = 1.
	/// </summary>
	public void SetTargetY(float f)
	{
		float d = f + RopeLength - cachedTransform.localPosition.y;
		cachedRigidbody2D.velocity = cachedRigidbody2D.velocity.SetY(d);
	}

	public void ResetVelocity()
	{
		if (cachedRigidbody2D)
		{
			cachedRigidbody2D.velocity = Vector2.zero;
		}
	}

	/// <summary>
	/// Reuses the first rope not InUse, else creates one under RopeRootsParent and pools it.
	/// </summary>
	public static Rope2D GetRope(Vector3 root)
	{
		Rope2D inUseRope = Ropes.Find(r => !r.InUse);

		if (inUseRope == null)
		{
			inUseRope = (new GameObject("Rope", new Type[] {typeof(Rope2D)})).GetComponent<Rope2D>();
			inUseRope.transform.parent = RopeRootsParent;
			Ropes.Add(inUseRope);
		}

		inUseRope.cachedTransform.position = root;
		inUseRope.gameObject.SetActive(true);
		inUseRope.InUse = true;
		return inUseRope;
	}

	/// <summary>
	/// If any entry was destroyed, the whole list is dropped, live ropes included, and a fresh one
	/// is built on next access.
	/// </summary>
	public static void ResetRopes()
	{
		bool destroy = false;
		foreach (Rope2D r in Ropes)
		{
			if (r == null)
			{
				destroy = true;
			}
			else
			{
				r.gameObject.SetActive(false);
				r.InUse = false;
			}
		}

		if (destroy)
		{
			ropes = null;
		}
	}
}
