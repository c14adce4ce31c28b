/*
 * Shows one cell of an 8×8 texture atlas on a unit quad. On Start and on every inspector change it
 * builds a fresh mesh whose UVs cover the cell at Row and Column, with Row 0 as the top row of the
 * texture.
 */
using UnityEngine;
[RequireComponent(typeof(MeshFilter))]
public class QuadTile : DorroNo.XBehaviour
{
    public static readonly int GridRows = 8;
    public static readonly int GridColumns = 8;
    [Range (0,7)]
    public int Row;
    [Range (0,7)]
    public int Column;

    void Start()
    {
        UpdateUV();
    }
    void OnValidate()
    {
        UpdateUV();
    }

    Mesh CreateQuadMesh()
    {
        Mesh mesh = new Mesh();

        Vector3[] v = new Vector3[] { 
            new Vector3(-0.5f, -0.5f, 0f), 
            new Vector3( 0.5f,  0.5f, 0f), 
            new Vector3( 0.5f, -0.5f, 0f), 
            new Vector3(-0.5f,  0.5f, 0f)
        };
        // Two triangles over vertices ordered bottom-left, top-right, bottom-right, top-left.
        int[] t = new int[] {0,1,2,1,0,3};

        // generate default uvs
        Vector2[] uv = new Vector2[] {
            new Vector2(0f,0f),
            new Vector2(1f,1f),
            new Vector2(1f,0f),
            new Vector2(0f,1f)
        };

        mesh.vertices = v;
        mesh.uv = uv;
        mesh.triangles = t;

        return mesh;
    }
    void UpdateUV()
    {
        MeshFilter filter = GetComponent<MeshFilter>();

        Mesh mesh = CreateQuadMesh();
        // override uvs in Rectangle
        int r = GridRows - Row - 1;
        // Row is flipped because UV v grows upward. Row 0, Column 2 gives r = 7, so u spans
        // 0.25–0.375 and v spans 0.875–1.
        int c = Column;
        var u1 = (float)(c+0)/(float)GridColumns;
        var u2 = (float)(c+1)/(float)GridColumns;
        var v1 = (float)(r+0)/(float)GridRows;
        var v2 = (float)(r+1)/(float)GridRows;
        mesh.uv = new Vector2[] {
            new Vector2(u1,v1),
            new Vector2(u2,v2),
            new Vector2(u2,v1),
            new Vector2(u1,v2)
        };

        filter.mesh = mesh;
    }
}
