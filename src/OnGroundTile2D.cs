/*
 * Builds a 2D ground strip and emits particles along its top edge. DrawCall casts a ray at each
 * column to find the ground, turns the hits into top and bottom vertex rows with UVs and three
 * triangle ranges, and gives every entry of Meshes its own mesh with the same data. It then takes
 * BasePoints from the top row for the edge collider and can ask the parent TileMap to recalculate.
 * Activate instead fills Meshes from CreateMeshesFromBase and keeps no CPU copy of the data.
 * Between becoming visible and invisible, a timer emits particles along points cached from
 * BasePoints, so BasePoints must be set before the first emission.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(EdgeCollider2D))]
[RequireComponent(typeof(MeshFilter))]
public class OnGroundTile2D : GroundBase {

	/** Particle time in seconds*/
	private const float ParticleEmissionTime = 2;

	public const int widthscale = 15;
	/// <summary>
	/// Scales the static height, together with Scale, to set how far the bottom row sits below the
	/// top row.
	/// </summary>
	public float HeightScale = 1;
	public const int size = 4;
	/// <summary>
	/// Number of end-cap columns at each end of the strip; the triangle ranges in DrawCall and the
	/// result of MiddlePoint depend on it.
	/// </summary>
	public const int presize = 2;
	/// <summary>
	/// Moves collider points vertically away from the top vertex row; the negative default puts the
	/// collider below the drawn surface.
	/// </summary>
	public float ColliderOffset = -0.75f;
	public float YOffset;

	public bool UpdateNodes;
	public MeshFilter[] Meshes;

	protected bool colliderEnabled = true;

	[HideInInspector] public List<Vector3> upvertices = new List<Vector3>();
	[HideInInspector] public List<Vector3> downvertices = new List<Vector3>();
	[HideInInspector] public List<Vector3> vertices = new List<Vector3>();
	[HideInInspector] private List<ParticleSystem> particleSystems;

	//initiate emission points
	private Vector3[][] emitPoints;

	public  OnGroundTile2D()
	{
	}
	/// <summary>
	/// Static, so every tile shares it; a change takes effect at each tile's next DrawCall.
	/// </summary>
	public static int height = 2;

	public List<ParticleSystem> ParticleSystems {
		get {
			if (particleSystems == null) {
				// Collected once and includes systems on this object itself; systems added later
				// are not picked up.
				particleSystems = GetComponentsInChildren<ParticleSystem>().ToList ();
			} 
			return particleSystems;
		}
	}

	private void Start(){
		colliderEnabled = ColliderEnabled;
	}

	public Vector3[][] EmitPoints{
		get{
			if (emitPoints == null) {
				emitPoints = new Vector3[ParticleSystems.Count][];
				for (int i=0, j=emitPoints.Length; i<j; i++) {
					ParticleSystem particles = ParticleSystems [i];
					Vector3 globalpos = particles.transform.position;
					Vector3 localpos = particles.transform.localPosition;
					// Holds one point per BasePoints entry for each particle system, so BasePoints
					// must already be set when this first runs.
					emitPoints [i] = new Vector3[BasePoints.Length];
					for (int m = 0; m < emitPoints[i].Length; m++) {
						// Points are cached once per particle system, using the transform at first
						// access; RalroRoReset clears them so they rebuild.
						emitPoints[i][m] = cachedTransform.position.Add(BasePoints[m].Mul(transform.localScale.ToVector2()));
						emitPoints[i][m].z = globalpos.z;
						emitPoints[i][m].y += localpos.y;
					}	
				}
			}
			return emitPoints;
		}
	}


	public override void RalroRoReset(TileMapElement element, TileMapGround ground=null)
	{
		base.RalroRoReset (element, ground);
		emitPoints = null;
		CancelInvoke ("EmitParticles");
	}

	public override void RalroRoOnBecameVisible()
	{
		base.RalroRoOnBecameVisible ();
		for (int i=0, j=ParticleSystems.Count;i<j;i++) {
			ParticleSystems [i].Clear(true);
		}
		// The first emission comes after YTreshold seconds, and the rate spreads
		// ParticleEmissionTime across the points; with 16 base points, one emission every 0.125 s.
		InvokeRepeating("EmitParticles", YTreshold, ParticleEmissionTime/BasePoints.Length);
	}

	public override void RalroRoOnBecameInvisible()
	{
		base.RalroRoOnBecameInvisible ();
		CancelInvoke ("EmitParticles");
	}

	public virtual void EmitParticles()
	{
		for (int i=0, j=EmitPoints.Length; i<j; i++) {
			ParticleSystem particles = ParticleSystems [i];
			// Random.Range with ints excludes the max, so the index is at most Length-2 and a next
			// point exists; with a single point Range(0,0) gives 0 and the check below skips
			// emission.
			var randomIndex = Random.Range(0, EmitPoints[i].Length-1);
			if (randomIndex + 1 < EmitPoints[i].Length) {
				// Emits at a random spot on the segment between two neighbouring points, moving
				// straight up at the system's start speed.
				particles.Emit (Vector3.Lerp(EmitPoints[i][randomIndex], EmitPoints[i][randomIndex+1], Random.value),
					new Vector3 (0, particles.startSpeed, 0), particles.startSize, particles.startLifetime, particles.startColor);
			} 
		}
	}

	public void Clear()
	{
		upvertices.Clear ();
		downvertices.Clear ();
		vertices.Clear ();
	}

	public override float MiddlePoint ()
	{
		// Width*size is even, so the division is exact; with Width 3 this is 12/2+2 = 8.
		return (Width * size)/2 + presize;
	}

	public override void Activate ()
	{
		// Makes sure there is at least one path node, placed at this object's x position.
		if (PathNodes.Length <= 0) {
			SetNodeCount (1);
			Vector3Extension.SetXLocal (ref PathNodes [0], gameObject.transform.position.x);
		}
		Mesh[] meshes = CreateMeshesFromBase();
		for (int i = 0; i < Meshes.Length; i++) {
			Meshes [i].sharedMesh = meshes [i];
			// UploadMeshData(true) frees the CPU-side copy, so scripts can no longer read these
			// meshes.
			Meshes [i].sharedMesh.UploadMeshData (true);
		}
		GenerateCollider (BasePoints);
	}
	

	public void Draw (bool updatemap = true, int updateYFrom = 0)
	{
		DrawCall (updatemap);
	}

	public override void DrawCall (bool updatemap)
	{
		Clear ();
		var trianglesCache = new List<Vector3> ();
		var trianglesMiddle = new List<Vector3> ();
		var trianglesBackground = new List<Vector3> ();
		var uvs = new List<Vector2> ();
		// One column per quarter width unit plus the two end caps and a closing column; with Width
		// 3 this gives 17 columns.
		int vertCount = 4 * Width + presize + presize + 1;
		float uvxCache = 1.00f;
		float uvxShift = 0f;
		Vector3 normalPos= transform.position;
		for (int i=0; i<vertCount; i++) 
		{
			var rayResult = new Raycast2DHelper.Raycast2DInfo ();
			rayResult = Raycast2DHelper.RaycastClosest (normalPos.Add(i * Scale, 0), -Vector2.up, Vector2.up, 1000, Layers.GROUND_LAYERMASK);
			float hitHeight = 0;
			if (rayResult.DidHit) {
				// With a hit, the height is relative to this object plus one; with no hit, the
				// world y of the object is used instead.
				hitHeight = rayResult.Hit.point.y - transform.position.y+1;
			} else {
				hitHeight = normalPos.y;
			}
			upvertices.Add (new Vector3 (i * Scale,0+hitHeight+YOffset, -0.5f));
			downvertices.Add (new Vector3 (i*Scale, -height*HeightScale*Scale+hitHeight+YOffset, -1.0f));


			// Adds a second pair at the first tail column so the body can end and the cap can
			// begin at the same position with different UVs; this is why there are vertCount+1
			// pairs.
			if (i == vertCount-presize-1){
				upvertices.Add (new Vector3 (i*Scale, 0+hitHeight+YOffset, -0.5f));
				downvertices.Add (new Vector3 (i * Scale, -height*HeightScale*Scale+hitHeight+YOffset, -1.0f));
				uvs.Add (new Vector2(uvxCache, 1f));
				uvs.Add (new Vector2(uvxCache, 0f));
				uvxCache += 0.25f;

			}
			// Head U runs 0, 0.5 and tail U runs 1, 0.5, 0, while body columns step by 0.25 from
			// 1.0.
			if (i < size/2) {
				uvs.Add (new Vector2(uvxShift, 1f));
				uvs.Add (new Vector2(uvxShift, 0f));
				uvxShift += 0.5f;
			} else if (i >= vertCount-presize-1) {
				uvs.Add (new Vector2(uvxShift, 1f));
				uvs.Add (new Vector2(uvxShift, 0f));
				uvxShift -= 0.5f;
			} else {
				uvs.Add (new Vector2(uvxCache, 1f));
				uvs.Add (new Vector2(uvxCache, 0f));
				uvxCache += 0.25f;

			}
		}
		// Each step of 2 makes one quad of two triangles between pair i/2 and pair i/2+1.
		for (int i = 0; i < presize*2; i+=2) {
			trianglesMiddle.Add (new Vector3 (i + 2, i + 1, i));
			trianglesMiddle.Add (new Vector3 (i + 3, i + 1, i + 2));
		}
		// Body quads; with Width 3, i runs from 4 to 26.
		for (int i = presize*2; i < (vertCount*2)-(presize+size); i+=2) {
			trianglesCache.Add (new Vector3 (i + 2, i + 1, i));
			trianglesCache.Add (new Vector3 (i + 3, i + 1, i + 2));
		}
		// Tail quads; with Width 3, i is 28, 30, 32, and the last quad reaches index 35, the final
		// one of 36 vertices.
		for (int i = 2*vertCount-presize-size; i < 2*vertCount-1; i+=2) {
			trianglesBackground.Add (new Vector3 (i + 2, i + 1, i));
			trianglesBackground.Add (new Vector3 (i + 3, i + 1, i + 2));
		}
		List<int> outertriangles = new List<int> ();
		foreach(Vector3 vert in trianglesCache) {
			outertriangles.Add ((int)vert.x);
			outertriangles.Add ((int)vert.y);
			outertriangles.Add ((int)vert.z);
		}
		List<int> middletriangles = new List<int> ();
		foreach(Vector3 vert in trianglesMiddle) {
			middletriangles.Add ((int)vert.x);
			middletriangles.Add ((int)vert.y);
			middletriangles.Add ((int)vert.z);
		}
		List<int> backgroundtriangles = new List<int> ();
		foreach(Vector3 vert in trianglesBackground) {
			backgroundtriangles.Add ((int)vert.x);
			backgroundtriangles.Add ((int)vert.y);
			backgroundtriangles.Add ((int)vert.z);
		}
		Mesh[] meshes = new Mesh[Meshes.Length];
		for (int i = 0; i < Meshes.Length; i++) {
			meshes [i] = new Mesh ();
			Meshes [i].sharedMesh = meshes [i];
			meshes [i].subMeshCount = 2;
			// vertices is rebuilt per mesh, so each mesh in Meshes gets the pairs once.
			vertices.Clear ();
			for (int j = 0; j < vertCount + 1; j++)
				vertices.Add (new Vector3[] { upvertices [j], downvertices [j] });
			meshes [i].vertices = vertices.ToArray ();
			// Head triangles are combined with the tail triangles in a per-mesh list.
			var submeshTriangles = new List<int> (backgroundtriangles);
			submeshTriangles.AddRange (middletriangles);
			meshes [i].SetTriangles (submeshTriangles.ToArray(), 0);
			meshes [i].SetTriangles (outertriangles.ToArray(), 1);
			meshes [i].uv = uvs.ToArray ();
			meshes [i].RecalculateNormals ();
			meshes [i].RecalculateBounds ();
			meshes [i].Optimize ();
		}
		SaveMeshData (meshes);
		var nodepoints = new List<Vector2>();
		// Gives upvertices.Count-2 collider points.
		for(int i = 1; i < upvertices.Count-1;i++)
		{ //removes first and last in list because colldiers are drawn weirdly. first and last need to be re-added in editor
			nodepoints.Add((Vector2)upvertices[i].AddY(ColliderOffset));
		}
		BasePoints = nodepoints.ToArray();
		GenerateCollider (BasePoints);
		// Passing false skips the TileMap recalculation.
		if (updatemap) {
			UpdateMap();
		}

	}

	protected void UpdateMap ()
	{
		Transform parent = gameObject.transform.parent;
		// Returns without doing anything when there is no parent or the parent has no TileMap.
		if (parent == null) {
			return;
		}

		TileMap map = parent.GetComponent<TileMap> ();
		if (map == null) {
			return;
		}
		map.Recalculate ();
	}

}
