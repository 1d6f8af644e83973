/*
 * Editor-side grid of 2D joints that can be jittered and is drawn as gizmos. Start and OnEnable
 * both rebuild a SizeX by SizeY grid with joint (x, y) at integer coordinates and one Mesh per
 * cell, and because the component runs in edit mode this happens in the editor too. The Randomize
 * context menu entry starts a coroutine that nudges every joint once per frame for Iterations
 * frames. OnDrawGizmos redraws the joints, their links and a shaded quad for each cell on every
 * gizmo pass.
 */
using System.Collections;
using UnityEngine;

[ExecuteInEditMode]
public class JointVisualizer : MonoBehaviour
{
    /// <summary>
    /// Frames the Randomize command keeps jittering; at up to 0.1 per axis per frame, the default
    /// 50 can move a joint at most 5 units along each axis.
    /// </summary>
    public int Iterations = 50;
    public Vector2[,] Joints;
    public Mesh[,] Meshes;
    /// <summary>
    /// Index buffer shared by every cell quad; it must index the four vertices built in
    /// OnDrawGizmos, ordered (x,y), (x+1,y), (x,y+1), (x+1,y+1).
    /// </summary>
    public int[] Triangles;
    /// <summary>
    /// Grid size is read only when Start or OnEnable rebuilds the arrays.
    /// </summary>
    public int SizeX;
    public int SizeY;
    Coroutine runningCoroutine;

    private void Start()
    {
        Joints = new Vector2[SizeX, SizeY];
        // DestroyImmediate is used because this also runs in edit mode, where Destroy is not
        // allowed; old meshes are freed before the array is replaced.
        if (Meshes != null) foreach (Mesh mesh in Meshes) DestroyImmediate(mesh);
        Meshes = new Mesh[SizeX, SizeY];

        for (int x = 0; x < Joints.GetLength(0); x++)
        {
            for (int y = 0; y < Joints.GetLength(1); y++)
            {
                Joints[x, y] = new Vector2(x, y);
                Meshes[x, y] = new Mesh();
            }
        }
    }

    void OnEnable()
    {
        // Same rebuild as Start; OnEnable runs first, so on the first enable the grid is built
        // twice.
        Joints = new Vector2[SizeX, SizeY];
        if (Meshes != null) foreach (Mesh mesh in Meshes) DestroyImmediate(mesh);
        Meshes = new Mesh[SizeX, SizeY];

        for (int x = 0; x < Joints.GetLength(0); x++)
        {
            for (int y = 0; y < Joints.GetLength(1); y++)
            {
                Joints[x, y] = new Vector2(x, y);
                Meshes[x, y] = new Mesh();
            }
        }
    }

    [ContextMenu("Randomize")]
    public void RandomizeIterated()
    {
        runningCoroutine = StartCoroutine(Randomizer(Iterations));
    }

    IEnumerator Randomizer(int iterations)
    {
        // StartCoroutine runs this body up to the first yield before RandomizeIterated stores the
        // result, so here runningCoroutine still holds the previous run, which is stopped so two
        // runs never jitter at once.
        if (runningCoroutine != null)
        {
            StopCoroutine(runningCoroutine);
        }

        for (int i = 0; i < iterations; i++)
        {
            Randomize();
            yield return new WaitForEndOfFrame();
        }
    }

    public void Randomize()
    {
        for (int x = 0; x < Joints.GetLength(0); x++)
        {
            for (int y = 0; y < Joints.GetLength(1); y++)
            {
                Joints[x, y] += new Vector2(Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f));
            }
        }
    }

    private void OnDrawGizmos()
    {
        if (Joints != null)
        {
            Gizmos.color = Color.green;

            for (int x = 0; x < Joints.GetLength(0); x++)
            {
                for (int y = 0; y < Joints.GetLength(1); y++)
                {
                    // Cube of side 0.2 at each joint; joint values are offsets from the object's
                    // position.
                    Gizmos.DrawWireCube(transform.position + (Vector3)Joints[x,y],Vector3.one/5);

                    // Each link is drawn from both of its ends, so every edge is drawn twice.
                    if (x > 0)
                    {
                        Gizmos.DrawLine(transform.position + (Vector3)Joints[x, y], transform.position + (Vector3)Joints[x - 1, y]);
                    }
                    if (x < Joints.GetLength(0) - 1)
                    {
                        if (y < Joints.GetLength(1) - 1)
                        {
                            // Shade grows with the column: for SizeX 5, cells in columns 0 to 3
                            // get grey 0, 0.2, 0.4 and 0.6.
                            float grey = (float)x / Joints.GetLength(0);

                            Gizmos.color = new Color(grey,grey,grey);
                            Vector3[] vertices = new Vector3[4];
                            vertices[0] = new Vector2(Joints[x, y].x, Joints[x, y].y);
                            vertices[1] = new Vector2(Joints[x + 1, y].x, Joints[x + 1, y].y);
                            vertices[2] = new Vector2(Joints[x, y + 1].x, Joints[x, y + 1].y);
                            vertices[3] = new Vector3(Joints[x + 1, y + 1].x, Joints[x + 1, y + 1].y);

                            // The cell mesh is rebuilt from the current joints on every gizmo
                            // pass, so jitter shows at once.
                            Meshes[x, y].vertices = vertices;
                            Meshes[x, y].triangles = Triangles;
                            Vector3[] normals = new Vector3[4];
                            normals[0] = -Vector3.forward;
                            normals[1] = -Vector3.forward;
                            normals[2] = -Vector3.forward;
                            normals[3] = -Vector3.forward;
                            Meshes[x, y].normals = normals;

                            Vector2[] uv = new Vector2[4];
                            uv[0] = new Vector2(0, 0);
                            uv[1] = new Vector2(1, 0);
                            uv[2] = new Vector2(0, 1);
                            uv[3] = new Vector2(1, 1);

                            Meshes[x, y].uv = uv;

                            Gizmos.DrawMesh(Meshes[x, y], transform.position);
                        }

                        // Restores green, since the quad above changed the gizmo color.
                        Gizmos.color = Color.green;
                        Gizmos.DrawLine(transform.position + (Vector3)Joints[x, y], transform.position + (Vector3)Joints[x + 1, y]);
                    }
                    if (y > 0)
                    {
                        Gizmos.DrawLine(transform.position + (Vector3)Joints[x, y], transform.position + (Vector3)Joints[x, y - 1]);
                    }
                    if (y < Joints.GetLength(1) - 1)
                    {
                        Gizmos.DrawLine(transform.position + (Vector3)Joints[x, y], transform.position + (Vector3)Joints[x, y + 1]);
                    }
                }
            }
        }
    }
}
