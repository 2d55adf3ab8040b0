/*
 * Builds a grid mesh that hangs below a row of surface points. Each point becomes a column of
 * Height vertices stepping downward, and neighbouring columns are joined into quads of two
 * triangles each. DrawCall does all of this in one pass: it refills Vertices and puts a new mesh
 * on the MeshFilter each time it is called.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[ExecuteInEditMode]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class Ground2DMask : GroundBase
{
	[HideInInspector]
	public Mesh Mesh;

	public const int BaseScale = 20;
	public const int Size = 12;
	public const int VerticesSize = 1;

	/// <summary>
	/// DrawCall sets this to (node count, Height), which are the grid's column and row counts.
	/// </summary>
	public Vector2 MaskSize;
	public static float[] MaskAlphas = {
		7.0710678118655f,6.403124237432f,5.8309518948453f,5.3851648071345f,5.0990195135928f,5f,5.0990195135928f,5.3851648071345f,5.8309518948453f,6.403124237432f,7.0710678118655f,
		6.403124237432f,5.6568542494924f,5f,4.472135954999f,4.1231056256177f,4f,4.1231056256177f,4.472135954999f,5f,5.6568542494924f,6.403124237432f,
		5.8309518948453f,5f,4.2426406871193f,3.6055512754639f,3.1622776601684f,3f,3.1622776601684f,3.6055512754639f,4.2426406871193f,5f,5.8309518948453f,
		5.3851648071345f,4.472135954999f,3.6055512754639f,2.8284271247462f,2.236067977499f,2f,2.236067977499f,2.8284271247462f,3.6055512754639f,4.472135954999f,5.3851648071345f,
		5.0990195135928f,4.1231056256177f,3.1622776601684f,2.236067977499f,1.4142135623731f,1f,1.4142135623731f,2.236067977499f,3.1622776601684f,4.1231056256177f,5.0990195135928f,
		5f,4f,3f,2f,1f,0f,1f,2f,3f,4f,5f,
		5.0990195135928f,4.1231056256177f,3.1622776601684f,2.236067977499f,1.4142135623731f,1f,1.4142135623731f,2.236067977499f,3.1622776601684f,4.1231056256177f,5.0990195135928f,
		5.3851648071345f,4.472135954999f,3.6055512754639f,2.8284271247462f,2.236067977499f,2f,2.236067977499f,2.8284271247462f,3.6055512754639f,4.472135954999f,5.3851648071345f,
		5.8309518948453f,5f,4.2426406871193f,3.6055512754639f,3.1622776601684f,3f,3.1622776601684f,3.6055512754639f,4.2426406871193f,5f,5.8309518948453f,
		6.403124237432f,5.6568542494924f,5f,4.472135954999f,4.1231056256177f,4f,4.1231056256177f,4.472135954999f,5f,5.6568542494924f,6.403124237432f,
		7.0710678118655f,6.403124237432f,5.8309518948453f,5.3851648071345f,5.0990195135928f,5f,5.0990195135928f,5.3851648071345f,5.8309518948453f,6.403124237432f,7.0710678118655f,

	};
	/// <summary>
	/// This is static, so every instance shares one row count, and a change affects the next
	/// DrawCall of every mask.
	/// </summary>
	public static int Height = 20;


	Color[] MeshColors;
	Vector3[] MeshVertices;

	public Vector2 FirstVerticle;
	public Vector2 LastVerticle;
	[HideInInspector]
	public List<Vector3> Vertices = new List<Vector3>();
	public Transform FollowObject;

	public int WidthScale = 10;
	public void Clear()
	{
		Vertices.Clear();
	}

	/// <summary>
	/// An empty UpNodes list yields an empty mesh. A single node gives vertices but no triangles,
	/// because each face needs two columns.
	/// </summary>
	public void DrawCall(List<Vector3> UpNodes)
	{
		Clear();
		Debug.Log(UpNodes.Count);
		List<int[]> upwardsFaces = new List<int[]>();
		List<Color> upwardsColors = new List<Color>();
		List<Vector2> upwardsUvs = new List<Vector2>();
		int NodesCount = UpNodes.Count;
		MaskSize = new Vector2(NodesCount, Height);
		for (int i = 0; i < NodesCount; ++i)
		{
			for (int j = 0; j < Height; ++j)
			{
				// The vertex index is i * Height + j, so each column is one contiguous run. With
				// Height 20, row 19 sits 19 * 5/6 ≈ 15.8 units below its surface point.
				Vertices.Add(new Vector3(UpNodes[i].x, UpNodes[i].y - j * (5f / 6f), 0));
				// U runs from 0 up to (N-1)/N across the columns, and V runs from 0 up to 19/20
				// down the rows, so neither reaches 1.
				upwardsUvs.Add(new Vector2((float)i / (float)NodesCount, (float)j / (float)Height));
			}
		}
		// This is the index stride between matching rows of neighbouring columns. It must equal
		// Height because the vertices were added column by column.
		int WidthPlosion = Height;
		int BigGroup = 0;
		for (int i = 0; i < NodesCount - 1; ++i)
		{
			for (int j = 0; j < Height - 1; ++j)
			{
				// For column 0 with Height 20, the first cell gives triangles (0, 20, 1) and (1,
				// 20, 21), which cover the quad between rows 0–1 of columns 0–1.
				upwardsFaces.Add(new int[] { BigGroup + j, BigGroup + WidthPlosion + j, BigGroup + j + 1 });
				upwardsFaces.Add(new int[] { BigGroup + j + 1, WidthPlosion + BigGroup + j, BigGroup + WidthPlosion + j + 1 });
			}
			BigGroup += WidthPlosion;
		}
		List<int> upwardsTriangles = new List<int>();

		foreach (var p in upwardsFaces)
		{
			upwardsTriangles.Add(p[0]);
			upwardsTriangles.Add(p[1]);
			upwardsTriangles.Add(p[2]);
		}

		// Because a fresh Mesh is assigned on each call, the vertex count can differ from one call
		// to the next.
		Mesh = new Mesh();
		GetComponent<MeshFilter>().mesh = this.Mesh;
		Mesh.vertices = Vertices.ToArray();
		Mesh.triangles = upwardsTriangles.ToArray();
		Mesh.colors = upwardsColors.ToArray();
		Mesh.uv = upwardsUvs.ToArray();
		Mesh.RecalculateNormals();
		Mesh.RecalculateBounds();
		Mesh.Optimize();
	}
}
