/*
 * Simulates and draws a 2D water strip. UnderWaterPhysics snapshots a rigidbody's drag, gravity
 * scale and mass so they can be restored later. Water builds a mesh with one vertex column per
 * unit of width plus fixed quads below it, and lays its edge collider along the surface. A body
 * entering the trigger splashes the column under it. While awake, FixedUpdate runs a damped spring
 * per column, spreads height to neighbours and writes the surface vertices back. Activate builds
 * the mesh and takes the vertex copy that Splash and FixedUpdate edit.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class UnderWaterPhysics
{
    public float drag = 0;
    public float angularDrag = 0;
    public float gravity = 0;
    public float mass = 0;
    public Rigidbody2D rbody;
    
    /// <summary>
    /// Captures the values at construction so Restore can undo any later changes to drag, angular
    /// drag, gravity scale and mass.
    /// </summary>
    public UnderWaterPhysics(Rigidbody2D r)
    {
        this.drag = r.drag;
        this.angularDrag = r.angularDrag;
        this.gravity = r.gravityScale;
        this.mass = r.mass;
        this.rbody = r;
    }
    
    public void Restore()
    {
        // Unity's bool test on a destroyed body is false, so Restore does nothing in that case.
        if (rbody)
        {
            rbody.drag = this.drag;
            rbody.angularDrag = this.angularDrag;
            rbody.gravityScale = this.gravity;
            rbody.mass = this.mass;
        }
    }
}

[Serializable]
[RequireComponent(typeof(EdgeCollider2D))]
public class Water : WaterBase
{
    /// <summary>
    /// Column spacing: Draw builds Width / ballSize columns, and PointDistance reports this value.
    /// </summary>
    public const float ballSize = 1;
    
    /// <summary>
    /// The simulation in FixedUpdate runs only while this is true. Splash sets it and RalroRoReset
    /// clears it.
    /// </summary>
    bool isAwake;
    
    public LayerMask SlowingLayer;
    
    int size = 100;
    /// <summary>
    /// Texture scroll amount, which grows by 0.1 per second in RollOffset.
    /// </summary>
    float offset = 0;
    [HideInInspector]
    public Mesh meshA;
    public Mesh meshB;
    public Mesh bufferMesh;
    MeshFilter meshFilter;
    /// <summary>
    /// Flips on each physics step to choose which mesh field receives the updated vertices.
    /// </summary>
    bool on = false;
    /// <summary>
    /// Per-column displacement built up from speed; FixedUpdate copies it into each surface point's
    /// y.
    /// </summary>
    float[] newHeight;
    float[] speed;
    /// <summary>
    /// One surface point per column. Its x is fixed at build time and its y follows the simulation;
    /// Draw also builds the edge collider from it.
    /// </summary>
    Vector2[] vertex;
    public ParticleSystem TarEffect;
    public GameObject SplashEffect;
    /// <summary>
    /// Earliest time at which the next splash effect may spawn.
    /// </summary>
    float lastSplashTime = 0;
    public float Viscosity = 0.01f;
    public float Density = 1f;
    /// <summary>
    /// Working copy of the mesh vertices, in which element 4*i+2 is column i's surface vertex.
    /// </summary>
    Vector3[] waterVerticies;
    [Range(5, 30)]
    public float height = 30;
    [HideInInspector]
    public List<Vector3> backgroundupvertices = new List<Vector3>();
    [HideInInspector]
    public List<Vector3> backgroundmidvertices = new List<Vector3>();
    [HideInInspector]
    public List<Vector3> backgrounddownvertices = new List<Vector3>();
    [HideInInspector]
    public List<Vector3> plansupvertices = new List<Vector3>();
    [HideInInspector]
    public List<Vector3> plansmidvertices = new List<Vector3>();
    [HideInInspector]
    public List<Vector3> plansdownvertices = new List<Vector3>();
    [HideInInspector]
    public List<Vector3> perspectivevertices = new List<Vector3>();
    [HideInInspector]
    public List<Vector3> upfixedvertices = new List<Vector3>();
    [HideInInspector]
    public List<Vector3> downvertices = new List<Vector3>();
    [HideInInspector]
    public List<Vector3> midvertices = new List<Vector3>();
    [HideInInspector]
    public List<Vector3> vertices = new List<Vector3>();
    
    private Vector2 internalOffset = Vector2.zero;
    
    Material m_cachedMaterial;
    
    Material cachedMaterial
    {
        get
        {
            if (m_cachedMaterial == null)
            {
                // Renderer.material gives this renderer its own material instance, and caching it
                // avoids fetching it on every step.
                m_cachedMaterial = GetComponent<Renderer>().material;
            }
            
            return m_cachedMaterial;
        }
    }
    
    public void Clear()
    {
        perspectivevertices.Clear();
        upfixedvertices.Clear();
        backgroundupvertices.Clear();
        backgroundmidvertices.Clear();
        backgrounddownvertices.Clear();
        plansupvertices.Clear();
        plansmidvertices.Clear();
        plansdownvertices.Clear();
        upvertices.Clear();
        downvertices.Clear();
        midvertices.Clear();
        vertices.Clear();
        // Children are taken from index 0, and particle system children are skipped. The counter
        // caps the pass at 100 iterations.
        for (int i = 0; transform.childCount > 0 && i < 100; i++)
        {
            if (transform.GetChild(0).GetComponent<ParticleSystem>())
            {
                continue;
            }
            
            DestroyImmediate(transform.GetChild(0).gameObject);
        }
        vertex = new Vector2[size];
        newHeight = new float[size];
        speed = new float[size];
    }
    
    public override void RalroRoReset(TileMapElement element, TileMapGround ground = null)
    {
        base.RalroRoReset(element, ground);
        
        // Trigger mode sends entering bodies to OnTriggerEnter2D instead of colliding them.
        // Clearing isAwake keeps the surface still until the next splash.
        GetComponent<Collider2D>().isTrigger = true;
        isAwake = false;
    }
    
    public override void Activate()
    {
        Draw();
        meshFilter = GetComponent<MeshFilter>();
        // After Draw, all three mesh fields refer to the same mesh. waterVerticies is a copy of
        // its vertex array, which Splash and FixedUpdate edit.
        meshA = meshFilter.mesh;
        meshB = meshA;
        bufferMesh = meshA;
        waterVerticies = bufferMesh.vertices;
    }
    
    public override void DrawCall(bool u)
    {
        Draw();
    }
    
    public override float PointDistance()
    {
        return ballSize;
    }
    
    public void Draw()
    {
        // Width 20 gives 20 columns at x 0 to 19, so the last column sits at Width - 1, where the
        // fixed quads below also end.
        size = (int)(Width / ballSize);
        speed = new float[size];
        newHeight = new float[size];
        Clear();
        List<int[]> topIndex = new List<int[]>();
        List<int[]> midIndex = new List<int[]>();
        List<int[]> sideIndex = new List<int[]>();
        List<int[]> downIndex = new List<int[]>();
        List<Vector2> uvs = new List<Vector2>();
        // Each column adds four vertices in this order: z 10, z 3, the surface at z 0, and y -10.
        // Column i therefore owns vertices 4i to 4i+3. Its four UVs share u = x/30, so the texture
        // repeats every 30 columns.
        for (int x = 0; x < size; x++)
        {
            vertex[x] = new Vector2(Width * (x / (float)size), 0);
            perspectivevertices.Add(new Vector3(Width * (x / (float)size), 0, 10));
            upfixedvertices.Add(new Vector3(Width * (x / (float)size), 0, 3));
            upvertices.Add(new Vector3(Width * (x / (float)size), 0, 0));
            midvertices.Add(new Vector3(Width * (x / (float)size), -10, 0));
            uvs.Add(new Vector2(x / 30f, 0.999f));
            uvs.Add(new Vector2(x / 30f, 0.981f));
            uvs.Add(new Vector2(x / 30f, 0.98f));
            uvs.Add(new Vector2(x / 30f, 0.1f));
        }
        // Sixteen fixed vertices follow the columns, starting at index 4*size: the deep quad, then
        // pairs for background up, mid and down and for plans up, mid and down. Their UVs are
        // appended below in the same order.
        downvertices.Add(new Vector3(0, -10, 0));
        downvertices.Add(new Vector3(Width - 1, -10, 0));
        downvertices.Add(new Vector3(0, -height * 2, 0));
        downvertices.Add(new Vector3(Width - 1, -height * 2, 0));
        backgroundupvertices.Add(new Vector3(0, 0, 3));
        backgroundupvertices.Add(new Vector3(Width - 1, 0, 3));
        backgroundmidvertices.Add(new Vector3(0, -10, 3));
        backgroundmidvertices.Add(new Vector3(Width - 1, -10, 3));
        backgrounddownvertices.Add(new Vector3(0, -10, 0.01f));
        backgrounddownvertices.Add(new Vector3(Width - 1, -10, 0.01f));
        plansupvertices.Add(new Vector3(0, 0, 0.01f));
        plansupvertices.Add(new Vector3(Width - 1, 0, 0.01f));
        plansmidvertices.Add(new Vector3(0, -10, 0.01f));
        plansmidvertices.Add(new Vector3(Width - 1, -10, 0.01f));
        plansdownvertices.Add(new Vector3(0, -height * 2, 0.01f));
        plansdownvertices.Add(new Vector3(Width - 1, -height * 2, 0.01f));
        uvs.Add(new Vector2(0, 0.1f));
        uvs.Add(new Vector2(size / 30f, 0.1f));
        uvs.Add(new Vector2(0, 0));
        uvs.Add(new Vector2(size / 30f, 0));
        uvs.Add(new Vector2(0, 1));
        uvs.Add(new Vector2(size / 60f, 0.99f));
        uvs.Add(new Vector2(0, 0.01f));
        uvs.Add(new Vector2(size / 60f, 0.01f));
        uvs.Add(new Vector2(0, 0));
        uvs.Add(new Vector2(size / 60f, 0));
        uvs.Add(new Vector2(0, 0.99f));
        uvs.Add(new Vector2(size / 120f, 0.99f));
        uvs.Add(new Vector2(0, 0.01f));
        uvs.Add(new Vector2(size / 120f, 0.01f));
        uvs.Add(new Vector2(0, 0));
        uvs.Add(new Vector2(size / 120f, 0));
        // Each pass joins one column to the next, so size - 1 strips are built. Side triangles
        // span the z 10 to z 3 band and the z 3 to surface band; top triangles span the surface
        // down to y -10.
        for (int i = 0; i < 4 * size - 4; i += 4)
        {
            sideIndex.Add(new int[] {
                i + 5,
                i + 1,
                i + 0
            });
            sideIndex.Add(new int[] {
                i + 0,
                i + 4,
                i + 5
            });
            sideIndex.Add(new int[] {
                i + 6,
                i + 2,
                i + 1
            });
            sideIndex.Add(new int[] {
                i + 1,
                i + 5,
                i + 6
            });
            topIndex.Add(new int[] {
                i + 7,
                i + 3,
                i + 2
            });
            topIndex.Add(new int[] {
                i + 2,
                i + 6,
                i + 7
            });
        }
        // Fixed vertices 0 to 3 (the deep quad) join submesh 0 with the surface band. Vertices 4
        // to 11 chain the background pairs into plans up for submesh 1. Vertices 10 to 15 form
        // plans up, mid and down for submesh 2.
        int indexShift = 4 * size;
        topIndex.Add(new int[] { indexShift + 0, indexShift + 1, indexShift + 2 });
        topIndex.Add(new int[] { indexShift + 1, indexShift + 3, indexShift + 2 });
        midIndex.Add(new int[] { indexShift + 4, indexShift + 5, indexShift + 6 });
        midIndex.Add(new int[] { indexShift + 5, indexShift + 7, indexShift + 6 });
        midIndex.Add(new int[] { indexShift + 6, indexShift + 7, indexShift + 8 });
        midIndex.Add(new int[] { indexShift + 7, indexShift + 9, indexShift + 8 });
        midIndex.Add(new int[] { indexShift + 8, indexShift + 9, indexShift + 10 });
        midIndex.Add(new int[] { indexShift + 9, indexShift + 11, indexShift + 10 });
        downIndex.Add(new int[] { indexShift + 10, indexShift + 11, indexShift + 12 });
        downIndex.Add(new int[] { indexShift + 11, indexShift + 13, indexShift + 12 });
        downIndex.Add(new int[] { indexShift + 12, indexShift + 13, indexShift + 14 });
        downIndex.Add(new int[] { indexShift + 13, indexShift + 15, indexShift + 14 });
        // Flattens the triangle triples into the flat index arrays that SetTriangles takes.
        List<int> topArray = new List<int>();
        for (int i = 0, size2 = topIndex.Count; i < size2; i++)
        {
            topArray.Add(topIndex[i][0]);
            topArray.Add(topIndex[i][1]);
            topArray.Add(topIndex[i][2]);
        }
        List<int> midArray = new List<int>();
        for (int i = 0, size2 = midIndex.Count; i < size2; i++)
        {
            midArray.Add(midIndex[i][0]);
            midArray.Add(midIndex[i][1]);
            midArray.Add(midIndex[i][2]);
        }
        List<int> sideArray = new List<int>();
        for (int i = 0, size2 = sideIndex.Count; i < size2; i++)
        {
            sideArray.Add(sideIndex[i][0]);
            sideArray.Add(sideIndex[i][1]);
            sideArray.Add(sideIndex[i][2]);
        }
        List<int> downArray = new List<int>();
        for (int i = 0, size2 = downIndex.Count; i < size2; i++)
        {
            downArray.Add(downIndex[i][0]);
            downArray.Add(downIndex[i][1]);
            downArray.Add(downIndex[i][2]);
        }
        meshA = new Mesh();
        meshA.subMeshCount = 4;
        GetComponent<MeshFilter>().mesh = meshA;
        for (int i = 0; i < size; i++)
        {
            vertices.Add(perspectivevertices[i]);
            vertices.Add(upfixedvertices[i]);
            vertices.Add(upvertices[i]);
            vertices.Add(midvertices[i]);
        }
        for (int i = 0, size2 = downvertices.Count; i < size2; i++)
        {
            vertices.Add(downvertices[i]);
        }
        for (int i = 0, size2 = backgroundupvertices.Count; i < size2; i++)
        {
            vertices.Add(backgroundupvertices[i]);
        }
        for (int i = 0, size2 = backgroundmidvertices.Count; i < size2; i++)
        {
            vertices.Add(backgroundmidvertices[i]);
        }
        for (int i = 0, size2 = backgrounddownvertices.Count; i < size2; i++)
        {
            vertices.Add(backgrounddownvertices[i]);
        }
        for (int i = 0, size2 = plansupvertices.Count; i < size2; i++)
        {
            vertices.Add(plansupvertices[i]);
        }
        for (int i = 0, size2 = plansmidvertices.Count; i < size2; i++)
        {
            vertices.Add(plansmidvertices[i]);
        }
        for (int i = 0, size2 = plansdownvertices.Count; i < size2; i++)
        {
            vertices.Add(plansdownvertices[i]);
        }
        meshA.vertices = vertices.ToArray();
        // Each index list becomes its own submesh, so each can use a separate material slot on the
        // renderer.
        meshA.SetTriangles(topArray.ToArray(), 0);
        meshA.SetTriangles(midArray.ToArray(), 1);
        meshA.SetTriangles(downArray.ToArray(), 2);
        meshA.SetTriangles(sideArray.ToArray(), 3);
        meshA.uv = uvs.ToArray();
        int vlength = vertex.Length;
        Vector2[] v2 = new Vector2[vlength];
        for (int i = 0; i < vlength; i++)
        {
            // The collider follows the surface points, lowered by one unit.
            v2[i] = vertex[i].AddY(-1f);
        }
        if (v2.Length > 0 && GetComponent<EdgeCollider2D>())
        {
            GetComponent<EdgeCollider2D>().points = v2;
        }
        else
        {
            // Reached when there are no points or no edge collider, and logs the object's name.
            Debug.LogError(name);
        }
    }
    
    public void Splash(int index, float s)
    {
        if (index < 0 || index >= speed.Length || index * 4 + 1 >= waterVerticies.Length)
        {
            return;
        }
        
        // With Density 1, an s of 5 clamps to 2. Added to a speed of 0.5 this gives 2.5, which
        // clamps to 1. With Density 2, each division halves the result again.
        s = Mathf.Clamp(s, -2f, 2f) / Density;
        speed[index] += s;
        speed[index] = Mathf.Clamp(speed[index], -1f, 1f) / Density;
        isAwake = true;
        // Enabling the component keeps FixedUpdate running for the simulation.
        enabled = true;
        // Effects are throttled to one per 0.1 seconds, but the speed change above still applies.
        if (lastSplashTime > Time.time)
        {
            return;
        }
        
        lastSplashTime = Time.time + 0.1f;
        
        // The effect spawns at the column's z 3 vertex, in world space.
        var toCreate = cachedTransform.position + waterVerticies[index * 4 + 1];
        TileMapPool.InstantiateElement(SplashEffect, toCreate, Vector3.zero);
    }
    
    void FixedUpdate()
    {
        if (TarEffect != null)
        {
            // TarEffect jumps to a random plans-up corner on each step, 2 units further along z.
            TarEffect.transform.position = transform.position + plansupvertices[UnityEngine.Random.Range(0, plansupvertices.Count)].AddZ(2);
        }
        // The texture keeps scrolling even while the surface is still.
        RollOffset();
        if (!isAwake)
        {
            return;
        }
        bufferMesh = on ? meshA : meshB;
        on = !on;
        for (int i = 0, length = vertex.Length; i < length; i++)
        {
            // A damped spring toward y 0. The pull is Viscosity * 0.1 times -y, the damping is
            // speed * 0.01 / Viscosity, and both are divided by Density. A higher viscosity
            // therefore pulls harder and damps less.
            speed[i] += (this.Viscosity * 0.1f * -vertex[i].y - speed[i] * 0.01f / Viscosity) / Density;
            // Taper at the edges: with 20 columns, column 0 never moves, column 2 gets 2/5 of its
            // speed, column 16 gets 4/5 and column 19 gets 1/5.
            if (i < 5)
            {
                newHeight[i] += speed[i] * (i / 5f);
            }
            else if (i > length - 5)
            {
                newHeight[i] += speed[i] * ((length - i) / 5f);
            }
            else
            {
                newHeight[i] += speed[i];
            }
        }
        float[] l_delta = new float[size];
        float[] r_delta = new float[size];
        // Every delta is taken from this step's heights before any neighbour changes, so all pairs
        // use the same snapshot. A delta of 0.3 of each height difference goes into the
        // neighbour's speed here and into its height in the next loop.
        for (int i = 0; i < size; i++)
        {
            if (i > 0)
            {
                l_delta[i] = 0.3f * (newHeight[i] - newHeight[i - 1]) / Density;
                speed[i - 1] += l_delta[i];
            }
            if (i < size - 1)
            {
                r_delta[i] = 0.3f * (newHeight[i] - newHeight[i + 1]) / Density;
                speed[i + 1] += r_delta[i];
            }
        }
        for (int i = 0, length = vertex.Length; i < length; i++)
        {
            if (i > 0)
            {
                newHeight[i - 1] += l_delta[i];
            }
            
            if (i < size - 1)
            {
                newHeight[i + 1] += r_delta[i];
            }
            
            Vector2Extension.SetYLocal(ref vertex[i], newHeight[i]);
            // Converting the Vector2 to a Vector3 gives z 0, which matches the surface vertices.
            waterVerticies[i * 4 + 2] = vertex[i];
        }
        // Mesh.vertices copies the array, so it must be assigned on every step for the changes to
        // appear.
        bufferMesh.vertices = waterVerticies;
        meshFilter.sharedMesh = bufferMesh;
    }
    
    void RollOffset()
    {
        Vector2Extension.SetXLocal(ref internalOffset, offset);
        cachedMaterial.SetTextureOffset("_MainTex", internalOffset);
        offset += Time.deltaTime * 0.1f;
    }
    
    public void Simulate()
    {
        isAwake = true;
        // Splash clamps this huge push to its lower bound, which gives a full downward speed at a
        // random column.
        Splash(UnityEngine.Random.Range(0, vertex.Length), -1000000);
    }
    
    void OnTriggerEnter2D(Collider2D col)
    {
        // Bodies carrying a WaterFollowMovementController neither splash nor notify listeners.
        if (col.GetComponent<WaterFollowMovementController>())
            return;
        
        // With ballSize 1, the column is the truncated x offset from the water's origin, so a body
        // 7.8 units to the right hits column 7. Splash ignores any column outside the range.
        var index = (int)(col.transform.position.x - this.cachedTransform.position.x);
        // Uses a tenth of the vertical velocity, so falling at -15 pushes by -1.5.
        Splash(index, col.attachedRigidbody.velocity.y * 0.1f);
        var waterEnter = col.GetComponentInParent(typeof(IWaterEnter)) as IWaterEnter;
        if (waterEnter != null)
            waterEnter.OnWaterEnter(col, this, index, 0, true);
    }
}
