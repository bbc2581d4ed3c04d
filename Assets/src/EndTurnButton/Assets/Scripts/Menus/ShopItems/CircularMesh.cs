/*
 * Builds a flat disc mesh as a triangle fan and maps it onto one sprite frame's UV rectangle, so a
 * button's image can be drawn as a circle. CreateFromGO reads the first frame of the first state
 * of the source's UIButton and uses half its width as the radius. It passes these to Create with
 * the shared sectorCount. It then clones the template, gives the clone the new mesh, and reuses
 * the source renderer's material so the same texture is sampled.
 */
using UnityEngine;
 
public class CircularMesh
{     
	/// <summary>
	/// Public and static, so changing it affects every later CreateFromGO call. With the default of
	/// 24, each sector spans 15 degrees.
	/// </summary>
	public static int sectorCount = 24;


    public static GameObject CreateFromGO(GameObject sourcePrefab, GameObject template)
    {
        UIButton uiButton = sourcePrefab.GetComponent<UIButton>();
        Rect uvs = uiButton.States[0].spriteFrames[0].uvs;
        float radius = uiButton.width / 2f;
        Mesh mesh = CircularMesh.Create(uvs, radius, sectorCount);


        var circle = Object.Instantiate(template) as GameObject;

		circle.GetComponent<MeshFilter>().sharedMesh = mesh;
		circle.renderer.sharedMaterial = sourcePrefab.renderer.sharedMaterial;

        return circle;
    }


    public static Mesh Create(Rect sourceUVs, float radius, int sectorCount)
    {
		Mesh mesh = new Mesh();
  
        float angle = 0f;
        float angleDelta = 2 * Mathf.PI / sectorCount;

        int numVertices = sectorCount + 1;
        Vector3[] vertices = new Vector3[numVertices];

        int numTriangles = sectorCount * 3;
        int[] triangles = new int[numTriangles];

        Vector2[] uvs = new Vector2[numVertices];


        // Vertex 0 is the centre; vertices 1 to sectorCount lie on the rim, starting at angle 0 on
        // +x and going counterclockwise.
        vertices[0] = new Vector3(0f, 0f, 0f);
        for(int vertexIndex = 1; vertexIndex < numVertices; vertexIndex++)
        {
            vertices[vertexIndex] = new Vector3(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius, 0f);
            angle += angleDelta;
        }


        int triangleInd = 0;
        for(int sectorIndex = 0; sectorIndex < sectorCount; sectorIndex++)
        {
            triangles[triangleInd] = 0;
            // Each triangle lists the centre, then the next rim vertex, then the current one,
            // which winds it clockwise as seen from -z. With 24 sectors, sector 0 gives 0,3,2,
            // sector 22 gives 0,1,24 and sector 23 gives 0,2,1, so the modulo closes the ring.
            triangles[triangleInd + 1] = ((sectorIndex + 2) % sectorCount) + 1;
            triangles[triangleInd + 2] = ((sectorIndex + 1) % sectorCount) + 1;
            triangleInd += 3;
        }


        float xCenter = sourceUVs.center.x;
        float yCenter = sourceUVs.center.y;

        for (int uvIndex = 0; uvIndex < uvs.Length; uvIndex++) 
        {
            // Scales the rim down to the half-width and half-height of the UV rect around its
            // centre. For example, the rim vertex at angle 0 gets u equal to center.x plus
            // width/2, the rect's right edge. A radius of 0 would divide by zero here.
            float u = xCenter + vertices[uvIndex].x / (radius) * (sourceUVs.width / 2);
            float v = yCenter + vertices[uvIndex].y / (radius) * (sourceUVs.height / 2);
            uvs[uvIndex] = new Vector2(u, v);
        }


        mesh.vertices = vertices;
        mesh.triangles = triangles;
        mesh.uv = uvs;

        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        mesh.Optimize();
 
        return mesh;
    }
}
