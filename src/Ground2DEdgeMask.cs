/*
 * Builds a ground edge strip whose top follows a spline through the path nodes, with an edge
 * collider along that top. When UpdateNodes is set, DrawCall pads the path to Width + 3 nodes and
 * samples six columns per segment. It drops interior columns where the slope barely changes, then
 * builds one mesh per filter with end and middle submeshes. The offset top points are saved in
 * BasePoints, which Activate reuses with the base meshes instead of redrawing. Scale is recomputed
 * from the object's z on every draw.
 */
using UnityEngine;
using RalroRo.Helpers;
using System.Collections.Generic;
using RalroRo.Extensions;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(EdgeCollider2D))]
[RequireComponent(typeof(MeshFilter))]
public class Ground2DEdgeMask : GroundBase
{
	public int WidthScale = 10;
	/// <summary>
	/// Static and shared; the bottom row lies Height * Scale * 2 below the top.
	/// </summary>
	public new static int Height = 1;
	public const int BaseScale = 20;
	public const float ZDelta = -0.1f;
	public float ColliderOffset = -0.75f; 
	[HideInInspector]
	public List<Vector3> UpVertices = new List<Vector3>();
	[HideInInspector]
	public List<Vector3> DownVertices = new List<Vector3>();
	[HideInInspector]
	public List<Vector3> Vertices = new List<Vector3>();
	public bool UpdateNodes;

	public const int Size = 12;
	public const int Presize = 3;

	public MeshFilter[] Meshes;

	/// <summary>
	/// Spline parameter step per sampled column: 1 / (6 * segments), e.g. 1/30 for Width 2.
	/// </summary>
	private float distPercentage;

	/// <summary>
	/// Rounds z/100 + 1 to an integer, e.g. z = 0 gives 1 and z = 100 gives 2; Mathf.RoundToInt
	/// sends halves to the even neighbour, so z = 150 gives 2.
	/// </summary>
	public int GetSizeMultiplierFromZ(float z)
	{
		return Mathf.RoundToInt(z / 100.0f + 1);
	}

	public void Clear()
	{
		UpVertices.Clear();
		DownVertices.Clear();
		Vertices.Clear();
	}

	/// <summary>
	/// Scale is 20 per multiplier step, e.g. 40 for z = 100.
	/// </summary>
	public void SetScale(int multiplier)
	{
		Scale = BaseScale * multiplier;
		WidthScale = 10;
	}

	public override void Activate()
	{
		Mesh[] meshes = CreateMeshesFromBase();
		for(int j = 0, length = Meshes.Length; j < length; j++) {
			Meshes[j].sharedMesh = meshes[j];
			// UploadMeshData(true) frees the CPU-side copy, so these meshes cannot be read or
			// edited afterwards.
			Meshes[j].sharedMesh.UploadMeshData(true);
		}

		// BasePoints holds the collider points saved by the last DrawCall.
		GenerateCollider(BasePoints);
	}

	public void Draw(bool updatemap = true, int updateYFrom = 0)
	{
		DrawCall(updatemap);
	}

	public override float PointDistance()
	{
		return Scale / 2;
	}

	public override void DrawCall(bool updatemap)
	{
		if(!UpdateNodes)
			return;

		Clear();

		List<Vector3> triangles = new List<Vector3>();
		List<Vector3> uptriangles = new List<Vector3>();
		List<Vector2> uvCoards = new List<Vector2>();
		Vector3[] p = new Vector3[PathNodes.Length];

		SetScale(GetSizeMultiplierFromZ(gameObject.transform.position.z));

		if(UpdateNodes) {
			int pathLength = PathNodes.Length;
			// Extends the path to Width + 3 nodes. Each added node sits Scale/2 right of the
			// previous one (the first at Scale/4) and takes the last original node's y, or 0 if
			// there was none.
			this.SetNodeCount(Width + 3);
			p = new Vector3[PathNodes.Length];
			for(int i = 0; i < Width + 3; i++) {
				if(pathLength <= i) {
					Vector3Extension.SetLocal(ref PathNodes[i], (i > 0) ? (((float)Scale / 2) + PathNodes[i - 1].x) : Scale / 4,
					                      (pathLength > 0) ? PathNodes[pathLength - 1].y : 0);
				}
				// p holds world positions, used for x; y is sampled from the local PathNodes.
				p[i] = PathNodes[i] + transform.position;
			}
		}

		// e.g. Width 2 gives 19 columns; column i lies in segment (i + 3) / 6 at fraction ((i + 3)
		// % 6) / 6, so column 0 is halfway along the first segment.
		int length = 6 * Width + 3 + 3 + 1;//Smoother rim thing.
		float position = 0;

		// divider starts at two steps and advances before each sample, so column i samples the
		// spline at i + 3 steps, the same offset used for x.
		distPercentage = 1f / (6 * (p.Length - 1));

		float divider = distPercentage * 2;
		float lastYPoint = 0;
		float deltaY = 0;

		int nLength = length;
		for(int i = 0; i < length; i++) {
			divider += distPercentage;
			int segmentPoint = (i + 3) / 6;
			float yPos = iTween.PointOnPath(PathNodes, divider).y;
			float xPos = Mathf.Lerp(p[segmentPoint].x, p[segmentPoint + 1].x, ((i + 3) % 6) / 6f) - transform.position.x;
			float ydelta = Mathf.Abs(lastYPoint - yPos);

			// An interior column, outside the first four and last four, is dropped when its y step
			// differs from the last kept step by less than YTreshold. Its UV advance is still
			// applied, so texture spacing stays continuous.
			if(Mathf.Abs(ydelta - deltaY) < YTreshold
			   && i > 3 && i < length - 3 - 1) {
				position += (float)(1.0 / 12.0);
				nLength--;
				deltaY += Mathf.Abs(deltaY - ydelta) * YTreshold;
			}
			else {
				UpVertices.Add(new Vector3(xPos, yPos, 0));
				DownVertices.Add(new Vector3(xPos, -(float)Height * Scale * 2 + yPos, -2f));


				if(i < Presize)//The left
				{
					AddUV(uvCoards, position);
					position += (float)(1.0 / 6.0);
				}
				else if(i >= length - Presize - 1)//The right
				{
					// The first right-end column is added twice, giving nLength + 1 vertex pairs,
					// which the vertex copy and last triangle loop need; for odd Width, U then
					// restarts at 0.5.
					if(i == length - Presize - 1) {
						UpVertices.Add(new Vector3(xPos, yPos, 0));
						DownVertices.Add(new Vector3(xPos, -(float)Height * Scale * 2 + yPos, -2f));
						AddUV(uvCoards, position);

						if(Width % 2 == 1)
							position = 0.5f;
					}
					AddUV(uvCoards, position);
					position += (float)(1.0 / 6.0);

				}
				else {
					AddUV(uvCoards, position);
					position += (float)(1.0 / 12.0);
					deltaY = ydelta;
				}
			}

			lastYPoint = yPos;
		}

		for(int i = 0; i < 2 * Presize; i += 2) {
			triangles.Add(new Vector3(i, i + 2, i + 1));
			triangles.Add(new Vector3(i + 2, i + 3, i + 1));
		}

		for(int i = 2 * Presize; i < (2 * nLength) - (2 * Presize); i += 2) {
			uptriangles.Add(new Vector3(i, i + 2, i + 1));
			uptriangles.Add(new Vector3(i + 2, i + 3, i + 1));
		}

		// This loop reaches index 2 * nLength + 1, the bottom vertex of the duplicated pair.
		for(int i = (2 * nLength) - (2 * Presize); i < 2 * nLength; i += 2) {
			triangles.Add(new Vector3(i, i + 2, i + 1));
			triangles.Add(new Vector3(i + 2, i + 3, i + 1));
		}

		List<int> t1 = new List<int>();
		foreach(var v in uptriangles)
			t1.AddRange(new int[] { (int)v.x, (int)v.y, (int)v.z });

		List<int> t2 = new List<int>();
		foreach(var v in triangles)
			t2.AddRange(new int[] { (int)v.x, (int)v.y, (int)v.z });

		Mesh[] mes = new Mesh[Meshes.Length];
		for(int j = 0, innerlength = Meshes.Length; j < innerlength; j++) {
			mes[j] = new Mesh();
			Meshes[j].mesh = mes[j];
			mes[j].subMeshCount = 2;

			Vertices.Clear();
			for(int i = 0; i < nLength + 1; i++) {
				Vertices.AddRange(new Vector3[] { UpVertices[i], DownVertices[i] });
			}

			mes[j].vertices = Vertices.ToArray();
			mes[j].SetTriangles(t2.ToArray(), 0);
			mes[j].SetTriangles(t1.ToArray(), 1);
			mes[j].uv = uvCoards.ToArray();

			mes[j].RecalculateNormals();
			mes[j].RecalculateBounds();
			mes[j].Optimize();
		}

		SaveMeshData(mes);

		//set collider
		var collider = new List<Vector2>();
		// The collider follows every kept top vertex, shifted by ColliderOffset (0.75 down by
		// default), and is saved in BasePoints for Activate.
		collider.AddRange(UpVertices.Select(elem => (Vector2)elem));
		for(int i = 0, length2 = collider.Count; i < length2; i++)
			collider[i] = collider[i].AddY(ColliderOffset);
		BasePoints = collider.ToArray();
		GenerateCollider(BasePoints);

		if(updatemap) {
			UpdateMap();
		}
	}

	static void AddUV(List<Vector2> uv, float position)
	{
		Vector2[] v = new Vector2[] { new Vector2(position, 1), new Vector2(position, 0) };
		uv.AddRange(v);
	}

	/// <summary>
	/// Asks a TileMap on the parent to recalculate, if there is one.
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
}
