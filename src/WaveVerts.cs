/*
 * Animates mesh vertices every frame, then recomputes normals. Each vertex's original y gets a
 * sine wave, phased by the sum of its x, y and z, plus a Perlin noise offset. The original
 * vertices are copied on the first Update, and every later frame builds from that copy, so the
 * offsets never accumulate.
 */
using UnityEngine;

public class WaveVerts : MonoBehaviour
{
    public float scale = 1.0f;
    public float speed = 1.0f;
    public float noiseStrength = 1.0f;
    public float noiseWalk = 1.0f;
    private Vector3[] baseHeight;

    // Update is called once per frame
    private void Update()
    {
        Mesh mesh = this.GetComponent<MeshFilter>().mesh;

        if (baseHeight == null)
            baseHeight = mesh.vertices;

        Vector3[] verts = new Vector3[this.baseHeight.Length];
        for (int i = 0; i < verts.Length; i++)
        {
            Vector3 vertex = baseHeight[i];
            vertex.y += Mathf.Sin(Time.time * speed + this.baseHeight[i].x + this.baseHeight[i].y + this.baseHeight[i].z) * scale;
            vertex.y += Mathf.PerlinNoise(this.baseHeight[i].x + noiseWalk, this.baseHeight[i].y + Mathf.Sin(Time.time * 0.1f)) * noiseStrength;
            verts[i] = vertex;
        }

        mesh.vertices = verts;
        mesh.RecalculateNormals();
    }
}
