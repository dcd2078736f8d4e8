using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class TileRenderer : MonoBehaviour 
{
    // Public members
    public Vector2 size = new Vector2(1.0f, 1.0f);
    public Vector3 offset = new Vector3(0.0f, 0.0f, 0.0f);
    public float uMin = 0.0f;
    public float uMax = 1.0f;
    public float vMin = 0.0f;
    public float vMax = 1.0f;
    public Texture2D texture;

    // Private members
    private MeshFilter meshFilter;
    private Vector3[] vertices;
    private Vector3[] normals;
    private Vector2[] uvs;
    private int[] triIndexes;

    // Use this for initialization
    void Start()
    {
        meshFilter = GetComponent<MeshFilter>();

        RegenerateGeometry();
    }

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
        vertices = new Vector3[4];
        normals = new Vector3[4];
        uvs = new Vector2[4];
        triIndexes = new int[6];

        // Generate centered to offset
        vertices[0] = new Vector3(offset.x - size.x, offset.y - size.y, offset.z);
        vertices[1] = new Vector3(offset.x + size.x, offset.y - size.y, offset.z);
        vertices[2] = new Vector3(offset.x - size.x, offset.y + size.y, offset.z);
        vertices[3] = new Vector3(offset.x + size.x, offset.y + size.y, offset.z);
        normals[0] = normals[1] = normals[2] = normals[3] = new Vector3(0.0f, 0.0f, -1.0f);

        // UVs straight from the whole texture
        uvs[0] = new Vector2(uMin, vMin);
        uvs[1] = new Vector2(uMax, vMin);
        uvs[2] = new Vector2(uMin, vMax);
        uvs[3] = new Vector2(uMax, vMax);

        triIndexes[0] = 0;
        triIndexes[1] = 2;
        triIndexes[2] = 1;
        triIndexes[3] = 1;
        triIndexes[4] = 2;
        triIndexes[5] = 3;
    }

    void ApplyMeshChanges()
    {
        if (meshFilter != null)
        {
            Mesh mesh = meshFilter.mesh;
            mesh.vertices = vertices;
            mesh.normals = normals;
            mesh.uv = uvs;
            mesh.triangles = triIndexes;
        }
    }
    #endregion Mesh

    void GenerateMaterial()
    {
        Shader shader = Shader.Find("Mobile/Unlit Alpha");
        Material mat = new Material(shader);
        mat.SetTexture("_MainTex", texture);
        this.renderer.material = mat;
    }
}
