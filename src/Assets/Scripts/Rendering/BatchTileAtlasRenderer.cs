/*
 * Merges the quads of child TileAtlasRenderer components that share this object's atlas into one
 * mesh on this object, then hides those children. On the first Update, Initialize collects the
 * matching tiles and copies each tile's four vertices and six indices into shared arrays,
 * expressed in this object's local space. It then pushes them to the MeshFilter's mesh and creates
 * a material from the atlas texture only when none is assigned. The tiles' own mesh arrays must
 * already be filled, which their Start does.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class BatchTileAtlasRenderer : MonoBehaviour 
{
	// Public members
	public UIAtlas atlas;

    // Private members
    private MeshFilter meshFilter;
    private Vector3[] vertices;
    private Vector3[] normals;
    private Vector4[] tangents;
    private Color[] colors;
    private Vector2[] uvs;
    private int[] triIndexes;
    private bool initialized;
    
	// Use this for initialization
	void Start () 
	{
        meshFilter = GetComponent<MeshFilter>();
	}
	
	// Update is called once per frame
	void Update () 
	{
	    // Deferring the build to the first Update rather than Start lets the child tiles' Start,
	    // which fills their mesh arrays, run first, and the flag makes the build happen once.
	    if (!initialized)
            Initialize();
	}

    public void Initialize()
    {
        // Don't initialize again
        initialized = true;

        // Get all TileAtlasRenderers on children whose atlas matches this one.
        TileAtlasRenderer[] tiles = GetValidTiles();
        GenerateMeshData(tiles);
        ApplyMeshChanges();
        GenerateMaterial();

        for (int i = 0; i < tiles.Length; ++i)
        {
            // Both the tile script and its renderer are switched off so the tiles are drawn only
            // through the batched mesh, not twice.
            tiles[i].enabled = false;
            tiles[i].renderer.enabled = false;
        }
    }

    TileAtlasRenderer[] GetValidTiles()
    {
        TileAtlasRenderer[] allTiles = GetComponentsInChildren<TileAtlasRenderer>(true);
        List<TileAtlasRenderer> validTiles = new List<TileAtlasRenderer>(allTiles.Length);
        for (int i = 0; i < allTiles.Length; ++i)
        {
            // Tiles are matched by reference to the same atlas, and a tile using a different atlas
            // is left alone and keeps rendering itself.
            if(allTiles[i].atlas == atlas)
                validTiles.Add(allTiles[i]);
        }

        return validTiles.ToArray();
    }

    void GenerateMeshData(TileAtlasRenderer[] tiles)
    {
        int tileCount = tiles.Length;
        Matrix4x4 world2Local = transform.worldToLocalMatrix;

        Debug.Log("Generating data mesh for " + tileCount + " tiles");

        vertices = new Vector3[4 * tileCount];
        normals = new Vector3[4 * tileCount];
        tangents = new Vector4[4 * tileCount];
        colors = new Color[4 * tileCount];
        uvs = new Vector2[4 * tileCount];
        triIndexes = new int[6 * tileCount];

        for (int i = 0; i < tileCount; ++i)
        {
            int geomStart = 4 * i;
            int indexStart = 6 * i;

            // Calculate the diff matrix between world and this batched renderer
            Transform tileTrans = tiles[i].transform;
            Matrix4x4 local2World = tileTrans.localToWorldMatrix;
            // Composing this object's world-to-local matrix with the tile's local-to-world matrix
            // maps tile-local coordinates straight into this object's local space, so the merged
            // mesh lines up when drawn under this transform.
            Matrix4x4 diff = world2Local * local2World;

            // Apply that to the mesh
            for (int o = 0; o < 4; ++o)
            {
                vertices[geomStart + o] = diff.MultiplyPoint(tiles[i].Vertices[o]);
                normals[geomStart + o] = diff.MultiplyVector(tiles[i].Normals[o]);
                tangents[geomStart + o] = (Vector4)diff.MultiplyVector((Vector3)tiles[i].Tangents[o]);
                colors[geomStart + o] = tiles[i].Colors[o];
                uvs[geomStart + o] = tiles[i].UVs[o];
            }
            for (int o = 0; o < 6; ++o)
                triIndexes[indexStart + o] = geomStart + tiles[i].TriIndexes[o];
        }
    }

    public void ApplyMeshChanges()
    {
        Mesh mesh = meshFilter.mesh;
        mesh.vertices = vertices;
        mesh.normals = normals;
        mesh.tangents = tangents;
        mesh.colors = colors;
        mesh.uv = uvs;
        mesh.triangles = triIndexes;
    }
    
    void GenerateMaterial()
    {
        if (this.renderer.material == null)
        {
            Shader shader = Shader.Find("Mobile/Unlit Alpha");
            Material mat = new Material(shader);
            mat.SetTexture("_MainTex", atlas.texture);
            this.renderer.material = mat;
        }
    }
}
