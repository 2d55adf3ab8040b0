/*
 * Builds a sagging bridge strip: a row of hinged 2D physics bodies and a quad-strip mesh whose
 * vertices are moved every physics step to follow those bodies. Activate and DrawCall both rebuild
 * the body chain through Clear and CreateColliders, one body per mesh column. FixedUpdate then
 * copies each body's local position into the vertex pair of the same column. Visibility callbacks
 * switch the bodies and the component on and off together.
 */
using UnityEngine;
using RalroRo.Helpers;
using System.Collections.Generic;
using System.Linq;
using RalroRo.Extensions;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class BridgeGround2D : GroundBase
{
	public float HeightScale = 1;
	/// <summary>
	/// Static and shared by every bridge; the deck thickness is height * HeightScale * Scale, e.g.
	/// 2 * Scale with the defaults, used both for the bottom vertex row and by FixedUpdate to lift
	/// the top row above each body.
	/// </summary>
	public new static int height = 2;
	public float ColliderOffset = -0.75f;
	public float YOffset;
	[HideInInspector]
	public List<Vector3> upvertices = new List<Vector3>();
	[HideInInspector]
	public List<Vector3> downvertices = new List<Vector3>();
	[HideInInspector]
	public List<Vector3> vertices = new List<Vector3>();
	public List<Transform> Colliders = new List<Transform>();
	public bool UpdateNodes;

	public MeshFilter[] meshes;
	/// <summary>
	/// Activate and DrawCall assign the same mesh to both, so FixedUpdate's alternation between
	/// them writes into that one mesh.
	/// </summary>
	private Mesh meshA, meshB;
	private Mesh bufferMesh;
	bool on;

	public const int widthscale = 15;
	/// <summary>
	/// A bridge has size * Width + presize + presize + 1 columns, e.g. 13 for Width 1, with presize
	/// end columns on each side textured separately.
	/// </summary>
	public const int size = 8;//width
	public const int presize = 2;

	List<ParticleSystem> particleSystems;
	public List<ParticleSystem> ParticleSystems
	{
		get
		{
			// Looked up on first access and cached, so particle systems added afterwards are not
			// included.
			if(particleSystems == null)
				particleSystems = GetComponentsInChildren<ParticleSystem>().ToList();
			return particleSystems;
		}
	}

	void Start()
	{
		// Emission scales with bridge width, e.g. Width 2 doubles both values; this runs once per
		// Start.
		ParticleSystems.ForEach(ps =>
		{
			ps.maxParticles *= Width;
			ps.emissionRate *= Width;
		});
	}

	public void Clear()
	{
		upvertices.Clear();
		downvertices.Clear();
		vertices.Clear();

		// Destroys each body immediately, which also works in edit mode, and skips entries whose
		// object is already gone, so CreateColliders can append from index 0 again.
		while(Colliders.Count > 0) {
			if(Colliders[0] != null)
				DestroyImmediate(Colliders[0].gameObject);

			Colliders.RemoveAt(0);
		}

		Colliders.Clear();
	}

	public override void Activate()
	{
		// With no path nodes, one node is created and its local x set to the object's world x.
		if(PathNodes.Length <= 0) {
			SetNodeCount(1);
			Vector3Extension.SetXLocal(ref PathNodes[0], gameObject.transform.position.x);
		}

		Mesh[] meshes = CreateMeshesFromBase();
		for(int i = 0, length = this.meshes.Length; i < length; i++) {
			meshA = meshes[i];
			meshB = meshA;
			this.meshes[i].sharedMesh = meshA;
			this.meshes[i].sharedMesh.RecalculateBounds();
			this.meshes[i].sharedMesh.UploadMeshData(false);
		}

		// Clear empties Colliders, so each CreateColliders call below appends at index i, which
		// the Sleep lookup relies on.
		Clear();

		// Same column count as DrawCall, e.g. Width 1 gives 8 + 2 + 2 + 1 = 13 bodies.
		int length2 = (size * Width) + presize + presize + 1;
		for(int i = 0; i < length2; i++) {
			CreateColliders(i, 0, length2);
			Colliders[i].GetComponent<Rigidbody2D>().Sleep();
		}
		// The first and last bodies become kinematic, so the hinged chain hangs between them.
		Colliders[0].GetComponent<Rigidbody2D>().isKinematic = true;
		Colliders.Last().GetComponent<Rigidbody2D>().isKinematic = true;

		// Stays disabled, so FixedUpdate does not move the mesh until RalroRoOnBecameVisible
		// enables the component.
		this.enabled = false;
	}

	public void Draw(bool updatemap = true, int updateYFrom = 0)
	{
		DrawCall(updatemap);
	}

	public override void DrawCall(bool updatemap)
	{
		// Clear destroys the old bodies, so every redraw rebuilds the whole chain.
		Clear();

		List<Vector3> triangles = new List<Vector3>();
		List<Vector3> uptriangles = new List<Vector3>();
		List<Vector3> downtriangles = new List<Vector3>();
		List<Vector2> uvCoards = new List<Vector2>();

		int length = (size * Width) + presize + presize + 1;
		float position = 0;

		for(int i = 0; i < length; i++) {
			float multipliedHeight = 0;
			// Column i sits at x = i * Scale; the top row is at YOffset and the bottom row one
			// deck thickness below it, on a different z plane.
			upvertices.Add(new Vector3(i * Scale, 0 + multipliedHeight + YOffset, -0.5f));
			downvertices.Add(new Vector3(i * Scale, -height * HeightScale * Scale + multipliedHeight + YOffset, -1f));

			CreateColliders(i, multipliedHeight, length);

			// U moves forward by 0.5 over the left end columns, by 0.25 across the deck and back
			// by 0.5 over the right end: for 13 columns U is 0, 0.5, then 1.0 to 2.75 in quarter
			// steps, then 3.0, 2.5, 2.0.
			if(i < presize) {//The left
				uvCoards.Add(new Vector2(position, 1));
				uvCoards.Add(new Vector2(position, 0));
				position += 0.5f;
			}
			else if(i >= length - presize - 1) {//The right
				uvCoards.Add(new Vector2(position, 1));
				uvCoards.Add(new Vector2(position, 0));
				position -= 0.5f;
			}
			else {
				uvCoards.Add(new Vector2(position, 1));
				uvCoards.Add(new Vector2(position, 0));
				position += 0.25f;
			}
		}

		// Vertices alternate top and bottom, so quad k between columns k and k+1 uses indices 2k
		// to 2k+3; these loops split the quads into left end, deck and right end, e.g. quads 0–1,
		// 2–9 and 10–11 for 13 columns.
		for(int i = 0; i < presize * 2; i += 2) {
			downtriangles.Add(new Vector3(i + 2, i + 1, i));
			downtriangles.Add(new Vector3(i + 3, i + 1, i + 2));
		}

		for(int i = presize * 2; i < (2 * length) - (2 * presize) - 2; i += 2) {
			uptriangles.Add(new Vector3(i + 2, i + 1, i));
			uptriangles.Add(new Vector3(i + 3, i + 1, i + 2));
		}

		for(int i = (2 * length) - (2 * presize) - 2; i < 2 * length - 2; i += 2) {
			triangles.Add(new Vector3(i + 2, i + 1, i));
			triangles.Add(new Vector3(i + 3, i + 1, i + 2));
		}

		List<int> bridgeTriangles = new List<int>();
		foreach(Vector3 v in uptriangles) {
			bridgeTriangles.Add((int)v.x);
			bridgeTriangles.Add((int)v.y);
			bridgeTriangles.Add((int)v.z);
		}

		List<int> bridgeTriangles2 = new List<int>();
		foreach(Vector3 v in triangles) {
			bridgeTriangles2.Add((int)v.x);
			bridgeTriangles2.Add((int)v.y);
			bridgeTriangles2.Add((int)v.z);
		}

		List<int> underBridgeTriangle = new List<int>();
		foreach(Vector3 v in downtriangles) {
			underBridgeTriangle.Add((int)v.x);
			underBridgeTriangle.Add((int)v.y);
			underBridgeTriangle.Add((int)v.z);
		}

		// Each filter gets a new mesh; submesh 0 holds the end quads and submesh 1 the deck, so
		// each part takes its own material slot.
		Mesh[] mes = new Mesh[meshes.Length];
		for(int j = 0, innerlength = meshes.Length; j < innerlength; j++) {
			mes[j] = new Mesh();
			meshes[j].sharedMesh = mes[j];
			mes[j].subMeshCount = 2;

			// The vertex list is cleared for each mesh, so every MeshFilter gets one set of vertices.
			vertices.Clear();
			for(int i = 0; i < length; i++) {
				vertices.Add(upvertices[i]);
				vertices.Add(downvertices[i]);
			}

			mes[j].vertices = vertices.ToArray();
			// The left end quads are appended only on the first pass; the list keeps them, so
			// later meshes reuse the combined indices.
			if(j == 0)
				bridgeTriangles2.AddRange(underBridgeTriangle);
			mes[j].SetTriangles(bridgeTriangles2.ToArray(), 0);
			mes[j].SetTriangles(bridgeTriangles.ToArray(), 1);
			mes[j].uv = uvCoards.ToArray();

			mes[j].RecalculateNormals();
			mes[j].RecalculateBounds();
			mes[j].Optimize();
		}

		meshA = mes[0];
		meshB = mes[0];

		SaveMeshData(mes);

		if(updatemap) {
			UpdateMap();
		}

		// Called directly so the new mesh takes the bodies' current positions at once instead of
		// at the next physics step.
		FixedUpdate();
	}

	/// <summary>
	/// Creates body i and places it on the sagging curve. Colliders must hold exactly i entries on
	/// entry, because index i is read back after the add.
	/// </summary>
	private void CreateColliders(int i, float yPos, int length)
	{
		GameObject col = new GameObject("Collider" + i, typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(HingeJoint2D));
		col.layer = Layers.PLATFORM_LAYER;
		col.GetComponent<BoxCollider2D>().size = new Vector2(Scale * 1.2f, Scale * 0.3f);
		col.GetComponent<BoxCollider2D>().offset = new Vector2(0, Scale * 0.3f);
		col.transform.parent = transform;

		float deltaXOrigin = Mathf.Abs((float)i / (float)length - 0.5f);
		// The curve's height at the first column (x share 0): cos(0.5) * length.
		float originYPos = Mathf.Cos(Mathf.Abs(0f / length - 0.5f)) * length;

		float mulH = (float)i / (float)length * EndHeight;
		float deltaXRounded = Mathf.Cos(deltaXOrigin);
		// The cosine of the distance from mid-span is 1 at the middle and cos(0.5) ≈ 0.878 at the
		// first column. The middle therefore sits about 0.12 * length lower, e.g. 1.6 units for 13
		// columns, while mulH raises columns linearly toward EndHeight.
		float linePos = -height * HeightScale * Scale + yPos + YOffset - (deltaXRounded * length) + originYPos + mulH; ;
		Vector3 jointPos = new Vector3(i * Scale, linePos, 0f);
		col.transform.localPosition = jointPos;
		Colliders.Add(col.transform);
		// High linear and angular drag damp the chain's motion.
		col.GetComponent<Rigidbody2D>().drag = 10;
		col.GetComponent<Rigidbody2D>().angularDrag = 10;

		float width = Scale / 2;
		// Each hinge joins this body's left edge (-Scale/2) to the previous body's right edge
		// (+Scale/2); the first body gets no connected body.
		if(Colliders.Count > 1) {
			Colliders[i].GetComponent<HingeJoint2D>().connectedBody = Colliders[i - 1].GetComponent<Rigidbody2D>();
		}
		Colliders[i].GetComponent<HingeJoint2D>().anchor = new Vector2(-width, 0);
		Colliders[i].GetComponent<HingeJoint2D>().connectedAnchor = new Vector2(width, 0);
	}

	public void FixedUpdate()
	{
		bufferMesh = on ? meshA : meshB;
		on = !on;

		// Vertex pair 2i/2i+1 follows body i, with the bottom vertex at the body and the top one a
		// deck thickness above. The mesh needs at least two vertices per body.
		Vector3[] localVertices = bufferMesh.vertices;

		int index = 0;
		for(int i = 0, length = Colliders.Count; i < length; i++) {
			float yScale = height * HeightScale * Scale;
			Vector3 currentPosition = Colliders[i].localPosition;
			localVertices[index] = currentPosition.AddY(yScale);
			localVertices[index + 1] = currentPosition;
			index += 2;
		}

		bufferMesh.vertices = localVertices;

		// Only the first filter receives the moved vertices.
		meshes[0].sharedMesh = bufferMesh;
	}

	/// <summary>
	/// Asks a TileMap on the parent to recalculate; without a parent or TileMap nothing happens.
	/// </summary>
	private void UpdateMap()
	{
		Transform a = gameObject.transform.parent;
		if(a == null)
			return;
		TileMap b = a.GetComponent<TileMap>();
		if(b == null)
			return;
		b.Recalculate();
	}

	public override void RalroRoReset(TileMapElement element, TileMapGround ground = null)
	{
		base.RalroRoReset(element, ground);
		// Reset hides the bodies and disables the component, the same as the invisible state.
		for(int i = 0, length = Colliders.Count; i < length; i++) {
			Colliders[i].gameObject.SetActive(false);
		}
		this.enabled = false;
	}

	public override void RalroRoOnBecameVisible()
	{
		base.RalroRoOnBecameVisible();
		// Enabling the component resumes FixedUpdate's vertex tracking along with the bodies.
		for(int i = 0, length = Colliders.Count; i < length; i++) {
			Colliders[i].gameObject.SetActive(true);
		}
		this.enabled = true;
	}

	public override void RalroRoOnBecameInvisible()
	{
		base.RalroRoOnBecameInvisible();
		for(int i = 0, length = Colliders.Count; i < length; i++) {
			Colliders[i].gameObject.SetActive(false);
		}

		this.enabled = false;
	}
}
