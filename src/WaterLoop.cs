/*
 * Builds and animates a loop of water. Draw lays out 180 columns one unit apart as a four-submesh
 * mesh, plus an edge collider along the surface. FixedUpdate runs a spring simulation on the
 * column heights once something splashes. Splash, called from OnTriggerEnter2D or from outside,
 * kicks one column's speed and spawns an effect. Once the player gets more than 120 units past the
 * object, Step moves it 60 units right and rotates the height and speed arrays by a third. vertex,
 * newHeight and speed share column index i, and the mesh holds five vertices per column at i * 5
 * to i * 5 + 4.
 */
using System.Collections.Generic;
using RalroRo.Extensions;
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof (EdgeCollider2D))]
public class WaterLoop : WaterBase {

	/// <summary>
	/// Returning false keeps this water out of any despawning that checks isEligibleToDespawn.
	/// </summary>
	protected override bool isEligibleToDespawn { get { return false; } }

	/// <summary>
	/// Draw makes 2 * SplitSize = 180 columns, and Step's three blocks of StepSize rely on 3 * 60
	/// equalling those 180.
	/// </summary>
	public const int SplitSize = 90;
	public const int StepSize = 60;

	/// <summary>
	/// Stays false after a reset, so FixedUpdate skips the simulation until the first Splash.
	/// </summary>
	private bool isAwake = false;

	public LayerMask SlowingLayer;

	private float offset;

	[HideInInspector]
	public Mesh meshA;
	public Mesh meshB;
	public Mesh bufferMesh;
	private MeshFilter meshFilter;

	private bool on;

	private float[] newHeight;
	private float[] speed;
	/// <summary>
	/// Column count used by the spread pass; Draw sets it to 180 so it matches the arrays.
	/// </summary>
	private int size = 100;
	/// <summary>
	/// Depth of the lower skirt: Draw puts its bottom edge at -height * 2, for example -60 for the
	/// default 30.
	/// </summary>
	[Range(5, 30)]
	public float height = 30;

	private Vector2[] vertex;

	public List<Vector3> vertices = new List<Vector3>();

	public ParticleSystem TarEffect;
	public GameObject SplashEffect;
	public GameObject SoftSplashEffect;
	private float lastSplashTime;
	/// <summary>
	/// Counts the Steps since reset. FixedUpdate's spring loop starts at this index, so each Step
	/// leaves one more leading column out of it.
	/// </summary>
	private int splitcount;

	public override void RalroRoReset(TileMapElement element, TileMapGround ground = null) {
		base.RalroRoReset(element, ground);
		splitcount = 0;
		// A trigger collider means entering bodies raise OnTriggerEnter2D instead of being
		// blocked.
		GetComponent<Collider2D>().isTrigger = true;
		isAwake = false;
	}

	public void Clear() {
		vertices.Clear();
		// Each pass looks only at the first child and destroys it unless it has a ParticleSystem;
		// the cap of 100 passes bounds the loop.
		for (int i = 0; transform.childCount > 0 && i < 100; i++) {
			if (!transform.GetChild(0).GetComponent<ParticleSystem>()) {
				DestroyImmediate(transform.GetChild(0).gameObject);
			}
		}
	}

	public override void Activate() {
		// Draw runs first so the MeshFilter already holds the new mesh when it is read back.
		Draw();
		meshFilter = GetComponent<MeshFilter>();
		meshA = meshFilter.mesh;
		meshB = meshA;
		bufferMesh = meshA;
	}

	public override void DrawCall(bool u) {
		Draw();
	}

	public void Draw() {
		size = 2 * SplitSize;
		float arraySize = 2 * SplitSize;
		Clear();

		List<int[]> topTriangles = new List<int[]>();
		List<int[]> downTriangles = new List<int[]>();
		List<int[]> frountTriangles = new List<int[]>();
		List<int[]> backTriangles = new List<int[]>();

		List<Vector2> uvs = new List<Vector2>();
		List<Vector3> downVertices = new List<Vector3>();
		List<Vector3> frontVertices = new List<Vector3>();
		List<Vector3> frontUDVertices = new List<Vector3>();
		List<Vector3> backVertices = new List<Vector3>();
		List<Vector3> frontDownUpVertices = new List<Vector3>();
		List<Vector3> frontDownDownVertices = new List<Vector3>();
		List<Vector3> backDownUpVertices = new List<Vector3>();
		List<Vector3> backDownDownVertices = new List<Vector3>();


		upvertices.Clear();

		vertex = new Vector2[2 * SplitSize];
		newHeight = new float[2 * SplitSize];
		speed = new float[2 * SplitSize];

		for (int i = 0; i < SplitSize; i++) {
			// This simplifies to x = i, so column i sits i units from the object's origin, which
			// Splash(Vector3) relies on.
			float x = arraySize * (i/arraySize);
			vertex[i] = new Vector2(x, 0);
			// Each column gets five vertices: back (z 10), surface (z 0), bottom (y -10, z 0), top
			// front (z 3) and bottom front (y -10, z 3). They are later stored in that order at i
			// * 5 + 0 to 4.
			backVertices.Add(new Vector3(x, 0, 10));
			upvertices.Add(new Vector3(x, 0, 0));
			downVertices.Add(new Vector3(x, -10, 0));
			frontVertices.Add(new Vector3(x, 0, 3));
			frontUDVertices.Add(new Vector3(x, -10, 3));

			// Five UVs per column, in the same order, keep uvs the same length as vertices. The
			// first three tile every 30 columns and the last two every 60.
			uvs.Add(new Vector2(i/30f, .999f));
			uvs.Add(new Vector2(i/30f, .98f));
			uvs.Add(new Vector2(i/30f, .1f));
			uvs.Add(new Vector2(i/60f, .99f));
			uvs.Add(new Vector2(i/60f, .01f));
		}
		for (int i = SplitSize; i < arraySize; i++) {
			float x = arraySize * (i/arraySize);
			vertex[i] = new Vector2(x, 0);
			backVertices.Add(new Vector3(x, 0, 10));
			upvertices.Add(new Vector3(x, 0, 0));
			downVertices.Add(new Vector3(x, -10, 0));
			frontVertices.Add(new Vector3(x, 0, 3));
			frontUDVertices.Add(new Vector3(x, -10, 3));
			uvs.Add(new Vector2(i/30f, .999f));
			uvs.Add(new Vector2(i/30f, .98f));
			uvs.Add(new Vector2(i/30f, .1f));
			uvs.Add(new Vector2(i/60f, .99f));
			uvs.Add(new Vector2(i/60f, .01f));
		}

		// These extra quads have fixed corners at x 0 and 180 and take indices after the 900
		// column vertices: frontDownUp 900-903, frontDownDown 904-907, backDownUp 908-909 and
		// backDownDown 910-913.
		frontDownUpVertices.Add(new Vector3(0,-10,0));
		frontDownUpVertices.Add(new Vector3(arraySize,-10,  0));
		frontDownUpVertices.Add(new Vector3(0,-height * 2,  0));
		frontDownUpVertices.Add(new Vector3(arraySize, -height * 2, 0));

		frontDownDownVertices.Add(new Vector3(0, -10, 3));
		frontDownDownVertices.Add(new Vector3(arraySize,-10, 3));
		frontDownDownVertices.Add(new Vector3(0,-10, 0.01f));
		frontDownDownVertices.Add(new Vector3(arraySize,-10,  0.01f));

		backDownUpVertices.Add(new Vector3(0,0,  0.01f));
		backDownUpVertices.Add(new Vector3(arraySize, 0,  0.01f));

		backDownDownVertices.Add(new Vector3(0,-10,  0.01f));
		backDownDownVertices.Add(new Vector3(arraySize, -10,  0.01f));
		backDownDownVertices.Add(new Vector3(0,-height * 2,  0.01f));
		backDownDownVertices.Add(new Vector3(arraySize, -height * 2, 0.01f));

		// Fourteen UVs match the fourteen extra vertices, keeping both arrays at 914 entries as
		// Mesh requires.
		uvs.Add(new Vector2(0, .1f));
		uvs.Add(new Vector2(arraySize/30, .1f));
		uvs.Add(new Vector2(0, 0));
		uvs.Add(new Vector2(arraySize/30, 0));
		uvs.Add(new Vector2(0, .01f));
		uvs.Add(new Vector2(arraySize/60, .01f));

		uvs.Add(new Vector2(0, 0));
		uvs.Add(new Vector2(arraySize/60, 0));

		uvs.Add(new Vector2(0, .99f));
		uvs.Add(new Vector2(arraySize/120, .99f));

		uvs.Add(new Vector2(0, .01f));
		uvs.Add(new Vector2(arraySize/120, .01f));


		uvs.Add(new Vector2(0, 0));
		uvs.Add(new Vector2(arraySize/120, 0));

		// Joins each column to the next with quads of two triangles. i + 0 and i + 1 join the back
		// and surface vertices, i + 1 and i + 2 the surface and bottom, and i + 3 and i + 4 the
		// two front ones. The bound 5 * 180 - 5 = 895 stops at i = 890, giving 179 gaps for 180
		// columns.
		for (int i = 0; i < 5 * arraySize - 5; i += 5) {
			downTriangles.Add(new[] { i + 5, i + 1, i + 0 });
			downTriangles.Add(new[] { i + 5, i + 6, i + 1 });
			frountTriangles.Add(new[] { i + 6, i + 2,  i + 1 });
			frountTriangles.Add(new[] { i + 6, i + 7,  i + 2 });
			backTriangles.Add(new[] { i + 8, i + 4,  i + 3 });
			backTriangles.Add(new[] { i + 8, i + 9,  i + 4 });
		}

		// t = 900 is the first extra vertex. front gets the quad at 900-903, back the one at
		// 904-907, and top the two at 908-913.
		int t = 5 * (int)arraySize;
		frountTriangles.Add(new[] { t, t + 1, t + 2 });
		frountTriangles.Add(new[] { t + 1, t + 3, t + 2 });
		backTriangles.Add(new[] { t + 4, t + 5, t + 6 });
		backTriangles.Add(new[] { t + 5, t + 7, t + 6 });
		topTriangles.Add(new[] { t + 8, t + 9, t + 10 });
		topTriangles.Add(new[] { t + 9, t + 11, t + 10 });
		topTriangles.Add(new[] { t + 10, t + 11, t + 12 });
		topTriangles.Add(new[] { t + 11, t + 13, t + 12 });
		List<int> frontIndices = new List<int>();
		foreach (var u in frountTriangles) {
			frontIndices.Add(u[0]);
			frontIndices.Add(u[1]);
			frontIndices.Add(u[2]);
		}

		List<int> backIndices = new List<int>();
		foreach (var u in backTriangles) {
			backIndices.Add(u[0]);
			backIndices.Add(u[1]);
			backIndices.Add(u[2]);
		}

		List<int> downIndices = new List<int>();
		foreach (var u in downTriangles) {
			downIndices.Add(u[0]);
			downIndices.Add(u[1]);
			downIndices.Add(u[2]);
		}

		List<int> topIndices = new List<int>();
		foreach (var u in topTriangles) {
			topIndices.Add(u[0]);
			topIndices.Add(u[1]);
			topIndices.Add(u[2]);
		}

		// Submesh 0 is front, 1 down, 2 top and 3 back, and each is drawn with its own material
		// slot.
		meshA = new Mesh();
		meshA.subMeshCount = 4;
		GetComponent<MeshFilter>().mesh = meshA;
		// Vertices are interleaved per column in the order the triangle indices expect: back,
		// surface, bottom, front, bottom front.
		for (int i = 0; i < arraySize; i++) {
			vertices.Add(backVertices[i]);
			vertices.Add(upvertices[i]);
			vertices.Add(downVertices[i]);
			vertices.Add(frontVertices[i]);
			vertices.Add(frontUDVertices[i]);
		}

		for (int i = 0; i < frontDownUpVertices.Count; i++) {
			vertices.Add(frontDownUpVertices[i]);
		}

		for (int i = 0; i < frontDownDownVertices.Count; i++) {
			vertices.Add(frontDownDownVertices[i]);
		}

		for (int i = 0; i < backDownUpVertices.Count; i++) {
			vertices.Add(backDownUpVertices[i]);
		}

		for (int i = 0; i < backDownDownVertices.Count; i++) {
			vertices.Add(backDownDownVertices[i]);
		}

		// Vertices are set before SetTriangles because Unity rejects indices past the vertex
		// count.
		meshA.vertices = vertices.ToArray();
		meshA.SetTriangles(frontIndices.ToArray(), 0);
		meshA.SetTriangles(downIndices.ToArray(), 1);
		meshA.SetTriangles(topIndices.ToArray(), 2);
		meshA.SetTriangles(backIndices.ToArray(), 3);
		meshA.uv = uvs.ToArray();

		Vector2[] collider = new Vector2[vertex.Length];
		for(int i = 0; i < vertex.Length; i ++){
			// The collider follows the flat surface one unit below it, with one point per column,
			// and FixedUpdate never moves it.
			collider [i] = vertex [i].AddY(-1);
		}
		GetComponent<EdgeCollider2D>().points = collider;



	}

	public void Splash(int index, float direction, bool splashEffect = true) {
		// Direction is clamped to ±2 and the resulting speed to ±1; index must be 0 to 179. For
		// example, speed 0.5 with direction 3 gives 0.5 + 2 = 2.5, which is stored as 1.
		direction = Mathf.Clamp(direction, -2, 2);
		speed[index] += direction;
		speed[index] = Mathf.Clamp(speed[index], -1, 1);
		isAwake = true;
		enabled = true;
		// Effects are limited to one per 0.1 s of game time, while the speed kick above applies on
		// every call.
		if (lastSplashTime <= Time.time && splashEffect) {
			lastSplashTime = Time.time + 0.1f;
			// i * 5 + 1 is the column's surface vertex, so the effect spawns at the current wave
			// height.
			var hitPos = cachedTransform.position + bufferMesh.vertices[index * 5 + 1];
			// A positive direction (moving up) spawns SplashEffect; zero or negative spawns
			// SoftSplashEffect.
			if (direction > 0) {
				TileMapPool.InstantiateElement(SplashEffect, hitPos, Vector3.zero);
			} else {
				TileMapPool.InstantiateElement(SoftSplashEffect, hitPos, Vector3.zero);
			}
		}
	}

	public void Splash(Vector3 pos, float s, bool splashEffect = true) {
		// This works because column i sits at local x = i: pos.x 105.7 with the object at 40 gives
		// column 65. OnTriggerEnter2D clamps its own index to 0 before using the int overload.
		int indexOfVertix = (int)(pos.x - cachedTransform.position.x);
		Splash(indexOfVertix, s, splashEffect);
	}

	public void Step() {
		cachedTransform.position = cachedTransform.position.AddX(StepSize);
		var steppedHeight = new float[2 * SplitSize];

		// Rotates by 60 slots: old 0-59 move to 60-119, old 60-119 to 120-179, and old 120-179
		// wrap to 0-59. Copying into a fresh array keeps the source intact while the blocks move.
		System.Array.Copy(newHeight, 0, steppedHeight, StepSize, StepSize);
		System.Array.Copy(newHeight, StepSize, steppedHeight, 2 * StepSize, StepSize);
		System.Array.Copy(newHeight, 2 * StepSize, steppedHeight, 0, StepSize);
		newHeight = steppedHeight;

		var speedTemp = new float[2 * SplitSize];
		// speed rotates the same way, so each column keeps its height and speed together.
		System.Array.Copy(speed, 0, speedTemp, StepSize, StepSize);
		System.Array.Copy(speed, StepSize, speedTemp, 2 * StepSize, StepSize);
		System.Array.Copy(speed, 2 * StepSize, speedTemp, 0, StepSize);
		speed = speedTemp;
		splitcount++;
	}

	void FixedUpdate() {
		// Steps once the player is more than 120 units past the origin, which is two thirds of the
		// 180-unit span.
		if (MapActivator.playerPosition.x > cachedTransform.position.x + 120) {
			Step();
		}
		// The texture keeps scrolling even while the water is asleep.
		RollOffset();

		if (!isAwake) {
			return;
		}

		// Alternates which of meshA and meshB is edited on each step.
		bufferMesh = on ? meshA : meshB;
		on = !on;

		// Mesh.vertices and Mesh.uv return copies, so these arrays are edited and then written
		// back at the end.
		var materialVertices = bufferMesh.vertices;
		var uvMaterialVertices = bufferMesh.uv;
		for (int i = splitcount; i < vertex.Length; i++) {
			// Pulls each column toward y = 0 with stiffness 0.1 and damping 0.01, scaled by
			// Time.timeScale. For example, a column at y 2 with speed 0 gains speed -0.2, and its
			// height drops by 0.2.
			float k = 0.1f;
			var yDistank = k * -vertex[i].y;
			speed[i] += (yDistank - speed[i] * 0.01f) * Time.timeScale;
			newHeight[i] += speed[i];
		}
		float[] leftDeltas = new float[size];
		float[] rightDeltas = new float[size];
		// Each column pushes its neighbours by 0.3 times their height difference. This loop never
		// changes heights, so update order does not skew the deltas. For example, heights 1 and 0
		// give a delta of 0.3, added to the lower neighbour's speed here and to its height below.
		const float spread = 0.3f;
		for(int i = 0; i < size; ++i) {
			if(i > 0) {
				leftDeltas[i] = spread * (newHeight[i] - newHeight[i-1]);
				speed[i-1] +=leftDeltas[i] * Time.timeScale;
			}
			if(i < size - 1) {
				rightDeltas[i] = spread * (newHeight[i] - newHeight[i + 1]);
				speed[i + 1] += rightDeltas[i] * Time.timeScale;
			}
		}

		// The second pass adds the deltas to neighbour heights, then writes each height to the
		// surface vertex and to the top front vertex, which sits 0.1 below at z 3.
		for(int i = 0; i < vertex.Length; ++i) {
			if(i > 0) {
				newHeight[i-1] += leftDeltas[i];
			}
			if(i < size - 1) {
				newHeight[i + 1] += rightDeltas[i];
			}
			Vector3 nextVertex = vertex[i].SetY(newHeight[i]);
			vertex[i] = nextVertex;
			upvertices[i] = nextVertex;
			materialVertices[i * 5 + 1] = nextVertex;
			materialVertices[i * 5 + 3] = nextVertex.SetZ(3).AddY(-0.1f);
			// The front UV's v value follows the wave as 1 + y / 10, so y -0.5 gives 0.95.
			uvMaterialVertices[i * 5 + 3] = uvMaterialVertices[i * 5 + 3].SetY(1 + nextVertex.y / 10);
		}
		bufferMesh.vertices = materialVertices;
		bufferMesh.uv = uvMaterialVertices;
		// sharedMesh assigns the edited mesh without making a per-renderer copy.
		meshFilter.sharedMesh = bufferMesh;
	}

	Material m_cachedMaterial;
	/// <summary>
	/// Renderer.material makes a per-renderer copy on first access, so caching it means that copy
	/// is made only once.
	/// </summary>
	Material cachedMaterial {
		get {
			if (m_cachedMaterial == null) {
				m_cachedMaterial = GetComponent<Renderer>().material;
			}
			return m_cachedMaterial;
		}
	}
	void RollOffset() {
		// Scrolls the main texture 0.1 UV units per second of game time, applying the current
		// offset before it grows.
		cachedMaterial.SetTextureOffset("_MainTex", new Vector2(offset, 0f));
		offset += Time.deltaTime * 0.1f;
	}

	void OnTriggerEnter2D(Collider2D col) {
		// Bodies with WaterFollowMovementController get no splash and no IWaterEnter call.
		if (col.GetComponent<WaterFollowMovementController>()) {
			return;
		}
		// Picks the column under the entering body, clamped so bodies left of the origin hit
		// column 0.
		int index = Mathf.Max(0, (int)(col.transform.position.x - cachedTransform.position.x));
		// Vertical velocity sets the splash strength: falling bodies (negative y) give a soft
		// splash, rising ones a full splash.
		Splash(index, col.attachedRigidbody.velocity.y);
		// The search covers the body and its parents, so a child collider still reaches the
		// handler on its root.
		IWaterEnter f = col.GetComponentInParent(typeof(IWaterEnter)) as IWaterEnter;
		if (f != null) {
			f.OnWaterEnter(col, this, index);
		}
	}
}
