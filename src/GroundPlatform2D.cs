/*
 * Turns a smooth path into a 2D ground platform. DrawCall samples the path in even steps and skips
 * samples where the slope barely changes. From each kept sample it stacks vertices for a grass
 * strip, a body strip and a mask strip, which fill three meshes on the Meshes filters. It then
 * saves those meshes, takes the grass top line as BasePoints and builds a closed PolygonCollider2D
 * band from it. Activate finishes the work by setting vertex alpha and uploading the meshes.
 * Static members collect light transforms shared by all platforms and push them to shaders once
 * per frame while any platform is enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(PolygonCollider2D))]
public class GroundPlatform2D : GroundBase
{
	/// <summary>
	/// This is the number of samples per unit of Width. DrawCall takes size * Width + 2 * presize +
	/// 1 samples in total.
	/// </summary>
	public const int size = 24;
	/// <summary>
	/// The grass strip runs from y down to y - 6. The body starts at y - 6 + 4 = y - 2, so the two
	/// overlap by GrassOverlap.
	/// </summary>
	public const float PlatformHeight = 6f;
	public const float GrassOverlap = 4f;
	/// <summary>
	/// This many samples at each end form caps. Cap samples are never skipped, get their own UV
	/// rules and go into their own submesh.
	/// </summary>
	public const int presize = 6;
	private float offset;
	/// <summary>
	/// DrawCall returns at once unless this is set.
	/// </summary>
	public bool UpdateNodes;

	/// <summary>
	/// New path nodes are spaced scale / 2 apart, and scale also sets how deep the body rows go.
	/// </summary>
	public const float scale = 20;
	/// <summary>
	/// This is static and shared by every platform. With 2, the body's bottom row sits 40 + 6 units
	/// below the path.
	/// </summary>
	public static int height = 2;

	[HideInInspector]
	public Vector3[] vertex = new Vector3[size];

	[HideInInspector]
	public List<Vector3> grassupvertices = new List<Vector3> ();
	[HideInInspector]
	public List<Vector3> grassmiddlevertices = new List<Vector3> ();
	[HideInInspector]
	public List<Vector3> grassdownvertices = new List<Vector3> ();

	[HideInInspector]
	public List<Vector3> upvertices = new List<Vector3> ();
	[HideInInspector]
	public List<Vector3> downvertices = new List<Vector3> ();
	[HideInInspector]
	public List<Vector3> midvertices = new List<Vector3> ();
	[HideInInspector]
	public List<Vector3> vertices = new List<Vector3> ();

	[HideInInspector]
	public List<Vector3> maskupvertices = new List<Vector3>();
	[HideInInspector]
	public List<Vector3> maskdownvertices = new List<Vector3>();

	public MeshFilter[] Meshes;

	/// <summary>
	/// This is the path parameter step between consecutive samples. DrawCall computes it from the
	/// node count.
	/// </summary>
	private float distPercentage;

	public int WidthScale = 10;

	/// <summary>
	/// The middle grass row sits this far below the path, and GenerateCollider offsets both
	/// collider edges from it.
	/// </summary>
	private float ColliderOffset = -0.9f;

	public void Clear ()
	{
		upvertices.Clear ();
		grassupvertices.Clear ();
		grassmiddlevertices.Clear ();
		grassdownvertices.Clear ();
		downvertices.Clear ();
		midvertices.Clear ();
		vertices.Clear ();
		
		maskupvertices.Clear();
		maskdownvertices.Clear();

		vertex = new Vector3[size];
	}
	
	/// <summary>
	/// Filters are filled by index from CreateMeshesFromBase, so that array needs at least
	/// Meshes.Length entries.
	/// </summary>
	public override void Activate ()
	{
		Mesh[] meshes = CreateMeshesFromBase ();
		for (int i = 0; i < Meshes.Length; i++) {
			Meshes[i].sharedMesh = meshes[i];
		}

		// In the column layout DrawCall writes (grass top, middle, bottom per sample), every third
		// vertex is a top row. Only those get alpha 1; the other alpha and all RGB stay 0.
		Color[] cs = new Color[meshes[0].vertexCount];
		for (int i = 0; i < cs.Length; i++) {
			cs[i].a = 0f;
		}
		for (int i = 0; i < cs.Length; i += 3) {
			cs[i].a = 1f;
		}
		Meshes[0].sharedMesh.colors = cs;
		// UploadMeshData(true) drops the CPU copy, making the meshes unreadable afterwards. The
		// colors therefore have to be set before this loop.
		for (int i = 0; i < Meshes.Length; i++) {
			Meshes[i].sharedMesh.UploadMeshData(true);
		}

		GenerateCollider (BasePoints);
	}
	
	public void Draw (bool updatemap = true)
	{
	    DrawCall(updatemap);
    }

    /// <summary>
    /// Needs at least three Meshes filters (grass, body, mask) and a PathNodes array that iTween
    /// can sample.
    /// </summary>
    public override void DrawCall(bool updatemap)
	{
		if (!UpdateNodes) {
			return;
		}
		Clear ();
		List<int[]> upwardsFaces = new List<int[]> ();
		List<int[]> downwardsFaces = new List<int[]> ();
		List<int[]> downUpwardsFaces = new List<int[]> ();
		List<int[]> downDownwardsFaces = new List<int[]> ();
		List<int[]> downMidwardsFaces = new List<int[]> ();

		List<int[]> maskMidwardsFaces = new List<int[]>();

		List<int[]> grassupwardsFaces = new List<int[]> ();
		List<int[]> grassdownwardsFaces = new List<int[]> ();
		List<int[]> grassMidwardsFaces = new List<int[]> ();
		
		List<Vector2> upwardsUvs = new List<Vector2>();
		List<Vector2> downwardsUvs = new List<Vector2>();
		List<Vector2> columnUV = new List<Vector2>();
		
		// For example, Width 1 gives 24 + 6 + 6 + 1 = 37 samples.
		int VERTICESSIZE = size * Width + presize + presize + 1;
		
		vertex = new Vector3[VERTICESSIZE];
		
		GetComponent<PolygonCollider2D> ().enabled = false;
		Vector3[] LocalNodes = new Vector3[PathNodes.Length];
		if (UpdateNodes) {
			int OldNodeCount = PathNodes.Length;
			// The node count is always Width * 2 + 3, which is five nodes for Width 1.
			SetNodeCount (Width * 2 + 3); 
			LocalNodes = new Vector3[PathNodes.Length];
			for (int i=0; i < Width*2+3; i++) {
				// Only nodes past the old count are placed. Each goes scale / 2 = 10 units right
				// of the previous node, or at x 5 if it is first, and takes the last old node's y
				// (or 0).
				if (OldNodeCount <= i)
					Vector3Extension.SetLocal (ref PathNodes [i], i > 0 ? scale / 2 + PathNodes [i - 1].x : scale / 4, OldNodeCount > 0 ? PathNodes [OldNodeCount - 1].y : 0);
				// LocalNodes holds world positions, so the x computed below subtracts
				// transform.position.x to get back to local space.
				LocalNodes [i] = PathNodes [i] + transform.position;
				
			}
		}

		float upx = 0;
		float downx = 0;
		
		// With five nodes this is 1/48, so each span between two nodes covers presize * 2 = 12
		// samples.
		distPercentage = 1f / (float)((presize * 2) * (LocalNodes.Length - 1));
		
		// pathPos starts at five steps and grows before its first use, so sample i reads the path
		// at (i + 6) / 48. That is 0.125 for i = 0 and 0.875 for i = 36, half a span in from each
		// end.
		float pathPos = distPercentage * (float)(presize - 1);
		float prevy = 0;
		float prevdyy = 0;
		int ExtraWidth = VERTICESSIZE;
		int ConsequtiveHits = 0;
		for (int i=0; i<VERTICESSIZE; i++) {
			vertex [i] = new Vector3 (Width * scale * ((float)i / (float)VERTICESSIZE), 0, 0);
			pathPos += distPercentage;
			// For i = 0, group is 0 and the lerp fraction is 6/12. The largest i, 24W + 12, gives
			// group 2W + 1, so group + 1 is the last node index 2W + 2.
			int group = (i + presize) / (presize * 2);
			// y follows the curved path in local space, while x moves linearly between two nodes,
			// so x spacing stays even within a span.
			float y = iTween.PointOnPath (PathNodes, pathPos).y;
			float x = UnityEngine.Mathf.Lerp (LocalNodes [group].x, LocalNodes [group + 1].x, (float)((i + presize) % (presize * 2)) / (float)(presize * 2)) - transform.position.x;
			float dy = UnityEngine.Mathf.Abs (prevy - y);
			// A sample is skipped when its slope change stays below YTreshold. Skips happen only
			// outside the caps and only up to four in a row. ExtraWidth then ends as the number of
			// kept samples.
			if (UnityEngine.Mathf.Abs (dy - prevdyy) < YTreshold && i > presize && i < VERTICESSIZE - presize - 1 && ConsequtiveHits < 4) {
				ExtraWidth--;
				// The reference slope drifts by |prevdyy - dy| * YTreshold, so a run of skipped
				// samples is compared against a slowly moving baseline.
				prevdyy += UnityEngine.Mathf.Abs (prevdyy - dy) * YTreshold;
				// Both UV counters still advance, which keeps the texture continuous across the
				// gap.
				upx += 1f / 12f;
				downx += 1f / 12f;
				ConsequtiveHits++;
			} else {
				ConsequtiveHits = 0;
				// Every vertex list gets exactly one entry per kept sample. They all end with
				// ExtraWidth entries, and the mesh loops later index them up to that count.
				grassupvertices.Add (new Vector3 (x, 0 + y, 0));
				grassmiddlevertices.Add (new Vector3 (x, y + ColliderOffset, 0));
				grassdownvertices.Add (new Vector3 (x, 0 + y - PlatformHeight, 0));
				
				// For path height y, the body rows sit at y - 2, y - 16 (z 2) and y - 46 (z 3)
				// when height is 2.
				upvertices.Add (new Vector3 (x, 0 + y - PlatformHeight + GrassOverlap, 0));
				midvertices.Add (new Vector3 (x, -scale / 2 + y - PlatformHeight, 2));
				downvertices.Add (new Vector3 (x, -height * scale + y - PlatformHeight, 3));

				var maskrand = 0f;

				maskupvertices.Add (new Vector3 (x, 0 + y - PlatformHeight + GrassOverlap, 0.1f + maskrand));

				var maskdowny = -height * scale + y - PlatformHeight;
				// Two rays are cast from x ± 2 at the grass bottom along Vector2Extension.down for
				// 100 units. They only test this object's layer.
				var maskhit = Physics2D.Raycast(transform.position.Add(new Vector2(x + 2, y - PlatformHeight)), Vector2Extension.down, 100.0f, 1 << gameObject.layer);
				var maskhit2 = Physics2D.Raycast(transform.position.Add(new Vector2(x - 2, y - PlatformHeight)), Vector2Extension.down, 100.0f, 1 << gameObject.layer);
				// If both rays hit the same collider, the mask bottom snaps to the average of the
				// two hit heights. For example, hits at 3 and 1 give 2 minus the platform's y.
				// Otherwise the mask bottom keeps the body's bottom height.
				if (maskhit.collider != null && maskhit.collider == maskhit2.collider) {
					maskdowny = maskhit.point.y - (maskhit.point.y-maskhit2.point.y)/2 - transform.position.y;
				}

				maskdownvertices.Add(new Vector3(x, maskdowny-1, 0.1f + maskrand));

				// In the start cap, upx only advances from i = 3, so the first three samples share
				// their U.
				if (i < presize) {
					downwardsUvs.Add (new Vector2 (upx, 0.95f));
					downwardsUvs.Add (new Vector2 (upx, 0.80f));
					downwardsUvs.Add (new Vector2 (upx, 0.0f));
					if (i >= presize / 2)
						upx += 1f / (6f);
					prevy = y;
					prevdyy = 0;
				} else if (i >= VERTICESSIZE - presize - 1) {
					downwardsUvs.Add (new Vector2 (upx, 0.95f));
					downwardsUvs.Add (new Vector2 (upx, 0.80f));
					downwardsUvs.Add (new Vector2 (upx, 0.0f));
					if (i < VERTICESSIZE - (presize / 2) - 1)
						upx += 1f / (6f);
					prevy = y;
					prevdyy = 0;
				} else {
					downwardsUvs.Add (new Vector2 (upx, 0.95f));
					downwardsUvs.Add (new Vector2 (upx, 0.80f));
					downwardsUvs.Add (new Vector2 (upx, 0.0f));

					upx += 1f / 12f;
				}

				// With Width 1 this is (i - 6) / 25, so i = 6 gives 0 and i = 31 gives 1. Cap
				// samples fall outside the 0..1 range.
				float xyu = (float)(i - 6f) / (float)(VERTICESSIZE - 6*2f);

				if (i < presize) {
					upwardsUvs.Add (new Vector2 (downx, 0.99f));
					upwardsUvs.Add (new Vector2 (downx, 0.01f));
					upwardsUvs.Add (new Vector2 (downx, 0.0f));

					columnUV.Add(new Vector2(xyu, 0.99f));
					columnUV.Add(new Vector2(xyu, 0.0f));

					downx += 1f/12f;

					prevy = y;
					prevdyy = 0;
				} else if (i > VERTICESSIZE - presize - 1) {
					// downx is halved at the first sample after the middle. The end cap then
					// continues from about the middle's last U.
					if (i == VERTICESSIZE - presize) {
						downx /= 2;

					}
					upwardsUvs.Add (new Vector2 (downx, 0.99f));
					upwardsUvs.Add (new Vector2 (downx, 0.01f));
					upwardsUvs.Add (new Vector2 (downx, 0.0f));

					columnUV.Add(new Vector2(xyu, 0.99f));
					columnUV.Add(new Vector2(xyu, 0.0f));

					downx += 1f/12f;

					prevy = y;
					prevdyy = 0;


				} else {


					// Setting downx to 1 at the first middle sample makes the middle U start at
					// 0.5. It then advances 1/24 per sample.
					if (i == presize) {
						downx = 1f;
					}
					upwardsUvs.Add(new Vector2(downx / 2, 1f));
					upwardsUvs.Add(new Vector2(downx / 2, 0.01f));
					upwardsUvs.Add(new Vector2(downx / 2, 0.0f));

					columnUV.Add(new Vector2(xyu, 1f));
					columnUV.Add(new Vector2(xyu, 0.0f));

					downx += 1f / 12f;

				}
				// The slope baseline updates only on kept samples, but prevy below updates on
				// every sample.
				prevdyy = dy;
				
			}

			prevy = y;
		}
		
		// Each column has three vertices. Every step adds four triangles joining a column to the
		// next. The first step gives (0, 3, 1), (1, 3, 4), (1, 4, 2) and (2, 4, 5).
		int kkk = 2 + 1;
		int bigGroup = 0;
		for (int i = 0; i < presize; ++i) {
			downwardsFaces.Add(new int[] { bigGroup + 0, bigGroup + kkk, bigGroup + 1 });
			downwardsFaces.Add(new int[] { bigGroup + 1, bigGroup + kkk, bigGroup + kkk + 1 });
			downwardsFaces.Add(new int[] { bigGroup + 1, bigGroup + kkk + 1, bigGroup + 2 });
			downwardsFaces.Add(new int[] { bigGroup + 2, bigGroup + kkk + 1, bigGroup + kkk + 2 });
			bigGroup += kkk;
		}
		
		// Samples with i ≤ presize or i ≥ VERTICESSIZE - presize - 1 are never skipped, so for
		// Width ≥ 1 ExtraWidth is at least 14. The caps' 12 steps plus these steps total
		// ExtraWidth - 1, joining all columns.
		for (int i=0; i<ExtraWidth-presize*2-1;i++) {
			downDownwardsFaces.Add (new int[]{ bigGroup + 0, bigGroup + kkk, bigGroup + 1 });	
			downDownwardsFaces.Add (new int[]{ bigGroup + 1, bigGroup + kkk, bigGroup + kkk + 1 });
			downDownwardsFaces.Add (new int[]{ bigGroup + 1, bigGroup + kkk + 1, bigGroup + 2 });
			downDownwardsFaces.Add (new int[]{ bigGroup + 2, bigGroup + kkk + 1, bigGroup + kkk + 2 });
			bigGroup += kkk;
		}
		
		for (int i = 0; i < presize; ++i) {
			downMidwardsFaces.Add(new int[] { bigGroup + 0, bigGroup + kkk, bigGroup + 1 });
			downMidwardsFaces.Add(new int[] { bigGroup + 1, bigGroup + kkk, bigGroup + kkk + 1 });
			downMidwardsFaces.Add(new int[] { bigGroup + 1, bigGroup + kkk + 1, bigGroup + 2 });
			downMidwardsFaces.Add(new int[] { bigGroup + 2, bigGroup + kkk + 1, bigGroup + kkk + 2 });
			bigGroup += kkk;
		}
		
		// The body mesh uses the same three-per-column layout and cap, middle, cap split as the
		// grass mesh.
		kkk = 3;
		int bgg = 0;
		for (int i = 0; i < presize; ++i) {
			downUpwardsFaces.Add(new int[] { bgg + 0, bgg + kkk, bgg + 1 });
			downUpwardsFaces.Add(new int[] { bgg + 1, bgg + kkk, bgg + kkk + 1 });
			downUpwardsFaces.Add(new int[] { bgg + 1, bgg + kkk + 1, bgg + 2 });
			downUpwardsFaces.Add(new int[] { bgg + 2, bgg + kkk + 1, bgg + kkk + 2 });
			bgg += kkk;
		}
		
		for (int i=0; i<ExtraWidth-presize*2-1;i++) {
			upwardsFaces.Add (new int[]{ bgg + 0, bgg + kkk, bgg + 1 });	
			upwardsFaces.Add (new int[]{ bgg + 1, bgg + kkk, bgg + kkk + 1 });
			upwardsFaces.Add (new int[]{ bgg + 1, bgg + kkk + 1, bgg + 2 });
			upwardsFaces.Add (new int[]{ bgg + 2, bgg + kkk + 1, bgg + kkk + 2 });
			bgg += kkk;
		}
		
		for (int i = 0; i < presize; ++i) {
			maskMidwardsFaces.Add(new int[] { bgg + 0, bgg + kkk, bgg + 1 });
			maskMidwardsFaces.Add(new int[] { bgg + 1, bgg + kkk, bgg + kkk + 1 });
			maskMidwardsFaces.Add(new int[] { bgg + 1, bgg + kkk + 1, bgg + 2 });
			maskMidwardsFaces.Add(new int[] { bgg + 2, bgg + kkk + 1, bgg + kkk + 2 });
			bgg += kkk;
		}
		
		
		// Mask columns have two vertices each, so each step adds two triangles.
		kkk = 2;
		int gg = 0;
		for (int i = 0; i < presize; ++i) {
			grassMidwardsFaces.Add(new int[] { gg + 0, gg + kkk, gg + 1 });
			grassMidwardsFaces.Add(new int[] { gg + 1, gg + kkk, gg + kkk + 1 });
			gg += kkk;
		}
		
		for (int i=0; i<ExtraWidth-presize*2-1;i++) {
			grassupwardsFaces.Add (new int[]{ gg + 0, gg + kkk, gg + 1 });	
			grassupwardsFaces.Add (new int[]{ gg + 1, gg + kkk, gg + kkk + 1 });
			gg += kkk;
		}
		
		for (int i = 0; i < presize; ++i) {
			grassdownwardsFaces.Add(new int[] { gg + 0, gg + kkk, gg + 1 });
			grassdownwardsFaces.Add(new int[] { gg + 1, gg + kkk, gg + kkk + 1 });
			gg += kkk;
		}

		List<int> upwardsTriangles = new List<int> ();
		
		foreach (var p in upwardsFaces) {
			upwardsTriangles.Add (p [0]);
			upwardsTriangles.Add (p [1]);
			upwardsTriangles.Add (p [2]);
		}

		List<int> downdownwardsTriangles = new List<int> ();
		
		foreach (var p in downDownwardsFaces) {
			downdownwardsTriangles.Add (p [0]);
			downdownwardsTriangles.Add (p [1]);
			downdownwardsTriangles.Add (p [2]);
		}
		
		List<int> downwardsTriangles = new List<int> ();
		foreach (var p in downwardsFaces) {
			downwardsTriangles.Add (p [0]);
			downwardsTriangles.Add (p [1]);
			downwardsTriangles.Add (p [2]);
		}
		
		foreach (var p in downMidwardsFaces) {
			downwardsTriangles.Add (p [0]);
			downwardsTriangles.Add (p [1]);
			downwardsTriangles.Add (p [2]);
		}
		
		List<int> middleupTriangles = new List<int> ();
		foreach (var p in downUpwardsFaces) {
			middleupTriangles.Add (p [0]);
			middleupTriangles.Add (p [1]);
			middleupTriangles.Add (p [2]);
		}

		foreach (var p in maskMidwardsFaces) {
			middleupTriangles.Add (p [0]);
			middleupTriangles.Add (p [1]);
			middleupTriangles.Add (p [2]);
		}

		List<int> grassupwardsTriangles = new List<int> ();
		
		foreach (var p in grassupwardsFaces) {
			grassupwardsTriangles.Add (p [0]);
			grassupwardsTriangles.Add (p [1]);
			grassupwardsTriangles.Add (p [2]);
		}
		
		List<int> grasswardsTriangles = new List<int> ();
		
		foreach (var p in grassMidwardsFaces) {
			grasswardsTriangles.Add (p [0]);
			grasswardsTriangles.Add (p [1]);
			grasswardsTriangles.Add (p [2]);
		}
		foreach (var p in grassdownwardsFaces) {
			grasswardsTriangles.Add (p [0]);
			grasswardsTriangles.Add (p [1]);
			grasswardsTriangles.Add (p [2]);
		}
		
		vertices.Clear ();
		Mesh[] meshes = new Mesh[Meshes.Length];
		meshes [0] = new Mesh ();
		meshes [1] = new Mesh ();
		meshes [2] = new Mesh();
		Meshes [0].sharedMesh = meshes [0];
		// Submesh 0 holds both caps and submesh 1 holds the middle, so each can use its own
		// material.
		meshes [0].subMeshCount = 2;
		// Vertices are interleaved three per column to match the index stride of 3 used above.
		for (int i = 0; i < ExtraWidth; i++) {
			vertices.Add (grassupvertices [i]);
			vertices.Add (grassmiddlevertices [i]);
			vertices.Add (grassdownvertices [i]);
		}
		meshes [0].vertices = vertices.ToArray ();
		vertices.Clear ();
		Color[] cs = new Color[vertices.Count];
		for (int i = 0; i < cs.Length; i++) {
			cs[i].a = 0f;
		}
		for (int i = 0; i < cs.Length; i += 3) {
			cs[i].a = 1f;
		}
		meshes [0].colors = cs;
		meshes [0].SetTriangles (downwardsTriangles.ToArray (), 0);
		meshes [0].SetTriangles (downdownwardsTriangles.ToArray (), 1);
		meshes [0].uv = downwardsUvs.ToArray ();
		meshes [0].RecalculateNormals ();
		meshes [0].RecalculateBounds ();
		meshes [0].Optimize ();
		
		Meshes [1].sharedMesh = meshes [1];
		meshes [1].subMeshCount = 2;
		for (int i = 0; i < ExtraWidth; i++) {
			vertices.Add (upvertices [i]);
			vertices.Add (midvertices [i]);
			vertices.Add (downvertices [i]);
		}
		meshes [1].vertices = vertices.ToArray ();
		vertices.Clear ();
		meshes [1].SetTriangles (middleupTriangles.ToArray (), 0);
		meshes [1].SetTriangles (upwardsTriangles.ToArray (), 1);
		meshes [1].uv = upwardsUvs.ToArray ();
		meshes [1].RecalculateNormals ();
		meshes [1].RecalculateBounds ();
		meshes [1].Optimize ();

		Meshes[2].sharedMesh = meshes[2];
		// The mask mesh has a single submesh covering only the middle columns.
		meshes[2].subMeshCount = 1;
		for(int i = 0; i < ExtraWidth; i++) {
			vertices.Add(maskupvertices[i]);
			vertices.Add(maskdownvertices[i]);
		}

		meshes[2].vertices = vertices.ToArray();
		vertices.Clear();
		meshes[2].SetTriangles(grassupwardsTriangles.ToArray(), 0);
		meshes[2].uv = columnUV.ToArray();
		meshes[2].RecalculateNormals();
		meshes[2].RecalculateBounds();
		meshes[2].Optimize();


		// The meshes are saved before Activate, which replaces the filters' meshes and uploads
		// them so they can no longer be read.
		SaveMeshData(meshes);

		// These are the grass top points, one per kept sample, in local space.
		BasePoints = grassupvertices.ToVector2List().ToArray();

		GenerateCollider(BasePoints);
		Activate();

		// Pass false to skip recalculating the parent TileMap.
		if(updatemap)
			UpdateMap();
		
	}
	
	/// <summary>
	/// The polygon runs forward along the top edge from index 4 to count - 5, raised by
	/// ColliderOffset + 0.2 (-0.7). It then returns along the bottom from count - 6 down to 5, at
	/// ColliderOffset - 2 (-2.9), forming a band 2.2 thick. With 20 points, that is 12 top points
	/// and 10 bottom points.
	/// </summary>
	protected override void GenerateCollider(Vector2[] basePoints)
	{	
		if(ColliderEnabled)
		{
			int gupcount = basePoints.Length;
			GetComponent<PolygonCollider2D>().enabled = true;
			List<Vector2> itotal = new List<Vector2> ();
			for (int i=4; i<gupcount - 3 - 1; i++) {
				itotal.Add (basePoints[i].AddY(ColliderOffset + 0.2f));
			}
			for (int j=gupcount-3-3; j>=5; j--) {
				itotal.Add (basePoints[j].AddY(ColliderOffset - 2f));
			}
			GetComponent<PolygonCollider2D>().points = itotal.ToArray ();
		}
		else
		{
			GetComponent<PolygonCollider2D>().enabled = false;
		}
	}

	/// <summary>
	/// Quietly does nothing when there is no parent or the parent has no TileMap.
	/// </summary>
	private void UpdateMap()
	{
		var parent = this.gameObject.transform.parent;
		if (parent == null) return;
		var tileMap = parent.GetComponent<TileMap>();
		if (tileMap == null) return;
		tileMap.Recalculate();
	}

	/// <summary>
	/// Shared by every platform. Order matters, because RenderLights reads the list in consecutive
	/// pairs.
	/// </summary>
	private static List<Transform> LightTransfoms = new List<Transform>();
	private static List<GroundPlatform2D> activePlatforms = new List<GroundPlatform2D>();
	private static System.Collections.IEnumerator lightRenderRoutine;

	public static void ClearLights()
	{
		GroundPlatform2D.LightTransfoms.Clear();
	}

	public static void AddLight(Transform lightPos)
	{
		GroundPlatform2D.LightTransfoms.Add(lightPos);
	}

	public static void RemoveLight(Transform lightPos)
	{
		GroundPlatform2D.LightTransfoms.Remove(lightPos);
	}

	/// <summary>
	/// Each pair of transforms fills one matrix row as (first x, first y, second x, second y). Rows
	/// that get no pair stay zero.
	/// </summary>
	public static void RenderLights()
	{
		Matrix4x4 points = new Matrix4x4();
		// A Matrix4x4 has four rows, so at most eight transforms fit.
		for (int offset = 0, count = LightTransfoms.Count; offset < count; offset += 2)
		{
			Vector3 physicalLight = GroundPlatform2D.LightTransfoms[offset].position;
			if (GroundPlatform2D.LightTransfoms.Count > offset + 1)
			{
				Vector3 virtualLight = GroundPlatform2D.LightTransfoms[offset + 1].position;
				points.SetRow(offset / 2, new Vector4(physicalLight.x, physicalLight.y, virtualLight.x, virtualLight.y));
			}
			else
			{
				// A lone last transform gets zeros for its second position.
				points.SetRow(offset / 2, new Vector4(physicalLight.x, physicalLight.y, 0, 0));
			}
		}
		Shader.SetGlobalMatrix("_Ground2DLights", points);
	}

	/// <summary>
	/// Only the first enabled platform starts the shared coroutine, and later ones just join the
	/// list.
	/// </summary>
	public void OnEnable()
	{
		if (activePlatforms.Count == 0)
		{
			lightRenderRoutine = LightRenderEnumerator();
			RalroRoSingleton<CoroutineHandler>.Instance.StartCoroutine(lightRenderRoutine);
		}

		activePlatforms.Add(this);
	}

	public void OnDisable()
	{
		activePlatforms.Remove(this);
		// The coroutine stops only when the last platform leaves and the handler has not been
		// disposed.
		if (activePlatforms.Count == 0 && RalroRoSingleton<CoroutineHandler>.Disposed == false && lightRenderRoutine != null)
		{
			RalroRoSingleton<CoroutineHandler>.Instance.StopCoroutine(lightRenderRoutine);
			lightRenderRoutine = null;
		}
	}

	/// <summary>
	/// Yields null on each pass, so the lights are pushed once per frame until stopped.
	/// </summary>
	public static System.Collections.IEnumerator LightRenderEnumerator()
	{
		while (true)
		{
			RenderLights();
			yield return null;
		}
	}
}
