/*
 * Builds a flat, fan-shaped mesh in Start. Vertex 0 is the centre, coloured centerCol. Around it
 * sit frequency × renderArgs.Length rim vertices, spaced at equal angles clockwise. The rim
 * vertices cycle through the renderArgs offsets and colours in turn. One triangle joins the centre
 * to each pair of neighbouring rim vertices, and the last triangle wraps back to the first rim
 * vertex.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class MeshTest : MonoBehaviour
{
    [System.Serializable]
    public class RenderArg
    {
        public Vector3 offset;
        public Color color;
    }

    public Color centerCol;
    public int frequency = 10;
    public RenderArg[] renderArgs = new RenderArg[2];

    int numberOfPoints;
    Mesh mesh;
    Vector3[] vertices;
    int[] triangles;
    Color[] colors;

    void Start()
    {
        GetComponent<MeshFilter>().mesh = mesh = new Mesh();
        mesh.name = "Star Mesh";

        // For example, with frequency 10 and two renderArgs there are 20 rim points and the angle
        // is -18°. That gives 21 vertices and 60 triangle indices.
        numberOfPoints = frequency * renderArgs.Length;
        // Slot 0 is the centre and is never assigned, so it stays at the origin.
        vertices = new Vector3[numberOfPoints + 1];
        triangles = new int[numberOfPoints * 3];
        colors = new Color[numberOfPoints + 1];

        colors[0] = centerCol;

        //每一份对应的角度
        float angle = -360.0f / numberOfPoints;

        int step = 1;
        int triangleCnt = 1;

        //每一份渲染两个不同的顶点,全部顶点数为numberOfPoints
        for (int i = 0; i < frequency; i++)
        {
            for (int j = 0; j < renderArgs.Length; j++)
            {
                // Triangle k fills slots 3k, 3k+1 and 3k+2; slot 3k is left at 0, so every
                // triangle starts at the centre vertex.
                triangles[triangleCnt] = step;

                // Rim vertex n is its args offset rotated about Z by angle × (n-1).
                vertices[step] = Quaternion.Euler(0, 0, angle * (step - 1)) * renderArgs[j].offset;

                colors[step] = renderArgs[j].color;

                triangles[triangleCnt + 1] = step + 1;

                step++;
                triangleCnt += 3;
            }
        }

        //最后补一个三角形
        triangles[triangles.Length - 1] = 1;

        mesh.vertices = vertices;
        mesh.colors = colors;
        mesh.triangles = triangles;
    }

    void CircleRenderTest()
    {

    }
}
