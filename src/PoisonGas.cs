/*
 * Poison-gas ground tile: touching its trigger kills an unprotected player or, for a protected
 * one, counts toward a survive-poison achievement. DrawCall builds its mesh by raycasting up and
 * down against the OnGround layer at evenly spaced columns, giving a ceiling and floor height for
 * each. It then splits the strip into leading-cap, body and end-cap triangles with UVs that ramp
 * up, run and ramp down. Column midpoints become BasePoints, which place emitted particles. A fire
 * loop plays while the tile is visible.
 */
using UnityEngine;

public class PoisonGas : OnGroundTile2D
{
    public GameObject SplashEffect;

    private void OnTriggerEnter2D()
    {
        if (!IsPlayerProtected())
            KillThePlayer();
        else
            Achievements.Consume(AchievementCategoryType.Survive_Poison, 1);
    }

    public override void PlayerDieAction()
    {
        // The death cause sits two units above the player and pings this tile's object.
        Player.Die(new CauseOfDeath(RalroRoSingleton<Player>.Instance.cachedTransform.position.AddY(2f), PlayerDeathType, null) { PingObject = cachedGameObject });
    }

    public override void RalroRoOnBecameVisible()
    {
        base.RalroRoOnBecameVisible();

        AudioManager.Assets_Sounds_SoundSFX_Enviroment_Fire_SFX_Fire_LP_01_wav.Play(cachedTransform);
    }

    public override void RalroRoOnBecameInvisible()
    {
        base.RalroRoOnBecameInvisible();

        AudioManager.Assets_Sounds_SoundSFX_Enviroment_Fire_SFX_Fire_LP_01_wav.Stop(cachedTransform);
    }

    protected override void GenerateCollider(Vector2[] basePoints)
    {
        // Ignores the given points and makes the edge collider a single segment between
        // BaseVertices 2 and 3.
        Vector2[] points = new Vector2[] { BaseVertices[2], BaseVertices[3] };

        GetComponent<EdgeCollider2D>().points = points;
    }

    public override void EmitParticles()
    {
        int bpl1 = BasePoints.Length - 1;

        for (int i = 0, l = ParticleSystems.Count; i < l; i++)
        {
            var ps = ParticleSystems[i];

            // Picks a column by time: PingPong at 300 per second over 0..bpl1-1, plus one, so
            // column 0 is skipped; e.g. 10 base points give columns 1 to 9.
            int pos = Mathf.FloorToInt(Mathf.PingPong(Time.time * 300, bpl1 - 1)) + 1;

            var pscpos = cachedTransform.position.AddX(BasePoints[pos].x);
            float posY = BasePoints[pos].y;

            // A column's upper and lower vertices are read at indices 2*pos and 2*pos+1.
            float upY = BaseVertices[pos * 2].y;
            float dwY = BaseVertices[pos * 2 + 1].y;

            // When the gas is taller than a particle, a random height keeps the whole particle
            // inside, otherwise the midpoint is used; e.g. top 3, bottom 0, size 1 gives y between
            // 0.5 and 2.5.
            if (upY - dwY > ps.startSize)
            {
                float size = ps.startSize / 2;

                posY = UnityEngine.Random.Range(dwY + size, upY - size);
            }

            // Emits straight up at the system's start speed, size, lifetime and colour.
            ps.Emit(pscpos.AddY(posY), new Vector3(0, ps.startSpeed, 0), ps.startSize, ps.startLifetime, ps.startColor);
        }
    }

    public override void DrawCall(bool updatemap)
    {
        Clear();

        #region

        var Triangles1 = new System.Collections.Generic.List<Vector3>();
        var Triangles2 = new System.Collections.Generic.List<Vector3>();
        var Triangles3 = new System.Collections.Generic.List<Vector3>();

        var uvs = new System.Collections.Generic.List<Vector2>();

        // Columns are spaced Scale apart; e.g. Width 2 gives 4*2 + 5 = 13 columns and 26 vertices.
        int steps = 4 * Width + 2 + 2 + 1;

        float offsetuv = 0;

        // Rays start one unit above the tile; each later column's origin takes the previous
        // column's mid-height, so the rays follow the gas pocket as terrain rises or falls.
        var currentpos = transform.position.AddY(1);
        var floorY = transform.position.y;
        var ceilingY = transform.position.y;

        for (int i = 0; i < steps; i++)
        {
            var rayPosition = currentpos.AddX(i * Scale);

            var hit = Physics2D.Raycast(rayPosition, Vector2Extension.down, Mathf.Infinity, 1 << LayerMask.NameToLayer("OnGround"));

            // On a miss the previous column's floor, or the tile's own y at first, is reused; the
            // ceiling works the same way.
            if (hit.collider != null)
                floorY = hit.point.y;


            var hit1 = Physics2D.Raycast(rayPosition, Vector2.up, Mathf.Infinity, 1 << LayerMask.NameToLayer("OnGround"));

            if (hit1.collider != null)
                ceilingY = hit1.point.y;

            currentpos = currentpos.SetY((ceilingY + floorY) / 2);

            // Vertices are local to the tile, the top at z -0.5 and the bottom at z -1.
            upvertices.Add(new Vector3(i * Scale, ceilingY - transform.position.y, -0.5f));
            downvertices.Add(new Vector3(i * Scale, floorY - transform.position.y, -1));

            // U rises 0.5 per column over the first two, 0.25 through the body and falls 0.5 over
            // the last three; with 13 columns u runs 0, 0.5, 1, 1.25 up to 2.75, then 3, 2.5, 2.
            if (i < 2)
            {
                uvs.Add(new Vector2(offsetuv, 1));
                uvs.Add(new Vector2(offsetuv, 0));
                offsetuv += 0.5f;
            }
            else if (i >= steps - 2 - 1)
            {
                uvs.Add(new Vector2(offsetuv, 1));
                uvs.Add(new Vector2(offsetuv, 0));
                offsetuv -= 0.5f;
            }
            else
            {
                uvs.Add(new Vector2(offsetuv, 1));
                uvs.Add(new Vector2(offsetuv, 0));
                offsetuv += 0.25f;
            }
        }

        // Each column adds a top then a bottom vertex, so the quad from column k to k+1 uses
        // vertices 2k to 2k+3 as two triangles. This loop covers the first two quads, the next the
        // body, the last the final two quads.
        for (int i = 0; i < 4; i += 2)
        {
            Triangles1.Add(new Vector3(i + 2, i + 1, i));
            Triangles1.Add(new Vector3(i + 3, i + 1, i + 2));
        }
        for (int i = 4; i < 2 * steps - 4 - 2; i += 2)
        {
            Triangles2.Add(new Vector3(i + 2, i + 1, i));
            Triangles2.Add(new Vector3(i + 3, i + 1, i + 2));
        }
        for (int i = 2 * steps - 4 - 2; i < 2 * steps - 2; i += 2)
        {
            Triangles3.Add(new Vector3(i + 2, i + 1, i));
            Triangles3.Add(new Vector3(i + 3, i + 1, i + 2));
        }

        var bodyTriangles = new System.Collections.Generic.List<int>(Triangles2.Count * 3);

        foreach (var ve in Triangles2)
        {
            bodyTriangles.Add((int)ve.x);
            bodyTriangles.Add((int)ve.y);
            bodyTriangles.Add((int)ve.z);
        }

        var leadingCapTriangles = new System.Collections.Generic.List<int>(Triangles1.Count * 3);

        foreach (var ve in Triangles1)
        {
            leadingCapTriangles.Add((int)ve.x);
            leadingCapTriangles.Add((int)ve.y);
            leadingCapTriangles.Add((int)ve.z);
        }

        var capTriangles = new System.Collections.Generic.List<int>(Triangles3.Count * 3);

        foreach (var ve in Triangles3)
        {
            capTriangles.Add((int)ve.x);
            capTriangles.Add((int)ve.y);
            capTriangles.Add((int)ve.z);
        }

        var meshes = new Mesh[Meshes.Length];

        // Submesh 0 holds the caps and submesh 1 the body. Vertices are added only on the first
        // pass, and the leading cap, merged into the cap list then, stays in it for every later
        // mesh.
        for (int j = 0; j < Meshes.Length; j++)
        {
            meshes[j] = new Mesh();

            Meshes[j].sharedMesh = meshes[j];

            meshes[j].subMeshCount = 2;

            if (j == 0)
                for (int i = 0; i < steps; i++)
                    vertices.Add(new[] { upvertices[i], downvertices[i] });

            meshes[j].vertices = vertices.ToArray();

            if (j == 0)
                capTriangles.AddRange(leadingCapTriangles);

            meshes[j].SetTriangles(capTriangles.ToArray(), 0);
            meshes[j].SetTriangles(bodyTriangles.ToArray(), 1);
            meshes[j].uv = uvs.ToArray();
            meshes[j].RecalculateNormals();
            meshes[j].RecalculateBounds();
            meshes[j].Optimize();
        }

        SaveMeshData(meshes);

        var basepoints = new System.Collections.Generic.List<Vector2>();

        // BasePoints skip the first and last column; each keeps the column's x at the gas's
        // mid-height.
        for (int i = 1; i < upvertices.Count - 1; i += 1)
            basepoints.Add(upvertices[i].SetY((upvertices[i].y + downvertices[i].y) / 2));

        BasePoints = basepoints.ToArray();

        GenerateCollider(BasePoints);

        if (updatemap)
            UpdateMap();

        #endregion
    }
}
