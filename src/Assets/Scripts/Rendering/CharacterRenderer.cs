/*
 * Draws a character as a single textured quad whose corners and texture window are set from
 * outside. Start builds a default two-by-two quad centred on the origin and uploads it. Callers
 * then use CalculateCharacterSize to turn a sprite's pixel size into world units,
 * UpdateMeshVertices and UpdateMeshUVs to rewrite the corners and atlas coordinates in the cached
 * arrays, and ApplyMeshChanges to copy those arrays into the mesh. Nothing reaches the mesh until
 * that last call.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class CharacterRenderer : MonoBehaviour 
{
    // Public members
    public int standardHeightInPixels = 50;
    public float standardHeightInUnits = 2.0f;
    public bool keepAspectRatio = true;
    public int standardWidthInPixels = 50;
    public float standardWidthInUnits = 2.0f;

    // Private members
    private MeshFilter meshFilter;
    private Vector3[] vertices;
    private Vector3[] normals;
    private Vector4[] tangents;
    private Color[] colors;
    private Vector2[] uvs;
    private int[] triIndexes;
    
    #region MonoBehaviour
    
	// Use this for initialization
	void Start ()
    {
        meshFilter = GetComponent<MeshFilter>();
        
        GenerateMeshData();
        ApplyMeshChanges();
	}
	
	// Update is called once per frame
	void Update () 
    {
        
	}
    
    void OnDrawGizmos()
    {
        Gizmos.color = new Color(0, 0.5f, 1.0f, 1);
        float szY = standardHeightInUnits;
        // With keepAspectRatio the gizmo width uses the height value, and a BoxCollider's size,
        // when there is one, overrides both before the local scale is applied.
        float szX = keepAspectRatio? standardHeightInUnits : standardWidthInUnits;
        if(collider != null)
        {
            BoxCollider boxCollider = collider as BoxCollider;
            if(boxCollider != null)
            {
                szX = boxCollider.size.x;
                szY = boxCollider.size.y;
            }
        }
        szX *= transform.localScale.x;
        szY *= transform.localScale.y;
        Gizmos.DrawWireCube(transform.position, new Vector3(szX, szY, 0.0f));
    }

    #endregion MonoBehaviour

    #region Mesh
    void GenerateMeshData()
	{
		vertices = new Vector3[4];
		normals = new Vector3[4];
		tangents = new Vector4[4];
		colors = new Color[4];
		uvs = new Vector2[4];
		triIndexes = new int[6];
		
		// Generate centered to (0,0)
		vertices[0] = new Vector3(-1.0f, -1.0f, 0.0f);
		vertices[1] = new Vector3(1.0f, -1.0f, 0.0f);
		vertices[2] = new Vector3(-1.0f, 1.0f, 0.0f);
		vertices[3] = new Vector3(1.0f, 1.0f, 0.0f);
		normals[0] = normals[1] = normals[2] = normals[3] = new Vector3(0.0f, 0.0f, -1.0f);
		tangents[0] = (Vector4)new Vector3(1.0f, 0.0f, 0.0f);
		tangents[1] = (Vector4)new Vector3(0.0f, 1.0f, 0.0f);
		tangents[2] = (Vector4)new Vector3(0.0f, -1.0f, 0.0f);
		tangents[3] = (Vector4)new Vector3(-1.0f, 0.0f, 0.0f);
		colors[0] = colors[1] = colors[2] = colors[3] = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		uvs[0] = new Vector2(0.0f, 0.0f);
		uvs[1] = new Vector2(1.0f, 0.0f);
		uvs[2] = new Vector2(0.0f, 1.0f);
		uvs[3] = new Vector2(1.0f, 1.0f);
		
		// The two triangles share the diagonal between vertices 1 and 2 and wind clockwise as seen
		// from negative z, the side the (0,0,-1) normals face, which Unity treats as the front.
		triIndexes[0] = 0;
		triIndexes[1] = 2;
		triIndexes[2] = 1;
		triIndexes[3] = 1;
		triIndexes[4] = 2;
		triIndexes[5] = 3;
	}

    /// <summary>
    /// Anchors the quad at its bottom centre: with bottomCenter (0,0) and size (2,4) the corners
    /// span x from -1 to 1 and y from 0 to 4, all at z 0. It writes into the arrays Start
    /// allocated.
    /// </summary>
    public void UpdateMeshVertices(Vector2 bottomCenter, Vector2 size)
    {
        float halfWidth = 0.5f * size.x;
        vertices[0] = (Vector3)new Vector2(bottomCenter.x - halfWidth, bottomCenter.y);               // Left-Bottom
        vertices[1] = (Vector3)new Vector2(bottomCenter.x + halfWidth, bottomCenter.y);               // Right-Bottom
        vertices[2] = (Vector3)new Vector2(bottomCenter.x - halfWidth, bottomCenter.y + size.y);      // Left-Top
        vertices[3] = (Vector3)new Vector2(bottomCenter.x + halfWidth, bottomCenter.y + size.y);      // Right-Top
    }

    public void UpdateMeshUVs(UIAtlas atlas, UIAtlas.Sprite sprite, bool swapX, bool swapY)
    {
        // Sanity checks
        if(atlas == null || atlas.texture == null || sprite == null)
            return;

        float texW = atlas.texture.width;
        float texH = atlas.texture.height;
        
        float uvLeft  = sprite.inner.xMin / texW;
        float uvRight = sprite.inner.xMax / texW;
        // Atlas pixel rows are flipped into texture V here, so the sprite's yMax ends up as the
        // smaller V: with a 256-high texture and inner y from 0 to 64, uvBottom is 1 and uvTop is
        // 0.75, and the bottom vertices take 0.75.
        float uvBottom = 1.0f - sprite.inner.yMin / texH;
        float uvTop = 1.0f - sprite.inner.yMax / texH;

        // Swapping a pair mirrors the sprite on that axis without touching the vertices.
        if(swapX)
            Utils.Swap(ref uvLeft, ref uvRight);
        if(swapY)
            Utils.Swap(ref uvBottom, ref uvTop);

        uvs[0] = new Vector2(uvLeft, uvTop);       // Left-Bottom
        uvs[1] = new Vector2(uvRight, uvTop);      // Right-Bottom
        uvs[2] = new Vector2(uvLeft, uvBottom);    // Left-Top
        uvs[3] = new Vector2(uvRight, uvBottom);   // Right-Top
    }

    public void ApplyMeshChanges()
    {
        // Triangles are assigned last so they index into the vertex arrays that were just set.
        Mesh mesh = meshFilter.mesh;
        mesh.vertices = vertices;
        mesh.normals = normals;
        mesh.tangents = tangents;
        mesh.colors = colors;
        mesh.uv = uvs;
        mesh.triangles = triIndexes;
    }
    #endregion Mesh

    /// <summary>
    /// Scales the standard unit size by how many standard pixel heights and widths the sprite's
    /// inner rect spans. An inner rect 100 pixels high with standardHeightInPixels 50 and
    /// standardHeightInUnits 2 gives a height of 4 units. Without a sprite it returns the standard
    /// width and height unchanged.
    /// </summary>
    public Vector2 CalculateCharacterSize(UIAtlas.Sprite sprite)
    {
        if(sprite != null)
        {
            // Calculate the height of the character given its current texture
            float spriteScaleY = (sprite.inner.height / standardHeightInPixels);
            float spriteSizeY = standardHeightInUnits * spriteScaleY;

            if(keepAspectRatio)
            {
                // If we want to keep aspect ratio, then width == height in pixels, so we reuse that.
                standardWidthInPixels = standardHeightInPixels;
                standardWidthInUnits = standardHeightInUnits;
            }

            // Calculate the width of the character given its current texture
            float spriteScaleX = (sprite.inner.width / standardWidthInPixels);
            float spriteSizeX = standardWidthInUnits * spriteScaleX;

            return new Vector2(spriteSizeX, spriteSizeY);
        }
        else    // No sprite, return the standard size
        {
            return new Vector2(standardWidthInUnits, standardHeightInUnits);
        }
    }
}
