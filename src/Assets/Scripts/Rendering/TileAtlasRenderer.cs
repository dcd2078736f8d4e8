/*
 * Builds one quad that shows a chosen part of a named sprite from an atlas, and exposes its mesh
 * arrays to batching code. Start, or RegenerateGeometry after the public fields are edited, fills
 * the vertex, normal, tangent, colour, UV and index arrays. It then uploads them to the
 * MeshFilter's mesh and assigns a fresh material that uses the atlas texture. The
 * ExecuteInEditMode attribute makes this run in the editor as well as in play.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class TileAtlasRenderer : MonoBehaviour 
{
    // Public members
    public Vector2 size = new Vector2(1.0f, 1.0f);
    public Vector3 offset = new Vector3(0.0f, 0.0f, 0.0f);
    public float uMin = 0.0f;
    public float uMax = 1.0f;
    public float vMin = 0.0f;
    public float vMax = 1.0f;
    public UIAtlas atlas;
    public string texture = string.Empty;

    // Private members
    private MeshFilter meshFilter;
    private Vector3[] vertices;
    private Vector3[] normals;
    private Vector4[] tangents;
    private Color[] colors;
    private Vector2[] uvs;
    private int[] triIndexes;

    // Mesh data accessors
    internal Vector3[] Vertices
    {
        // These accessors hand out the arrays themselves, not copies, so changes made through them
        // alter this tile's data. They stay null until GenerateMeshData has run.
        get { return vertices; }
    }

    internal Vector3[] Normals
    {
        get { return normals; }
    }

    internal Vector4[] Tangents
    {
        get { return tangents; }
    }

    internal Color[] Colors
    {
        get { return colors; }
    }

    internal Vector2[] UVs
    {
        get { return uvs; }
    }

    internal int[] TriIndexes
    {
        get { return triIndexes; }
    }

    // Use this for initialization
    void Start()
    {
        meshFilter = GetComponent<MeshFilter>();

        GenerateMeshData();
        ApplyMeshChanges();
        GenerateMaterial();
    }

    #region Gizmos
    void OnDrawGizmos()
    {
        Gizmos.color = new Color(0.7f, 0.0f, 1.0f, 1.0f);
        float width = 2.0f * size.x * transform.localScale.x;
        float height = 2.0f * size.y * transform.localScale.y;
    }
    #endregion Gizmos

    #region geometry regeneration
    public void RegenerateGeometry()
    {
        GenerateMeshData();
        ApplyMeshChanges();
        GenerateMaterial();
	 }
    #endregion geometry regeneration

    #region Mesh
    void GenerateMeshData()
    {
        // size is a half-extent: size (1,1) with offset (0,0,0) gives corners at plus and minus 1,
        // a quad two units across, lying in the plane z = offset.z.
        vertices = new Vector3[4];
        normals = new Vector3[4];
        tangents = new Vector4[4];
        colors = new Color[4];
        uvs = new Vector2[4];
        triIndexes = new int[6];

        // Generate centered to offset
        vertices[0] = new Vector3(offset.x - size.x, offset.y - size.y, offset.z);
        vertices[1] = new Vector3(offset.x + size.x, offset.y - size.y, offset.z);
        vertices[2] = new Vector3(offset.x - size.x, offset.y + size.y, offset.z);
        vertices[3] = new Vector3(offset.x + size.x, offset.y + size.y, offset.z);
        normals[0] = normals[1] = normals[2] = normals[3] = new Vector3(0.0f, 0.0f, -1.0f);
        tangents[0] = (Vector4)new Vector3(1.0f, 0.0f, 0.0f);
        tangents[1] = (Vector4)new Vector3(0.0f, 1.0f, 0.0f);
        tangents[2] = (Vector4)new Vector3(0.0f, -1.0f, 0.0f);
        tangents[3] = (Vector4)new Vector3(-1.0f, 0.0f, 0.0f);
        colors[0] = colors[1] = colors[2] = colors[3] = new Color(1.0f, 1.0f, 1.0f, 1.0f);

        // Calculate UVs
        UIAtlas.Sprite sprite = atlas.GetSprite(texture);
        float texSizeX = atlas.texture.width;
        float texSizeY = atlas.texture.height;
        // uMin and uMax pick a fraction of the sprite's inner rect: inner x from 64 to 128 on a
        // 256-wide texture, with uMin 0 and uMax 0.5, gives U from 0.25 to 0.375.
        float usMin = Mathf.Lerp(sprite.inner.xMin, sprite.inner.xMax, uMin) / texSizeX;
        float usMax = Mathf.Lerp(sprite.inner.xMin, sprite.inner.xMax, uMax) / texSizeX;
        // vMin feeds isMax and vMax feeds iMin because pixel rows are flipped into V. For inner y
        // 0 to 64 on a 256-high texture with vMin 0 and vMax 1, the bottom corners get vsMin 0.75
        // and the top corners get vsMax 1.
        float isMax = Mathf.Lerp(sprite.inner.yMin, sprite.inner.yMax, vMin);
        float iMin = Mathf.Lerp(sprite.inner.yMin, sprite.inner.yMax, vMax);
        float vsMin = 1.0f - iMin / texSizeY;
        float vsMax = 1.0f - isMax / texSizeY;

        uvs[0] = new Vector2(usMin, vsMin);
        uvs[1] = new Vector2(usMax, vsMin);
        uvs[2] = new Vector2(usMin, vsMax);
        uvs[3] = new Vector2(usMax, vsMax);

        triIndexes[0] = 0;
        triIndexes[1] = 2;
        triIndexes[2] = 1;
        triIndexes[3] = 1;
        triIndexes[4] = 2;
        triIndexes[5] = 3;
    }

    public void ApplyMeshChanges()
	{
        // meshFilter is only set in Start, so a rebuild before Start fills the arrays but leaves
        // the mesh unchanged.
        if (meshFilter != null)
        {
            Mesh mesh = meshFilter.mesh;
            mesh.vertices = vertices;
            mesh.normals = normals;
            mesh.tangents = tangents;
            mesh.colors = colors;
            mesh.uv = uvs;
            mesh.triangles = triIndexes;
        }
    }
    #endregion Mesh

    /// <summary>
    /// Unlike the batching renderer, this always builds and assigns a new material, replacing
    /// whatever the renderer had.
    /// </summary>
    void GenerateMaterial()
    {
        Shader shader = Shader.Find("Mobile/Unlit Alpha");
        Material mat = new Material(shader);
        mat.SetTexture("_MainTex", atlas.texture);
        this.renderer.material = mat;
    }
}
